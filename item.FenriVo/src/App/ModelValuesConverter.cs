using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo
{
    /// <summary>
    /// A page model's controller values (its DataObject properties) as name/value pairs, for the views that list
    /// them; an indexed value (IndexedData) gives one pair per element, named with its index.
    /// </summary>
    public class ModelValuesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().GetProperties()
                .Where(property => typeof(DataObject).IsAssignableFrom(property.PropertyType))
                .SelectMany(property => Pairs(property.Name, property.GetValue(value)))
                .ToList();
        }

        private static IEnumerable<KeyValuePair<string, object>> Pairs(string name, object data)
        {
            var elements = data?.GetType().GetProperty("Elements")?.GetValue(data) as IDictionary;
            if (elements == null)
                return new[] { new KeyValuePair<string, object>(name, data) };
            return elements.Keys.Cast<int>().OrderBy(index => index)
                .Select(index => new KeyValuePair<string, object>(name + " " + index, elements[index]));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
