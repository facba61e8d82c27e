using DalteRix.Models;
using Livet;
using System;
using System.Threading;
using System.Windows.Threading;

namespace DalteRix.ViewModels
{
    /// <summary>
    /// Owns the live device list of the main window and merges the background search's results
    /// into it once a second.
    /// </summary>
    public class MainWindowViewModel : ViewModel
    {
        public ListMain DeviceList { get; } = new ListMain();

        /// <summary>The log, whose lastmsg the status line shows.</summary>
        public Log Log
        {
            get { return Log.GetInstance(); }
        }

        private DispatcherTimer mergeTimer;

        /// <summary>
        /// Deletes old log files, starts the UPnP search thread and the merge timer on the calling
        /// (UI) thread.
        /// </summary>
        public void Initialize()
        {
            Log.GetInstance().LogDelete();

            // A background thread, so the endless search loop does not keep the program alive.
            Thread search = new Thread(BackGroundThread.ThreadFunction);
            search.IsBackground = true;
            search.Start();

            mergeTimer = new DispatcherTimer();
            mergeTimer.Interval = TimeSpan.FromSeconds(1);
            mergeTimer.Tick += (sender, e) => MergeBackList();
            mergeTimer.Start();
        }

        /// <summary>
        /// Copies the background list into the live list. A search that holds the lock makes this
        /// pass skip, and the next tick tries again.
        /// </summary>
        public void MergeBackList()
        {
            bool lockTaken = false;
            try
            {
                Monitor.TryEnter(BackGroundThread.dataLock, ref lockTaken);
                if (!lockTaken)
                {
                    return;
                }
                DeviceList.DelMarkStart();
                foreach (RowMember row in BackGroundThread.mBackGroundList)
                {
                    DeviceList.ChgList(row.Name, row.IpAdr, row.IsAuto, row.idNumber);
                }
                DeviceList.DelMarkEnd();
                BackGroundThread.LastMergeBackListTime = DateTime.Now;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(BackGroundThread.dataLock);
                }
            }
        }
    }
}
