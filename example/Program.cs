using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Example
{
    /// <summary>
    /// The host: hands a data folder (and the package it runs as) to the program's start, then
    /// reads one command per line on standard input and prints the result.
    ///   dotnet run --project example -- [--data FOLDER] [--package NAME] [--app NAME]
    ///       [--platform Android|Window|iOS] [--air FILE]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "example-data");
            string package = "", app = "", longName = "", air = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--package": package = args[i + 1]; break;
                    case "--app": app = args[i + 1]; break;
                    case "--long-name": longName = args[i + 1]; break;
                    case "--platform": CPC.Customization.GlobalUI.CpcPlatform = (CPC.Customization.ECpcPlatform)Enum.Parse(typeof(CPC.Customization.ECpcPlatform), args[i + 1], true); break;
                    case "--air": air = args[i + 1]; break;
                    default:
                        Console.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            Directory.CreateDirectory(data);

            ConsoleHost host = new ConsoleHost(Path.GetFullPath(data));
            // what the engine stand-in's tuners and network receive
            if (air != null)
                host.Engine.Air.Load(File.ReadAllText(air));
            host.Ui.Attach();
            host.CreateMainForm();
            try
            {
                host.Start(package, app, longName);
            }
            catch (Exception e)
            {
                Console.WriteLine("start failed: " + ErrorText(e));
                return 1;
            }
            Console.WriteLine("ready (data " + host.DataPath + ")");
            host.Ui.Pump(0);
            host.Screen.PrintIfChanged();

            // standard input is read on its own thread so that the UI thread keeps running the
            // work that engines and timers post to it
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string l;
                while ((l = Console.In.ReadLine()) != null)
                    lines.Add(l);
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Commands commands = new Commands(host);
            while (!host.Closed)
            {
                string line = host.Ui.WaitLine(() =>
                {
                    string l;
                    if (lines.TryTake(out l))
                        return l;
                    return lines.IsCompleted ? "quit" : null;
                });
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                commands.Run(line);
                host.Ui.Pump(0);
                if (!host.Closed)
                    host.Screen.PrintIfChanged();
            }
            return 0;
        }

        /// <summary>
        /// An exception as one line, with the method it came from.
        /// </summary>
        public static string ErrorText(Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            string where = "";
            StackTrace st = new StackTrace(e);
            if (st.FrameCount > 0 && st.GetFrame(0).GetMethod() != null)
            {
                var m = st.GetFrame(0).GetMethod();
                where = (m.DeclaringType == null ? "" : m.DeclaringType.FullName + ".") + m.Name;
            }
            return "error: " + e.GetType().Name + ": " + e.Message + (where.Length > 0 ? " (at " + where + ")" : "");
        }
    }
}
