namespace UIC.LeftMenuPages {
	using UIC.UIElemetModels;
	using System.Collections.Generic;
	using System.Threading;
	using UIC.UIElemetModels.Scanner;
	using System;
	using System.Text;
	using UIC.TVSources;
	using ProgDvbCommon.Scanner;
	using static ProgDvbCommon.Scanner.Static;
	using static UIC.Engines.ProgEngine.StaticProgEngineEvents;
	using UIC.Engines.ProgEngine;
	using BaseTypes;
	using CPC.UI;
	using UIC.UIManager;
	using ChList;
	using CPC;
	using UIC;
	using CPC.Engines;
	using UIChList = CPC.UI.UIChList;
	using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;
	using LevelInfoOrSignal = BaseEngine.SignalInfo;

	/// <summary>
	/// Модель страницы сканирования каналов
	/// </summary>
	public class ScanerPageModel : LeftMenuPageModelContext, IScannerProcessorOwner, IChannelListModelOwner, BaseListKeyImp.IBaseListKeyImpOwner {

		#region Private Types

		/// <summary>
		/// Состояние сканера
		/// </summary>
		private enum EStatus {

			/// <summary>
			/// Сканирование каналов
			/// </summary>
			Scanning,

			/// <summary>
			/// Ожидание отчета
			/// </summary>
			WaitReport,

			/// <summary>
			/// Вывод отчета о сканировании
			/// </summary>
			Report,

			/// <summary>
			/// Закончились все этапы
			/// </summary>
			Finished
		}

		#endregion

		#region Static Dates 

		// true, если надо обновить данные
		private bool m_bDataChanged = true;

		#endregion

		#region Form Controls 

		// Состояние страницы
		private EStatus _Status = EStatus.Scanning;

		// Последний размер списка, для последующего обновления
		private int m_LastChannelsCount = 0;

		// Главна Layout для всех остальных controls
		private ScannerLayoutModel _MainLayout;

		// Информация о транспондере
		private LabelModel _TransponderInfo;

		// Сигнал с тюнера
		private ScanerSignalLevelModel _SignalLevel;

		// Качество полученного сигнала
		private ScanerSignalLevelModel _QualityLevel;

		// Состояние поиска каналов
		private LabelModel _NetStatus;

		// состояние
		private ScanerStateModel _UIState;

		// Progress Bar
		private ProgressBarModel _ProgressBar;

		// Время до конца поиска
		private ScanerRightLabelModel _LeftTime;

		// Прошедшее время с начала поиска
		private ScanerRightLabelModel _ElapsedTime;

		// Заголовок списка найденных каналов и кнопок
		private LabelModel _ReportCaption;

		// Форма списка
		private ChannelListModel _ChannelListModel;

		// true, если это первый запуск (не восстановление из состояния)
		private bool _bFirstStart = true;

		#endregion

		#region Public Methods 

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="state">Состояние, если null, то нормального запуска, не null -- восстановления из состояния</param>
		public ScanerPageModel(object parentView, MyBundle state, UIElemetModelsViewCreator cr, CPC.UI.MenuPanelInitParams imps) :
			base(state, cr) {

			// нормальный запуск
			UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(true);
			if (state == null) {
				_bFirstStart = true;
				_Params = new ProgDvbCommon.Scanner.ScannerParams(imps.Provider);
			} else {
				// восстановления из состояния
				_bFirstStart = false;
				uint id;
				// When restoring, the provider comes from the device ID saved in
				// OnSaveInstanceState. If parsing fails, _Params stays null and the dereference
				// below throws.
				if (UInt32.TryParse(state.GetString("Scanner_DevID", ""), out id)) {
					DeviceID dev_id = new DeviceID(id);
					Providers.Provider prov = Providers.ProvidersManager._m.FindProviderForDeviceID(dev_id);
					_Params = new ProgDvbCommon.Scanner.ScannerParams(prov);
				} else {
					ProgDvbCommon.UILog.Log("ChannelSearchPanel Error! no provider!");
				}
			}
			_ScannerAPI = UicApi.Owner.GetAdcEngines().GetScannerAPI();

			// Network mode decides which controls CreateUI builds. _SignalLevel, _QualityLevel and
			// _UIState exist only when it is false, and _NetStatus only when it is true.
			_bIsNetworkMode = _Params.m_Provider.GetDeviceID().IsNetDevice;

			// режим IPTV
			if (_Params.m_Provider is Providers.BlindSearchIPTVProvider provIPTV) {
				// Each band's steps are added into the same list, and counter is overwritten on
				// every band.
				long counter = 0;
				List<TransponderInfo> list = new List<TransponderInfo>();
				var prov = provIPTV;
				foreach (Providers.BlindSearchIPTVProvider.Band r in prov.Bands) {
					ProgDvbCommon.Scanner.BlindSearchFunctions.IPTV_UpdateStepsValue(list, out counter,
						r.FromMulticast, r.ToMulticast,
						r.FromPort, r.ToPort, BlindSearchProperties.MAX_BLIND_STEPS,
						prov);
				}
				_Params.m_TransponderList = list;
			}

			CreateUI();
			_bIsWorking = true;
		}

		/// <summary>
		/// Создание View
		/// </summary>
		private void CreateUI() {

			// Layout для всяких контролов
			_MainLayout = new ScannerLayoutModel(this);

			// делаем контролы для слева
			IGroup leftPanel = _MainLayout.GetLeftPanelGroup();
			_TransponderInfo = new LabelModel(this, leftPanel, "", true, false, false);

			// уровень сигнала есть только для не сетевых устройств
			if (!_bIsNetworkMode) {
				Creater.CreateVerticalDivForButtonsView(leftPanel);
				_SignalLevel = new ScanerSignalLevelModel(this, leftPanel, "L"); // Signal
				_QualityLevel = new ScanerSignalLevelModel(this, leftPanel, "Q"); // Quality
				_UIState = new ScanerStateModel(this, leftPanel);
				Creater.CreateVerticalDivForButtonsView(leftPanel);
			} else {
				_NetStatus = new LabelModel(this, leftPanel, "", false, false, false);
			}

			// бар
			_ProgressBar = new ProgressBarModel(this, leftPanel);
			Creater.CreateVerticalDivForButtonsView(leftPanel);
			_ElapsedTime = new ScanerRightLabelModel(this, leftPanel, Loc.GetString("Scanner_Elapsed"));
			_LeftTime = new ScanerRightLabelModel(this, leftPanel, Loc.GetString("Scanner_Left"));

			// для права
			IGroup rightPanel = _MainLayout.GetRightPanelGroup();

			// заголовок списка сформированных каналов и транспондеров
			_ReportCaption = new LabelModel(this, rightPanel, "", false, false, false);
			_ReportCaption.SetVisible(false);

			// список каналов
			_ChannelListModel = new ChannelListModel(this, rightPanel, this, true, ChannelListModel.EСolumnMode.AlwaysOne, true);

			Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_AddButtonsTo(this, leftPanel);
		}

		/// <summary>
		/// После создания View
		/// </summary>
		public override void AfterCreateLeftPanel() {
			_ChannelListModel.AfterCreate();
			_ChannelListModel.SetNodes(_ResultList, 0,
				true, false,
				null, false,
				CPC.UIOptions.EChListStyleForLogos.Normal, false);
			_ChannelListModel.EnableFocusable(false);

			// таймер
			if (_Timer == null) {
				// The timer first fires after 100 ms and then every 300 ms on a pool thread.
				// OnTimer therefore marshals all UI work through Threads_UIRun.
				_Timer = new Timer(OnTimer, this, 100, 300);
			}

			StaticProgEngineEvents.TunerStatusChanged_AddEvent(OnTunerStatus);
			InitScanner();
			// This is set only after InitScanner, so the timer's completion check cannot fire
			// while the processor is still being started.
			_bScannerInited = true;
			UicApi.Owner.GetOSDepended().SetWaitingMouseCursor(false);
		}

		/// <summary>
		/// Искусственное получение представления, на случай перехода View из режима ListMode
		/// </summary>
		/// <returns></returns>
		public override object GetViewObjectForListMode() {
			return _MainLayout._View.GetViewObjectForListMode();
		}
		
		/// <summary>
		/// Возвращает, поддерживает назад True -- поддерживется
		/// </summary>
		/// <returns></returns>
		public override bool IsCancelBackButton() {
			// The enum order matters here: Scanning and WaitReport allow the back button, while
			// Report and Finished do not. Reordering the enum members changes this result.
			return _Status < EStatus.Report;
		}

		/// <summary>
		/// Заголовок страницы
		/// </summary>
		public override string GetCaption() {
			return Loc.GetString("Scanner_Caption");
		}

		/// <summary>
		/// Заголовок кнопки OK
		/// </summary>
		public override string GetOKButtomCaptionOrNull() {
			return Loc.GetString("Button_Stop");
		}

		/// <summary>
		/// Заголовок кнопки Отмена
		/// </summary>
		public override string GetCancelCaption() {
			return Loc.GetString("Button_Cancel");
		}

		/// <summary>
		/// Кастомная Кнопка, если не null
		/// </summary>
		/// <returns></returns>
		public override string GetCustomButtomCaptionOrNull() {
			return null;
		}

		/// <summary>
		/// Запрет перехода в спящий режим
		/// </summary>
		/// <returns></returns>
		public override bool IsNoSleep() {
			return true;
		}

		/// <summary>
		/// Сохранение состояния страницы
		/// </summary>
		public override void OnSaveInstanceState(MyBundle state) {
			base.OnSaveInstanceState(state);

			// сохраняем данные
			state.PutString("Scanner_DevID", _Params.m_Provider.GetDeviceID().All.ToString());
		}

		/// <summary>
		/// Перед уничтожением
		/// </summary>
		public override void BeforeDestory() {
			// прекращаем работу таймера
			_bIsWorking = false;

			// отключаем event
			StaticProgEngineEvents.TunerStatusChanged_RemoveEvent(OnTunerStatus);

			// если таймер создан, то убираем его
			if (_Timer != null) {
				_Timer.Dispose();
				_Timer = null;
			}

			// убираем события из сканера
			_ScannerAPI.ResetOnAfterScanTransponder();

			// необходимо убить KeyForm
			_ScannerAPI.Destroy();
		}

		/// <summary>
		/// Обработка кнопки OK в панели
		/// </summary>
		/// <param name="isHardwareKey">true, если это кнопка на устройстве</param>
		/// <returns></returns>
		public override EResult DoSelfOK(bool isHardwareKey) {
			switch (_Status) {
			case EStatus.Scanning:
				{
					_Status = EStatus.WaitReport;
					// The status is set to WaitReport before stopping, so the AfterFinish call
					// inside StopScaning takes the report branch rather than the navigate-back
					// branch.
					StopScaning();
					return EResult.NoClose;
				}
			case EStatus.WaitReport:
			case EStatus.Report:
				// применяем результат сканирования
				lock (m_CsScan) {
					// Applying the result under m_CsScan keeps it from overlapping with the
					// scanner's completion and with NIT updates.
					_ScannerProcessor.ApplayScannerResult(null, true);
				}

				UIChList.State.SetChannelListByProvider(_Params.m_Provider.GetDeviceID());
				CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
				MainUIManager._m.IUIMainApi_ClearDialogHistory();
				return EResult.NoClose;
			}

			return EResult.Normal;
		}

		// Остановка сканирования
		private void StopScaning() {

			// убираем кнопку OK
			Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.OK, false);

			lock (m_CsScan) {
				_ScannerProcessor.SetStopFlag();
				_ScannerAPI.Abort();
				IScannerProcessorOwner_AfterFinish();
			}
		}

		/// <summary>
		/// Обработка кнопки Cancel
		/// </summary>
		/// <returns></returns>
		public override bool OnCancel() {
			switch (_Status) {
			case EStatus.Scanning:
				// прекращаем сканирование
				_Status = EStatus.Finished;
				StopScaning();
				return true;
			case EStatus.WaitReport:
			case EStatus.Report:
				// продолжаем
				_Status = EStatus.Finished;
				MainUIManager._m.IUIMainApi_Back(EBackType.NotExit, CPC.UI.EMenuPanelDialogButton.OK, false);
				return false;
			}
			return base.OnCancel();
		}

		/// <summary>
		/// Обработка кастомной кнопки
		/// </summary>
		/// <returns></returns>
		public override bool DoCustomButton() {
			switch (_Status) {
			case EStatus.Scanning:
				// прекращаем сканирование
				_Status = EStatus.Finished;
				StopScaning();
				return true;
			case EStatus.WaitReport:
			case EStatus.Report:
				_Status = EStatus.Finished;

				// применяем результат сканирования
				lock (m_CsScan) {
					_ScannerProcessor.ApplayScannerResult(null, true);
				}

				// выходим наверх
				MainUIManager._m.IUIMainApi_Back(EBackType.NotExit, CPC.UI.EMenuPanelDialogButton.OK, false);
				return true;
			}
			return base.DoCustomButton();
		}

		#endregion

		#region Private Dates 

		// объект блокировки для сканирования и завершения
		private object m_CsScan = 1;

		// Объект для сканирования
		private BaseEngineCP.EngineScannerApi _ScannerAPI;

		// режим сетевого устройства
		private bool _bIsNetworkMode;

		// Обработчик сканера
		private ProgDvbCommon.Scanner.ScannerProcessor _ScannerProcessor = null;

		// Параметры для сканера
		private ProgDvbCommon.Scanner.ScannerParams _Params = null;

		// Список найденных каналов для показа в списке каналов
		private List<Node> _ResultList = new List<Node>();

		// true -- идет работа страницы
		private bool _bIsWorking;

		// Обработчик клавиш
		private BaseListKeyImp _BaseListKeyImp;

		// Таймер, для получения текущего состоянию
		private System.Threading.Timer _Timer = null;

		// status, не null, если она создана
		private LabelModel _DebugStatus = null;

		// true, если сканнер был проинициализирован
		private bool _bScannerInited = false;

		// Обработка изменения состояния тюнера
		private void OnTunerStatus(BaseEngine.ENetworkConnectionStatus s, int bufferLevel, int peers) {
			UicApi.Owner.Threads_UIRun(() => {
				if (_bIsWorking) {
					if (_bIsNetworkMode) {

						// сетевой режим
						var gs = Main.GetCurrentState();
						_NetStatus.SetText(gs != null ? gs.GetNetworkTextState(s, bufferLevel, peers) : "");
					}
				}
			});
		}

		// Инициализация сканера
		private bool InitScanner() {

			Main.SetCurrentChannel(SetChannelParams.ParamsForStop());
			Main.CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType.MeldaTraEngine);
			lock (m_CsScan) {

				// только для первого раза
				if (_ScannerProcessor == null) {
					// The processor is created on the first start; a restored page starts the scan
					// again.
					_ScannerProcessor = new ProgDvbCommon.Scanner.ScannerProcessor();
					_ScannerProcessor.OnNewScan(_Params, this);
				}

				// инициализация сканера
				_ScannerAPI.AfterScanTransponder += _ScannerProcessor.OnAfterScanTransponder;

				// старт сканирования
				if (!_ScannerProcessor.Start())
					return false;
			}

			return true;
		}

		// Обработка таймера
		internal void OnTimer(Object v) {

			if (_ScannerProcessor == null)
				return;

			try {

				// для локальных устройств
				if (!_ScannerProcessor.Provider.GetDeviceID().IsNetDevice) {
					GraphPlaybackInfo.UpdateStaticByTimer();
				}
			} catch { }

			// копируем состояние
			GraphPlaybackInfo state = GraphPlaybackInfo.LastVaule;
			// The state is read on the timer thread, and only the captured snapshot is used on the
			// UI thread.
			UicApi.Owner.Threads_UIRun(() => {

				if (_bIsWorking) {

					if (state != null) {
						LevelInfoOrSignal signal = state.Signal;

						if (_bIsNetworkMode) {

							// сетевой режим
							var gs = Main.GetCurrentState();
							_NetStatus.SetText((gs == null) ? "" : gs.GetNetworkTextState(signal.m_NetworkStatus, signal.m_LevelOrBufferingPercent, signal.m_Peers));
						} else {

							// сигнал
							var gs = Main.GetCurrentState();
							_SignalLevel.SetValue(signal.m_LevelOrBufferingPercent,
								0,
								true);

							// качество
							_QualityLevel.SetValue(signal.m_QualityOrMinus,
								0,
								signal.m_QualityOrMinus >= 0);

							// состояние
							_UIState.SetValue(signal);

							// debug
							if (_DebugStatus != null) {
								// The debug line shows the traffic counter when the signal is
								// locked and traffic exists, "Locked" when the signal is locked
								// with no traffic, and blank otherwise.
								if (signal.m_bSignalLockedOrMinus > 0) {
									if (signal.m_TrafficCounter > 0) {
										_DebugStatus.SetText(signal.m_TrafficCounter.ToString());
									} else {
										_DebugStatus.SetText("Locked");
									}
								} else {
									_DebugStatus.SetText("");
								}
							}
						}

					} else {
						if (_NetStatus != null)
							_NetStatus.SetText("");
					}

					// время
					_ScannerProcessor.GetLeftAndElapsedTime(out TimeSpan left,
						out TimeSpan elapsed);

					// покажем прошедшее время, в любом случае
					_ElapsedTime.SetValueText(String.Format("{0:00}:{1:00}:{2:00}",
						elapsed.Hours,
						elapsed.Minutes,
						elapsed.Seconds));

					// Покажем время окончания
					_LeftTime.SetValueText(left == TimeSpan.Zero ? "" : String.Format("{0:00}:{1:00}:{2:00}",
						left.Hours,
						left.Minutes,
						left.Seconds));
					_LeftTime.SetVisible(left != TimeSpan.Zero);

					// UI
					UpdateFormDataProc();
				}
			});

			// завершение обработки трактов (на случай явных вылетов)
			if (_bScannerInited && _ScannerProcessor != null) {
				// The timer is the fallback completion path: once the processor reports zero
				// remaining transponders after initialisation, the page finishes itself. This can
				// run on every tick, so IScannerProcessorOwner_AfterFinish must tolerate repeated
				// calls; its first call disposes the timer, which limits later ticks.
				if (_ScannerProcessor.CurrentTransponderCount== 0) {
					lock (m_CsScan) {
						IScannerProcessorOwner_AfterFinish();
					}
				}
			} 
		}

		#endregion

		#region Scanner Processor Impl 

		/// <summary>
		/// Показать простой DeviceList
		/// </summary>
		public void IScannerProcessorOwner_ShowSimpleDeviceListForm() {
		}

		/// <summary>
		/// Создание Environment
		/// </summary>
		/// <param name="prov"></param>
		public void IScannerProcessorOwner_CreateEnvironment(Providers.Provider prov) {
			lock (m_CsScan) {

				// создаем проигрывающую сторону
				if (Main.EngineMode != EPlaybackEngineType.MeldaTraEngine) {
					Main.CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType.MeldaTraEngine);
				}

				// создаем сканер
				_ScannerAPI.Create(prov.ProviderParams,
					_ScannerProcessor.bBlindSearchMode);
			}
		}

		/// <summary>
		/// Обновление числа транспондеров
		/// </summary>
		/// <param name="count"></param>
		public void IScannerProcessorOwner_UpdateTranspondersCount(int count) {
			_ProgressBar.SetMax(count);
		}

		/// <summary>
		/// Обновление после пропуска транспондера
		/// </summary>
		public void IScannerProcessorOwner_UpdateAfterSkipTransponder() {
			m_bDataChanged = true;
			UpdateFormDataProc();
		}

		/// <summary>
		/// После завершения
		/// </summary>
		public void IScannerProcessorOwner_AfterFinish() {

			// Finished is set by Cancel and the custom button before StopScaning, so in that case
			// this call navigates back instead of building the report. A second call, from the
			// timer or the processor, finds the report already built.
			if (_Status == EStatus.Report)
				return;
			if (_Status != EStatus.Finished) {
				_Status = EStatus.Report;

				// обновляем НИТ
				lock (m_CsScan) {
					_ScannerProcessor.UpdateChannelsAfterScanner();
				}

				// если таймер создан, то убираем его
				if (_Timer != null) {
					_Timer.Dispose();
					_Timer = null;
				}

				// переключаемся в основной поток
				UicApi.Owner.Threads_UIRun(() => {

					// убираем левую панель
					_MainLayout.SetLeftVisible(false);

					// заголовок
					_ReportCaption.SetVisible(true);
					_ReportCaption.SetText(_ScannerProcessor.ChannelsCount > 0 ? Loc.GetString("Scanner_ReportHeader") : Loc.GetString("Scanner_ReportHeader_NoChannels"));

					// делаем контролы для справа
					Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_AddButtonsTo(this,
						_MainLayout.GetRightPanelGroup());

					// меняем Caption
					MainUIManager._m.IUIMainApi_SetMenuCaption(Loc.GetString("Scanner_Finished"));

					// обновляем список
					m_bDataChanged = true;
					UpdateFormDataProc();

					// When channels were found, OK is renamed for applying the result. Otherwise
					// only Cancel, relabelled as Back, stays visible.
					if (_ScannerProcessor.ChannelsCount > 0) {

						// Переименовываем кнопки
						Creater.ButtonsControl.SetButtonText(EMenuPanelDialogButton.OK, Loc.GetString("Button_OK"));
						Creater.ButtonsControl.SetButtonText(EMenuPanelDialogButton.Custom, Loc.GetString("Button_Back"));
						Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.Custom, false);

						Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.OK, true);
					} else {
						Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.Custom, false);
						Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.OK, false);
						Creater.ButtonsControl.SetButtonText(EMenuPanelDialogButton.Cancel, Loc.GetString("Button_Back"));
					}

				});
			} else {

				// уже была такая
				MainUIManager._m.IUIMainApi_Back(EBackType.NotExit, CPC.UI.EMenuPanelDialogButton.OK, false);
			}

		}

		/// <summary>
		/// После транспондер будет просканирован, включен и лочка
		/// </summary>
		public void IScannerProcessorOwner_AfterScanTransponder() {
			m_bDataChanged = true;
			// The next transponder is started on the UI thread under the lock, which serialises it
			// with stopping and applying the result.
			UicApi.Owner.Threads_UIRun(() => {
				lock (m_CsScan) {
					_ScannerProcessor.AsyncScanTransponder();
				}
			});
		}

		/// <summary>
		/// Просканируем транспондер
		/// </summary>
		/// <param name="tr"></param>
		public void IScannerProcessorOwner_ScanTransponder(TransponderInfo tr) {

			// уберем информацию об обработке
			if (_UIState != null) _UIState.SetValue(null);

			// сканирование обычного транспондера
			_ScannerAPI.ScanTransponder(tr);
		}

		/// <summary>
		/// Установка нового транспондера без сканирования (PLP)
		/// </summary>
		/// <param name="tr"></param>
		public void IScannerProcessorOwner_SetTransponder(TransponderInfo tr, BaseEngine.ProviderParams p) {

		}

		/// <summary>
		/// Cами сделаем Scan
		/// </summary>
		/// <param name="tr"></param>
		public bool IScannerProcessorOwner_BlindScan(BaseEngine.BlindScannerStepParams tr) {
			return false;
		}

		/// <summary>
		/// Информация о BlindSearche
		/// </summary>
		/// <param name="devID"></param>
		/// <returns></returns>
		public MisInfo IScannerProcessorOwner_GetMisInfo(DeviceID devID) {
			return null;
		}

		/// <summary>
		/// Информация об поддержке Deliviry Systems
		/// </summary>
		/// <returns></returns>
		public List<DeliverySystemInfo> IScannerProcessorOwner_GetDeliverySystemInfoList() {
			return null;
		}

		/// <summary>
		/// Получение каналов после сканирования транспондера
		/// </summary>
		/// <param name="list"></param>
		/// <param name="bReceiveAllChannels"></param>
		/// <param name="_locked"></param>
		/// <returns></returns>
		public bool IScannerProcessorOwner_GetChannelsAfterScan(List<Channel> list,
				bool bReceiveAllChannels,
				ref bool _locked) {

			Log.WriteLine("GetChannelsAfterScan 0");

			// With bReceiveAllChannels false, only channels past m_LastChannelsCount are
			// requested. A null result is reported to the processor as failure, and an empty list
			// counts as success without marking the data changed.
			List<Channel> ch_list = _ScannerAPI.GetChannels(bReceiveAllChannels ? 0 : m_LastChannelsCount,
				ref _locked);

			Log.WriteLine("GetChannelsAfterScan 1");

			if (ch_list == null)
				return false;

			// добавили
			list.AddRange(ch_list);

			if (ch_list.Count > 0)
				m_bDataChanged = true;

			return true;
		}

		#endregion

		#region UI 

		/// <summary>
		/// Обработка событий UI
		/// </summary>
		private void UpdateFormDataProc() {

			// нужно обновить данные
			if (!m_bDataChanged)
				return;

			// информация о транспондере
			TransponderInfo ti = _ScannerProcessor.CurrentTransponderInfo;
			if (ti != null) {
				if (_ScannerProcessor.Provider.GetTunerType() == ETunerTypes.ET_IPTV) {

					// IPTV
					_TransponderInfo.SetText(ti.m_Url);
				} else {
					StringBuilder miti_str = new StringBuilder();
					// The frequency and symbol rate are shown divided by 1000 using integer
					// division, so for example 11727000 is displayed as 11727.
					miti_str.Append((ti.m_Frequency / 1000).ToString());
					miti_str.Append(" - ");
					if (_ScannerProcessor.Provider.GetTunerType() == ETunerTypes.ET_DVB_S) {
						miti_str.Append(ti.m_IsVertPol ?
							"Vertical" :
							"Horizontal");
						miti_str.Append(" - ");
					}
					miti_str.Append((ti.m_SymbolRate / 1000).ToString());
					if (_ScannerProcessor.Provider.GetTunerType() == ETunerTypes.ET_DVB_S) {
						if (Values.IsDvbS2(ti.m_DvbModulationPack.Modulation)) {
							miti_str.Append(" - S2");
						}
					}

					_TransponderInfo.SetText(miti_str.ToString());
				}
			}

			// ProgressBar
			int ti_index = _ScannerProcessor.CurrentTransponderIndex;
			_ProgressBar.SetValue(ti_index);

			// вывод их в список каналов
			List<Node> new_channels = new List<Node>();
			int count = _ScannerProcessor.ChannelsCount;
			// Only channels added since the previous pass are turned into nodes. For example, with
			// m_LastChannelsCount 5 and count 8, indexes 5, 6 and 7 are processed.
			for (int i = m_LastChannelsCount; i < count; i++) {

				// получаем канал
				Channel ch = _ScannerProcessor.GetChannel(i);

				// только Radio и TV
				if (ch.GetChannelType() == EChannelType.ect_Data)
					continue;

				// вычисляем индекс в листе для перехода на него
				ch.m_IndexInSourceList = (ushort)i;

				// создаем для вывода в листе
				Node node = new Node(ch, null);

				// добавляем в лист, который будем выводить
				new_channels.Add(node);
			}

			// если каналы были добавлены, то добавляем заголовок для новой группы транспондеров
			if (new_channels.Count > 0 && ((int)_ScannerProcessor.Provider.GetAvailableFunctions() & (int)Providers.AvailableFunctions.NoChannelListGroups) == 0) {

				// решим, как будет создаваться Node для транспондера в списке каналов
				String str = ProgDvbCommon.Scanner.Static.GetTransponderCaptionForChannel(new_channels[0].Channel);

				// в списке каналов
				Node tr = new Node(str, new NodesCollection(), null);
				// The transponder caption is inserted at the head of the batch so it sits above
				// the channels it introduces, unless the provider reports
				// AF_NoChannelListGorups_OLD.
				new_channels.Insert(0, tr);
			}

			// первый раз, если ДВБ каналов не было, то добавим обработчик клавиш
			if (count > 0 && m_LastChannelsCount == 0) {

				// Обработчик клавиш
				_BaseListKeyImp = new BaseListKeyImp(this, true, false);
				_ChannelListModel.EnableFocusable(true);
			}

			// добавляем в UI, если надо
			if (new_channels.Count > 0) {
				_ResultList.AddRange(new_channels);
				_ChannelListModel.DirectNodesAccess.AddRange(new_channels);
				_ChannelListModel.RefreshList(_ChannelListModel.GetItemCount() - 1);

				// выбор позиции
				CpcApi.Owner.Threads_AsyncUIRun(() => {
					// Selecting the last item is deferred so it runs after the refresh has applied
					// the added nodes.
					_ChannelListModel.SelectItem(_ChannelListModel.GetItemCount() - 1,
						false);
				});
			}

			// The count is remembered even when every new channel was a data channel and was
			// skipped, so the next pass starts after them and never revisits them.
			m_LastChannelsCount = count;
			m_bDataChanged = false;
		}

		#endregion

		#region IChannelListModelOwner impl 

		/// <summary>
		/// Обработчик клавиш для списка
		/// </summary>
		/// <returns></returns>
		public BaseListKeyImp GetBaseListKeyImp() {
			return _BaseListKeyImp;
		}

		/// <summary>
		/// Клик по пункту
		/// </summary>
		/// <param name="position"></param>
		public void OnClick(int position) {
		}

		/// <summary>
		/// Длинный клик по пункту
		/// </summary>
		/// <param name="position"></param>
		public void OnLongClick(int position) {
		}

		#endregion

		#region BaseListKeyImp.IBaseListKeyImpOwner impl 

		public void IBaseListKeyImpOwner_SelectItem(int index) {
			if (_ChannelListModel != null)
				_ChannelListModel.SelectItem(index, false);
		}

		public bool IBaseListKeyImpOwner_IsEnabled(int index) {
			return true;
		}

		public bool IBaseListKeyImpOwner_IsBackButtonEnabled() {
			return true;
		}

		public void IBaseListKeyImpOwner_ToBackButton() {
			UicApi.Owner.FocusToBackButton();
		}

		public int IBaseListKeyImpOwner_GetItemCount() {
			return _ChannelListModel != null ? _ChannelListModel.GetItemCount() : 0;
		}

		public int IBaseListKeyImpOwner_GetCurrentItemIndex() {
			return _ChannelListModel == null ? -1 : _ChannelListModel.GetFocusIndex();
		}

		public int IBaseListKeyImpOwner_GetPageUpDownCount() {
			return _ChannelListModel == null ? 1 : _ChannelListModel.GetPageUpDownCount();
		}

		#endregion
	}
}
