using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SymeZa
{
	/// <summary>
	/// A converter that inverts the Visibility of this object
	/// </summary>
	public class InvertVisibilityConverter : IValueConverter
	{
		#region IValueConverter Members

		/// <summary>
		/// Converts from Visible to Collapsed, converts from NOT Visible to Visible
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>System.Object.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// value must be a boxed Visibility; any other type throws InvalidCastException, and
			// null throws NullReferenceException.
			Visibility visibility = (Visibility)value;
			// Hidden and Collapsed both map to Visible, so inverting twice is not the identity:
			// Hidden becomes Visible, then Collapsed.
			return visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// Converting back is not supported.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>System.Object.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Bindings using this converter must be one-way.
			throw new NotSupportedException();
		}

		#endregion IValueConverter Members
	}
}
