// Stand-in for Xamarin.Forms: gesture recognizers and commands. The text host's `tap` runs a view's
// tap recognizers (and their commands), as a finger would.
using System;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

        public event EventHandler Tapped;

        internal bool HasHandlers => Tapped != null;

        public void SendTapped(View sender)
        {
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
                command.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    public class PanUpdatedEventArgs : EventArgs
    {
        public PanUpdatedEventArgs(GestureStatus type, int gestureId, double totalx, double totaly) : this(type, gestureId)
        {
            TotalX = totalx;
            TotalY = totaly;
        }

        public PanUpdatedEventArgs(GestureStatus type, int gestureId)
        {
            StatusType = type;
            GestureId = gestureId;
        }

        public int GestureId { get; }
        public GestureStatus StatusType { get; }
        public double TotalX { get; }
        public double TotalY { get; }
    }

    public sealed class PanGestureRecognizer : GestureRecognizer
    {
        /// <summary>
        /// Nothing in this stub raises PanUpdated, and the class has no method that sends a pan, so
        /// handlers added here never run. In Xamarin.Forms the platform raises this event as a
        /// finger drags.
        /// </summary>
        public event EventHandler<PanUpdatedEventArgs> PanUpdated;
    }

    public class PinchGestureUpdatedEventArgs : EventArgs
    {
        public PinchGestureUpdatedEventArgs(GestureStatus status, double scale, Point origin)
        {
            Status = status;
            Scale = scale;
            ScaleOrigin = origin;
        }

        public double Scale { get; } = 1;
        public Point ScaleOrigin { get; }
        public GestureStatus Status { get; }
    }

    public sealed class PinchGestureRecognizer : GestureRecognizer
    {
        /// <summary>
        /// PinchUpdated is likewise never raised here, whereas in Xamarin.Forms the platform raises
        /// it during a two-finger pinch.
        /// </summary>
        public event EventHandler<PinchGestureUpdatedEventArgs> PinchUpdated;
    }

    public class Command : ICommand
    {
        readonly Func<object, bool> _canExecute;
        readonly Action<object> _execute;

        public Command(Action<object> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action execute) : this(o => execute())
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute())
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
            if (canExecute == null)
                throw new ArgumentNullException(nameof(canExecute));
        }

        /// <summary>
        /// No member raises CanExecuteChanged, because this stub lacks the ChangeCanExecute method
        /// that Xamarin.Forms' Command uses to raise it, so bound controls are not told when
        /// canExecute would now answer differently.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o =>
        {
            if (IsValidParameter(o))
                execute((T)o);
        })
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o =>
        {
            if (IsValidParameter(o))
                execute((T)o);
        }, o => IsValidParameter(o) && canExecute((T)o))
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
            if (canExecute == null)
                throw new ArgumentNullException(nameof(canExecute));
        }

        static bool IsValidParameter(object o)
        {
            if (o != null)
                return o is T;
            var t = typeof(T);
            return !t.GetTypeInfo().IsValueType || Nullable.GetUnderlyingType(t) != null;
        }
    }
}
