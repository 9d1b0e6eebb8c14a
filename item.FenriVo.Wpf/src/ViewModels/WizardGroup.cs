/*
 * Keeps the wizard's pages in an observable list and moves the selection between them. NextCommand
 * is enabled unless the selected page is a WizardPage that is not validated. It applies that
 * page's data and selects the next available page, while BackCommand selects the previous
 * available one. Each added page has its Finished event subscribed, so a finishing selected page
 * advances the wizard, and is passed to OnPageAdded for derived classes to adjust.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// A wizard: its pages in order, one selected (active) at a time. A wizard page that reports
    /// OnFinished, or the next command, moves to the following available page.
    /// </summary>
    public abstract class WizardGroup : FunctionalArea
    {
        private FunctionalPage _selectedPage;

        public ObservableCollection<FunctionalPage> Pages { get; } = new ObservableCollection<FunctionalPage>();

        public FunctionalPage SelectedPage
        {
            get { return _selectedPage; }
            set
            {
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

        public bool HasHorizontalScrollBar { get; set; } = true;

        public bool HasVerticalScrollBar { get; set; } = true;

        public ICommand NextCommand { get; } = new RoutedCommand();

        public ICommand BackCommand { get; } = new RoutedCommand();

        protected WizardGroup(object model)
            : base(model)
        {
            Pages.CollectionChanged += PagesChanged;
            CommandHandler.Register(NextCommand, () => !(SelectedPage is WizardPage page) || page.IsValidated, MoveNext);
            // Back is enabled whenever the selection is past the first position, without checking
            // that an earlier page is available.
            CommandHandler.Register(BackCommand, () => Pages.IndexOf(SelectedPage) > 0, MoveBack);
        }

        /// <summary>
        /// Resets every wizard page and starts again on the first page.
        /// </summary>
        public void Restart()
        {
            foreach (var page in Pages.OfType<WizardPage>())
                page.Reset();

            SelectedPage = Pages.FirstOrDefault();
        }

        /// <summary>
        /// Applies the current page and selects the next page that is available.
        /// </summary>
        public void MoveNext()
        {
            (SelectedPage as WizardPage)?.ApplyData();

            // IndexOf gives -1 when nothing is selected, so Skip(0) searches from the first page.
            // If no available page follows, the selection stays; on the last page, for example,
            // Next only applies data.
            var next = Pages.Skip(Pages.IndexOf(SelectedPage) + 1).FirstOrDefault(IsAvailable);
            if (next != null)
                SelectedPage = next;
        }

        public void MoveBack()
        {
            // Take of the current index keeps only the earlier pages, and LastOrDefault picks the
            // nearest available one, passing over unavailable pages in between.
            var previous = Pages.Take(Pages.IndexOf(SelectedPage)).LastOrDefault(IsAvailable);
            if (previous != null)
                SelectedPage = previous;
        }

        protected virtual void OnPageAdded(FunctionalPage page)
        {
        }

        private static bool IsAvailable(FunctionalPage page)
        {
            return !(page is WizardPage wizardPage) || wizardPage.IsAvailable;
        }

        private void PagesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // Removed pages are unsubscribed, so a page taken out of the list no longer
                // advances the wizard.
                foreach (var page in e.OldItems.OfType<WizardPage>())
                    page.Finished -= PageFinished;
            }

            if (e.NewItems != null)
            {
                foreach (FunctionalPage page in e.NewItems)
                {
                    if (page is WizardPage wizardPage)
                        wizardPage.Finished += PageFinished;
                    OnPageAdded(page);
                }
            }
        }

        private void PageFinished(object sender, System.EventArgs e)
        {
            // A Finished event from a page that is not selected is ignored.
            if (sender == SelectedPage)
                MoveNext();
        }
    }
}
