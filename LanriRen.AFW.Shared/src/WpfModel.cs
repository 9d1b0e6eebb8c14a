/*
 * Base for bindable models that raise PropertyChanged from a lambda naming the property, as in
 * OnPropertyChanged(() => Title). Each raise first calls the virtual PropertyName hook so
 * subclasses can react, then notifies outside listeners.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace LanriRen.AFW.Shared
{
    /// <summary>
    /// Base type for implementing the MVVM design pattern.
    /// </summary>
    public abstract class WpfModel : INotifyPropertyChanged
    {
        #region implemented INotifyPropertyChange

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the generic PropertyChanged event.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            // ResolveMember throws ArgumentException when the lambda is not a member access, so
            // nothing is raised in that case.
            var memberName = LinqAnalyzer.ResolveMember(property).Name;
            if (!string.IsNullOrWhiteSpace(memberName))
            {
                OnPropertyChanged(new PropertyName(memberName));
                OnPropertyChanged(memberName);
            }
        }

        protected virtual void OnPropertyChanged(PropertyName property)
        {
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
