using CPC;
using CPC.Engines;
using ProgDvbCommon;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using static CPC.Engines.EnginesSettings;
using EDeviceListType = BaseEngineCP.EModuleListType;
using MySurfaceWrapper = BaseEngineCP.MySurfaceWrapper;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;
using EngineScannerApi = BaseEngineCP.EngineScannerApi;

namespace UIC.Engines.ProgEngine
{
    /// <summary>
    /// Это интерфейс к прогрессивному движку.
    /// </summary>
    public abstract class EnginePlatformApi
    {
        /// <summary>
        /// Специальный ID графа
        /// </summary>
        public const int Graph_Current = 0;

        /// <summary>
        /// Движок по умолчанию, через который включается логирование.
        /// </summary>
        public static EnginePlatformApi g_DefaultEnginePlatformApi = null;

        /// <summary>
        /// Создает менеджер для прогрессивного движка (это зависит от платформы, т.е. специфичный код).
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public abstract UIPlayerForProgEngine.Manager CreatePlayerForProgEngineManager(ProgDvbEngineGraph en);
        /// <summary>
        /// Конструктор. Обычный
        /// </summary>
        public EnginePlatformApi()
        {
            // The scanner and teletext wrappers keep a reference to this instance, and every call
            // they make goes through its virtual methods.
            _BackApi = new EngineBackApi();
            _ScannerAPI = new ProgEngine.ProgEngineScannerAPI(this);
            _TeletextAPI = new EngineTeletextApi(this);
        }
        public ProgEngine.ProgEngineScannerAPI _ScannerAPI;
        /// <summary>
        /// Интерфейс по классу телетекст для этого движка
        /// </summary>
        public EngineTeletextApi _TeletextAPI;

        /// <summary>
        /// Интерфейс по callback
        /// </summary>
        public EngineBackApi _BackApi;
        /// <summary>
        /// Включает логирование. Собственно здесь включается логирование основного модуля. Сюда
        /// управляющий обект может передать свои функции для логирования.
        /// Это готовый  метод, может не переопределится в классе реализации.
        /// После логирования для всех сборок включается логирование и автоматически включается,
        /// и ничего больше делать не надо.
        /// </summary>
        /// <param name="v"></param>
        public static void EnableLog(CPC.UIOptions.ELog v)
        {
            // Does nothing until a default engine has been assigned.
            if (g_DefaultEnginePlatformApi != null)
            {
                // The log level is passed as the enum's integer value.
                g_DefaultEnginePlatformApi.EnAPI_EnableLog(CPC.Helpers.MyFolders.GetLogsPath().GetPath(), (int)v);
            }
        }

        /// <summary>
        /// Возможен ли вообще этоь движок? Т.е. движок рабочий и есть в устройстве? Переопределяется в дочернем классе.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsPossible()
        {
            // The base engine is never available; only a derived class can report true.
            return false;
        }

        public virtual bool EnAPI_Devices_ShowDialog(BaseTypes.DeviceID devID)
        {
            return false;
        }
        public virtual bool EnAPI_Devices_ShowDialogIsPossible()
        {
            return false;
        }
        /// <summary>
        /// Послать сообщение Windows стиля WM_COMMAND
        /// На деле это гораздо более общее сообщение и может иметь различные виды: WPARAM varname_wParam, LPARAM varname_lParam
        /// Типовой пример: wParam = EnAPI_SendWmMessage(WM_COMMAND, 0, 0) - критерий наличия меню
        /// или wParam = EnAPI_SendWmMessage(WM_COMMAND, 101, 0) - как пример любой команды.
        /// Признак работы - IsPosiible() == true
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        public virtual IntPtr EnAPI_SendWmMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Запуск диалога для RC модуля. Это диалоги настроки конкретного RC модуля
        /// Признак работы: Devices_IsPossible() == false
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool RcModule_ShowDialog(string id)
        {
            return false;
        }

        /// <summary>
        /// Задание RC модуля. Признак работы: Devices_IsPossible() == false
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool RcModule_Set(string id)
        {
            return false;
        }

        public virtual BaseEngine.EngineRegistrationState Reg_GetStatus()
        {
            // The base class has no registration state and returns null.
            return null;
        }
        public virtual BaseEngine.EngineRegistrationParams.EResult Reg_Set(BaseEngine.EngineRegistrationParams p)
        {
            return BaseEngine.EngineRegistrationParams.EResult.Error;
        }
        bool _Preinited = false;
        /// <summary>
        /// Вызов предварительной инициализации с созданней логов. (по идее создаем логи из ч/з конструктор
        /// когда он появится. Но сейчас пока этот функционал в ручную.
        /// </summary>
        /// <returns></returns>
        public bool PreinitIfNeed(NoPCL.PclFolder logPath, int logLevel, ref string err)
        {
            // The flag is set before the work is tried, so a failed preinit is never retried, and
            // later calls return true even though the first returned false.
            if (_Preinited) return true;
            _Preinited = true;

            try
            {
                // Logging is enabled before EnAPI_Preinit so that preinit itself can be logged.
                EnAPI_EnableLog(logPath.GetPath(), logLevel);

                return EnAPI_Preinit();
            }
            catch (Exception e)
            {
                err = e.ToString();

                UILog.Log("engine_API_Start Error! " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Собственно запуск движка. Режим логирования спрашиваем из глобального параметра
        /// и запускаем его.
        /// </summary>
        /// <returns></returns>
        public bool Start(BaseEngineCP.ECustomMode cm, string customParam, ref string err)
        {
            try
            {
                // Order matters: the engine must be started before settings are applied, and
                // devices and tuners are started only after both succeed. A false result at any
                // step returns false without filling err.
                if (!EnAPI_Start()) return false;

                if (!ApplySettings(cm, customParam)) return false;

                Providers.TvSourcesManager._m.StartDevicesAndUpdateTuners();

                return true;
            }
            catch (Exception e)
            {
                err = e.ToString();

                UILog.Log("engine_API_Start Error! " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Применение настроек (полный комплект)
        /// </summary>
        /// <returns></returns>
        public bool ApplySettings(BaseEngineCP.ECustomMode cm, string customParams)
        {
            long tss = 0;
            string tsf = null;
            // The timeshift size is passed whenever timeshift is on, but a file path is passed
            // only in File mode; in other modes the path stays null.
            if (TimeShiftMode != ETimeshiftMode.Disabled)
                tss = EnginesSettings.TimeShiftSize;
            if (TimeShiftMode == ETimeshiftMode.File)
            {
                string tsFolder = EnginesSettings.TimeShiftFolder;

                if (string.IsNullOrEmpty(tsFolder))
                    tsFolder = CPC.Helpers.MyFolders.GetDataPath().GetPath();
                // The folder is joined to the name with no separator, so it is expected to end
                // with a path separator, as the data path presumably does.
                tsf = tsFolder + "timeshift.ts";
            }
            // An empty custom parameter string is sent as null, so the engine sees only null or a
            // non-empty value.
            if (!EnAPI_SetSettings(RecordPath, tsf, tss, (int)cm, (string.IsNullOrEmpty(customParams) ? null : customParams), bEnableSubtitles))
                return false;
            // Codec settings are sent only after the general settings are accepted.
            ApplyCodecSettings();
            return true;
        }

        /// <summary>
        /// Вызов передачи настроек кодеков
        /// </summary>
        public void ApplyCodecSettings()
        {
            string cl = "";
            // In Windows codec mode the codec string comes from WinCodec. Otherwise it is a
            // "key=value" list joined by "||". Example: "vr32=1||dmpg2=0||dh264=1" plus the
            // playback way entries, then pwac3, pvod and pens.
            if (CPC.Customization.GlobalUI.IsWinCodecsMode)
                cl = CPC.Engines.WinCodec.GetCodecsString();
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("vr32=");
                sb.Append(CPC.Engines.EnginesSettings.VideoRenderer32bppMode ? "1" : "0");
                sb.Append("||dmpg2=");
                sb.Append((int)CPC.Engines.EnginesSettings.DeinterlaceOfMpeg2);
                sb.Append("||dh264=");
                sb.Append((int)CPC.Engines.EnginesSettings.bDeinterlaceOfH264);
                // PlaybackWays appends its own entries in the middle of the list, so it has to
                // keep the "||" separators itself.
                CPC.Engines.ProgEngine.PlaybackWays._m.AddStringToEngine(sb);
                sb.Append("||pwac3=" + ((int)CPC.Engines.EnginesSettings.Ac3PlaybackWay).ToString());
                sb.Append("||pvod=" + ((int)CPC.Engines.EnginesSettings.VodPlaybackWay).ToString());
                sb.Append("||pens=" + 0.ToString());

                cl = sb.ToString();
            }

            EnAPI_SetCodecs((int)UIC.UicApi.Owner.GetAdcEngines().GetCodecsPossible(), cl, EnginesSettings.bRemuxForOpenMAX, EnginesSettings.bSavePictureFromPreviousChannel);
        }
        /// <summary>
        /// Признак предварительной инициализации, стандарт для всех подсистем.
        /// </summary>
        public enum EAPState
        {
            None,
            PresentButWaitChannel,
            Present
        }
        //Интерфейс



        #region Interface



        public abstract void EnAPI_EnableLog(string logPath, int loglevel);
        public abstract bool EnAPI_Preinit();
        /// <summary>
        /// Запуск движка обязательно должен быть проведен для запуска всех платформо-зависимых модулей.
        /// </summary>
        /// <returns></returns>
        public abstract bool EnAPI_Start();

        /// <summary>
        /// Останов движка обязательно после запуска должен быть проведен для остановки всех платформо-зависимых модулей.
        /// </summary>
        /// <returns></returns>
        public abstract bool EnAPI_UnregistrationBackApi();

        public abstract BaseEngine.AboutEngineInfo GetAboutEngineInfo();

        public abstract void EnAPI_Stop();

        /// <summary>
        /// Отключить платформо-зависимые goroutine для приостанова активности.
        /// </summary>
        public abstract void EnAPI_EngineSuspend();

        /// <summary>
        /// Перезапустить родные потоки движка
        /// </summary>
        public abstract void EnAPI_NativeEngineResume();


        /// <summary>
        /// Признак обновления интерфейса из GUI потока. Мероприятие нужно для безопасного обновления интерфейса.
        /// </summary>
        /// <param name="param"></param>
        public abstract void EnAPI_UIThreadCall(int param);

        /// <summary>
        /// Сообщение о новой поверхности для рендеринга видео
        /// (на Android это обязательно, так как на него приходит OpenGL поверхность)
        /// </summary>
        /// <param name="v"></param>
        public abstract void EnAPI_SetSurface(MySurfaceWrapper v);

        /// <summary>
        /// Изменение размеров/положения окна с видео отображением
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public abstract void EnAPI_MoveVideoWindow(int x, int y, int w, int h);

        /// <summary>
        /// Поиск и запуск канала (старт графа). На входе проводим два параметра ep, и IdGroup. и сам режим setMode
        /// </summary>
        /// <param name="chParams"></param>
        /// <param name="provParams"></param>
        /// <param name="extFields"></param>
        /// <param name="setmode"></param>
        /// <param name="IDOfSetChannelOperation"></param>

        public abstract int EnAPI_SetChannel(string chParams, string provParams, string extFields, int setmode,
            int forcePlaybackMode, int IDOfSetChannelOperation);
        /// <summary>
        /// Запуск воспроизведения файла. isTest - гарантирует операцию проигрывания с минимальным количесвтом платформных проблем.
        /// </summary>
        /// <param name="fname"></param>
        /// <param name="isTest"></param>
        /// <returns></returns>
        public abstract bool EnAPI_PlaybackFile(string fname, bool isTest);

        /// <summary>
        /// Задание субтитров. Титры передаются через нативный движок
        /// </summary>
        /// <param name="en"></param>
        /// <param name="pid"></param>
        /// <param name="isTeletext"></param>
        /// <returns></returns>
        public abstract bool EnAPI_SetSubtitles(bool en, int pid, bool isTeletext);

        /// <summary>
        /// Сменить звуковую дорожку
        /// </summary>
        /// <param name="graphID"></param>
        /// <param name="type"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public abstract bool EnAPI_SetAudioPid(int graphID, int type, int pid);

        public abstract BaseTypes.Channel EnAPI_GetEngineChannel(int graphID);
        public abstract BaseEngine.SubChannelsUrlCollection EnAPI_GetSubChannels(Int64 devID);



        public abstract void EnAPI_StopChannel(int graphID);

        public abstract bool EnAPI_Pause(int graphID);

        public abstract string EnAPI_GetMemoryReport();

        public abstract string EnAPI_GetDebugState(int graphID);

        public abstract GraphPlaybackInfo EnAPI_ThGetAllState(ref string criticalMessage);

        /// <summary>
        /// Установка пресетов.
        /// </summary>
        /// <param name="lng_uint32"></param>
        /// <param name="notSelectAC3ifPossible"></param>
        /// <param name="audioDelay"></param>
        public abstract void EnAPI_SetPreferredLng(long lng_uint32, bool notSelectAC3ifPossible, int audioDelay);

        /// <summary>
        /// Необходимо часто вызывать.
        /// </summary>
        /// <param name="deltaSeconds"></param>
        /// <param name="generation"></param>
        /// <returns></returns>
        public abstract bool EnAPI_ChangePosition(int deltaSeconds, int generation);
        /// <summary>
        /// Необходимо часто вызывать
        /// </summary>
        /// <param name="bufferingOrMinusForPlay"></param>
        public abstract void EnAPI_MediaPlayerPlusPlayState(int bufferingOrMinusForPlay);

        /// <summary>
        /// Запуск записи.
        /// </summary>
        /// <param name="graphID"></param>
        /// <param name="filename"></param>
        /// <param name="durationSecondsOrMinus"></param>
        /// <param name="finishAction"></param>
        /// <returns></returns>
        public abstract string EnAPI_Record_ThStart(int graphID, string filename, int durationSecondsOrMinus, int finishAction);

        /// <summary>
        /// Остановка записи
        /// </summary>
        /// <param name="graphID"></param>
        /// <param name="recordID"></param>
        public abstract void EnAPI_Record_ThStop(int graphID, int recordID);

        /// <summary>
        /// Возможность записи в графе
        /// </summary>
        /// <param name="graphID"></param>
        /// <returns></returns>
        public abstract string EnAPI_Record_GetPossibility(int graphID);


        /// <summary>
        /// Получение инфо про запись
        /// </summary>
        /// <param name="graphID"></param>
        /// <param name="recordID"></param>
        /// <returns></returns>
        public abstract string EnAPI_Record_GetState(int graphID, int recordID);

        public abstract string EnAPI_Devices_GetList(EDeviceListType typeofList);
        public abstract bool EnAPI_Devices_StartDevices(string devices);

        public abstract void EnAPI_SetVolume_loc(int v);

        /// <summary>
        /// Получить свойства медиа
        /// </summary>
        /// <param name="graphID"></param>
        /// <returns></returns>
        public abstract BaseEngine.MediaProperties EnAPI_ThMediaProperties(int graphID);

        /// <summary>
        /// Задать настройку. На данный момент обновление настроек только производится при запуске
        /// приложения. Поэтому можно сложить что оно будет доступно когда вызывается Start()
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="equalizerEnabled"></param>
        /// <param name="agcPeriudMS"></param>
        /// <param name="agcFirstPeriud"></param>
        public abstract void EnAPI_AP_SetSettings(bool enabled, bool equalizerEnabled, int agcPeriudMS, bool agcFirstPeriud);

        /// <summary>
        /// Задание настроек параметров эквалайзера.
        /// 
        /// 
        /// </summary>
        /// <param name="master"></param>
        /// <param name="b0"></param>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <param name="b3"></param>
        /// <param name="b4"></param>
        /// <param name="b5"></param>
        /// <param name="b6"></param>
        /// <param name="b7"></param>
        /// <param name="b8"></param>
        /// <param name="b9"></param>
        /// <returns></returns>
        public abstract bool EnAPI_AP_Equalizer_SetBands(int master,
                                        int b0,
                                        int b1,
                                        int b2,
                                        int b3,
                                        int b4,
                                        int b5,
                                        int b6,
                                        int b7,
                                        int b8,
                                        int b9);

        /// <summary>
        /// Проверка присутствия процессора
        /// </summary>
        /// <returns></returns>
        public abstract EAPState EnAPI_AP_IsPressent();
        /// <summary>
        /// Режим анализатора. Переводит в режим анализатора. Если режим не поддерживается функция возвращает false
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public abstract bool EnAPI_AP_Specter_Enable(bool en);
        /// <summary>
        /// Возвращает спектр. указываем количество значений и нижнюю границу
        /// </summary>
        /// <param name="count"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public abstract string EnAPI_AP_Specter_GetValues(int count, int max);
        /// <summary>
        /// Задание небольшого количества значимых параметров для первой инициализации. В основном пути. На каждый вызов
        /// кидать не надо.
        /// </summary>
        /// <param name="recPath">пути для записи</param>
        /// <param name="timeshiftFile">пути для файла таймшифта</param>
        /// <param name="timeShiftSize">размер таймшифта в буфере</param>
        /// <param name="customMode"></param>
        /// <param name="customParams"></param>
        /// <param name="bEnSubtitles"></param>
        /// <returns></returns>
        public abstract bool EnAPI_SetSettings(
            string recPath,
            string timeshiftFile,
            long timeShiftSize,
            int customMode,
            string customParams,
            bool bEnSubtitles
            );

        /// <summary>
        /// Задание Строки с требованием кодеков. Вызывается один раз из конструктора, перезаписывать
        /// в уже инициализированном движки слежует, и не имеет смысла!
        /// </summary>
        /// <param name="codecs"></param>
        /// <param name="bRemuxForOpenMAX"></param>
        /// <param name="bSavePictureFromPreviousChannel"></param>
        public abstract void EnAPI_SetCodecs(int posibility, string codecs, bool bRemuxForOpenMAX, bool bSavePictureFromPreviousChannel);

        /// <summary>
        /// Получение списка кодеков
        /// </summary>
        /// <param name="type">V - видеокодеки, A - аудиокодеки, D - фильтры демультиплексора, M - фильтры мукьсплексора, R
        /// - фильтры рендеров, E - фильтры энкодера</param>
        /// <param name="list"></param>
        /// <returns></returns>
        public abstract string EnAPI_EnumCodecs(string type, Dictionary<string, string> list);

        /// <summary>
        /// Вызов окна свойств кодека
        /// </summary>
        /// <param name="graph">чье свойства - графа или последнего в группе</param>
        /// <param name="caption">заголовок</param>
        /// <param name="id">выбранный IdOwner</param>
        /// <returns></returns>
        public abstract bool EnAPI_ShowCodecProperties(bool graph, string caption, string id);


        /// <summary>
        /// Запрос о доступности Ac3 средствами движка
        /// </summary>
        /// <returns></returns>
        public abstract bool EnAPI_IsAc3Possible();

        /// <summary>
        /// Делает указанный граф видимым
        /// </summary>
        /// <param name="graphID">ID графа</param>
        public abstract bool EnAPI_GraphsSelect(int graphID);

        /// <summary>
        /// Закрывает указанный граф и все что с ним связано
        /// </summary>
        /// <param name="graphID">ID графа</param>
        public abstract bool EnAPI_GraphsClose(int graphID);

        /// <summary>
        /// Список графов движка
        /// </summary>
        /// <returns></returns>
        public abstract BaseEngine.GraphDescriptionList EnAPI_GraphsGetList();

        /// <summary>
        /// Задание параметров 
        /// </summary>
        /// <param name="providerParams"></param>
        /// <param name="blindSearchMode">true - blind, false - used for config</param>
        /// <returns></returns>
        public abstract bool EnAPI_Scanner_Create(string providerParams, bool blindSearchMode);
        public abstract void EnAPI_Scanner_Destroy();
        public abstract bool EnAPI_Scanner_ScanTransponder(
            string url,
            string chName,
            string groupName,
            int freq,
             int symbolrate,
              bool isVertPol,
              long dvbpack_uint32_t,
              long s2pack_uint32_t);
        public abstract string EnAPI_Scanner_GetChannels(int fromIndex);
        public abstract bool EnAPI_Scanner_DoAbort();

        public abstract bool EnAPI_Teletext_SetSettings(bool enableParser, int codepage);
        public abstract string EnAPI_Teletext_GetPage(int page, int subpage);
        public abstract string EnAPI_Teletext_GetPagesAccessMask();
        public abstract string EnAPI_Teletext_GetSubPagesAccessMask(int pagenum);
        public abstract string EnAPI_Teletext_GetState(Int64 numberofupdate);

        /// <summary>
        /// Сохранение текста в файл средствами платформы
        /// </summary>
        /// <param name="fname"></param>
        /// <param name="text"></param>
        /// <param name="isAppnedOrNew"></param>
        public abstract void CPP_SaveText(string fname, string text, bool isAppnedOrNew);

        /// <summary>
        /// Получение MAC адреса
        /// </summary>
        /// <returns></returns>
        public abstract string CPP_GetMAC();

        /// <summary>
        /// Список локальных (не сетевых) устройств движка
        /// </summary>
        /// <param name="onlyStarted">запрос списка только работающих устройств</param>
        /// <returns></returns>
        public List<BaseEngine.DeviceInfo.DeviceInfo> GetNotNetDevices(bool onlyStarted)
        {
            string err = "";
            // Preinit runs before the list is requested, so this may be the first call into the
            // engine. Its result and error text are ignored here, and IsPossible() alone decides
            // whether the list is queried.
            PreinitIfNeed(CPC.Helpers.MyFolders.GetLogsPath(), (int)CPC.UIOptions.LogEnabled, ref err);
            List<BaseEngine.DeviceInfo.DeviceInfo> devices = new List<BaseEngine.DeviceInfo.DeviceInfo>();
            if (IsPossible())
            {
                string s = EnAPI_Devices_GetList(onlyStarted ? EDeviceListType.OnlyStartedDevices : EDeviceListType.AllDevices);
                // A null list from the engine is treated as empty, so the result is an empty list,
                // never null.
                var v = JniTextConvertor.MySplit(s ?? "");
                foreach (var x in v)
                {
                    // Each device record needs at least six commas and seven fields: hex ID, tuner
                    // type, state, hex caps, DLL name ID, hex sub ID, name. Records with fewer
                    // commas are skipped silently. The name is everything after the sixth comma,
                    // so it may itself contain commas.
                    int p1 = x.IndexOf(',');
                    if (p1 < 0) continue;
                    int p2 = x.IndexOf(',', p1 + 1);
                    if (p2 < 0) continue;
                    int p3 = x.IndexOf(',', p2 + 1);
                    if (p3 < 0) continue;
                    int p4 = x.IndexOf(',', p3 + 1);
                    if (p4 < 0) continue;
                    int p5 = x.IndexOf(',', p4 + 1);
                    if (p5 < 0) continue;
                    int p6 = x.IndexOf(',', p5 + 1);
                    if (p6 < 0) continue;

                    BaseEngine.DeviceInfo.DeviceInfo d = new BaseEngine.DeviceInfo.DeviceInfo();
                    // The ID, caps and sub ID are parsed as hex without a "0x" prefix. If parsing
                    // fails, TryParse leaves 0 in the field and the device is still added.
                    uint.TryParse(x.Substring(0, p1), NumberStyles.HexNumber, null, out d.m_ID.m_ID.All);
                    d.m_ID.m_TunerType = (BaseTypes.ETunerTypes)Tools.MyStrings.SafeToUInt32(x.Substring(p1 + 1, p2 - p1 - 1));
                    d.m_State = (BaseEngine.DeviceInfo.EState)Tools.MyStrings.SafeToUInt32(x.Substring(p2 + 1, p3 - p2 - 1));
                    uint caps = 0;
                    uint.TryParse(x.Substring(p3 + 1, p4 - p3 - 1), NumberStyles.HexNumber, null, out caps);
                    d.m_Caps = (BaseEngine.DeviceInfo.ECaps)caps;
                    d.m_DllNameID = new BaseEngine.DeviceInfo.DevDllNameID();
                    d.m_DllNameID.DllNameID = x.Substring(p4 + 1, p5 - p4 - 1);
                    ushort.TryParse(x.Substring(p5 + 1, p6 - p5 - 1), NumberStyles.HexNumber, null, out d.m_DllNameID.SubID);
                    d.m_Name2 = x.Substring(p6 + 1);
                    devices.Add(d);
                }
            }
            return devices;
        }

        public bool StartDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list)
        {
            StringBuilder sb = new StringBuilder();

            if (list != null)
                foreach (var l in list)
                    sb.AppendFormat("{0}:{1:X4}||", l.DllNameID, l.SubID);
            return EnAPI_Devices_StartDevices(sb.ToString());
        }

        public List<BaseEngine.RemoteControlModuleItem> RcModule_GetList(out int current)
        {
            current = -1;
            string rs = EnAPI_Devices_GetList(EDeviceListType.RemoteControl);
            // Returns null, not an empty list, when the engine gives no remote control list;
            // current then stays -1.
            if (string.IsNullOrEmpty(rs)) return null;
            return JniTextConvertor.Text2RemoteControlModules(rs, out current);
        }



        #endregion





        public BaseEngine.PluginMenuItem GetPluginsMenu()
        {
            return JniTextConvertor.Text2PluginsMenues(EnAPI_Devices_GetList(EDeviceListType.Plugins));
        }
        public void SendPluginMenuCmd(int id)
        {
            // 0x0111 is the Windows WM_COMMAND message; the plugin menu item ID goes in wParam.
            EnAPI_SendWmMessage(0x0111/*273*/, (IntPtr)id, IntPtr.Zero);
        }
        /// <summary>
        /// Запись стриминга
        /// </summary>
        /// <param name="graphID"></param>
        /// <param name="filename"></param>
        /// <param name="durationSecondsOrMinus"></param>
        /// <param name="rr"></param>
        /// <param name="resultFileName"></param>
        /// <returns></returns>
        public int Record_ThStart(int graphID, string filename, int durationSecondsOrMinus, BaseEngineCP.ESchedulerCommand finishAction, out BaseEngine.ERecordResult rr, out string resultFileName)
        {
            resultFileName = "";
            rr = BaseEngine.ERecordResult.Error;
            int r = -1;
            // The licence check comes first, so without a licence the engine is never asked to
            // record and NoLicense is returned with ID -1.
            if (!CPC.UI.ProVersionRegistration.CheckAndShowLimitMessage())
            {
                rr = BaseEngine.ERecordResult.NoLicense;
                return -1;
            }
            string s = EnAPI_Record_ThStart(graphID, filename, durationSecondsOrMinus, (int)finishAction);
            // A null reply leaves rr as Error and returns -1.
            if (s != null)
            {
                // "accesserror" is matched case-insensitively and is the only error text
                // recognised; any other non-null reply is reported as OK.
                if (s.ToLower() == "accesserror")
                {
                    rr = BaseEngine.ERecordResult.AccessError;
                    return r;
                }
                rr = BaseEngine.ERecordResult.OK;

                // A reply is read as "recordID||file name". The split is used only when "||" is
                // found after position 0, otherwise the ID stays -1 and the file name empty while
                // rr is still OK.
                var g = s.IndexOf("||");
                if (g > 0)
                {
                    resultFileName = (s.Substring(g + 2));

                    r = Tools.MyStrings.SafeToInt(s.Substring(0, g));
                }
            }
            return r;
        }


        public BaseEngine.RecordPossibility GetRecordPossibility(int graphID)
        {
            string s = EnAPI_Record_GetPossibility(graphID);
            BaseEngine.RecordPossibility rp = new BaseEngine.RecordPossibility();
            var v = JniTextConvertor.MySplit(s ?? "");
            foreach (var x in v)
            {
                // Each item is a two-letter key followed by its value, so items shorter than three
                // characters are skipped. Unknown keys are ignored, and for a flag any value other
                // than "0" counts as true.
                if (x.Length < 3) continue;

                string a = x.Substring(0, 2);
                string b = x.Substring(2);
                switch (a)
                {
                    case "rn": rp.m_bIsRecodingNow = (b != "0"); break;
                    case "pd": rp.m_bPossibleDownload = (b != "0"); break;
                    case "pr": rp.m_bPossibleRecord = (b != "0"); break;
                    case "ex": rp.m_ClipExt = b; break;
                }
            }

            if (s != null)
            {
                // The clip URL is taken as everything after the first ",ur" in the raw reply, not
                // from the split item. This keeps a URL that contains separator characters intact.
                var i = s.IndexOf(",ur");
                if (i >= 0)
                    rp.m_ClipUrl = s.Substring(i + 3);
            }

            return rp;
        }
        public BaseEngine.RecordStatus GetRecordState(int graphID, int recordID)
        {
            string s = EnAPI_Record_GetState(graphID, recordID);
            BaseEngine.RecordStatus rp = new BaseEngine.RecordStatus();
            var v = JniTextConvertor.MySplit(s ?? "");
            foreach (var x in v)
            {
                // Same key/value layout as the record possibility reply; a file size that fails to
                // parse is left at 0.
                if (x.Length < 3) continue;

                string a = x.Substring(0, 2);
                string b = x.Substring(2);
                switch (a)
                {
                    case "st": rp.m_UtcStartTime = JniTextConvertor.DateTimeFromStateString(b); break;
                    case "sz": Int64.TryParse(b, out rp.m_FileSize); break;
                    case "nm": rp.m_FileName = (b); break;
                }
            }

            return rp;
        }
        /// <summary>
        /// Профессиональное задание значений анализатора. Для сопоставления с топовым набором значенией (под повторяемость)
        /// Задаем количество которое нам нужно грубо и верхний предел.
        /// Принудительно, логарифмическое низвышение и квантование.
        /// </summary>
        /// <param name="count"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        internal int[] AP_Specter_GetValues(int count, int max)
        {
            string s = EnAPI_AP_Specter_GetValues(count, max);
            // A null reply from the engine is passed on as null, not as an empty array.
            if (s == null) return null;

            int[] v = null;
            int len = s.Length;
            // A reply shorter than count*4 characters is padded with "0000" groups up to count
            // values, but only if it is longer than 32 characters and a whole number of groups.
            // Example: count 16, reply 36 characters = 9 values, so 7 groups of "0000" are
            // appended to reach 64.
            if (len < count * 4)
            {
                if ((len > 32) && (len % 4 == 0))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(s);
                    for (int i = count - (len / 4); i > 0; i--)
                    {
                        sb.Append("0000");
                    }
                    s = sb.ToString();

                    len = s.Length;
                }
            }
            // Values are decoded only when the length is exactly count*4; any other length (a
            // short reply of 32 characters or less, a ragged length, or a reply longer than
            // requested) returns null.
            if (len == count * 4)
            {
                v = new int[count];
                for (int a = 0, j = 0; j < count; j++, a += 4)
                {
                    // Each value is four ASCII decimal digits: subtracting 0x30 turns '0'..'9'
                    // into 0..9, so "0123" gives 0*1000+1*100+2*10+3 = 123. Digits are not
                    // checked, so any other character yields a wrong value rather than an error.
                    int x = s[a + 0] - 0x30;
                    x = (x * 10) + (s[a + 1] - 0x30);
                    x = (x * 10) + (s[a + 2] - 0x30);
                    x = (x * 10) + (s[a + 3] - 0x30);
                    v[j] = x;
                }
            }
            return v;
        }
    }

    /// <summary>
    /// Maps the generic scanner interface onto the engine's text-based scanner calls.
    /// </summary>
    public class ProgEngineScannerAPI : EngineScannerApi
    {
        EnginePlatformApi _EnginePlatformApi;
        public ProgEngineScannerAPI(EnginePlatformApi api)
        {
            _EnginePlatformApi = api;
        }
        public override void Abort()
        {
            _EnginePlatformApi.EnAPI_Scanner_DoAbort();
        }

        public override bool Create(BaseEngine.ProviderParams p, bool blindSearchMode)
        {
            // Provider parameters are converted to the engine text form using the fixed argument
            // 0.
            string s = JniTextConvertor.ProviderParamsToJni(p, 0);
            return _EnginePlatformApi.EnAPI_Scanner_Create(s, blindSearchMode);
        }

        public override bool ScanTransponder(BaseTypes.TransponderInfo tr)
        {
            return ScanTransponder(tr.m_Url, tr.m_ChName, tr.m_GroupName, tr.m_Frequency, tr.m_SymbolRate, tr.m_IsVertPol, tr.m_DvbModulationPack, tr.m_S2Ext);
        }

        bool ScanTransponder(string url,
            string chName, string grName,
            int freq,
            int symbolrate,
            bool isVertPol,
            BaseTypes.DvbModulationPack dvbpack,
            BaseTypes.S2ExtParams s2pack)
        {
            return
                _EnginePlatformApi.EnAPI_Scanner_ScanTransponder(
                    url, chName, grName, freq, symbolrate, isVertPol, dvbpack.Value, s2pack.Value);
        }

        public override List<BaseTypes.Channel> GetChannels(int fromIndex, ref bool _lock)
        {
            _lock = false;
            string s = _EnginePlatformApi.EnAPI_Scanner_GetChannels(fromIndex);
            List<BaseTypes.Channel> v = new List<BaseTypes.Channel>();
            if (s != null)
            {
                int i = 0;
                // Records are separated by "||||".
                int j = s.IndexOf("||||");
                // The loop runs while j > 0, so a separator at position 0 ends parsing. The text
                // is then handled only by the tail branch below as one record.
                while (j > 0)
                {
                    // A record starting with "lock" carries the lock flag instead of a channel.
                    // Only "lock1" sets it; "lock0" or anything else clears it, and the last such
                    // record wins.
                    if (((j - i) >= 5) && (s.Substring(i, 4) == "lock"))
                    {
                        _lock = (s.Substring(i, 5)) == ("lock1");
                    }
                    else
                    {
                        BaseTypes.Channel ss = JniTextConvertor.JniToChannel(s.Substring(i, j - i));
                        if (ss != null)
                            v.Add(ss);
                    }

                    i = j + 4;
                    j = s.IndexOf("||||", i);
                }
                // The text after the last separator, or the whole string if there is none, is
                // treated as one more record in the same way.
                if (i < s.Length)
                {
                    if (((s.Length - i) >= 5) && (s.Substring(i, 4) == "lock"))
                    {
                        _lock = (s.Substring(i, 5)) == ("lock1");
                    }
                    else
                    {
                        BaseTypes.Channel ss = JniTextConvertor.JniToChannel(s.Substring(i, s.Length - i));
                        if (ss != null)
                            v.Add(ss);
                    }
                }
            }
            return v;
        }

        /// <summary>
        /// This engine does not report its delivery systems.
        /// </summary>
        public override List<BaseTypes.DeliverySystemInfo> GetDeliverySystemInfoList()
        {
            return null;
        }

        /// <summary>
        /// This engine cannot update a channel from the scanner; nothing changes.
        /// </summary>
        public override bool UpdateChannel(BaseTypes.Channel channel, ref BaseTypes.Channel new_channel)
        {
            return false;
        }

        public override void Destroy()
        {
            // Abort is sent before Destroy so that a running scan stops before the native scanner
            // is released.
            base.Destroy();
            _EnginePlatformApi.EnAPI_Scanner_DoAbort();
            _EnginePlatformApi.EnAPI_Scanner_Destroy();
        }
    }

    /// <summary>
    /// Maps the generic teletext interface onto the engine's text-based teletext calls. Masks are
    /// strings of '0' and '1'.
    /// </summary>
    public class EngineTeletextApi : BaseEngine.TeletextApi
    {
        EnginePlatformApi _EnginePlatformApi;
        public EngineTeletextApi(EnginePlatformApi api)
        {
            _EnginePlatformApi = api;
        }
        public override void EnableParser(bool enable, BaseEngine.TeletextApi.ECodePage cp)
        {
            _EnginePlatformApi.EnAPI_Teletext_SetSettings(enable, (int)cp);
        }

        public override void SetCodePage(BaseEngine.TeletextApi.ECodePage cp)
        {
            // Setting a code page always also enables the parser.
            _EnginePlatformApi.EnAPI_Teletext_SetSettings(true, (int)cp);
        }
        public override string GetPage(int page, int subpage, ref int numberOfUpdate)
        {
            // numberOfUpdate is not read or changed here.
            string s = _EnginePlatformApi.EnAPI_Teletext_GetPage(page, subpage);

            return s;
        }

        public override bool GetPresentPageArray(bool[] ar)
        {
            string s = _EnginePlatformApi.EnAPI_Teletext_GetPagesAccessMask();
            if (s == null) return false;
            char[] ws = s.ToCharArray();
            for (var i = 0; i < ws.Length; i++)
            {
                // The mask's first character maps to page 100, so ar must hold at least 100 + mask
                // length entries. A longer mask throws IndexOutOfRangeException.
                ar[i + 100] = ws[i] == '1';
            }
            return true;
        }

        public override bool GetPresentSubPageArray(int page, bool[] ar)
        {
            string s = _EnginePlatformApi.EnAPI_Teletext_GetSubPagesAccessMask(page);
            if (s == null) return false;
            char[] ws = s.ToCharArray();
            for (var i = 0; i < ws.Length; i++)
            {
                // Subpage masks map from index 0, so ar must be at least as long as the mask.
                ar[i] = ws[i] == '1';
            }
            return true;
        }

        public override bool GetTeletextState(uint requestMinNumberOfUpdate, ref uint lastNumberOfUpdate, List<int> pages, List<int> subpages, ref int totalcount)
        {
            string s = _EnginePlatformApi.EnAPI_Teletext_GetState(requestMinNumberOfUpdate);

            if (s == null) return false;
            //Формат через запятую:
            //общее количество,
            //lastNumberOfUpdate,
            //количество пар (может быть 0),
            //сами пары (страница и номер подстраницы)
            var tt = s.Split(',');
            // A reply with fewer than three fields still returns true, and the outputs are left as
            // they were.
            if (tt.Length < 3) return true;

            totalcount = Tools.MyStrings.SafeToInt(tt[0]);
            lastNumberOfUpdate = Tools.MyStrings.SafeToUInt32(tt[1]);

            int arraysize = Tools.MyStrings.SafeToInt(tt[2]);
            // Pairs follow the three header fields, so pair i is at indexes 3+2i and 4+2i. For
            // example, "10,5,2,100,1,101,0" gives pages 100,101 and subpages 1,0. The count is
            // trusted, and a count larger than the fields present throws.
            for (var i = 0; i < arraysize; i++)
            {
                pages.Add(Tools.MyStrings.SafeToInt(tt[i * 2 + 2 + 1]));
                subpages.Add(Tools.MyStrings.SafeToInt(tt[i * 2 + 2 + 1 + 1]));
            }
            return true;
        }
    }
}
