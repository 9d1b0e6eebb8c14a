/*
 * Lets a FrameworkElement fire a RoutedCommand when the left button is pressed on it and the
 * pointer then moves past the system drag distance. Setting either attached property hooks the
 * element's preview mouse-down and mouse-move events. Mouse-down records the element and the point
 * in static fields that all elements share. Mouse-move compares against those fields and, once
 * past the threshold, runs DragCommand with the element's DataContext as parameter and the element
 * as target.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace item.FenriVo.Wpf.Behaviors
{
    public static class DragBehavior
    {
        /// <summary>
        /// Defaults to false. Its change callback is the same one DragCommandProperty uses, so a
        /// change to either property runs the subscription step.
        /// </summary>
        public static readonly DependencyProperty IsDraggingEnabledProperty =
             DependencyProperty.RegisterAttached("IsDraggingEnabled",
                                                 typeof(bool),
                                                 typeof(DragBehavior),
                                                 new FrameworkPropertyMetadata(false, OnIsDragEnabledChanged));



        public static readonly DependencyProperty DragCommandProperty =
            DependencyProperty.RegisterAttached("DragCommand", typeof(RoutedCommand),
                                                typeof(DragBehavior),
                                                new FrameworkPropertyMetadata(null,
                                                OnIsDragEnabledChanged));

        /// <summary>
        /// Attaches both preview handlers each time it runs, whatever the new value is. The
        /// handlers read DragCommand when a move happens, not here.
        /// </summary>
        private static void OnIsDragEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;

            // Subscribe to the mouse down and mouse move events of the element.
            element.PreviewMouseLeftButtonDown += OnElementLeftMouseButtonDown;

            element.PreviewMouseMove += OnElementMouseMove;
        }

        public static void SetIsDraggingEnabled(FrameworkElement element, bool value)
        {
            element.SetValue(IsDraggingEnabledProperty, value);
        }

        public static bool GetIsDraggingEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsDraggingEnabledProperty);
        }



        public static void SetDragCommand(FrameworkElement element, RoutedCommand value)
        {
            element.SetValue(DragCommandProperty, value);
        }

        public static RoutedCommand GetDragCommand(FrameworkElement element)
        {
            return (RoutedCommand)element.GetValue(DragCommandProperty);
        }

        /// <summary>
        /// One static slot serves all elements: the last element pressed wins, and the sender check
        /// ignores moves over any other element.
        /// </summary>
        private static FrameworkElement startElement;
        private static Point startPoint;

        private static void OnElementLeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            startElement = sender as FrameworkElement;
            // The position is taken relative to null, as in OnElementMouseMove, so both points
            // share one coordinate space.
            startPoint = e.GetPosition(null);
        }

        private static void OnElementMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;

            if (sender != startElement) return;

            Point currentPoint = e.GetPosition(null);
            // Example: pressed at (100,100) and now at (103,112) gives a diff of (-3,-12). Only
            // absolute values are compared, so a move in any direction counts once either axis
            // passes its system minimum.
            Vector diff = startPoint - currentPoint;

            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                FrameworkElement element = (FrameworkElement)sender;
                RoutedCommand command = GetDragCommand(element);

                // Nothing resets startElement here, so while the button stays down each later move
                // past the threshold reaches CanExecute and Execute again.
                if (command != null && command.CanExecute(element.DataContext, element))
                {
                    command.Execute(element.DataContext, element);
                }
            }

            // Reached for every move made with the left button down over the pressed element,
            // whether or not the threshold was passed.
            e.Handled = true;
        }
    }
}
