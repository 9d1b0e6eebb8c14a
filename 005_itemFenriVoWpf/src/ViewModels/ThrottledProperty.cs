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

        private void TimerTick(object sender, EventArgs e)
        {
            _timer.IsEnabled = false;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }
    }
}
