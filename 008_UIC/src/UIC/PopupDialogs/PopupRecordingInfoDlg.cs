/*
 * Shows live status for one recording: elapsed duration, file size and free disk space, refreshed
 * twice a second. When the recording's graph has a description, the popup also shows the channel
 * and the file path, and uses the graph caption as its title. The status is fetched on the timer
 * thread under _csTimer, and the labels are updated on the UI thread under the same lock. The
 * Cancel button, captioned Stop, closes the graph or stops the record process.
 */
using System;
using System.Text;

using UIC.UIElemetModels;

using CPC;
using BaseEngine;
using BaseEngineCP;
using Helpers = CPC.Helpers;

namespace UIC.PopupDialogs
{
    class PopupRecordingInfoDlg : PopupUIElemetsBaseContext
    {

        /// <summary>
        /// The recording being shown; taken directly from Tag or found inside the graph.
        /// </summary>
        private RecordProcessID _RecordID;
        
        /// <summary>
        /// Null unless Tag was a graph; OnCancel uses it to choose between closing the graph and
        /// stopping the record.
        /// </summary>
        private BaseEngineCP.BaseXtvGraph2 _Graph;

        /// <summary>
        /// The latest status snapshot; it is replaced on each timer tick and read by UpdateStatus.
        /// </summary>
        private RecordStatus _RecordStatus;

        private LabelModel _DurationLabel;
        private LabelModel _SizeLabel;
        private LabelModel _FreeLabel;

        private System.Threading.Timer _Timer;

        private GraphDescription _GraphDescription;

        private bool _bWorking = true;

        private Object _csTimer = new Object();
                

        public PopupRecordingInfoDlg(DialogParams p) 
        {
            // The "as" cast yields null for any non-graph Tag, which is then cast to
            // RecordProcessID; other Tag types make that cast throw.
            _Graph = p.Tag as BaseXtvGraph2;
            if (_Graph == null) _RecordID = (RecordProcessID)p.Tag;
            else _RecordID = _Graph.IsAnyRecordingInGraph();

            // The first snapshot feeds GetCaption and the first UpdateStatus, before the timer
            // ever runs.
            _RecordStatus= _RecordID.GetStatus();
            _GraphDescription = ProgDvbCommon.MultiChannel.MultiChannelManagerBase.g_MultiChannelManagerBase.GetGraphDescription(_RecordID.GetGraphID());
        }

        public override string GetCaption()
        {
            if(_GraphDescription!=null)return _GraphDescription.m_Caption;
            else return Helpers.MyFolders.RemoveDataPathIfNeed(_RecordStatus.m_FileName);
        }

        public override string GetCancelCaption()
        {
            return Loc.GetString("Stop");
            
        }
        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);

            _DurationLabel = new LabelModel(this, Creater.RootGroup, "", false, false, false);
            _SizeLabel = new LabelModel(this, Creater.RootGroup, "", false, false, false);
            _FreeLabel = new LabelModel(this, Creater.RootGroup, "", false, false, false);

            // Extra rows are added only when the graph description was found; otherwise only the
            // three status labels show.
            if (_GraphDescription != null)
            {
                Creater.CreateDivLiveView(Creater.RootGroup);

                BaseTypes.Channel channel=ChList.ChannelList._m.FindChannel(_GraphDescription.m_ChannelID);
                if(channel!=null)new LabelModel(this, Creater.RootGroup, Loc.GetString("Channel")+": "+channel.m_Caption, false, false, false);
                new LabelModel(this, Creater.RootGroup, Helpers.MyFolders.RemoveDataPathIfNeed(_RecordStatus.m_FileName), false, false, false);
                
            }

            // Fills the labels at once, so they are not blank until the first tick 100 ms later.
            UpdateStatus();

            if (_Timer == null)
            {
                _Timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), this, 100, 500);
            }
        }

        private void UpdateStatus()
        {
            TimeSpan ts = DateTime.UtcNow - _RecordStatus.m_UtcStartTime;
            // Truncating to whole seconds removes the fraction from the "c" format: 83.7 s prints
            // as 00:01:23.
            ts = TimeSpan.FromSeconds((int)ts.TotalSeconds);
            _DurationLabel.SetText(Loc.GetString("Duration") + ": " + ts.ToString("c"));
            _SizeLabel.SetText(Loc.GetString("Size") + ": " + Tools.MyStrings.MyInt64SizeToString(_RecordStatus.m_FileSize));
            _FreeLabel.SetText(Loc.GetString("Free on disk") + ": " + Tools.MyStrings.MyInt64SizeToString(_RecordStatus.m_FreeOnDisk));
        }


        private static Object _cs = new Object();
        private void OnTimer(Object v)
        {
            lock(_csTimer)
            {
                if (!_bWorking) return;
                // GetStatus runs on the timer thread, so the UI thread only reads the result.
                _RecordStatus = _RecordID.GetStatus();

                UicApi.Owner.Threads_UIRun(new Action(() =>
                {
	                lock(_csTimer)
	                {
		                // this could later, and we should check our work is already undone
		                if (_bWorking)
		                {
		                    UpdateStatus();
		                }
                	}
                }));
            }
        }
        
        public override bool OnCancel()
        {
            // The result of base.OnCancel is ignored, and false is always returned.
            base.OnCancel();
            // A graph is closed as a whole; without one only the record process is stopped.
            if (_Graph != null) _Graph.Close();
            else _RecordID.Stop();
            return false;
        }

        public override void BeforeDestory()
        {
            try
            {
	            lock(_csTimer)
	            {
	                // Clearing the flag under the lock makes UI callbacks that are already queued
	                // skip UpdateStatus.
	                _bWorking = false;
	                if (_Timer != null) _Timer.Dispose();
	                _Timer = null;
                }
            }
            catch
            {
            }
        }

    }
}
