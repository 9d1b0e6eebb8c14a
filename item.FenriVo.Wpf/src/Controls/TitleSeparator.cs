/*
 * A menu item that adds only a string Title dependency property, with no default value and no
 * change callback.
 */
namespace item.FenriVo.Wpf.Controls
{
	using System.Windows.Controls;

	public class TitleSeparator : MenuItem
	{
		public static readonly System.Windows.DependencyProperty TitleProperty = System.Windows.DependencyProperty.Register("Title", typeof(string), typeof(TitleSeparator));

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
	}
}
