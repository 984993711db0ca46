/*
 * Supplies the console host's engine layer. ConsoleEngines passes native engine questions (whether
 * it is possible or started, MAC, platform API, scanner API) to EngineStandInApi. It reports no
 * AMCodec or MediaCodec decoders, no codecs and no cast devices, and an empty external-player
 * list. Its only state is the external player package name and the Chromecast-enabled flag, and
 * both are simply stored and returned. ConsoleMediaPlayer, in the second namespace block, prints
 * each request, remembers the last URL and tells its owner at once that the connection is Ready.
 */
using System.Collections.Generic;
using System.Text;
using CPC.Engines;
using UIC;
using UIC.Engines.ProgEngine;
using EngineStandIn;
using EngineScannerApi = BaseEngineCP.EngineScannerApi;
using ECodecPossible = CPC.Engines.ProgEngine.ECodecPossible;

namespace Example
{
    /// <summary>
    /// The host's engines: the native engine is its stand-in (stubs/EngineStandIn); there are no
    /// platform decoders, external players or cast devices on a console.
    /// </summary>
    public class ConsoleEngines : UicApi.IAdcEngines, UicApi.IChromecastApi
    {
        /// <summary>
        /// Given once in the constructor; every engine query goes through this same instance.
        /// </summary>
        readonly EngineStandInApi _Engine;
        string _ExternalPlayer = "";
        bool _ChromecastEnabled = false;

        public ConsoleEngines(EngineStandInApi engine)
        {
            _Engine = engine;
        }

        /// <summary>
        /// The start, stop and exit hooks do nothing on this host.
        /// </summary>
        public void OnStart()
        {
        }

        public void OnStop()
        {
        }

        public void AudioAndroidOnExit()
        {
        }

        public string GetEngineModeCaption(EnginesSettings.EEngine m)
        {
            // Only EEngine.ProgDVBEngine gets EngineStandInApi.EngineName; every other engine
            // shows its enum name.
            return m == EnginesSettings.EEngine.ProgDVBEngine ? EngineStandInApi.EngineName : m.ToString();
        }

        public bool IsProgEnginePossible()
        {
            return _Engine.IsPossible();
        }

        public bool IsProgEngineLoaded()
        {
            // "Loaded" here means the engine's Started flag, so it is false until that engine has
            // been started.
            return _Engine.Started;
        }

        /// <summary>
        /// Always false: this host has neither AMCodec nor MediaCodec decoders, and
        /// GetCodecsPossible answers ECP_NONE to match.
        /// </summary>
        public bool IsAmcodecPossible()
        {
            return false;
        }

        public bool IsMediaCodecsPossible()
        {
            return false;
        }

        public ECodecPossible GetCodecsPossible()
        {
            return ECodecPossible.ECP_NONE;
        }

        public void GetCodecsText(string header, StringBuilder sb, bool NeedAudio)
        {
            // Writes the header and one fixed line, and ignores NeedAudio.
            sb.AppendLine(header);
            sb.AppendLine("  no decoders on this host");
        }

        public List<string> GetCodecList(EChannelCodecClass type, bool onlySupporttedByEngine)
        {
            return new List<string>();
        }

        public bool WinCodecs_ShowNativeCondecDialog(string caption, string id)
        {
            return false;
        }

        public Dictionary<string, string> WinCodecs_GetGraphCodecs()
        {
            return new Dictionary<string, string>();
        }

        public Dictionary<string, string> GetExtPlayersListPkgToCaption(out string currentPkg)
        {
            // Returns the stored package name as the current one even though the list of players
            // is always empty.
            currentPkg = _ExternalPlayer;
            return new Dictionary<string, string>();
        }

        public string ExternalPlayer_GetPackageName()
        {
            return _ExternalPlayer;
        }

        public void ExternalPlayer_SetPackageName(string s)
        {
            // Null is stored as "", so ExternalPlayer_GetPackageName never returns null.
            _ExternalPlayer = s ?? "";
        }

        public string GetMAC()
        {
            return _Engine.CPP_GetMAC();
        }

        public string GetSerialNumber()
        {
            // The serial number comes from the static HardwareID, not from the engine instance.
            return EngineStandInApi.HardwareID();
        }

        public EnginePlatformApi GetEnginePlatformApi()
        {
            return _Engine;
        }

        public EngineScannerApi GetScannerAPI()
        {
            return _Engine._ScannerAPI;
        }

        #region IChromecastApi

        public bool Chromecast_IsPossible()
        {
            return false;
        }

        /// <summary>
        /// Leaves the given list untouched and reports zero devices.
        /// </summary>
        public int Chromecast_GetDevicesList(List<ChromecastDeviceInfo> list)
        {
            return 0;
        }

        public int Chromecast_AllowedDevicesCount()
        {
            return 0;
        }

        public bool Chromecast_IsEnabled()
        {
            return _ChromecastEnabled;
        }

        /// <summary>
        /// The flag is only stored; Chromecast_IsPossible stays false whatever it holds.
        /// </summary>
        public void Chromecast_SetEnabled(bool v)
        {
            _ChromecastEnabled = v;
        }

        public void Chromecast_CastClick(bool longPress)
        {
            ConsoleHost.Say("[cast] no cast devices on this host");
        }

        #endregion
    }
}

namespace Example
{
    /// <summary>
    /// The console's media player (the platform player that MediaPlayerPlus drives): it prints
    /// what it is asked to play and reports that it plays.
    /// </summary>
    public class ConsoleMediaPlayer : CPC.Engines.MP.BaseUIPlayerImplementation
    {
        /// <summary>
        /// Static, so it holds the URL of the latest Play call across all instances.
        /// </summary>
        public static string LastUrl;
        public float Volume = 1;

        public ConsoleMediaPlayer(IMediaPlayerImpOwner owner) : base(owner)
        {
        }

        public override void Play(PlayParams p)
        {
            LastUrl = p.Url;
            ConsoleHost.Say("[media player] plays " + p.Url);
            // Reports the Ready status straight after printing, so the owner sees playback as
            // connected without any real loading.
            _Owner.IMediaPlayerImpOwner_SetState(false, BaseEngine.ENetworkConnectionStatus.Ready, 0);
        }

        public override void DoPlay() { ConsoleHost.Say("[media player] play"); }
        public override void DoPause() { ConsoleHost.Say("[media player] pause"); }
        public override void MPStop() { ConsoleHost.Say("[media player] stopped"); }
        public override void DestroyMediaPlayer(string reason) { ConsoleHost.Say("[media player] closed"); }
        public override void SetSurface(BaseEngineCP.MySurfaceWrapper surface, bool fake) { }
        public override void OnDestorySurface() { }
        /// <summary>
        /// The volume is only stored in the field; nothing is played, so it has no audible effect.
        /// </summary>
        public override void SetVolume(float volume) { Volume = volume; }
        public override void intSetVideoPanelInterface(IVideoPanelOfPlayer ipi) { }

        /// <summary>
        /// Offers no equalizer: it returns null and sets isPossibleNow to false, whatever force is.
        /// </summary>
        public override IEqualizerImplementation GetOrCreaeteEqualizer(bool force, out bool isPossibleNow)
        {
            isPossibleNow = false;
            return null;
        }
    }
}
