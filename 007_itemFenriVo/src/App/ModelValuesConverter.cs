using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo
{
    /// <summary>
    /// A page model's controller values (its DataObject properties) as name/value pairs, for the views that list
    /// them.
    /// </summary>
    public class ModelValuesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().GetProperties()
                .Where(property => typeof(DataObject).IsAssignableFrom(property.PropertyType))
                .Select(property => new KeyValuePair<string, object>(property.Name, property.GetValue(value)))
                .ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
