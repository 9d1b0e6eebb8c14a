/*
 * Attached properties that show, hide or lock UI elements depending on the expert and god mode
 * flags of the options held by the nearest FunctionalArea data context. Setting IsVisible or
 * IsEditable to anything other than Undefined runs a change callback. That callback walks up the
 * visual tree to the view model and then writes either Visibility or the element's IsReadOnly
 * property. Active god mode overrides every level, making elements visible and editable. Elements
 * locked at the Expert level also get a mouse-down handler that shows an information message,
 * whose resource key comes from MessageKey.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using item.FenriVo.Wpf.ViewModels;

namespace item.FenriVo.Wpf.Behaviors
{
    /// <summary>
    /// Provides attached behaviors to define the visibility and editability of UI elements according to different 
    /// restriction levels.
    /// </summary>
    public static class Restriction
    {
        /// <summary>
        /// The default Undefined leaves the element untouched, and the callback runs only when this
        /// value changes, so the modes are read at that moment.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached("IsVisible", typeof(VisibilityMode), typeof(Restriction),
                new FrameworkPropertyMetadata(VisibilityMode.Undefined, IsVisibleChanged));

        public static void SetIsVisible(UIElement element, VisibilityMode value)
        {
            element.SetValue(IsVisibleProperty, value);
        }

        public static VisibilityMode GetIsVisible(UIElement element)
        {
            return (VisibilityMode) element.GetValue(IsVisibleProperty);
        }

        private static void IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement) sender;
            var mode = GetIsVisible(element);

            if (mode != VisibilityMode.Undefined)
            {
                // Returns null when no ancestor carries a FunctionalArea, for example while the
                // element has no visual parent yet, and then visibility is left as it is.
                var vm = FindDataContext<FunctionalArea>(element);
                if (vm?.Options != null)
                {
                    UpdateVisibility(element, vm.Options.IsExpertModeActive, vm.Options.IsGodModeActive);
                }
            }
        }

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.RegisterAttached("IsEditable", typeof(VisibilityMode), typeof(Restriction),
                new FrameworkPropertyMetadata(VisibilityMode.Undefined, IsEditableChanged));

        public static void SetIsEditable(UIElement element, VisibilityMode value)
        {
            element.SetValue(IsEditableProperty, value);
        }

        public static VisibilityMode GetIsEditable(UIElement element)
        {
            return (VisibilityMode) element.GetValue(IsEditableProperty);
        }

        private static void IsEditableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement) sender;
            var mode = GetIsEditable(element);

            // Removing the handler first keeps a repeated change from attaching it twice;
            // UpdateIsReadOnly adds it again only where the element stays locked.
            element.PreviewMouseDown -= OnPreviewMouseDown;

            if (mode != VisibilityMode.Undefined)
            {
                var vm = FindDataContext<FunctionalArea>(element);
                if (vm?.Options != null)
                {
                    UpdateIsReadOnly(element, vm.Options.IsExpertModeActive, vm.Options.IsGodModeActive);
                }
            }
        }

        /// <summary>
        /// Resource key for the hint shown when a locked element is clicked; without one the hint
        /// falls back to the expert mode hint key.
        /// </summary>
        public static readonly DependencyProperty MessageKeyProperty =
            DependencyProperty.RegisterAttached("MessageKey", typeof(string), typeof(Restriction));

        public static void SetMessageKey(UIElement element, string value)
        {
            element.SetValue(MessageKeyProperty, value);
        }

        public static string GetMessageKey(UIElement element)
        {
            return (string) element.GetValue(MessageKeyProperty);
        }

        private static void UpdateVisibility(UIElement element, bool isExpertModeActive, bool isGodModeActive)
        {
            // With god mode active every restricted element is shown, whatever its level.
            if (isGodModeActive)
            {
                element.SetValue(UIElement.VisibilityProperty, System.Windows.Visibility.Visible);
                return;
            }

            // Example: an element marked Expert is collapsed while expert mode is off, one marked
            // Simple is collapsed once it is on, and one marked God is collapsed here because god
            // mode is off.
            switch (GetIsVisible(element))
            {
                case VisibilityMode.Expert:
                    element.SetValue(
                        UIElement.VisibilityProperty,
                        isExpertModeActive ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    break;
                case VisibilityMode.Simple:
                    element.SetValue(
                        UIElement.VisibilityProperty,
                        isExpertModeActive ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
                    break;
                case VisibilityMode.God:
                    element.SetValue(UIElement.VisibilityProperty, System.Windows.Visibility.Collapsed);
                    break;
                default:
                    // For any other value, Visibility is re-evaluated from its current sources.
                    element.InvalidateProperty(UIElement.VisibilityProperty);
                    break;
            }
        }

        private static void UpdateIsReadOnly(UIElement element, bool isExpertModeActive, bool isGodModeActive)
        {
            var type = element.GetType();
            // IsReadOnly is looked up by name on the element's runtime type, so this applies to
            // any control that registers such a property, such as TextBox.
            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromName("IsReadOnly", type, type);
            var dp = dpd.DependencyProperty;

            // Under full access every restricted element is editable.
            if (isGodModeActive)
            {
                element.SetValue(dp, false);
                return;
            }

            switch (GetIsEditable(element))
            {
                case VisibilityMode.Expert:
                    // Expert level: read-only exactly when expert mode is off, e.g. expert off
                    // gives IsReadOnly true and adds the click hint.
                    element.SetValue(dp, !isExpertModeActive);
                    if (!isExpertModeActive)
                        element.PreviewMouseDown += OnPreviewMouseDown;
                    break;
                case VisibilityMode.Simple:
                    // Simple level inverts this, so the element is editable only outside expert
                    // mode, and no hint is attached.
                    element.SetValue(dp, isExpertModeActive);
                    break;
                case VisibilityMode.God:
                    element.SetValue(dp, true);
                    if (!isGodModeActive)
                        element.PreviewMouseDown += OnPreviewMouseDown;
                    break;
                default:
                    element.InvalidateProperty(dp);
                    break;
            }
        }

        /// <summary>
        /// Shows the hint without marking the event handled, so the mouse-down keeps routing.
        /// </summary>
        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement) sender;
            var key = GetMessageKey(element);
            Message.Show(key ?? "Info_ExpertModeHint", "Title_Information", MessageButton.OK, false);
        }

        /// <summary>
        /// Walks from the element up through its visual parents and returns the first DataContext
        /// of type T, or default once the root is passed without a match.
        /// </summary>
        private static T FindDataContext<T>(DependencyObject item)
        {
            do
            {
                if (item is FrameworkElement fe && fe.DataContext is T p)
                {
                    return p;
                }

                item = VisualTreeHelper.GetParent(item);
            } while (item != null);

            return default;
        }
    }
}
