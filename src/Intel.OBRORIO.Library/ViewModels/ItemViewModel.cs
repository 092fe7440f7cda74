/*
 * Represents one library item to the UI. Built from an ItemDto, it copies the item's fields into
 * notifying properties, creates its thumbnail view model and exposes commands to act on, inspect
 * or delete the item. The item button either downloads a remote item into the content folder with
 * one WebClient, extracting zip and epub archives, or opens a local item in a modal window whose
 * view is chosen by file extension. UpdateUI ends every download path: it resets busy state and
 * progress, and on success rewrites the kept ItemDto as a local file and passes it to the library
 * service.
 */
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Library.Views;
using Intel.OBRORIO.Infrastructure.Services;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows;

namespace Intel.OBRORIO.Library.ViewModels
{
    public class ItemViewModel : ViewModelBase
    {
        #region Members

        private readonly ILibraryService _libraryService;
        /// <summary>
        /// One WebClient per item, reused for every download of it; its progress event feeds
        /// CurrentProgress.
        /// </summary>
        private readonly WebClient client;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILoggerFacade _logger;
        private InteractionRequest<Confirmation> _confirmationInteractionRequest;
        /// <summary>
        /// The completion handler currently attached to the client, kept so the next download can
        /// detach it before attaching its own.
        /// </summary>
        private AsyncCompletedEventHandler _downloadFileCompleted;

        #endregion

        #region Constructors

        /// <summary>
        /// DeleteCommand must exist before IsFile is assigned, because the IsFile setter raises its
        /// CanExecuteChanged; the DTO constructor relies on this constructor running first.
        /// </summary>
        public ItemViewModel(ILibraryService libraryService, IEventAggregator eventAggregator, ILoggerFacade logger)
        {
            _libraryService = libraryService;
            _eventAggregator = eventAggregator;
            _logger = logger;
            ItemBtnCommand = new DelegateCommand(ItemBtnAction, CanPerform);
            MoreInfoCommand = new DelegateCommand(MoreInfo);
            DeleteCommand = new DelegateCommand(DeleteDownload, CanDelete);
            _confirmationInteractionRequest = new InteractionRequest<Confirmation>();
            ShowButton = true;
            client = new WebClient();

            // Mirrors the 0 to 100 percentage into CurrentProgress for a bound progress display.
            client.DownloadProgressChanged += (s, e) =>
            {
                CurrentProgress = e.ProgressPercentage;
            };
        }

        private void MoreInfo()
        {
            // Publishes only the item Id; subscribers decide what further information to show.
            _eventAggregator.GetEvent<MoreInformationEvent>().Publish(Id);
        }

        /// <summary>
        /// Keeps the DTO itself so UpdateUI can update and store it after a download. The thumbnail
        /// uses Thumbnail when present and falls back to Image.
        /// </summary>
        public ItemViewModel(ItemDto itemDto, ILibraryService libraryService, IEventAggregator eventAggregator, ILoggerFacade logger)
            : this(libraryService, eventAggregator, logger)
        {
            Id = itemDto.Id;
            Msisdn = itemDto.Msisdn;
            Url = itemDto.Url;
            Title = itemDto.Title;
            Image = new ImageViewModel(itemDto.Thumbnail ?? itemDto.Image, Id, _libraryService);
            Desc = itemDto.Desc;
            Owner = itemDto.Owner;
            Size = itemDto.Size;
            BtnName = itemDto.BtnName;
            Name = itemDto.Name;
            Download = itemDto.Download;                        
            Currency = itemDto.Currency;
            Price = itemDto.Price;
            Mime = itemDto.Mime;
            Genre = itemDto.Genre;
            IsFile = itemDto.File;
            // The numeric type selects the icon and label shown for the item.
            SetItemType(itemDto.Type);
            _itemDto = itemDto;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The DTO this item was built from; it stays null under the three-argument constructor.
        /// </summary>
        private ItemDto _itemDto { get; set; }

        public DelegateCommand ItemBtnCommand { get; private set; }

        public DelegateCommand MoreInfoCommand { get; private set; }

        public DelegateCommand DeleteCommand { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Closes any open detail dialog first. A remote item is downloaded only when the internet
        /// is reachable and the library service allows it; offline nothing else happens, and over
        /// the limit a warning is shown. A local item is opened in a viewer.
        /// </summary>
        private void ItemBtnAction()
        {
            _eventAggregator.GetEvent<CloseDetailDialogEvent>().Publish(new CloseDetailDialogEvent());

            if (!IsFile)
            {
                if (InternetAvailability.IsInternetAvailable())
                {
                    if (_libraryService.CanDownload(Id))
                    {
                        IsBusy = true;
                        _eventAggregator.GetEvent<DownloadingEvent>().Publish(IsBusy);
                        ShowButton = false;
                        // If this Id already has a download for the current user, no file is
                        // fetched: UpdateUI rewrites this item's DTO from the existing Name and
                        // Url and passes it to AddDownload, and then the existing DTO is passed to
                        // AddDownload as well.
                        var dto = _libraryService.ExistingDownload(Id, ApplicationGlobals.CurrentUserMsisdn);

                        if (dto == null)
                        {
                            // A GUID name keeps files from colliding in the content folder, e.g.
                            // "application/pdf" yields <guid>.pdf. For an unrecognised MIME type
                            // the extension is null and the file is saved without one.
                            var fileName = Guid.NewGuid().ToString();
                            var extension = itemExtension(Mime.ToLower());

                            var folder = ApplicationGlobals.GetContentFolder();
                            var filePath = Path.Combine(folder, fileName + extension);


                            client.DownloadFileAsync(new Uri(Url), filePath);

                            // The handler captures this download's filePath and replaces the one of an
                            // earlier download of this item.
                            client.DownloadFileCompleted -= _downloadFileCompleted;
                            _downloadFileCompleted = DownloadFileCompleted(filePath);
                            client.DownloadFileCompleted += _downloadFileCompleted;
                        }
                        else
                        {
                            UpdateUI(dto.Name, dto.Url);
                            _libraryService.AddDownload(dto);
                        }


                        return;
                    }

                    // Reached only when CanDownload refused this item.
                    MessageBox.Show(Infrastructure.Properties.Resources.DownloadLimitExceeded, Infrastructure.Properties.Resources.DownloadLimitCaption, MessageBoxButton.OK, MessageBoxImage.Warning);                                    
                }
                
                
            }
            else
            {
                // For a local item Url holds the path stored by UpdateUI, relative to the content
                // folder, and ContentViewModel joins it back to that folder.
                var source = new ContentViewModel(Url);
                

                IView view = null;
                // The viewer is picked by substring: "htm" covers .htm and .html, "pdf" covers
                // .pdf, and "mp" covers .mp3 and .mp4; extracted zip and epub content reaches here
                // as index.html.
                var extension = Path.GetExtension(Url);
                
                if (extension.Contains("htm"))
                {
                    view = new WPFWebContentView(source);
                }
                else if (extension.Contains("pdf"))
                {
                    view = new PDFContentView(source);
                }
                else if (extension.Contains("mp"))
                {
                    view = new MediaView(source);
                }


                if (view != null)
                {
                    // A modal window 15 pixels narrower and shorter than the main window, owned by
                    // it and without a taskbar entry.
                    var dialog = new Window()
                    {
                        Content = view,
                        Width = Application.Current.MainWindow.Width - 15,
                        Height = Application.Current.MainWindow.Height - 15,
                        Owner = Application.Current.MainWindow,
                        Title = Title,
                        ShowInTaskbar = false
                    };

                    dialog.Closing += (s, e) =>
                    {
                        //unload the content on screen, especially webview
                        ((IContentView)dialog.Content).KillContent();
                    };

                    dialog.Icon = dialog.Owner.Icon;
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // SourceInitialized is raised once the native window exists, the point at
                    // which the title bar buttons can be changed.
                    dialog.SourceInitialized += (x, y) =>
                    {
                        WindowExtensions.HideMinimizeAndMaximizeButtons(dialog);
                    };

                    // ShowDialog blocks until the viewer is closed.
                    dialog.ShowDialog();

                    return;
                }

                // Reached only when no viewer matched the extension; the extension is also logged.
                Xceed.Wpf.Toolkit.MessageBox.Show("Put view here", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                _logger.Log("No view defined for: " + extension, Category.Warn, Priority.Low);
            }

        }

        /// <summary>
        /// Maps a lower-cased MIME type to a download extension: exact matches for pdf, zip and
        /// octet-stream (saved as .epub), then substring matches for video (.mp4), audio (.mp3) and
        /// image (.png), e.g. "video/webm" gives .mp4. Any other type shows a message, logs a
        /// warning and returns null.
        /// </summary>
        private string itemExtension(string mime)
        {
            string extension = string.Empty;
            switch (mime)
            {
                case "application/pdf":
                    extension = ".pdf";
                    break;
                case "application/zip":
                    extension = ".zip";
                    break;
                case "application/octet-stream":
                    extension = ".epub";
                    break;
                default:
                    if (mime.Contains("video")) { extension = ".mp4"; break; }
                    if (mime.Contains("audio")) { extension = ".mp3"; break; }
                    if (mime.Contains("image")) { extension = ".png"; break; }

                    MessageBox.Show(Infrastructure.Properties.Resources.UnrecognisedFileType + ": " + mime);
                    _logger.Log(Infrastructure.Properties.Resources.UnrecognisedFileType + ": " + mime, Category.Warn, Priority.Medium);

                    return null;
            }

            return extension;
        }

        /// <summary>
        /// Builds the completion handler for one download, capturing its target filePath. An error
        /// is reported, any partial file is deleted and the UI reset. Otherwise the extension is
        /// derived again to decide whether to extract; an unrecognised type only resets the UI.
        /// </summary>
        private AsyncCompletedEventHandler DownloadFileCompleted(string filePath)
        {
            return (sender, e) =>
            {
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message, Infrastructure.Properties.Resources.ErrorDownloading, MessageBoxButton.OK, MessageBoxImage.Error);

                    //delete the file
                    if (File.Exists(filePath)) { File.Delete(filePath); }
                    UpdateUI(null, null);
                    return;
                }

                var fileExtension = itemExtension(Mime.ToLower());

                string contentSource = string.Empty;

                if (string.IsNullOrWhiteSpace(fileExtension)) { UpdateUI(null, null); return; }


                if (fileExtension == ".zip" || fileExtension == ".epub")
                {
                    //unzip the content into a new folder
                    var extractDest = filePath.Replace(fileExtension, "\\");
                    try
                    {
                        ZipFile.ExtractToDirectory(filePath, extractDest);
                        File.Delete(filePath);

                        if (fileExtension == ".zip")
                        {
                            // A zip opens index.html from the first top-level subfolder
                            // enumerated, or from the extraction root when there is none; an epub
                            // always uses the root.
                            var subfolder = Directory.EnumerateDirectories(extractDest, "*", SearchOption.TopDirectoryOnly).FirstOrDefault();

                            if (string.IsNullOrWhiteSpace(subfolder))
                            {
                                contentSource = Path.Combine(extractDest, "index.html");
                            }
                            else
                            {
                                contentSource = Path.Combine(subfolder, "index.html");
                            }
                        }
                        else
                        {
                            contentSource = Path.Combine(extractDest, "index.html");
                        }

                    }
                    catch (Exception ex)
                    {
                        // On failure contentSource stays empty, so the UpdateUI call below only
                        // resets busy state and stores nothing.
                        MessageBox.Show(Infrastructure.Properties.Resources.ErrorExtractingContent, Infrastructure.Properties.Resources.ErrorDownloading, MessageBoxButton.OK, MessageBoxImage.Error);
                        _logger.Log(ex.Message, Category.Exception, Priority.Medium);
                    }
                }
                else
                {
                    contentSource = filePath;
                }

                // The stored name is that of the downloaded file, e.g. abc.zip, even when the
                // archive itself was deleted after extraction.
                UpdateUI(Path.GetFileName(filePath), contentSource);

            };
        }

        /// <summary>
        /// Always clears busy state, broadcasts it, shows the button again and zeroes progress.
        /// Only with both a file name and a content source does it mark the item as a local file,
        /// switch the button text to the view label, store the paths and pass the updated DTO to
        /// the library service.
        /// </summary>
        private void UpdateUI(string fileName, string contentSource)
        {
            IsBusy = false;
            _eventAggregator.GetEvent<DownloadingEvent>().Publish(IsBusy);
            ShowButton = true;
            CurrentProgress = 0;

            if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(contentSource)) return;

            var folder = ApplicationGlobals.GetContentFolder();

            // Each chained assignment updates the DTO and the bound property together.
            _itemDto.BtnName = BtnName = Infrastructure.Properties.Resources.ViewButton;
            _itemDto.File = IsFile = true;
            _itemDto.Name = fileName;
            // E.g. with content folder C:\c, C:\c\abc\index.html is stored as abc\index.html.
            _itemDto.Url = Url = contentSource.Replace(folder + "\\", string.Empty);
            // A local thumbnail is stored relative to the content folder, otherwise its remote Url
            // is kept.
            _itemDto.Image = Image.LocalPath != null ? Image.LocalPath.Replace(folder + "\\", string.Empty) : Image.Url;

            _libraryService.AddDownload(_itemDto);
        }

        private bool CanPerform()
        {
            // Local items can always be acted on; remote ones only while the internet is
            // reachable.
            return IsFile || !IsFile && InternetAvailability.IsInternetAvailable();
        }

        private void DeleteDownload()
        {
            // Publishes the Id; nothing is deleted by this view model itself.
            _eventAggregator.GetEvent<DeleteDownloadEvent>().Publish(Id);
        }

        private bool CanDelete()
        {
            // Only items that are local files can be deleted.
            return IsFile;
        }

        #endregion

        #region CurrentProgress Property

        private int _currentProgress;

        public int CurrentProgress
        {
            get { return _currentProgress; }
            private set { SetProperty(ref _currentProgress, value); }
        }
        #endregion

        #region Id Property

        private long _id;

        public long Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        #endregion

        #region Msisdn Property

        private string _msisdn;

        public string Msisdn
        {
            get { return _msisdn; }
            set { SetProperty(ref _msisdn, value); }
        }
        #endregion

        #region Url Property

        private string _url;

        public string Url
        {
            get { return _url; }
            set { SetProperty(ref _url, value); }
        }
        #endregion

        #region Title Property

        private string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        #endregion

        #region Image Property

        private ImageViewModel _image;

        public ImageViewModel Image
        {
            get { return _image; }
            set { SetProperty(ref _image, value); }
        }
        #endregion

        #region Details Property

        #region Owner Property

        private string _owner;

        public string Owner
        {
            get { return _owner; }
            set { SetProperty(ref _owner, value); }
        }
        #endregion

        #region Desc Property

        private string _desc;

        public string Desc
        {
            get { return _desc; }
            set { SetProperty(ref _desc, value); }
        }
        #endregion

        #region Size Property

        private string _size;

        public string Size
        {
            get { return _size; }
            set { SetProperty(ref _size, value); }
        }
        #endregion

        #region BtnName Property

        private string _btnName;

        public string BtnName
        {
            get { return _btnName; }
            set { SetProperty(ref _btnName, value); }
        }
        #endregion

        #region Name Property

        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        #endregion

        #region Download Property

        private bool _download;

        public bool Download
        {
            get { return _download; }
            set { SetProperty(ref _download, value); }
        }
        #endregion

        #region File Property

        private bool _file;

        public bool IsFile
        {
            get { return _file; }
            set
            {
                SetProperty(ref _file, value);
                // Raised on every assignment so Delete becomes available as soon as a download is
                // stored.
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region ButtonVisibility Property

        private bool _showButton;

        public bool ShowButton
        {
            get { return _showButton; }
            set
            {
                SetProperty(ref _showButton, value);
            }
        }
        #endregion

        #region Currency Property

        private string _currency;

        public string Currency
        {
            get { return _currency; }
            set { SetProperty(ref _currency, value); }
        }

        #endregion

        #region Price Property

        private double _price;

        public double Price
        {
            get { return _price; }
            set { SetProperty(ref _price, value); }
        }

        #endregion

        #region ItemTypeImage Property

        private string _itemTypeImage;

        public string ItemTypeImage
        {
            get { return _itemTypeImage; }
            private set { SetProperty(ref _itemTypeImage, value); }
        }
        #endregion

        #region ItemTypeDesc Property

        private string _itemTypeDesc;

        public string ItemTypeDesc
        {
            get { return _itemTypeDesc; }
            private set { SetProperty(ref _itemTypeDesc, value); }
        }
        #endregion

        #region Mime Property

        private string _mime;

        /// <summary>
        /// Mime and Genre are plain properties and raise no change notification.
        /// </summary>
        public string Mime
        {
            get { return _mime; }
            set { _mime = value; }
        }

        #endregion

        #region Genre Property

        private string _genre;

        public string Genre
        {
            get { return _genre; }
            set { _genre = value; }
        }

        #endregion                

        #endregion

        #region Methods

        /// <summary>
        /// Casts the numeric type to ItemContentType and sets an icon path and a localised label;
        /// Ebook uses the PDF icon. Unknown values are logged and leave both properties null.
        /// </summary>
        private void SetItemType(long itemType)
        {
            switch ((ItemContentType)itemType)
            {
                case ItemContentType.Audio:
                    ItemTypeImage = "/UI/audio-icon.png";
                    ItemTypeDesc = Infrastructure.Properties.Resources.Audio;
                    break;
                case ItemContentType.Video:
                    ItemTypeImage = "/UI/video-icon.png";
                    ItemTypeDesc = Infrastructure.Properties.Resources.Video;
                    break;
                case ItemContentType.Ebook:
                    ItemTypeImage = "/UI/pdf-icon.png";
                    ItemTypeDesc = Infrastructure.Properties.Resources.Ebook;
                    break;
                case ItemContentType.App:
                    ItemTypeImage = "/UI/app-icon.png";
                    ItemTypeDesc = Infrastructure.Properties.Resources.App;
                    break;
                default:
                    _logger.Log("Unrecognised item type: " + itemType.ToString(), Category.Warn, Priority.Medium);
                    break;
            }
        }

        #endregion
    }
}
