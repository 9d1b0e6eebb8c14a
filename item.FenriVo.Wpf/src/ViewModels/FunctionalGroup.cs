/*
 * Holds a fixed, titled set of pages given at construction, with SelectedPage marking the one on
 * screen.
 */
using System.Collections.Generic;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// A titled group of pages (a parameter group); the selected page is the active one.
    /// </summary>
    public class FunctionalGroup : FunctionalArea
    {
        private FunctionalPage _selectedPage;

        public IReadOnlyList<FunctionalPage> Pages { get; private set; }

        public FunctionalPage SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                // Assigning the page already selected returns with no notification. Otherwise the
                // old page's IsActive goes false before the new one's goes true, so at most one
                // page is active.
                if (_selectedPage == value)
                    return;
                if (_selectedPage != null)
                    _selectedPage.IsActive = false;
                _selectedPage = value;
                if (_selectedPage != null)
                    _selectedPage.IsActive = true;
                OnPropertyChanged(() => SelectedPage);
            }
        }

        /// <summary>
        /// Passes null as the model to the base, and keeps the pages array as given.
        /// </summary>
        public FunctionalGroup(TranslatedString title, params FunctionalPage[] pages)
            : base(null)
        {
            Title = title;
            Pages = pages;
        }
    }
}
