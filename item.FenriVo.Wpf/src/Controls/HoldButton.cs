/*
 * A Button that runs one command when the left mouse button goes down on it and another when the
 * button comes up, for press-and-hold actions. Both are plain ICommand dependency properties. Each
 * is executed with a null parameter and no CanExecute check, after the base Button handling has
 * run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace item.FenriVo.Wpf.Controls
{
    public class HoldButton : Button
    {
        public static readonly DependencyProperty ButtonHoldCommandProperty =
                DependencyProperty.Register("ButtonHoldCommand", typeof(ICommand), typeof(HoldButton),
                                             new UIPropertyMetadata(null));

        public static readonly DependencyProperty ButtonReleaseCommandProperty =
                DependencyProperty.Register("ButtonReleaseCommand", typeof(ICommand), typeof(HoldButton),
                                             new UIPropertyMetadata(null));

        public ICommand ButtonHoldCommand
        {
            get { return (ICommand) GetValue(ButtonHoldCommandProperty); }
            set { SetValue(ButtonHoldCommandProperty, value); }
        }

        public ICommand ButtonReleaseCommand
        {
            get { return (ICommand) GetValue(ButtonReleaseCommandProperty); }
            set { SetValue(ButtonReleaseCommandProperty, value); }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Base handling runs first, so the normal Button logic completes before the release
            // command runs. A null ButtonReleaseCommand is skipped.
            base.OnMouseLeftButtonUp(e);

            if (this.ButtonReleaseCommand != null)
            {
                this.ButtonReleaseCommand.Execute(null);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Base handling runs first here as well. A null ButtonHoldCommand is skipped.
            base.OnMouseLeftButtonDown(e);

            if (this.ButtonHoldCommand != null)
            {
                this.ButtonHoldCommand.Execute(null);
            }
        }
    }
}
