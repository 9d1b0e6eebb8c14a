/*
 * Makes an element inside a WrapPanel take up the width its siblings leave free. Turning on
 * AutoStretch hooks the parent panel's SizeChanged event. On each resize the handler starts from
 * ContainerWidth, or from the panel's actual width when that is null. It subtracts every child's
 * horizontal margins and every other child's actual width, then sets the remainder as the
 * element's MinWidth.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace item.FenriVo.Wpf.Behaviors
{
    public static class PanelBehavior
    {
        /// <summary>
        /// Optional width to share out; null means the panel's ActualWidth is used instead.
        /// </summary>
        public static readonly DependencyProperty ContainerWidthProperty =
            DependencyProperty.RegisterAttached("ContainerWidth", typeof(double?), typeof(PanelBehavior),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty AutoStretchProperty =
            DependencyProperty.RegisterAttached("AutoStretch", typeof(bool), typeof(PanelBehavior),
            new FrameworkPropertyMetadata(false, OnAutoStretchChanged));

        public static void SetContainerWidth(FrameworkElement element, double? value)
        {
            element.SetValue(ContainerWidthProperty, value);
        }

        public static double? GetContainerWidth(FrameworkElement element)
        {
            return (double?)element.GetValue(ContainerWidthProperty);
        }

        public static void SetAutoStretch(FrameworkElement element, bool value)
        {
            element.SetValue(AutoStretchProperty, value);
        }

        public static bool GetAutoStretch(FrameworkElement element)
        {
            return (bool)element.GetValue(AutoStretchProperty);
        }

        private static void OnAutoStretchChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var targetElement = (FrameworkElement)sender;

            // The parent is read once, at the time of the change. The panel's SizeChanged event is
            // the only trigger, so MinWidth updates only when the panel resizes.
            if (targetElement.Parent is WrapPanel panel)
            {
                panel.SizeChanged += (x, y) =>
                {
                    double width = GetContainerWidth(targetElement) ?? panel.ActualWidth;
                    foreach (var element in panel.Children.OfType<FrameworkElement>())
                    {
                        // Remove element margin
                        width -= element.Margin.Left;
                        width -= element.Margin.Right;

                        if (element != targetElement)
                        {
                            // Remove element width
                            width -= element.ActualWidth;
                        }
                    }
                    // Example: a panel 500 wide, siblings 100 and 150 wide, and three children
                    // each with margins of 5 on the left and right give 500 - 30 - 250 = 220, so
                    // MinWidth is 219. A negative remainder is clamped to 0.
                    targetElement.MinWidth = Math.Max(0, width - 1);
                };
            }
        }
    }
}
