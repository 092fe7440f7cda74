/*
 * Drives the library page: navigation fills Items from the library service, and events published
 * elsewhere open an item's details, ask to delete its download, or mark the page busy. The last
 * navigation's LoadFromServer choice is kept and reused when a confirmed delete reloads the list.
 * The details window and the delete prompt are driven by bound state, DetailsWindowState and
 * ConfirmationRequest.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Xceed.Wpf.Toolkit;

namespace Intel.OBRORIO.Library.ViewModels
{
    /// <summary>
    /// The current user's items, their details and the confirmation of a delete. One view and
    /// view model serve every navigation to the library.
    /// </summary>
    public class LibraryViewModel : ViewModelBase, ILibraryViewModel
    {
        #region Members

        private readonly ILibraryService _libraryService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Set on each navigation, so a reload after a delete reads from the same source as the
        /// navigation before it.
        /// </summary>
        private bool _loadFromServer;

        #endregion

        #region Constructor

        public LibraryViewModel(ILibraryService libraryService, IEventAggregator eventAggregator, ILoggerFacade logger)
        {
            _libraryService = libraryService;
            _eventAggregator = eventAggregator;
            _logger = logger;
            Items = new ObservableCollection<ItemViewModel>();
            ConfirmationRequest = new InteractionRequest<Confirmation>();

            // The payloads are item ids, matched against Items by Id; CloseDetailDialogEvent
            // ignores its payload and only closes the details.
            eventAggregator.GetEvent<MoreInformationEvent>().Subscribe(ShowDetails);
            eventAggregator.GetEvent<CloseDetailDialogEvent>().Subscribe(e => DetailsWindowState = WindowState.Closed);
            eventAggregator.GetEvent<DeleteDownloadEvent>().Subscribe(ConfirmDelete);
            // True while a download runs, so the page stays busy until the matching false arrives.
            eventAggregator.GetEvent<DownloadingEvent>().Subscribe(downloading => IsBusy = downloading);
        }

        #endregion

        #region Properties

        public ObservableCollection<ItemViewModel> Items { get; private set; }

        public InteractionRequest<Confirmation> ConfirmationRequest { get; private set; }

        private ItemViewModel _selectedItem;

        public ItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value); }
        }

        private WindowState _detailsWindowState;

        public WindowState DetailsWindowState
        {
            get { return _detailsWindowState; }
            set { SetProperty(ref _detailsWindowState, value); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills the items from the server or from this machine, and starts loading their images.
        /// </summary>
        private void Load()
        {
            // Cleared first, so a reload replaces the list instead of appending to it; an empty
            // library leaves Items empty.
            Items.Clear();
            foreach (var dto in _libraryService.GetLibrary(_loadFromServer))
            {
                var item = new ItemViewModel(dto, _libraryService, _eventAggregator, _logger);
                item.Image.Load();
                Items.Add(item);
            }
        }

        private void ShowDetails(long id)
        {
            SelectedItem = Items.FirstOrDefault(i => i.Id == id);
            // An id that is not in Items sets SelectedItem to null and leaves the details window
            // as it was.
            if (SelectedItem != null) DetailsWindowState = WindowState.Open;
        }

        /// <summary>
        /// Deletes the download once the user confirms, then loads the library again.
        /// </summary>
        private void ConfirmDelete(long id)
        {
            var item = Items.FirstOrDefault(i => i.Id == id);
            // An id no longer listed shows no prompt.
            if (item == null) return;

            ConfirmationRequest.Raise(
                new Confirmation { Title = "Delete", Content = "Delete the download of \"" + item.Title + "\"?" },
                confirmation =>
                {
                    // The callback runs once the prompt is answered; only a confirmation deletes,
                    // and Load then rebuilds Items from the same source as the last navigation.
                    if (!confirmation.Confirmed) return;
                    _libraryService.DeleteDownload(id);
                    Load();
                });
        }

        #endregion

        #region Implementation of INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext) { return true; }

        public void OnNavigatedFrom(NavigationContext navigationContext) { }

        /// <summary>
        /// LoadFromServer=true in the query synchronises with the server; otherwise the local
        /// library is shown.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The comparison is exact and case-sensitive: a missing parameter gives null, and
            // "True" also gives false, so both load the local library.
            _loadFromServer = navigationContext.Parameters["LoadFromServer"] == "true";
            Load();
        }

        #endregion
    }
}
