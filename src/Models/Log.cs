/*
 * Wraps a single log4net logger in one shared instance. Out writes a message to the log and also
 * publishes it as lastmsg, a notifying property for UI binding. LogFileOnly writes to the log
 * only. LogDelete reads a KeepDays value from the log4net configuration section and deletes old
 * files from the directory of the first FileAppender it finds. All three methods catch and discard
 * their own exceptions.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Configuration;
using log4net;
using log4net.Appender;

using Livet;
namespace DalteRix.Models
{
    public sealed class Log : Livet.NotificationObject
    {
        /// <summary>
        /// The logger is named after the Log type, so every message from the program goes under
        /// this one logger name.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static Log _Instance = new Log();
        private string _lastmsg;

        public static Log GetInstance()
        {
            return _Instance;
        }


        public enum Level
        {
            Debug,
            Info,
            Error
        }


        /// <summary>
        /// The setter runs synchronously on the WPF application's dispatcher thread, so the caller
        /// blocks until the UI thread has compared the value and raised the notification.
        /// </summary>
        public string lastmsg
        {
            get { return _lastmsg; }
            set
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (_lastmsg == value)
                        return;
                    _lastmsg = value;
                    RaisePropertyChanged("lastmsg");
                }));
            }
        }

        /// <summary>
        /// The log write comes before lastmsg is updated, so the message is already in the log if
        /// the dispatcher update throws. That exception is then discarded. Values outside the three
        /// defined levels fall to Debug.
        /// </summary>
        public void Out(string aStr, Level aLvl = Level.Debug)
        {
            try
            {
                switch (aLvl)
                {
                    case Level.Debug:
                        logger.Debug(aStr);
                        break;

                    case Level.Info:
                        logger.Info(aStr);
                        break;

                    case Level.Error:
                        logger.Error(aStr);
                        break;

                    default:
                        logger.Debug(aStr);
                        break;
                }

                lastmsg = aStr;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Uses the same level mapping as Out but never touches lastmsg or the dispatcher.
        /// </summary>
        public void LogFileOnly(string aStr, Level aLvl = Level.Debug)
        {
            try
            {
                switch (aLvl)
                {
                    case Level.Debug:
                        logger.Debug(aStr);
                        break;

                    case Level.Info:
                        logger.Info(aStr);
                        break;

                    case Level.Error:
                        logger.Error(aStr);
                        break;

                    default:
                        logger.Debug(aStr);
                        break;
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        public void LogDelete()
        {
            try
            {
                String str = String.Empty;

                // 999 is the sentinel for "no KeepDays seen". A KeepDays value that fails to parse
                // counts as not seen.
                int aDays = 999;
                XmlElement section = (XmlElement)ConfigurationManager.GetSection("log4net");
                // Only direct appender children of the log4net element are searched, and within
                // each appender only its direct KeepDays child.
                XmlNodeList appenders = section.SelectNodes("appender");
                foreach (XmlNode appender in appenders)
                {
                    foreach (XmlNode node in appender.ChildNodes)
                    {
                        if (node.Name == "KeepDays")
                        {
                            if (!int.TryParse(node.InnerText, out aDays))
                            {
                                aDays = 999;
                            }
                            // This message goes through Out, so it also becomes lastmsg.
                            Log.GetInstance().Out(string.Format("LOG: keep Days[{0}]", aDays), Log.Level.Debug);
                            break;
                        }
                    }
                    // Stops at the first appender whose KeepDays value parses, even if it is 0.
                    if (aDays != 999)
                    {
                        break;
                    }
                }

                // The directory is taken from the first FileAppender found in any repository;
                // other file appenders are ignored.
                foreach (var repository in LogManager.GetAllRepositories())
                {
                    foreach (var appender in repository.GetAppenders())
                    {
                        FileAppender fileAppender = appender as FileAppender;
                        if (fileAppender != null)
                        {
                            str = Path.GetDirectoryName(fileAppender.File);
                            Log.GetInstance().Out(string.Format("LOG: Output Path[{0}]", str), Level.Debug);
                            break;
                        }
                    }
                    if (!String.IsNullOrEmpty(str))
                    {
                        break;
                    }
                }

                if (!String.IsNullOrEmpty(str))
                {
                    DirectoryInfo dInfo = new DirectoryInfo(str);
                    {
                        foreach (var fInfo in dInfo.GetFiles())
                        {
                            // The cutoff is midnight today minus aDays. For example, with KeepDays
                            // 7 a file last written before midnight seven days ago is deleted.
                            // Every file in the directory is checked, whatever its name, and with
                            // no KeepDays found only files older than 999 days qualify.
                            if (fInfo.LastWriteTime < DateTime.Today.AddDays(-aDays))
                            {
                                Log.GetInstance().Out(string.Format("LOG: Delete[{0}]", fInfo.Name), Level.Debug);
                                fInfo.Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
        }

    }
}
