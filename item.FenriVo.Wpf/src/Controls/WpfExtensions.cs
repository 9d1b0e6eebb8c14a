/*
 * Lets callers invoke any ICommand with a target element, and climb the element tree to an
 * ancestor of an exact type. The command helpers pass the target along only when the command is a
 * RoutedCommand. The tree helpers return the first element whose runtime type equals the requested
 * type, starting with the element itself, or null if none is found.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace item.FenriVo.Wpf.Controls
{
    static class WpfExtensions
    {
        /// <summary>
        /// For a RoutedCommand, the target is where routing starts; other commands ignore it. A
        /// variable typed as RoutedCommand binds to RoutedCommand's own instance method rather than
        /// to this extension.
        /// </summary>
        public static bool CanExecute(this ICommand command, object parameter, IInputElement target)
        {
            RoutedCommand routed = command as RoutedCommand;
            if (routed != null)
            {
                return routed.CanExecute(parameter, target);
            }
            else
            {
                return command.CanExecute(parameter);
            }
        }

        public static void Execute(this ICommand command, object parameter, IInputElement target)
        {
            RoutedCommand routed = command as RoutedCommand;
            if (routed != null)
            {
                routed.Execute(parameter, target);
            }
            else
            {
                command.Execute(parameter);
            }
        }

        public static DependencyObject GetVisual(this DependencyObject target, Type type)
        {
            // The type comparison is exact, so a subclass does not match: GetVisual<Button> passes
            // over a HoldButton. The start element is returned if it already has the requested
            // type.
            while (target != null && target.GetType() != type)
            {
                try
                {
                    // VisualTreeHelper.GetParent throws InvalidOperationException for objects that
                    // are neither Visual nor Visual3D; the walk then ends with null.
                    target = VisualTreeHelper.GetParent(target);
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
            return target;
        }

        public static T GetVisual<T>(this DependencyObject target) where T : DependencyObject
        {
            // A null result casts to null, so callers get null when no match is found.
            return (T)GetVisual(target, typeof(T));
        }

        public static DependencyObject GetParent(this DependencyObject target, Type type)
        {
            while (target != null && target.GetType() != type)
            {
                try
                {
                    // The logical parent is preferred; the visual parent is used only when
                    // LogicalTreeHelper returns null. The same exact-type match and null result on
                    // exception apply as in GetVisual.
                    target = LogicalTreeHelper.GetParent(target) ?? VisualTreeHelper.GetParent(target);
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
            return target;
        }

        public static T GetParent<T>(this DependencyObject target) where T : DependencyObject
        {
            return (T)GetParent(target, typeof(T));
        }
    }
}
