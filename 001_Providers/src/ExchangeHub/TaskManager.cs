/*
 * Runs one background worker that takes update tasks from a queue and executes them one at a time.
 * Each task goes through a remote modification-time check, a prepare step, and then an offline
 * update or a file or stream download, after which the provider's guide may be saved. The timer,
 * the UI and finished tasks feed the queue through AddTasks, which sorts and deduplicates the
 * tasks and restarts the worker when needed. The queue is guarded by an auto-reset event used as a
 * lock, paired with a termination event so that a pending stop beats the lock. The current task is
 * guarded by a monitor on that termination event. Start must run before AddTasks, and OnExit stops
 * the timer, the web client and the worker.
 */
using EPG;
using System;
using System.Collections.Generic;
using System.Threading;
using NoPCL;
using System.Net;
using System.Linq;

namespace ExchangeHub
{
	public class TaskManager
	{
		/// <summary>
		/// Start parameters; OnTimer reads the force-update flag and clears it after its first
		/// automatic check.
		/// </summary>
		TaskManagerStartParams _TaskManagerStartParams;
		public BaseTypes.ISyncController m_SyncControl;

		/// <summary>
		/// The termination event comes first and the lock event second. WaitAny returns the lowest
		/// signalled index, so a result of 1 means the lock was taken and the holder must Set
		/// m_evLock again. A result of 0 means a stop is pending and the lock is not held.
		/// </summary>
		WaitHandle[] m_LockWaitHandles;
		DateTime _StartTime;
		NoPCL.Timer m_Timer;
		public ExchangeHub.AppUpdate.NewVersionNotificator NewVersionNotificator = new ExchangeHub.AppUpdate.NewVersionNotificator();
		private List<Task> m_Tasks = new List<Task>();

		public AutoUpdateSettings Settings = new AutoUpdateSettings();

		public Tools.Log m_Log = null;
		NoPCL.Thread m_Thread = null;

		/// <summary>
		/// Starts signalled so the first waiter gets the queue; as an auto-reset event it admits
		/// one holder at a time and is not reentrant.
		/// </summary>
		AutoResetEvent m_evLock = new AutoResetEvent(true);
		ManualResetEvent m_evDownloaded = new ManualResetEvent(false);
		/// <summary>
		/// Stays set while the queue may hold tasks, so the worker keeps looping; only the worker
		/// resets it, when it finds the queue empty.
		/// </summary>
		ManualResetEvent m_evTaskPresent = new ManualResetEvent(false);
		ManualResetEvent m_evNotPaused = new ManualResetEvent(true);
		/// <summary>
		/// While true, the worker drops each task it dequeues without running it and skips its
		/// end-of-queue step; set during cancellation and on exit.
		/// </summary>
		bool m_bSkipAfterDoAllTasks = false;
		bool m_bStopThread = false;
		internal ManualResetEvent m_evTermitate = new ManualResetEvent(false);
		ManualResetEvent m_evCancelCurrentTask = new ManualResetEvent(false);

		/// <summary>
		/// Task the worker is executing; it is read and written under a lock on m_evTermitate so
		/// that the cancel calls can abort it.
		/// </summary>
		Task m_CurrentTask = null;
		internal StateInfoStore m_StateInfoStore = new StateInfoStore();
		bool _bFirstStepTimer = true;
		/// <summary>
		/// Default interval of 24 hours, used by the schedule checks for guide links and DVB
		/// tables.
		/// </summary>
		TimeSpan m_AutoUpdateInternal = new TimeSpan(24, 0, 0);

		/// <summary>
		/// Task just taken from the queue, kept after m_CurrentTask is cleared so the error report
		/// and the GetState count can still use it.
		/// </summary>
		Task m_TempTask = null;
		public static TaskManager _m = new TaskManager();

		/// <summary>
		/// Written by the download completion callback before m_evDownloaded is set, then read by
		/// DownloadFile after its wait.
		/// </summary>
		Task.EResult _DownloadResult = Task.EResult.OK;
		string LastDownloadError = null;

		public TaskManager()
		{
			m_LockWaitHandles = new WaitHandle[] { m_evTermitate, m_evLock };
		}

		MyWebClient m_WebClient = null;
		public static Dictionary<string, string> g_CustomHeaders = null;
		public static string g_CustomUserAgent = null;
		public void Start(TaskManagerStartParams pp)
		{
			// A second call while the worker exists is ignored.
			if (m_Thread != null) return;
			_TaskManagerStartParams = pp;
			ExchangeHub.AppUpdate.NewVersionNotificator._bEnabledByCustom = pp.EnableVersionCheck;

			m_Log = new Tools.Log(PEMain.st.InitParameters.LogsPath, "UI_Updating.log", Tools.Log.bEnabledLogs);
			m_Log.WriteLine("TaskManager Init");

			// Command-line runs still start the worker; it is OnTimer that skips automatic checks
			// in that case.
			if (PEMain.st.InitParameters.bCommandLinePresent) {
				m_Log.WriteLine("Ignore tasks because some command line parameters!!!");
			} 

			m_SyncControl = PEMain.st.InitParameters.SyncController;
			Settings.LoadSettings();

			_StartTime = DateTime.UtcNow;

			m_CurrentTask = null;
			m_bSkipAfterDoAllTasks = false;
			m_bStopThread = false;

			m_evTermitate.Reset();
			m_evNotPaused.Set();

			//    запустили поток
			m_Thread = API.Owner.Thread_Create(ThreadProc, "ExchangeHubThread", true);

			m_Timer = API.Owner.Timer_Create(1000, OnTimer, 300);

		}

		// после того как окно создали, должны позвать этот метод
		public void AfterUIinit()
		{
			List<Task> rslt = new List<Task>();
			NewVersionNotificator.TryCheck(Task.EForceMode.None, rslt);        // этот мотод может нам толкануть таск с обновлением версии либо не толкануть
			// AddTasks refuses tasks until Start has created the worker, so this must run after
			// Start.
			AddTasks(rslt);
		}
		public void Pause()
		{
			if (m_Log != null) m_Log.WriteLine("Puase");
			m_evNotPaused.Reset();
		}
		public void Resume()
		{
			if (m_Log != null)
			{
				m_Log.WriteLine("");
				m_Log.WriteLine("Resume");
			}
			m_evNotPaused.Set();
		}
		public void StopAllExludeSave()
		{
			if (m_Log != null) m_Log.WriteLine("StopAllExludeSave");

			EpgInstance.MainStorage.StopLoadingOperation();

			// Signalling termination makes the worker's prepare, download and stream waits return
			// early. CancelAllTasks still clears the queue because it waits on m_evLock alone.
			m_evTermitate.Set();
			CancelAllTasks();

			try
			{
				if (m_pHttpWebRequest != null)
					m_pHttpWebRequest.Abort();
			}
			catch { }

			// Reset afterwards so the worker stops spinning on the termination event and goes back
			// to waiting for new tasks.
			m_evTermitate.Reset();

		}
		public void OnExit()
		{
			if (m_Log != null) m_Log.WriteLine("OnExit");
			API.Owner.Timer_Destroy(m_Timer);
			m_Timer = null;

			EpgInstance.MainStorage.StopLoadingOperation();    

			if (m_WebClient != null)  API.Owner.WebClient_Destroy(m_WebClient);
			m_WebClient = null;

			if (m_Thread == null) return;
			// Both flags are set before the termination event, so on waking the worker drops any
			// dequeued task and leaves its loop.
			m_bSkipAfterDoAllTasks = true;
			m_bStopThread = true;
			m_evTermitate.Set();
			if (m_pHttpWebRequest != null)
				m_pHttpWebRequest.Abort();

			API.Owner.Thread_WaitForFinish(m_Thread, TimeSpan.FromSeconds(10));      // 10 сек типа ждем нишкит завершится
			m_Thread = null;
		}

		/// <summary>
		/// Orders tasks by sort index ascending, then tasks without a guide provider before those
		/// with one, then by device ID ascending. Example: indexes 2 and 1 return 1, so the second
		/// task sorts first; equal indexes with provider IDs 5 and 9 return -1.
		/// </summary>
		static int CompareTasksGuideAtLast(Task a, Task b)
		{
			int rel1 = (int)a.GetSortIndex();
			int rel2 = (int)b.GetSortIndex();
			if (rel1 != rel2) return rel1 - rel2;
			Providers.Provider p1 = a.GetProviderForGuide();
			Providers.Provider p2 = b.GetProviderForGuide();
			if (p1 == null || p2 == null)
			{
				// With one provider missing, the missing side counts 0 and the other 1, so the
				// task without a provider comes first; if both are missing the result is 0.
				return (p1 == null ? 0 : 1) - (p2 == null ? 0 : 1);
			}
			uint id1 = p1.GetDeviceID().All;
			uint id2 = p2.GetDeviceID().All;
			if (id1 > id2) return 1;
			if (id1 < id2) return -1;
			return 0;
		}

		public bool AddTasks(List<Task> tasks)
		{
			// Returns false for an empty batch or before Start. It returns true whenever the lock
			// is taken, even if every task was a duplicate.
			if (tasks == null || tasks.Count == 0) return false;
			if (m_Thread == null)
			{
				if (m_Log != null) m_Log.WriteLine("Thread=0 in AddTasks");
				return false;
			}
			// Sorts the caller's list in place, so the batch is appended to the queue in this
			// order.
			tasks.Sort(CompareTasksGuideAtLast);
			bool bAdded = false;
			if (WaitHandle.WaitAny(m_LockWaitHandles, TimeSpan.FromSeconds(5), false) == 1)
			{
				foreach (Task t in tasks)
				{
					// A task with a class ID is dropped if the current task or any queued task
					// already has that ID. Each accepted task joins m_Tasks at once, so duplicates
					// within the same batch are dropped too. Tasks without an ID are always
					// queued.
					if (!string.IsNullOrEmpty(t.m_UniqClassID))
					{
						bool bPresent = (m_CurrentTask != null && m_CurrentTask.m_UniqClassID == t.m_UniqClassID);
						if (!bPresent)
						{
							foreach (Task tr in m_Tasks)
							{
								if (tr.m_UniqClassID == t.m_UniqClassID)
								{
									bPresent = true;
									break;
								}
							}
						}
						if (!bPresent)
						{
							m_Log.WriteLine("Added task. " + t.GetUICaption());
							m_Tasks.Add(t);
						}
						else
						{
							m_Log.WriteLine("ClassID already in tasks");
						}
					}
					else
					{
						m_Tasks.Add(t);
					}
				}
				// Refreshes the displayed task list while the lock is still held.
				UnsafeUpdateStackInfo(true, m_CurrentTask);

				bAdded = true;
				m_evTaskPresent.Set();    // если таски таки добавили то  сетим  это событие  
				
				m_evLock.Set();
			}
			else
			{
				m_Log.WriteLine("AddTasks skiped");      // то бишь не смогли заблокировать
			}
			try
			{
				// Restarts the worker when its thread is not alive and no termination is pending;
				// the zero timeout only tests the event.
				if (!API.Owner.Thread_IsAlive(m_Thread) && !m_evTermitate.WaitOne(TimeSpan.FromSeconds(0), false))     // если тред не жив 
				{
					API.Owner.Thread_Start(m_Thread);            //  стартуем таки
				}
			}
			catch (Exception ex)
			{
				// If the thread fails to start, the whole queue is cleared, not only this batch,
				// and false is returned.
				m_Log.WriteLine("Error! Clear tasks list. " + ex.ToString());
				m_Tasks.Clear();
				bAdded = false;
			}
			return bAdded;
		}

		public StateInfo GetState()                          
		{
			// Counts queued tasks that are not service tasks, plus the task in flight. If the lock
			// is not taken within five seconds, or a stop is pending, only the in-flight task is
			// counted.
			lock (m_evTermitate)
			{
				List<Task> ts = new List<Task>();
				if (WaitHandle.WaitAny(m_LockWaitHandles, TimeSpan.FromSeconds(5), false) == 1)
				{
					ts.AddRange(m_Tasks);
					m_evLock.Set();
				}
				int nCount = 0;
				foreach (Task t in ts)
				{
					if (!t.m_bIsServiceTask)
						nCount++;
				}
				ts = null;
				if (m_TempTask != null && !m_TempTask.m_bIsServiceTask)
					nCount++;
				m_StateInfoStore.UpdateTaskCount(nCount);
			}
			return m_StateInfoStore.GetStateInfo();
		}
		public DateTime statusTimeOfLastFinishOrMax
		{
			get { return m_StateInfoStore.TimeOfLastFinishOrMax; }
		}
		public void statusResetTimeOfLastFinish()
		{
			m_StateInfoStore.ResetTimeOfLastFinish();
		}
		public string GetStateText()
		{
			return m_StateInfoStore.GetStateText();
		}
		public void CancelCurrentTask()
		{
			lock (m_evTermitate)
			{
				if (m_CurrentTask != null) m_CurrentTask.Abort();
				m_evCancelCurrentTask.Set();   
			}
		}
		public void CancelAllTasks()  
		{
			// While this flag is set, the worker drops any task it dequeues and skips its
			// end-of-queue step until the queue is cleared.
			m_bSkipAfterDoAllTasks = true;
			// Waits on m_evLock alone, so the queue can be cleared while termination is signalled.
			// If the lock is not taken within five seconds, the queue is left as it is.
			if (m_evLock.WaitOne(TimeSpan.FromSeconds(5), false))
			{
				for (int i = 0; i < m_Tasks.Count; i++)
				{
					// Each queued task is told it was canceled, with an empty list for follow-up
					// tasks, and is then destroyed.
					m_Tasks[i].OnFinish(Task.EResult.Canceled, new List<Task>());
					m_Tasks[i].Destroy();
				}
				m_Tasks.Clear();

				TaskReportManager._m.OnCancel();

				m_evLock.Set();
			}
			// The current task is aborted even when the queue lock was not obtained.
			lock (m_evTermitate)
			{
				if (m_CurrentTask != null) m_CurrentTask.Abort();
				m_evCancelCurrentTask.Set();     //  отменить текущий  таск
			}

			m_bSkipAfterDoAllTasks = false;
			m_StateInfoStore.Clear();
		}
		public static TimeSpan DefaultUpdateInterval {  get { return _m.m_AutoUpdateInternal; }  }     // геттер над интервалом обновления
		void OnTimer()
		{
			if (m_Thread == null) return;    // тред создан ?
			// For the first three seconds after Start, ticks return at once. After that the timer
			// interval is changed to 60000 and the checks begin.
			if (_bFirstStepTimer)     
			{
				if (DateTime.UtcNow - _StartTime < TimeSpan.FromSeconds(3)) return;
				_bFirstStepTimer = false;
				API.Owner.Timer_ChangeInterval(m_Timer, 60000);
			}
			if (AutoUpdateSettings.bDebugAutoUpdateDisable) return;
			if (PEMain.st.InitParameters.bCommandLinePresent) return;
			UpdateProviderRequestParams.EIntervalMode intervalMode;
			// A forced start makes only the first check run in Manual mode, because the flag is
			// cleared at the end of that tick.
			if (_TaskManagerStartParams.IsForceStartUpdateAll)
			{
				intervalMode = UpdateProviderRequestParams.EIntervalMode.Manual;
			}
			else
			{
				intervalMode = UpdateProviderRequestParams.EIntervalMode.ByTimer;
			}

			List<Task> listTasks = new List<Task>();
			CheckAll(Task.EForceMode.ShowError, listTasks, intervalMode);
			if (listTasks.Count > 0)
			{
				m_Log.WriteLine("Automatic updating ... " + listTasks.Count.ToString());
				_m.AddTasks(listTasks);
			}
			_TaskManagerStartParams.IsForceStartUpdateAll = false;
		}

		public void CheckAll(Task.EForceMode force, List<Task> list, UpdateProviderRequestParams.EIntervalMode IntervalMode)
		{
			m_Log.WriteLine(String.Format("Check all {0} {1}", IntervalMode, force.ToString()));
			// The version check may add its task to the result list before providers, guide links
			// and DVB tables are scanned.
			UpdateProviderRequestParams p = new UpdateProviderRequestParams(list, force);
			p.bNeedChannelList = true;
			p.bNeedEpg = _TaskManagerStartParams.IsNeedUpdateEpgOnSecondStep;
			p.IntervalMode = IntervalMode;
			NewVersionNotificator.TryCheck(p.ForceMode, p.Result);
			GetAllTasks(p);
		}
		public void GetGlobalGuideLinks(UpdateProviderRequestParams p)
		{
			DateTime unused;
			// The out value of the schedule check becomes each task's minimum files time, which
			// later drives the remote modification-time check.
			if (Settings.IsGoodTimeForElement("GuideLinks", p, DefaultUpdateInterval, out unused))
			{
				// ForList mode only lists the tasks, so the last update time is stamped in the
				// other modes only.
				if (p.IntervalMode != UpdateProviderRequestParams.EIntervalMode.ForList)
				{
					_m.Settings.SetElementLastUpdateTimeUtc("GuideLinks", p.UtcNow);
					m_Log.WriteLine("Guide links timer mark " + p.IntervalMode.ToString());
				}
				List<XmlTvSource> aliasList = new List<XmlTvSource>();
				Settings.GetXmlTvSources(aliasList);

				foreach (XmlTvSource alias in aliasList)
				{
						// Creates one guide download task per XMLTV source; the manual flag is
						// true only in Manual mode.
						GuideDownloaderTask task = new GuideDownloaderTask(alias, null, p.ForceMode, alias.GetAlias(), (p.IntervalMode == UpdateProviderRequestParams.EIntervalMode.Manual),"");

						task.m_UtcMinFilesDateTime = unused;
						p.Result.Add(task);
						m_Log.WriteLine( "Guide links new task:"+ alias.Url);
				}
			}
			return;
		}
		public void GetAllTasks(UpdateProviderRequestParams p)
		{
			// Provider tasks are gathered first, then the global guide links, then the DVB tables
			// index task.
			Providers.ProvidersManager._m.GetTaskListForUpdateAllProviders(p);
			GetGlobalGuideLinks(p);

			DateTime unused;
			if (Settings.IsGoodTimeForElement("DVBtables", p, DefaultUpdateInterval, out unused))
			{
				if (Providers.TvSourcesManager._m.IsRequestDVBTables())
				{
					bool bForEnd;   
					FilesIndexTask task = new FilesIndexTask(p.ForceMode, out bForEnd, unused, "");
					if (!bForEnd)
						p.Result.Add(task);
				}
				// The DVB tables time is stamped even when no index task is requested or queued,
				// except in ForList mode.
				if (p.IntervalMode != UpdateProviderRequestParams.EIntervalMode.ForList)
				{
					_m.Settings.SetElementLastUpdateTimeUtc("DVBtables", p.UtcNow);
				}
			}
		}

		/// <summary>
		/// Builds the caption list, with the current task first when requested and then the queue
		/// in order, and passes it to the state store. Callers must hold the queue lock.
		/// </summary>
		void UnsafeUpdateStackInfo(bool includeCurrent, Task task)
		{
			List<string> list = new List<string>();
			if (includeCurrent && m_CurrentTask != null)
			{
				list.Add(m_CurrentTask.GetUICaption());
			}
			foreach (Task t in m_Tasks)
			{
				list.Add(t.GetUICaption());
			}
			m_StateInfoStore.OnNewTask(list, task);
		}
		/// <summary>
		/// Waits without a timeout and returns null without touching the queue if termination is
		/// signalled. The state store is updated before the removal, so the list it receives still
		/// includes the dequeued task.
		/// </summary>
		Task SafeGetNextTask()            
		{
			Task task = null;
			if (WaitHandle.WaitAny(m_LockWaitHandles) == 1)
			{
				if (m_Tasks.Count > 0)
				{
					task = m_Tasks[0];
					UnsafeUpdateStackInfo(false, task);
					m_Tasks.RemoveAt(0);
				}
				m_evLock.Set();
			}
			return task;
		}

		bool SaveIsAnyTasksInList()
		{
			bool rsl = false;
			if (WaitHandle.WaitAny(m_LockWaitHandles) == 1)
			{
				rsl = m_Tasks.Count > 0;
				m_evLock.Set();
			}
			return rsl;
		}

		void ThreadProc()
		{
			m_Log.WriteLine("Thead started");
			// Termination comes first in this list, so a pending stop wins over a pending task.
			WaitHandle[] waitHandle = new WaitHandle[] { m_evTermitate, m_evTaskPresent };

			WaitHandle[] waitHandleNotPause = new WaitHandle[] { m_evTermitate, m_evNotPaused };
			while (true)
			{
				// While termination is signalled but no stop was requested, as during
				// StopAllExludeSave, the loop sleeps 20 ms and checks again instead of taking
				// tasks.
				if (WaitHandle.WaitAny(waitHandle) == 0)
				{
					if (m_bStopThread)     // если тред  отменили, то на выход
					{
						break;
					}
					System.Threading.Thread.Sleep(20);
				}
				else
				{
					// Clears the error and cancel state left by the previous task before the next
					// task is taken.
					LastDownloadError = null;
					m_evCancelCurrentTask.Reset();

					Task.EForceMode eForceMode = Task.EForceMode.None;
					m_TempTask = SafeGetNextTask();
					if (m_TempTask != null)
					{
						eForceMode = m_TempTask.GetForceMode();
						m_Log.WriteLine(String.Format("{0} - {1}", m_TempTask.m_Caption, m_TempTask.m_Url));
						lock (m_evTermitate)
						{
							m_CurrentTask = m_TempTask;
						}

						bool bSkip = false;
						// The steps run in order: time check, prepare, then an offline update or a
						// download; a skip at any step ends the task early.
						ProcessRequestCheckTime(m_CurrentTask, out bSkip);

						if (!bSkip)
						{
							ProcessPrepare(m_CurrentTask, out bSkip);
							// Tasks dequeued while cancellation or exit is in progress are dropped
							// without running.
							if (!m_bSkipAfterDoAllTasks && !bSkip)
							{
								if (m_bSkipAfterDoAllTasks && !(m_CurrentTask is AsyncEpgBaseSaving))
								{
									continue;
								}

								string error = null;
								// An offline update handles the task without a download and
								// receives the live queue. Any error text it returns is reported
								// only when the task's force mode includes ShowError.
								if (m_CurrentTask.TryOfflineUpdate(m_Tasks, ref error))
								{
									SaveGuideIfNeedForTask(m_CurrentTask);
									if (!string.IsNullOrEmpty(error) && (eForceMode & Task.EForceMode.ShowError) != 0)
									{
										if (m_TempTask.IsOptionsAfterErrorMessagerPressent())
										{
											TaskReportManager._m.AddItem(true, m_TempTask.GetUICaption(), error,
												new TaskReport.ClickEventHandler(OpenTaskDialogAfterError), m_TempTask);
										}
										else
										{
											TaskReportManager._m.AddItem(true, m_TempTask.GetUICaption(), error, null, null);
										}
									}
									
								}
								else
								{
									DownloadFile(m_CurrentTask);
								}								
							}

						}
						else
						{
							// Only a skip from the time check calls OnSkip; prepare failures do
							// not.
							m_CurrentTask.OnSkip();
						}
						// Records the completion with the remaining queue length and whether the
						// task was a service task.
						m_StateInfoStore.AfterOnFinish(m_Tasks.Count, m_CurrentTask.m_bIsServiceTask);
					}
					lock (m_evTermitate)
					{
						m_CurrentTask = null;
					}

					// Prepare and download errors are reported after the current task is cleared.
					// Tasks for which IsOptionsAfterErrorMessagerPressent is true get a click
					// handler that opens their options.
					if (!string.IsNullOrEmpty(LastDownloadError) && (eForceMode & Task.EForceMode.ShowError) != 0)
					{
						if (m_TempTask.IsOptionsAfterErrorMessagerPressent())
						{
							TaskReportManager._m.AddItem(true, m_TempTask.GetUICaption(), LastDownloadError,
								new TaskReport.ClickEventHandler(OpenTaskDialogAfterError), m_TempTask);
						}
						else
						{
							TaskReportManager._m.AddItem(true, m_TempTask.GetUICaption(), LastDownloadError, null, null);
						}
					}

					if (m_TempTask != null)
					{
						lock(m_TempTask)
							m_TempTask = null;
					}

					// When the queue is found empty, the task-present event is reset, so the
					// worker blocks until AddTasks sets it again.
					if (!m_bSkipAfterDoAllTasks)
					{
						if (!SaveIsAnyTasksInList())
						{
							m_evTaskPresent.Reset();
							m_StateInfoStore.Clear();

							AfterDoAllTasks();
						}
					}
				}
			}
			m_Log.WriteLine("Thead stoped");
		}

		void OpenTaskDialogAfterError(Object obj)
		{
			if (obj == null || !(obj is Task)) return;
			Task t = (Task)obj;
			t.OnOpenOptionsAfterErrorMessager();
		}

		void ProcessRequestCheckTime(Task task, out bool skip)
		{
			skip = false;
			// Runs only for tasks that ask for a time check and have a known minimum files time.
			if (task.IsRequestCheckTime() && task.m_UtcMinFilesDateTime > DateTime.MinValue)
			{
				DateTime dt = NotUIThread_GetLastModifiedDateUtc(task.m_Url);
				// A failed remote query returns MinValue, which leaves the task unskipped.
				if( dt!= DateTime.MinValue && task.m_UtcMinFilesDateTime != DateTime.MinValue)
				{

					if (m_Log.IsLogEnabled)
					{
						m_Log.WriteLine("Last file modified time: " + dt.ToString() + " -  last update: " + task.m_UtcMinFilesDateTime.ToString());
					}
					// Skips the task when the stored time is later than the remote time minus two
					// seconds. Example: with a remote time of 12:00:00, a stored 11:59:59 skips,
					// while a stored 11:59:57 downloads.
					if (task.m_UtcMinFilesDateTime > (dt - TimeSpan.FromSeconds(2)) )
					{
						m_Log.WriteLine("skiped after time check.");
						skip = true;
						GuideDownloaderTask gt = task as GuideDownloaderTask;
						// A guide task is still run if its provider's device has no records in the
						// EPG storage.
						if (gt != null && gt.m_Provider != null && !EPG.EpgInstance.MainStorage.IsDevicePressentInBase(gt.m_Provider.GetDeviceID()))
						{
							m_Log.WriteLine("Ignore skip because no EPG records.");
							skip = false;
						}
					} 
				}
			}
		}
		void ProcessPrepare(Task task, out bool skip)
		{
			skip = false;
			using (ManualResetEvent evWaitPrepare = new ManualResetEvent(false))
			{
				Task.EResult res;
				// When Prepare returns false, the task goes on without waiting and without being
				// skipped.
				if (task.Prepare(evWaitPrepare, out res))                 
				{
					if (res != Task.EResult.OK)
					{
						LastDownloadError = "Task Error in Prepare";
						m_Log.WriteLine(LastDownloadError);
						skip = true;
					}
					else
					{
						WaitHandle[] wh = new WaitHandle[] { m_evTermitate, evWaitPrepare, m_evCancelCurrentTask };

						// Index 1 is the prepare event; termination or cancellation aborts the
						// task and skips it.
						if (WaitHandle.WaitAny(wh) != 1)
						{
							skip = true;
							task.Abort();  
						}
						else
						{
							if (task.m_PrepareResult != Task.EResult.OK)
							{
								LastDownloadError = "Error in PrepareResult";
								m_Log.WriteLine("Task Error in PrepareResult");
								skip = true;
							}
						}
					}
				}
			}
		}

		void AfterDoAllTasks()   
		{
			// Returns silently while termination is signalled, so a stopping run does not report
			// completion.
			if (m_evTermitate.WaitOne(TimeSpan.FromSeconds(0), false)) return;
			m_Log.WriteLine("AfterAllTasks");
			m_StateInfoStore.Clear();
			TaskReportManager._m.OnFinish();
		}

		String DownloadFile(Task task)
		{
			String url= task.m_Url;
			PclFile fn= task.m_FileName;

			// Local sources are copied directly and the task is finished at once; a copy failure
			// is stored as the task error.
			if (Tools.MyUrl.IsLocalFile(url))   // сначала пытаемся локальный файл копировать
			{
				try
				{
					API.Owner.File_FromUri(url).CopyTo(fn);
					AfterFinishTask(Task.EResult.OK, task);
				}
				catch(Exception e)
				{
					LastDownloadError = e.Message;
					AfterFinishTask(Task.EResult.Error, task);
					return e.Message;
				}
				return null;
			}
			m_evDownloaded.Reset();

			url.Replace('\\', '/');

			// Deletes an existing target file first; a failure to delete it is ignored.
			try { if (fn.IsExists()) fn.DeleteFile(); } catch { }
			try
			{
				LastDownloadError = null;
				bool bError = false;

				// The web client is created once and reused, so its completion and progress
				// handlers are attached only on creation.
				if (m_WebClient == null)
				{
					m_WebClient = API.Owner.WebClient_Create();

					m_WebClient.AddDownloadFileCompletedProc(MyAsyncCompletedEvent);
					m_WebClient.AddDownloadProgressChangedProc(m_StateInfoStore.UploadProgressChangedProc);

				}

	   
				m_evDownloaded.Reset();

				// Stream mode reads the whole response into memory in 50000-byte chunks. Before
				// each read it tests termination and cancellation with a zero timeout.
				if (task.IsReadFromSteam())
				{
					System.IO.Stream st = m_WebClient.OpenRead(url);
					if (st == null)
					{
						m_Log.WriteLine("Open Stream error");
					}
					else
					{
						byte[] buf = new byte[50000];
						System.IO.MemoryStream ms = new System.IO.MemoryStream();
						WaitHandle[] waitHandle = new WaitHandle[] { m_evTermitate, m_evCancelCurrentTask };
						bool bFinish = false;
						try
						{
							while (!bFinish)
							{
								if (WaitHandle.WaitAny( waitHandle, 0) != WaitHandle.WaitTimeout  )
									break;
								int nRead = st.Read(buf, 0, buf.Length);

								if (nRead > 0)
									ms.Write(buf, 0, nRead);
								else
									bFinish = true;
							}
						}
						catch (Exception e)
						{
							m_Log.WriteLine("Stream read error " + e.ToString());
						}
						st.Dispose();
						// OnStream runs only if the end of the stream was reached, but the task is
						// destroyed in every case; this path does not call AfterFinishTask.
						if (bFinish)
							task.OnStream(ms, url);
						task.Destroy();
						ms.Dispose();
					}
					m_StateInfoStore.AfterDownload();
				}
				else
				{
					// The task is passed as user state so that MyAsyncCompletedEvent can find it.
					m_WebClient.DownloadFileAsync(new Uri(url), fn, task, task.m_MyWebClientExtParams);
					WaitHandle[] waitHandle = new WaitHandle[] { m_evTermitate, m_evDownloaded, m_evCancelCurrentTask };
					// On cancel or terminate, the client is told to stop, and the code waits for its
					// completion callback so the next download does not overlap this one.
					if (WaitHandle.WaitAny(waitHandle) != 1)
					{
						try
						{
							m_WebClient.CancelAsync();
							WaitHandle[] waitHandleC = new WaitHandle[] { m_evDownloaded };
							WaitHandle.WaitAny(waitHandleC);

						}
						catch (Exception e)
						{
							m_Log.WriteLine("Download ex. " + e.ToString());
							m_StateInfoStore.AfterDownload();
							AfterFinishTask(Task.EResult.Error, task);
							return e.Message;
						}
					}
					else
					{
						// Only a normal completion finishes the task, with the result set by the
						// callback.
						m_StateInfoStore.AfterDownload();
						AfterFinishTask(_DownloadResult, task);
					}
				}
				return bError ? LastDownloadError : null;
			}
			catch (Exception e)
			{
				// Any other failure finishes the task as an error and returns the exception
				// message.
				m_Log.WriteLine("Download ex2. " + e.ToString());
				m_StateInfoStore.AfterDownload();
				AfterFinishTask(Task.EResult.Error, task);
				return e.Message;
			}
		}
		/// <summary>
		/// Runs when the web client finishes. The result is OK, Canceled when cancelled, Error on
		/// any exception, or OpenLink for a web error carrying an HTTP 403 response; an error
		/// overrides cancellation. Error text is kept only for errors that were not cancelled, on
		/// tasks whose force mode includes ShowError.
		/// </summary>
		private void MyAsyncCompletedEvent(Exception error, bool cancelled, Object userState)
		{
			Task task = (Task)userState;
			string txt="OK";
			string log = "OK";
			if (cancelled) txt = "Canceled";
			if (error != null)
			{
				txt = error.Message;
				log = error.ToString();
			}
			m_Log.WriteLine(String.Format("Downloaded : {0} ({1})- result {2}", task.m_Url, task.m_Caption, log));
			LastDownloadError = null;
			if (error != null && !cancelled  && (task.GetForceMode() & Task.EForceMode.ShowError) != 0)
			{
				LastDownloadError = task.MakeErrorText(txt);
			}



			_DownloadResult = Task.EResult.OK;
			if (cancelled)
				_DownloadResult = Task.EResult.Canceled;
			if (error != null)
			{
				bool bOpenLink = false;
				if (error is WebException)
				{
					WebResponse resp = ((WebException)error).Response;
					if (resp != null)
						if (resp is System.Net.HttpWebResponse)
						{
							var httpResp = (System.Net.HttpWebResponse)resp;
							bOpenLink = (httpResp.StatusCode == HttpStatusCode.Forbidden);
						}
				}
				_DownloadResult = bOpenLink ? Task.EResult.OpenLink : Task.EResult.Error;

			}
			// Must stay last, because DownloadFile reads _DownloadResult as soon as this event is
			// set.
			m_evDownloaded.Set();
		}
		/// <summary>
		/// Saves a provider's guide only when no other queued guide task for the same provider is
		/// still pending; if the lock cannot be taken, it does not save.
		/// </summary>
		void SaveGuideIfNeedForTask(Task t)
		{
			Providers.Provider p = t.IsGuide() ? t.GetProviderForGuide() : null;
			if (p == null) return;
			bool bNeedSave = true;
			// Callers must not hold m_evLock; otherwise this wait runs out after five seconds
			// and the save is skipped.
			if (WaitHandle.WaitAny(m_LockWaitHandles, TimeSpan.FromSeconds(5), false) == 1)   
			{
				bNeedSave = false;
				foreach (Task tt in m_Tasks)
				{
					if (tt.IsGuide() && tt.GetProviderForGuide() == p && tt != t)
					{
						bNeedSave = true;
						break;
					}
				}
				m_evLock.Set();
			}
			if (!bNeedSave)
			{
				BaseTypes.DeviceID dev = p.GetDeviceID();
				m_Log.WriteLine(String.Format("Saving Guide for one device {0:X8}", dev.All));
				EpgInstance.MainStorage.SaveOneDevID(dev);
			}
		}

		public void OfferEpgDataToOtherTasks(string url, List<EPG.Data.ImportEpgChannel> epgList)
		{
			List<Task> toSave = new List<Task>();
			
			if (WaitHandle.WaitAny(m_LockWaitHandles, TimeSpan.FromSeconds(5), false) == 1)
			{
				try
					{
					// Tasks that accept the offered data are removed from the queue; the i-- keeps
					// the index on the element that moved into the freed slot.
					for (int i = 0; i < m_Tasks.Count; i++)
					{
						GuideDownloaderTask task = m_Tasks[i] as GuideDownloaderTask;
						if (task != null)
						{
							if (task.OfferDataFromOtherTask(url, epgList))
							{
								toSave.Add(task);
								m_Tasks.RemoveAt(i--);
							}
						}
					}
					}
				catch { }
				// The lock is released even if an offer throws, since exceptions in the loop are
				// swallowed.
				m_evLock.Set();
			}
			// Guides are saved only after the lock is released, because SaveGuideIfNeedForTask
			// takes the same non-reentrant lock.
			try
			{
				foreach (Task t in toSave)
					SaveGuideIfNeedForTask(t);
			}
			catch { }
		}
		/// <summary>
		/// Lets the task produce follow-up tasks, logs how long DoOnFinish took, and queues the
		/// follow-ups. It then saves the guide unless another queued task of the same provider is
		/// pending.
		/// </summary>
		void AfterFinishTask(Task.EResult result, Task t)   
		{
			List<Task> listAdd = new List<Task>();
			DateTime dt = DateTime.UtcNow;
			t.DoOnFinish(result, listAdd);       
			 m_Log.WriteLine(String.Format("PrecessResult {0} -{1}ms", t.GetUICaption(), (int)(DateTime.UtcNow - dt).TotalMilliseconds)); 
			 AddTasks(listAdd);
			SaveGuideIfNeedForTask(t);
		}

		HttpWebRequest m_pHttpWebRequest = null;
		/// <summary>
		/// The request is kept in a field so that StopAllExludeSave and OnExit can abort it. A
		/// failed remote request returns MinValue; an exception outside it, such as on the local
		/// branch, returns the current UTC time.
		/// </summary>
		public DateTime NotUIThread_GetLastModifiedDateUtc(string url)
		{
			try
			{
				if (Tools.MyUrl.IsLocalFile(url))
				{
					// Local files return UTC, like the remote branch.
					return System.IO.File.GetLastWriteTimeUtc(url);
				}
				else
				{
					try
					{
						m_pHttpWebRequest = (HttpWebRequest)System.Net.WebRequest.Create(url);
						m_pHttpWebRequest.Timeout = 30000;
						if (g_CustomUserAgent != null) m_pHttpWebRequest.UserAgent = g_CustomUserAgent;
						if (g_CustomHeaders != null)
						{
							foreach (var k in g_CustomHeaders.Keys)
							{
								m_pHttpWebRequest.Headers[k] = g_CustomHeaders[k];
							}
						}
						// Sends with the request's default method and closes the response after
						// reading Last-Modified; the 30 second timeout bounds the wait.
						var response = (System.Net.HttpWebResponse)m_pHttpWebRequest.GetResponse();
						var date = response.LastModified;
						response.Close();
						return date.ToUniversalTime();
					}
					catch (Exception e)
					{
						m_Log.WriteLine("GetLastModifiedDateUtc Error1! " + e.ToString());
						return DateTime.MinValue;
					}
				}
			}
			catch (Exception e)
			{
				m_Log.WriteLine("GetLastModifiedDateUtc Error! " + e.ToString());
				return DateTime.UtcNow;
			}
		}

		public bool IsVodClipDownloadTaskPresent(BaseTypes.OttID id, string url)
		{
			bool bPresent = false;
			// Waits on m_evLock alone, so it works while termination is signalled; it returns
			// false if the lock is not taken within five seconds.
			if (m_evLock.WaitOne(TimeSpan.FromSeconds(5), false))
			{
				if (m_CurrentTask != null && m_CurrentTask is ClipDownloadingTask)
				{
					if (((ClipDownloadingTask)m_CurrentTask).IsSameVodIDOrUrl(id, url))
					{
						bPresent = true;
					}
				}
				if (!bPresent)
				{
					foreach (Task t in m_Tasks)
					{
						if (t is ClipDownloadingTask)
						{
							if (((ClipDownloadingTask)t).IsSameVodIDOrUrl(id, url))
							{
								bPresent = true;
								break;
							}
						}
					}
				}
				m_evLock.Set();
 			}
			return bPresent;
		}
	}
}
