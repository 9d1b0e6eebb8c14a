/*
 * Plain view-model items for a WPF list of versions grouped by category.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;


namespace SymeZa
{
    public class VersionCategory : DependencyObject
    {
        public bool IsSelected { get; set; }


        public VersionType Name { get; set; }
        public ObservableCollection<VersionInfo> Versions { get; set; } = new ObservableCollection< VersionInfo>();

        public Visibility HasCheckbox { get; set; } = Visibility.Collapsed;
    }


    /// <summary>
    /// These are plain CLR properties, not dependency properties, so a binding reads them but is
    /// not told when they change. HasCheckbox defaults to Visible, the zero value of Visibility,
    /// unlike the Collapsed default in VersionCategory.
    /// </summary>
    public class VersionInfo : DependencyObject
    {
        public bool IsSelected { get; set; }

        public string Name { get; set; }

        public VersionType VersionType { get; set; }

        public Visibility HasCheckbox { get; set; }
    }
}
