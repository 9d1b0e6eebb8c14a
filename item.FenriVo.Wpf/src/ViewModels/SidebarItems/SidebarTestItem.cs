/*
 * Sidebar entry that only carries a title, passing null to its FunctionalArea base.
 */
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.SidebarItems
{
    public class SidebarTestItem : FunctionalArea
    {
        public SidebarTestItem(TranslatedString title) : base(null)
        {
            Title = title;
        }
    }
}
