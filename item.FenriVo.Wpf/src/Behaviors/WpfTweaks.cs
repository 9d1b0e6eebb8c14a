/*
 * Attached properties for focus handling: AutoFocus moves keyboard focus to an element when a
 * bound flag turns true, and FixFocusBehavior focuses the selected tab's TabItem whenever a
 * TabControl's selection changes.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Threading;

namespace item.FenriVo.Wpf.Behaviors
{
    public static class WpfTweaks
    {
        /// <summary>
        /// The PropertyChanged update trigger pushes the later reset to false straight back through
        /// a two-way binding, so the source can set true again to refocus.
        /// </summary>
        public static readonly DependencyProperty AutoFocusProperty = DependencyProperty.RegisterAttached(
            "AutoFocus",
            typeof(bool),
            typeof(WpfTweaks),
            new FrameworkPropertyMetadata(false, AutoFocusChanged)
            {
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        public static void SetAutoFocus(UIElement element, bool value)
        {
            element.SetValue(AutoFocusProperty, value);
        }

        public static bool GetAutoFocus(UIElement element)
        {
            return (bool)element.GetValue(AutoFocusProperty);
        }

        private static void AutoFocusChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Only a false-to-true change focuses; the reset to false re-enters this callback and
            // does nothing.
            if (args.NewValue is bool
                && (bool)args.NewValue
                && args.OldValue is bool
                && !(bool)args.OldValue
                && sender is UIElement element)
            {
                // Focus is deferred to ContextIdle priority so pending layout and loading work
                // runs first and the element can take focus.
                element.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    element.Focus();
                    // SetCurrentValue resets the flag without replacing a binding set on the
                    // property.
                    element.SetCurrentValue(AutoFocusProperty, false);
                }), DispatcherPriority.ContextIdle);
            }
        }

        public static readonly DependencyProperty FixFocusBehaviorProperty =
            DependencyProperty.RegisterAttached("FixFocusBehavior", typeof(bool), typeof(WpfTweaks),
                new FrameworkPropertyMetadata(false, OnFixFocusBehaviorChanged));

        public static void SetFixFocusBehavior(TabControl element, bool value)
        {
            element.SetValue(FixFocusBehaviorProperty, value);
        }

        public static bool GetFixFocusBehavior(TabControl element)
        {
            return (bool)element.GetValue(FixFocusBehaviorProperty);
        }

        private static void OnFixFocusBehaviorChanged(object sender,
            DependencyPropertyChangedEventArgs args)
        {
            var tabControl = (TabControl)sender;

            // Setting the flag to false unsubscribes, so switching it back and forth does not
            // stack handlers.
            if ((bool)args.NewValue)
            {
                tabControl.SelectionChanged += OnTabControlSelectionChanged;
            }
            else
            {
                tabControl.SelectionChanged -= OnTabControlSelectionChanged;
            }
        }

        private static void OnTabControlSelectionChanged(object sender, System.EventArgs e)
        {
            var tabControl = (TabControl)sender;
            // ContainerFromItem gives the TabItem for the selected item, or null when there is
            // none or it is not generated yet, and then nothing is focused.
            var tabItem = (TabItem)tabControl.ItemContainerGenerator.ContainerFromItem(tabControl.SelectedItem);
            tabItem?.Focus();
        }
    }
}
