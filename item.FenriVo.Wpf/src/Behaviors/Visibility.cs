/*
 * Attached property that shows or collapses an element according to expert and god mode flags.
 * When Mode is set, the change handler walks up the visual tree to the nearest FunctionalArea data
 * context, reads its Options flags and writes the element's Visibility from them. Visibility is
 * computed only when Mode changes, using the flag values at that moment.
 */
using System.Windows;
using System.Windows.Media;
using item.FenriVo.Wpf.ViewModels;

namespace item.FenriVo.Wpf.Behaviors
{
    public static class Visibility
    {
        /// <summary>
        /// The attached visibility mode property.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.RegisterAttached(
            "Mode", typeof(VisibilityMode), typeof(Visibility), new FrameworkPropertyMetadata(VisibilityMode.Undefined, ModeChanged));

        /// <summary>
        /// Sets the mode.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetMode(UIElement element, VisibilityMode value)
        {
            element.SetValue(ModeProperty, value);
        }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <param name="element">The element.</param>
        public static VisibilityMode GetMode(UIElement element)
        {
            return (VisibilityMode)element.GetValue(ModeProperty);
        }

        /// <summary>
        /// Called when [mode changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private static void ModeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)sender;
            var mode = GetMode(element);
            // With Undefined the lookup is skipped, so setting Mode back to Undefined leaves the
            // last written Visibility in place.
            if (mode != VisibilityMode.Undefined)
            {
                var context = FindDataContext<FunctionalArea>(element);
                // If no ancestor carries a FunctionalArea (for example, the element is not yet in
                // the visual tree) or Options is null, the element keeps its current Visibility.
                if (context?.Options != null)
                {
                    UpdateVisibility(element, context.Options.IsExpertModeActive, context.Options.IsGodModeActive);
                }
            }
        }

        /// <summary>
        /// Updates the visibility.
        /// </summary>
        private static void UpdateVisibility(UIElement element, bool isExpertModeActive, bool isGodModeActive)
        {
            // Check the application mode.
            if (isGodModeActive)
            {
                // God mode overrides every Mode, including God itself, so the switch below is
                // skipped.
                element.SetValue(
                    UIElement.VisibilityProperty,
                    System.Windows.Visibility.Visible);
                return;
            }

            // Determine the visibility.
            switch (GetMode(element))
            {
                // Example: Expert with expert mode off gives Collapsed; with it on, Visible.
                case VisibilityMode.Expert:
                    element.SetValue(
                        UIElement.VisibilityProperty,
                        isExpertModeActive ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    break;
                // Simple is the inverse of Expert: the element is visible only while expert mode
                // is off.
                case VisibilityMode.Simple:
                    element.SetValue(
                        UIElement.VisibilityProperty,
                        isExpertModeActive ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
                    break;
                // This case runs only when god mode is off, so God-marked elements appear only in
                // god mode.
                case VisibilityMode.God:
                    element.SetValue(
                        UIElement.VisibilityProperty,
                        System.Windows.Visibility.Collapsed);
                    break;
                // Removes the local value so that styles or defaults decide the visibility again.
                default:
                    element.ClearValue(UIElement.VisibilityProperty);
                    break;
            }
        }

        /// <summary>
        /// Finds the data context.
        /// </summary>
        /// <param name="item">The item.</param>
        private static T FindDataContext<T>(DependencyObject item)
        {
            do
            {
                // The search starts with the given element itself; nodes that are not
                // FrameworkElements have no DataContext and are passed over.
                var element = item as FrameworkElement;
                if (element?.DataContext is T)
                {
                    return (T)element.DataContext;
                }

                item = VisualTreeHelper.GetParent(item);
            } while (item != null);

            // Reaching the tree root without a match yields null for reference types such as
            // FunctionalArea.
            return default(T);
        }
    }
}
