// Stand-in for the Livet MVVM library: only the members that DalteRix calls, written from those
// calls. Property change notices, view model disposal, commands and messages to the view work for
// real; the event listener holds its handler strongly rather than weakly.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using Livet.Messaging;

namespace Livet
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Base of the view models: a messenger to its view, and the objects that are disposed with it.
    /// </summary>
    public class ViewModel : NotificationObject, IDisposable
    {
        public InteractionMessenger Messenger { get; } = new InteractionMessenger();

        public List<IDisposable> CompositeDisposable { get; } = new List<IDisposable>();

        public void Dispose()
        {
            foreach (var item in CompositeDisposable)
            {
                item.Dispose();
            }
            CompositeDisposable.Clear();
        }
    }

    public static class DispatcherHelper
    {
        public static Dispatcher UIDispatcher { get; set; }
    }
}

namespace Livet.EventListeners.WeakEvents
{
    /// <summary>Hands the source's PropertyChanged events to the handler until disposed.</summary>
    public sealed class PropertyChangedWeakEventListener : IDisposable
    {
        private INotifyPropertyChanged source;
        private readonly PropertyChangedEventHandler handler;

        public PropertyChangedWeakEventListener(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            this.source = source;
            this.handler = handler;
            source.PropertyChanged += handler;
        }

        public void Dispose()
        {
            if (source != null)
            {
                source.PropertyChanged -= handler;
                source = null;
            }
        }
    }
}

namespace Livet.Commands
{
    public sealed class ViewModelCommand : ICommand
    {
        private readonly Action execute;

        public ViewModelCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }

    /// <summary>A command that passes its parameter on and asks canExecute whether it may run.</summary>
    public sealed class ListenerCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<bool> canExecute;

        public ListenerCommand(Action<T> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return canExecute();
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}

namespace Livet.Messaging
{
    public class InteractionMessage
    {
        public InteractionMessage(string messageKey)
        {
            MessageKey = messageKey;
        }

        public string MessageKey { get; }
    }

    /// <summary>Hands each message that a view model raises to the views that listen.</summary>
    public sealed class InteractionMessenger
    {
        public event Action<InteractionMessage> Raised;

        public void Raise(InteractionMessage message)
        {
            Raised?.Invoke(message);
        }
    }
}

namespace Livet.Messaging.Windows
{
    public enum WindowAction
    {
        Close
    }

    /// <summary>Asks the view to do Action to its window.</summary>
    public sealed class WindowActionMessage : InteractionMessage
    {
        public WindowActionMessage(WindowAction action, string messageKey) : base(messageKey)
        {
            Action = action;
        }

        public WindowAction Action { get; }
    }
}
