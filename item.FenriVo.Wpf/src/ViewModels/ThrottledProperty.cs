using System;
using System.ComponentModel;
using System.Windows.Threading;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// A value whose change notification is held back: after a change, Value is announced once
    /// when the interval has passed, carrying the latest value (for fast slider input).
    /// </summary>
    public class ThrottledProperty<T> : INotifyPropertyChanged
    {
        private readonly DispatcherTimer _timer;
        private T _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _timer.IsEnabled = true;
            }
        }

        public ThrottledProperty(int milliseconds)
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            _timer.Tick += TimerTick;
        }

        /// <summary>
        /// Sets the value from code: announced at once, without the timer, so it does not come back
        /// later as if the user had set it.
        /// </summary>
        public void Refresh(T value)
        {
            _timer.IsEnabled = false;
            _value = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }

        private void TimerTick(object sender, EventArgs e)
        {
            _timer.IsEnabled = false;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }
    }
}
