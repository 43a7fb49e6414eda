using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GARDAREL.Tests
{
    /// <summary>
    /// The radio's serial line as stubs/start.sh makes it: socat's pty pair, the program's end in a
    /// port folder under a caption that detectRadioPort accepts. On the other end answers either the
    /// radio stand-in or, for the error paths, the test's own function (null: no answer). The test
    /// run has stubs/ptyserial.c preloaded, as the program has.
    /// </summary>
    internal sealed class RadioLine : IDisposable
    {
        internal const string Version = "01.02.03";
        private static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly List<Process> processes = new List<Process>();
        private SerialPort radioPort;
        private Thread radioThread;
        private System.Windows.Forms.Timer closer;
        private MainFrame mainFrame;
        /// <summary>The commands that reached the radio's end.</summary>
        internal readonly List<string> Received = new List<string>();
        /// <summary>The texts of the message boxes that the program showed.</summary>
        internal readonly List<string> Messages = new List<string>();

        internal string FlashImage { get { return Path.Combine(folder, "flash.bin"); } }

        internal RadioLine(Func<string, string> answer = null, string version = Version)
        {
            string ports = Path.Combine(folder, "ports");
            Directory.CreateDirectory(ports);
            string source = File.ReadAllText(Path.Combine(Output, "..", "..", "..", "..", "src", "YCE01Main.cs"));
            string programEnd = Path.Combine(ports, Regex.Match(source, "StartsWith\\(\"([^\"]+)\"\\)").Groups[1].Value);
            string radioEnd = Path.Combine(folder, "radio");
            start("socat", "pty,raw,echo=0,link=" + programEnd + " pty,raw,echo=0,link=" + radioEnd);
            waitUntil(() => File.Exists(programEnd) && File.Exists(radioEnd));
            Environment.SetEnvironmentVariable("SERIALPORT_DIR", ports);

            if (answer == null)
            {
                start("mono", Path.Combine(Output, "Radio.exe") + " " + radioEnd + " " + version + " " + FlashImage);
                waitUntil(() => { lock (Received) { return Received.Exists(l => l.StartsWith("[ready]")); } });
                return;
            }
            radioPort = new SerialPort(radioEnd) { ReadTimeout = 100, NewLine = "\r\n" };
            radioPort.Open();
            radioThread = new Thread(() => playRadio(answer));
            radioThread.Start();
        }

        private void playRadio(Func<string, string> answer)
        {
            while (radioPort.IsOpen)
            {
                try
                {
                    string command = radioPort.ReadLine();
                    lock (Received) { Received.Add(command); }
                    string reply = answer(command);
                    if (reply != null)
                    {
                        radioPort.Write(reply);
                    }
                }
                catch (TimeoutException) { }
                catch (Exception) { return; }
            }
        }

        private void start(string file, string arguments)
        {
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (Received) { Received.Add(e.Data); } };
            process.Start();
            process.BeginOutputReadLine();
            processes.Add(process);
        }

        private static void waitUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > 20000)
                {
                    throw new TimeoutException("The radio's line did not come up.");
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Main's steps, after the administrator check: settings, write-area table, DataManager,
        /// port detection, then MainFrame, Init at once and Initialize; the form is shown as
        /// Application.Run shows it.
        /// </summary>
        internal MainFrame StartProgram(int timeout)
        {
            YCE01Utility.Timeout = timeout;
            YCE01Utility.RetryCount = 4;
            YCE01Utility.RetryInterval = 20;
            YCE01Utility.CreateWriteAreaTable();
            YCE01Utility.SetDataManager(new DataManager());
            typeof(MainFrame).Assembly.GetType("GARDAREL.YCE01Main").GetMethod("detectRadioPort", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            // A message box runs its own loop on this thread: the timer reads and closes it.
            closer = new System.Windows.Forms.Timer { Interval = 50 };
            closer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        Messages.Add((string)text.GetValue(form));
                        form.Close();
                    }
                }
            };
            closer.Start();

            mainFrame = new MainFrame();
            YCE01Utility.MainObject = mainFrame;
            if (!mainFrame.Init() || !mainFrame.Initialize())
            {
                throw new InvalidOperationException("The port did not open.");
            }
            mainFrame.Show();

            return mainFrame;
        }

        /// <summary>Runs the window's events until done, as Application.Run would.</summary>
        internal static void Pump(Func<bool> done, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs a test on the one thread that holds the windows: Mono's WinForms hands the work of
        /// every later thread back to the first one that made a control.
        /// </summary>
        internal static void OnWindowThread(Action test)
        {
            Exception failure = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            windowWork.Add(() => { try { test(); } catch (Exception e) { failure = e; } done.Set(); });
            done.Wait();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        private static readonly BlockingCollection<Action> windowWork = startWindowThread();

        private static BlockingCollection<Action> startWindowThread()
        {
            BlockingCollection<Action> work = new BlockingCollection<Action>();
            Thread thread = new Thread(() => { foreach (Action test in work.GetConsumingEnumerable()) test(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        internal static T Field<T>(MainFrame mainFrame, string name)
        {
            return (T)typeof(MainFrame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mainFrame);
        }

        public void Dispose()
        {
            if (mainFrame != null)
            {
                closer.Dispose();
                mainFrame.Close();
                mainFrame.Dispose();
            }
            if (radioPort != null)
            {
                radioPort.Close();
                radioThread.Join();
            }
            foreach (Process process in processes)
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.WaitForExit();
            }
            Directory.Delete(folder, true);
        }
    }
}
