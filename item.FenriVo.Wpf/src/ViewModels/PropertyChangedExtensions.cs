using System;
using System.ComponentModel;
using System.Linq.Expressions;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels
{
    public static class PropertyChangedExtensions
    {
        /// <summary>
        /// True when the event names the member the expression ends in (only the name counts,
        /// e.g. () => Model.Speed.Value matches any "Value" change).
        /// </summary>
        public static bool PropertyEquals<T>(this PropertyChangedEventArgs e, Expression<Func<T>> property)
        {
            return new PropertyName(e.PropertyName).Equals(property);
        }
    }
}
