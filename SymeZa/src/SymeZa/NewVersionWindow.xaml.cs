/*
 * Code-behind for a window that closes from either of two close handlers and can be dragged by
 * holding the left mouse button on a label.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SymeZa
{
    public partial class NewVersionWindow : Window
    {
       
        public NewVersionWindow()
        {
            InitializeComponent( );
        }
        

        private void CloseButton_Click( object sender, RoutedEventArgs e )
        {
            Close( );
        }

        private void Label_MouseDown( object sender, MouseButtonEventArgs e )
        {
            // DragMove throws InvalidOperationException unless the left button is down, so presses
            // of other buttons are ignored.
            if ( e.LeftButton == MouseButtonState.Pressed )
                DragMove( );
        }

        private void CloseButton_Click( object sender, MouseButtonEventArgs e )
        {
            Close( );
        }
    }
}
