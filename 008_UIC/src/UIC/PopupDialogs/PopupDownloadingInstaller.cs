/*
 * Downloads an installer from a URL into the download folder under a MyInst_ prefix, shows
 * progress, and on success installs the file and closes the application. InitElemets starts the
 * asynchronous download. The web client's progress and completion callbacks update the UI under a
 * lock, but only while the static _Dlg is set. BeforeDestory clears _Dlg, cancels, waits briefly
 * and destroys the client. OnAppStart removes MyInst_*.apk files left by earlier runs.
 */
using CPC;
using ExchangeHub;
using NoPCL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels.ComboBox;
using UIC.UIElemetModels.DateTimePicker;

namespace UIC.PopupDialogs
{
	class PopupDownloadingInstaller: PopupUIElemetsBaseContext
	{
		/// <summary>
		/// Set while the dialog is alive; the callbacks check it, so a download that ends after
		/// destruction touches no UI.
		/// </summary>
		private static PopupDownloadingInstaller _Dlg = null;

		private static object _cs = 1;

		protected string _Url;

		protected PclFile _FileName;

		private LabelModel _DetailsText;

		private ProgressBarModel _ProgressBar;

		private MyWebClient _WebClient = null;
        private System.Threading.ManualResetEvent m_evTermitate = new ManualResetEvent(false);
        private System.Threading.ManualResetEvent m_evDownloaded = new ManualResetEvent(false);

		public PopupDownloadingInstaller(DialogParams p)
		{
			_Url = p.Url;
		}

		public override string GetCaption()
		{
			return Loc.GetString("Downloading") + " " + Path.GetFileName(_Url);
		}

		public override string GetOKButtomCaptionOrNull()
		{
			return Loc.GetString("Button_WebSite");
		}

		public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
		{
			base.InitElemets(state, cr, owner);
			_Dlg = this;

			_ProgressBar = new ProgressBarModel(this, Creater.RootGroup);
			_DetailsText = new LabelModel(this, Creater.RootGroup, "", true, true, false);

			// The file name is the last path segment of the URL with the MyInst_ prefix, which
			// OnAppStart's cleanup pattern matches when the name ends in .apk.
			_FileName = GetDownloadPath().OpenFileInfo("MyInst_" + Path.GetFileName(_Url));

			try
			{
				_WebClient = NoPCL.API.Owner.WebClient_Create();

				_WebClient.AddDownloadFileCompletedProc(_WebClient_DownloadFileCompleted);
                _WebClient.AddDownloadProgressChangedProc(_WebClient_DownloadProgressChanged);

                _WebClient.DownloadFileAsync(new Uri(_Url), _FileName, this);
			}
			catch (Exception ex)
			{
				// A failure to create or start the client is only logged; the dialog stays open
				// and its progress bar never moves.
				TaskManager._m.m_Log.WriteLine(string.Format("Downloaded APK init ex: {0}", ex.ToString()));
			}

		}

		protected virtual PclFolder GetDownloadPath()
		{
			return UicApi.Owner.GetDownloadFolder();
		}

		public static void OnAppStart()
		{
			try
			{
				PclFolder d = UicApi.Owner.GetDownloadFolder();
				// Errors while listing or deleting are swallowed, so this cleanup never throws to
				// its caller.
				foreach (string p in d.GetShortFileNames(@"MyInst_*.apk"))
				{
                    d.OpenFileInfo(p).DeleteFile();
				}
			}
			catch
			{
			}
			
		}

        void _WebClient_DownloadProgressChanged(int progressPercentage, object userState, long TotalBytesToReceive, long ReceivedBytes)
        {
            lock (this)
            {
                if (_Dlg != null)
                {
                    TotalBytesToReceive = 36000000;

                    // The percentage is computed from the received bytes over the fixed total
                    // assigned just above, not from the reported values; for example, 9000000
                    // bytes received gives 25.
                    progressPercentage = (int)(((double)ReceivedBytes / (double)TotalBytesToReceive) * 100.0);

                    _ProgressBar.SetValue(progressPercentage);
                }
            }
        }

		private void _WebClient_DownloadFileCompleted(Exception error, bool cancelled, object userState)
		{
            PopupDownloadingInstaller _this = (PopupDownloadingInstaller)userState;
			string msg = "OK";
			if (cancelled)
				msg = "Canceled";
			if (error != null)
				msg = error.Message;

            TaskManager._m.m_Log.WriteLine(String.Format("Downloaded APK: {0} - {1}", _Url, error == null ? "OK" : error.ToString()));

            lock (this)
            {
                if (_Dlg != null)
                {
                    bool ok = false;

                    // Only a real error that is not a cancellation is shown to the user; any other
                    // outcome counts as success.
                    if (error != null && !cancelled)
                    {
                        _DetailsText.SetText(error.Message);
                        _ProgressBar.SetVisible(false);

                    }
                    else
                    {
                        ok = true;
                    }
                    // Signalled before any install starts so that the wait in BeforeDestory can
                    // return.
                    m_evDownloaded.Set();
                    if (ok)
                    {
                        // Install is posted to the UI thread, since this callback comes from the
                        // web client.
                        UicApi.Owner.Threads_UIRun(() =>
                        {
                            OnFinishDownload(ok);
                        });
                    }
                }
            }

		}

		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{
			UicApi.Owner.GetOSDepended().OpenURL(CPC.Helpers.StartUrls.MeldaTra_Com_Update);
			return LeftMenuPageModelContext.EResult.Normal;
		}

		void OnFinishDownload(bool ok)
		{
			if (_Closing)
				return;
			_Closing = false;
			if (ok)
			{
				Install();
			}
		}

        protected virtual void Install()
        {
            // The app is closed straight after the file is handed to the installer.
            UicApi.Owner.InstallApk(_FileName.onlyWin32GetFileName());

            MainLifeCycle._m.DoCloseApplication();
        }

        #region Dispose

        public override void BeforeDestory()
		{
			try
			{
				// Cleared first so that progress or completion callbacks arriving during the
				// cancel skip their UI work.
				_Dlg = null;
				if (_WebClient != null)
				{
					_WebClient.CancelAsync();
				    System.Threading.WaitHandle[] arr = new System.Threading.WaitHandle[] { m_evTermitate,m_evDownloaded};
					// Waits at most 500 ms for either event, then destroys the client regardless
					// of which event fired.
					System.Threading.WaitHandle.WaitAny(arr, 500);

					NoPCL.API.Owner.WebClient_Destroy(_WebClient);
					_WebClient = null;
				}
			}
			catch
			{
			}
		}

		#endregion

		#region New version founded

		private bool _Closing = false;

		private string MakeDetailsText(List<string> details)
		{
			StringBuilder sb = new StringBuilder();
			if (details != null)
			{
				foreach (string s in details)
				{
					sb.AppendLine(s);
				}
			}
			return sb.ToString().Trim();
		}
		#endregion
	}
}
