/*
 * Adds keyboard and mouse navigation between nodes built from templates with named parts.
 * IsEnabled hooks KeyDown and right-button-down. The arrow keys move focus to a Button named
 * "Position", found either through the element's TemplatedParent or through the single visual
 * child of a part named "Next1" or "Next2". A right click focuses the element. FocusLostCommand
 * hooks left-button-up and runs its command when a click lands inside the element but outside any
 * CourseProgramPosition.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using item.FenriVo.Wpf.Controls;

namespace item.FenriVo.Wpf.Behaviors
{
    public static class TreeNodeNavigation
    {
        /// <summary>
        /// No default is given, so the property starts null and the handler is hooked only once a
        /// command is set.
        /// </summary>
        public static readonly DependencyProperty FocusLostCommandProperty =
            DependencyProperty.RegisterAttached("FocusLostCommand", typeof(RoutedCommand),
            typeof(TreeNodeNavigation),
            new FrameworkPropertyMetadata(OnFocusLostCommandChanged));

        public static RoutedCommand GetFocusLostCommand(FrameworkElement element)
        {
            return (RoutedCommand)element.GetValue(FocusLostCommandProperty);
        }

        public static void SetFocusLostCommand(FrameworkElement element, RoutedCommand value)
        {
            element.SetValue(FocusLostCommandProperty, value);
        }

        private static void OnFocusLostCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement target)
            {
                // A non-null value subscribes and null unsubscribes. The static handler looks up
                // the command at event time, so it always uses the current value.
                if (e.NewValue != null)
                {
                    target.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
                }
                else
                {
                    target.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
                }
            }
        }

        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender != e.Source test leaves out clicks whose source is the element itself.
            // Any held modifier, such as Ctrl or Shift, also skips the command.
            if (sender != e.Source && sender is FrameworkElement element && Keyboard.Modifiers == ModifierKeys.None)
            {
                // GetParent walks logical and then visual parents upward from the clicked element.
                // Finding a CourseProgramPosition ancestor means the click stayed on a node, so
                // the command is not run.
                if (e.OriginalSource is DependencyObject source && source.GetParent<CourseProgramPosition>() == null)
                {
                    RoutedCommand command = GetFocusLostCommand(element);

                    // A null command and a false CanExecute both compare unequal to true, so
                    // neither one executes. The parameter is null and the element is the routing
                    // target.
                    if (command?.CanExecute(null, element) == true)
                    {
                        command.Execute(null, element);
                    }
                }
            }
        }

        /// <summary>
        /// Registered without a default, so it is false until set. True hooks the key and
        /// right-button handlers; false removes them.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
            typeof(TreeNodeNavigation),
            new FrameworkPropertyMetadata(OnIsEnabledChanged));

        public static bool GetIsEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(FrameworkElement element, bool value)
        {
            element.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement target)
            {
                if ((bool)e.NewValue)
                {
                    target.KeyDown += OnKeyDown;
                    target.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
                }
                else
                {
                    target.KeyDown -= OnKeyDown;
                    target.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
                }
            }
        }

        /// <summary>
        /// Each arrow key looks up a named part and focuses its Position button. The button !=
        /// element check stops focus from landing on the element that already has it. Only a
        /// successful move marks the key handled, so other keys and failed lookups keep routing.
        /// </summary>
        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                if (e.Key == Key.Up)
                {
                    // Up goes to the Position button in the name scope of the element's own
                    // templated parent.
                    var parent = element.TemplatedParent as FrameworkElement;
                    if (parent?.FindName("Position") is Button button && button != element)
                    {
                        button.Focus();
                        e.Handled = true;

                        return;
                    }
                }
                else if (e.Key == Key.Down)
                {
                    var next = element.FindName("Next1") as FrameworkElement;
                    // Down reaches into the Next1 part in the element's name scope and searches
                    // inside that part's only visual child.
                    if (GetChild(next)?.FindName("Position") is Button button && button != element)
                    {
                        button.Focus();
                        e.Handled = true;

                        return;
                    }
                }
                else if (e.Key == Key.Right)
                {
                    // Right works like Down, but goes through the Next2 part.
                    var next = element.FindName("Next2") as FrameworkElement;
                    if (GetChild(next)?.FindName("Position") is Button button && button != element)
                    {
                        button.Focus();
                        e.Handled = true;

                        return;
                    }
                }
                else if (e.Key == Key.Left)
                {
                    // Left goes through the templated parent's Next1 part, then that part's single
                    // child, to reach its Position button.
                    var parent = element.TemplatedParent as FrameworkElement;
                    var next = parent?.FindName("Next1") as FrameworkElement;
                    if (GetChild(next)?.FindName("Position") is Button button && button != element)
                    {
                        button.Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        private static void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // Focusing on right-button-down gives the arrow keys a starting point, since
                // KeyDown is raised on the focused element and routes up from there.
                element.Focus();
            }
        }

        /// <summary>
        /// Returns the only visual child as a FrameworkElement. Returns null when the element is
        /// null, has zero children or several, or its child is not a FrameworkElement.
        /// </summary>
        private static FrameworkElement GetChild(FrameworkElement element)
        {
            if (element != null)
            {
                int count = VisualTreeHelper.GetChildrenCount(element);
                if (count == 1)
                {
                    return VisualTreeHelper.GetChild(element, 0) as FrameworkElement;
                }
            }
            return null;
        }
    }
}
