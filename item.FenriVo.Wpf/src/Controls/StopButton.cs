/*
 * A Button that can stay enabled while its visual parent is disabled. Its static constructor
 * registers OverridesEnabled and gives IsEnabled a coercion callback for this type. The callback
 * returns false only when the visual parent is disabled and OverridesEnabled is false; otherwise
 * the incoming value stands. Changing OverridesEnabled runs that coercion again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace item.FenriVo.Wpf.Controls
{
    public class StopButton : Button
    {
        #region Constructors

        static StopButton()
        {
            // Defaults to true, so unless it is set to false the button ignores a disabled parent.
            OverridesEnabledProperty = DependencyProperty.Register("OverridesEnabled",
                typeof(bool), typeof(StopButton), 
                new UIPropertyMetadata(true, new PropertyChangedCallback(OverridesEnabledChanged)));

            // Override the IsEnabled property
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(StopButton),
                new UIPropertyMetadata(true, null, new CoerceValueCallback(CoerceIsEnabled)));
        }

        #endregion Constructors


        #region Dependency Properties

        public static readonly DependencyProperty OverridesEnabledProperty;
        public bool OverridesEnabled
        {
            get { return (bool)GetValue(OverridesEnabledProperty); }
            set { SetValue(OverridesEnabledProperty, value); }
        }

        #endregion Dependency Properties
        
        #region Dependency property callbacks

        private static void OverridesEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Forces IsEnabled to be coerced again, so a new OverridesEnabled value takes effect
            // at once.
            d.CoerceValue(UIElement.IsEnabledProperty);
        }

        private static object CoerceIsEnabled(DependencyObject d, object basevalue)
        {
            // Only the direct visual parent is checked; with no parent, or a parent that is not a
            // FrameworkElement, the base value is returned. Example: a disabled parent with
            // OverridesEnabled false gives false, while a disabled parent with OverridesEnabled
            // true gives the base value.
            FrameworkElement parent = VisualTreeHelper.GetParent(d) as FrameworkElement;
            if (parent != null && parent.IsEnabled == false)
            {
                if ((bool)d.GetValue(OverridesEnabledProperty) == false)
                {
                    return false;
                }
            }
            return basevalue;
        }

        #endregion Dependency property callbacks
    }
}
