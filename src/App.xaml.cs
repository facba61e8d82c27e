/*
 * Enforces a single running instance through a named mutex and, in the first instance only,
 * configures log4net, hands the UI dispatcher to Livet and installs a last-chance handler for
 * unhandled exceptions. A second instance brings the earlier instance's window forward and shuts
 * down. The mutex is released on exit or Dispose only while this process holds the reference.
 */
using DalteRix.Models;
using Livet;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;

namespace DalteRix
{
    public partial class App : Application, IDisposable
    {
        private Mutex mutex;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 二重起動防止
            mutex = new Mutex(false, "DalteRix");
            if (!mutex.WaitOne(0, false))
            {
                // Cleared because this process does not own the mutex, so Exit and Dispose skip
                // ReleaseMutex for it.
                mutex = null;
                // 起動済みのウィンドウを前面に出す
                Process current = Process.GetCurrentProcess();
                foreach (Process other in Process.GetProcessesByName(current.ProcessName))
                {
                    if (other.Id != current.Id)
                    {
                        NativeMethods.ShowWindow(other.MainWindowHandle, NativeMethods.SW_SHOWNORMAL);
                        NativeMethods.SetForegroundWindow(other.MainWindowHandle);
                    }
                }
                // Return right after Shutdown so the second instance never configures logging or
                // hooks the exception handler.
                Shutdown();
                return;
            }
            log4net.Config.XmlConfigurator.Configure();
            DispatcherHelper.UIDispatcher = this.Dispatcher;
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
                mutex = null;
            }
        }

        /// <summary>
        /// Shows the error, logs it and ends the process with exit code 1, so no further code runs
        /// after a fatal exception.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show("Fatal Error" + e.ExceptionObject.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            Log.GetInstance().Out(
                string.Format("Applicatiion Fatal ERROR[{0}]", e.ExceptionObject.ToString()),
                Log.Level.Debug);
            Environment.Exit(1);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
