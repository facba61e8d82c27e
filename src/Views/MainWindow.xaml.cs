/*
 * Handles the main window's start-up and button events. On load it logs the executable's version
 * and per-user configuration path, lets the left mouse button drag the window, sets the UI
 * thread's culture to en-US, and then calls the view model's Initialize. Each row's Setting button
 * opens a modal DetailWindow built from that row and the main view model. The remaining helpers
 * search the visual tree for a ScrollViewer and drain queued dispatcher work.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using DalteRix.Models;
using DalteRix.ViewModels;
using System.Configuration;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Threading;

namespace DalteRix.Views
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public ScrollViewer m_sc_fr_hex;
        public ScrollViewer m_sc_fr_cmd;
        public ScrollViewer m_sc_rx_hex;
        public ScrollViewer m_sc_rx_cmd;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            // Window_Loaded and Setting_Click both cast DataContext to MainWindowViewModel, so it
            // must be set to one before they run.
            InitializeComponent();
        }

        /// <summary>
        /// ScrollViewer検索
        /// </summary>
        /// <param name="uiParent"></param>
        private System.Windows.Controls.ScrollViewer GetScrollViewer(UIElement uiParent)
        {
            // Searches depth-first and returns the first ScrollViewer in child order, testing each
            // child before descending into it. It returns null when there is none. Only the exact
            // ScrollViewer type matches.
            int childrenCount = VisualTreeHelper.GetChildrenCount(uiParent);
            try
            {
                for (int index = 0; index < childrenCount; index++)
                {
                    // The as-cast yields null for a visual that is not a UIElement. The exception
                    // that follows is caught and logged, and that level of the search returns
                    // null, while the calling level carries on with its own remaining children.
                    UIElement child = VisualTreeHelper.GetChild(uiParent, index) as UIElement;
                    if (child.GetType() == typeof(System.Windows.Controls.ScrollViewer))
                    {
                        return (System.Windows.Controls.ScrollViewer)child;
                    }
                    else
                    {
                        ScrollViewer childScrollViewer = GetScrollViewer(child);
                        if (childScrollViewer != null)
                        {
                            return childScrollViewer;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetInstance().Out(string.Format("GetScrollViewer Exception[{0}]", ex.Message), Log.Level.Error);
            }
            return null;
        }

        /// <summary>
        /// アプリケーションが見える状態になった（アクティベートされた）
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the version resource of the executing assembly's file for the start-up log
            // entry.
            FileVersionInfo fileVersionInfo =
                    FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            Log.GetInstance().Out(string.Format("Application Start \n{0}\n", fileVersionInfo),
                                                Log.Level.Info);

            // PerUserRoamingAndLocal opens the per-user settings file, and only its path is
            // logged.
            Configuration conf = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            Log.GetInstance().Out(string.Format("Roaming PATH[{0}]", conf.FilePath), Log.Level.Info);

            //　マウスの左ボタンが押されたら
            this.MouseLeftButtonDown += delegate
            {
                //ウィンドウを移動
                this.DragMove();
            };

            //カルチャを英語に。
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            // Both values logged below show en-US, because they read the current thread's settings
            // assigned just above.
            Log.GetInstance().Out(string.Format("[CultureInfo]"), Log.Level.Debug);
            Log.GetInstance().Out(string.Format("CurrentCulture:   {0}", CultureInfo.CurrentCulture), Log.Level.Debug);
            Log.GetInstance().Out(string.Format("CurrentUICulture: {0}", CultureInfo.CurrentUICulture), Log.Level.Debug);

            ((MainWindowViewModel)DataContext).Initialize();
        }

        /// <summary>
        /// Opens the settings window of the row whose Setting button was pressed.
        /// </summary>
        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext must be a RowMember for this cast to succeed. Owner ties
            // the dialog to this window, and ShowDialog blocks until the dialog closes.
            RowMember row = (RowMember)((FrameworkElement)sender).DataContext;
            DetailWindow detail = new DetailWindow();
            detail.Owner = this;
            detail.DataContext = new DetailWindowViewModel(row, (MainWindowViewModel)DataContext);
            detail.ShowDialog();
        }

        /// <summary>
        /// ExitFramesメソッド
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private object ExitFrames(object obj)
        {
            // Clearing Continue makes the PushFrame call in DoEvents return once this callback has
            // run.
            DispatcherFrame frame = (DispatcherFrame)obj;

            frame.Continue = false;

            return null;
        }

        /// <summary>
        /// DoEventsメソッド
        /// </summary>
        private void DoEvents()
        {
            // WPF環境でVBライクな処理を使用する場合に必要な処理です
            DispatcherFrame frame = new DispatcherFrame();

            // The callback is queued at Background priority, below input and rendering. PushFrame
            // runs a nested loop that processes all pending higher-priority work before this
            // callback ends the frame.
            DispatcherOperationCallback callback = new DispatcherOperationCallback(ExitFrames);

            // メッセージポンプの処理を呼び出す
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, callback, frame);

            // メッセージポンプの処理を開始する
            Dispatcher.PushFrame(frame);
        }

    }
}
