using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// Collects the command bindings of a page or dialog; AttachTo (or the attached Source property)
    /// hooks them into the view that shows it, so the routed commands of the view reach the page's
    /// handlers.
    /// </summary>
    public class CommandHandler
    {
        public CommandBindingCollection CommandBindings { get; } = new CommandBindingCollection();

        public void Register(ICommand command, Action execute)
        {
            Register(command, () => true, execute);
        }

        public void Register(ICommand command, Func<bool> canExecute, Action execute)
        {
            Add(command, parameter => canExecute(), parameter => execute());
        }

        public void Register<T>(ICommand command, Action<T> execute)
        {
            Register<T>(command, parameter => true, execute);
        }

        public void Register<T>(ICommand command, Func<T, bool> canExecute, Action<T> execute)
        {
            Add(command, parameter => canExecute(Convert<T>(parameter)), parameter => execute(Convert<T>(parameter)));
        }

        /// <summary>
        /// Adds every registered binding to the view's CommandBindings.
        /// </summary>
        public void AttachTo(UIElement view)
        {
            view.CommandBindings.AddRange(CommandBindings);
        }

        /// <summary>
        /// Lets a view hook its page's commands in XAML:
        /// <c>vm:CommandHandler.Source="{Binding CommandHandler}"</c>.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(
            "Source", typeof(CommandHandler), typeof(CommandHandler), new PropertyMetadata(null, SourceChanged));

        public static void SetSource(UIElement element, CommandHandler value)
        {
            element.SetValue(SourceProperty, value);
        }

        public static CommandHandler GetSource(UIElement element)
        {
            return (CommandHandler)element.GetValue(SourceProperty);
        }

        private static void SourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (UIElement)sender;
            if (e.OldValue is CommandHandler oldHandler)
            {
                foreach (CommandBinding binding in oldHandler.CommandBindings)
                    view.CommandBindings.Remove(binding);
            }
            (e.NewValue as CommandHandler)?.AttachTo(view);
        }

        private void Add(ICommand command, Func<object, bool> canExecute, Action<object> execute)
        {
            CommandBindings.Add(new CommandBinding(command,
                (sender, e) => execute(e.Parameter),
                (sender, e) => e.CanExecute = canExecute(e.Parameter)));
        }

        /// <summary>
        /// Command parameters set in XAML arrive as strings; they are converted to the handler's
        /// parameter type (numbers, enum names). A missing parameter gives the type's default.
        /// </summary>
        private static T Convert<T>(object parameter)
        {
            if (parameter == null)
                return default(T);
            if (parameter is T value)
                return value;
            if (parameter is string text)
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, text);
            return (T)System.Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
