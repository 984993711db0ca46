/*
 * Reads and writes the scheduler items in "scheduler.dat" under the data path as Unicode text.
 * Each item is a type line ("command", "reminder" or "record"), followed by Key=Value lines and
 * ended by a blank line. Times are stored as whole milliseconds since the Windows file-time epoch,
 * with "0" meaning DateTime.MinValue. Weekdays are stored as letters from 'a' upward. Load and
 * Save catch and log every exception, so a failed load leaves only the items read before the
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NoPCL;
using Tools;
using BaseEngine;
using BaseEngineCP;
using BaseTypes;


namespace ProvidersEngine.Scheduler
{
    class SchedulerItemList : List<SchedulerItem>
    {
        /// <summary>
        /// Each access builds a new file object for the same name, which is why Load reads it once
        /// into fn.
        /// </summary>
        public PclFile FileName { get { return SchedulerProcessor._DataPath.OpenFileInfo("scheduler.dat"); } }


        /// <summary>
        /// Lines are trimmed and lowercased only to recognise headers and blank lines. Values come
        /// from the untrimmed line and are cut at the first '=', so a value may itself contain '='.
        /// A line with no key before '=' is ignored. A new header replaces any item still being
        /// built without adding it. Only a blank line or the end of the file commits an item.
        /// </summary>
        public void Load()
        {
            PclFile fn = FileName;
            this.Clear();
            try
            {
                if (fn.IsExists())
                {
                    SchedulerItem nextItem = new SchedulerItem();
                    string[] lines = fn.ReadAllLines(Encoding.Unicode);

                    foreach (string l in lines)
                    {
                        string l2 = CfgString.ToLower(l.Trim());

                        if (l2 == "command" || l2 == "reminder" || l2 == "record")
                        {
                            nextItem = new SchedulerItem();
                            switch (l2)
                            {
                                case "command":
                                    nextItem.m_Type = EType.Command;
                                    break;
                                case "reminder":
                                    nextItem.m_Type = EType.Reminder;
                                    break;
                                case "record":
                                    nextItem.m_Type = EType.Record;
                                    break;

                            }
                            continue;
                        }

                        if (l2 == "")
                        {
                            LoadAddItem(nextItem);
                            nextItem = new SchedulerItem();
                            continue;
                        }

                        int pos = l.IndexOf('=');
                        if (pos > 0)
                        {
                            ParseLineValue(nextItem, l.Substring(0, pos), l.Substring(pos + 1));
                        }
                    }
                    this.LoadAddItem(nextItem);
                }
            }
            catch (Exception x)
            {
                SchedulerProcessor.g_Log.WriteLine("List load Error " + x.ToString());
            }
            SchedulerProcessor.g_Log.WriteLine(string.Format("Loaded {0} items", this.Count));
        }

        /// <summary>
        /// Drops items with no start time. An item saved in the middle of a run cannot resume. A
        /// one-time item is discarded, and a periodic one is marked Completed, so it is not picked
        /// up again as due.
        /// </summary>
        private void LoadAddItem(SchedulerItem item)
        {
            if (!item.IsLoaded)
                return;

            if (item.m_Stage == EStage.Recording || item.m_Stage == EStage.ChannelChanged || item.m_Stage == EStage.EngineStarted)
            {
                if (item.m_Period == EPeriod.Once)
                {
                    SchedulerProcessor.g_Log.WriteLine("Remove on load on load " + item.TextLogID);
                    return;
                }
                item.m_Stage = EStage.Completed;
                SchedulerProcessor.g_Log.WriteLine("Set complited on load " + item.TextLogID);

            }

            this.Add(item);
        }

        /// <summary>
        /// Keys are matched case-insensitively, and unknown keys are ignored. Numbers go through
        /// SafeToInt and are cast straight to their enum, so an unknown number still becomes an
        /// enum value.
        /// </summary>
        private void ParseLineValue(SchedulerItem item, string k, string v)
        {
            switch (CfgString.ToLower(k))
            {
                case "id":
                    item.m_ID = MyStrings.SafeToInt(v);
                    return;
                case "stage":
                    item.m_Stage = (EStage)MyStrings.SafeToInt(v);
                    return;
                case "starttime":
                    item.m_UtcStartTime = ReadDateTime(v);
                    return;
                case "endperioddatetime":
                    item.m_UtcEndPeriodDateTime = ReadDateTime(v);
                    return;
                case "period":
                    item.m_Period = (EPeriod)MyStrings.SafeToInt(v);
                    return;
                // Each character maps to a weekday by its distance from 'a'. For example "ag"
                // gives 0 and 6, which are Sunday and Saturday in DayOfWeek numbering.
                case "perioddays":
                    if (!string.IsNullOrEmpty(v))
                    {
                        List<int> l = new List<int>();
                        item.m_PeriodDays = l;
                        string s = v;
                        int q = 0;
                        while (q < s.Length)
                        {
                            char c = s[q];
                            l.Add(c - 'a');
                            q++;
                        }
                    }
                    return;
                case "finishtime":
                    // The duration is derived from the StartTime read so far, so it is only right
                    // if StartTime appears earlier in the block.
                    item.m_Duration = ReadDateTime(v) - item.m_UtcStartTime;
                    return;
                case "duration":
                    item.m_Duration = TimeSpan.FromMilliseconds(MyStrings.SafeToInt(v));
                    return;
                case "msscheduler":
                    item.m_MsSchedulerID = v;
                    return;
                case "channelid":
                    item.m_ChannelID.PutFromString(v);
                    return;
                case "tunercount":
                    item.m_TunersCount = MyStrings.SafeToInt(v);
                    return;
                // Each such line adds one to the tuner count, on top of any TunerCount value.
                case "diseqitem":
                    item.m_TunersCount++;
                    return;
                case "name":
                    item.m_Name = v;
                    return;
                case "filename":
                    item.m_FileName = v;
                    return;
                case "finishcommand":
                    item.m_FinishCommand = (BaseEngineCP.ESchedulerCommand)MyStrings.SafeToInt(v);
                    return;
                case "setchanneltype":
                    item.m_SetChannelType = (ESchedulerSetChannelMode)MyStrings.SafeToInt(v);
                    return;
                case "lastexecuteresult":
                    item.m_LastExecuteResult = (EErrors)MyStrings.SafeToInt(v); 
                    return;
                case "lastexecutetime":
                    item.m_UtcLastExecute = ReadDateTime(v);
                    return;
                case "disabled":
                    item.m_bDisabled = v == "1";
                    return;


            }
        }

        /// <summary>
        /// "1500" becomes 15,000,000 file-time ticks of 100 ns, which is 1.5 seconds after the
        /// epoch. Text that does not parse leaves tl at 0, which gives the epoch itself rather than
        /// DateTime.MinValue.
        /// </summary>
        private DateTime ReadDateTime(string v)
        {
            if (string.IsNullOrEmpty(v))
                return DateTime.MinValue;

            if (v == "0")
                return DateTime.MinValue;

            long tl;
            long.TryParse(v, out tl);

            return DateTime.FromFileTimeUtc(tl * 10000);
        }


        /// <summary>
        /// The file is rewritten in full on each call. ChannelID, Duration and Name are written
        /// only for reminders and records, and Stage and TunerCount only for records. A command
        /// therefore reloads with those fields at their defaults. Save writes no finish time, so
        /// only the Duration key sets the duration.
        /// </summary>
        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                foreach (SchedulerItem si in this)
                {
                    if (si.m_Type == EType.Command)
                    {
                        sb.AppendLine("command");
                    }
                    else if (si.m_Type == EType.Reminder)
                    {
                        sb.AppendLine("reminder");
                        sb.Append("ChannelID=");
                        sb.AppendLine(si.m_ChannelID.GetAsString());
                        sb.Append("Duration=");
                        // The duration is stored as an int count of milliseconds, which holds up
                        // to about 24.8 days.
                        sb.AppendLine(((int)si.m_Duration.TotalMilliseconds).ToString());
                        sb.Append("Name=");
                        sb.AppendLine(si.m_Name);
                    }
                    else if(si.m_Type == EType.Record)
                    {
                        sb.AppendLine("Record");
                        sb.Append("Stage=");
                        sb.AppendLine(((int)si.m_Stage).ToString());
                        sb.Append("Duration=");
                        sb.AppendLine(((int)si.m_Duration.TotalMilliseconds).ToString());
                        sb.Append("ChannelID=");
                        sb.AppendLine(si.m_ChannelID.GetAsString());
                        sb.Append("TunerCount=");
                        sb.AppendLine(si.m_TunersCount.ToString());
                        sb.Append("Name=");
                        sb.AppendLine(si.m_Name);
                    }
                    sb.Append("ID=");
                    sb.AppendLine(si.m_ID.ToString());
                    sb.Append("StartTime=");
                    sb.AppendLine(WriteDateTime(si.m_UtcStartTime));
                    sb.Append("EndPeriodDateTime=");
                    sb.AppendLine(WriteDateTime(si.m_UtcEndPeriodDateTime));
                    sb.Append("Period=");
                    sb.AppendLine(((int)si.m_Period).ToString());
                    if (si.m_PeriodDays != null)
                    {
                        sb.Append("PeriodDays=");
                        foreach (int d in si.m_PeriodDays)
                        {
                            // The inverse of the PeriodDays parse in ParseLineValue: day 0 is
                            // written as 'a', and day 6 as 'g'.
                            sb.Append((char)('a' + d));
                        }
                        sb.AppendLine("");
                    }
                    if (si.m_MsSchedulerID != null)
                    {
                        sb.Append("MsScheduler=");
                        sb.AppendLine(si.m_MsSchedulerID);
                    }
 
                    sb.Append("FileName=");
                    sb.AppendLine(si.m_FileName);
                    sb.Append("FinishCommand=");
                    sb.AppendLine(((int)si.m_FinishCommand).ToString());
                    sb.Append("SetChannelType=");
                    sb.AppendLine(((int)si.m_SetChannelType).ToString());
                    sb.Append("LastExecuteResult=");
                    sb.AppendLine(((int)si.m_LastExecuteResult).ToString());
                    sb.Append("LastExecuteTime=");
                    sb.AppendLine(WriteDateTime(si.m_UtcLastExecute));
                    sb.Append("Disabled=");
                    sb.AppendLine(si.m_bDisabled ? "1" : "0");


                    // The blank line closes the block, and that is what makes Load commit the
                    // item.
                    sb.AppendLine("");

                }
                FileName.WriteAllTextEnc(sb.ToString(), Encoding.Unicode);

            }
            catch (Exception x)
            {
                SchedulerProcessor.g_Log.WriteLine("List save Error " + x.ToString());
            }
            SchedulerProcessor.g_Log.WriteLine(string.Format("Saved {0} items", this.Count));
        }
        /// <summary>
        /// Any sub-millisecond part is cut off by the integer division, so a value read back may
        /// differ from the stored one by less than 1 ms.
        /// </summary>
        private string WriteDateTime(DateTime td)
        {
            if (td == DateTime.MinValue)
                return "0";

            long tl = td.ToFileTimeUtc();
            return (tl / 10000).ToString();
        }
    }
}
