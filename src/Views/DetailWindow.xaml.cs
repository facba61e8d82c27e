using System;
using System.Windows;
using DalteRix.ViewModels;
using Livet.Messaging;
using Livet.Messaging.Windows;
using MahApps.Metro.Controls;

namespace DalteRix.Views
{
    /// <summary>
    /// The settings window of one unit, bound to a DetailWindowViewModel that the opener sets as
    /// its DataContext.
    /// </summary>
    public partial class DetailWindow : MetroWindow
    {
        public DetailWindow()
        {
            InitializeComponent();
        }

        private DetailWindowViewModel ViewModel
        {
            get { return (DetailWindowViewModel)DataContext; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Messenger.Raised += Messenger_Raised;
            ViewModel.Initialize();
        }

        private void Messenger_Raised(InteractionMessage message)
        {
            WindowActionMessage windowAction = message as WindowActionMessage;
            if (windowAction != null && windowAction.Action == WindowAction.Close)
            {
                Close();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ViewModel.Messenger.Raised -= Messenger_Raised;
            ViewModel.Dispose();
        }
    }
}
