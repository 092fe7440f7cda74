/*
 * Loads an item's thumbnail into a BitmapImage from either a file under the content folder or an
 * http address, and exposes it through ImageSource for binding. For a remote image, once the
 * download completes, a PNG copy is written to the cached images folder and its path, relative to
 * the content folder, is recorded through the library service. Load may return false while a
 * download is still running; IsLoaded becomes true later, from the download events.
 */
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using System;
using System.Net;
using System.Net.Cache;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace Intel.OBRORIO.Library.ViewModels
{
    public class ImageViewModel : ViewModelBase, IImageViewModel
    {
        #region Members

        private readonly ILibraryService _libraryService;

        #endregion

        #region Properties

        public string Title { get; set; }
        public string Url { get; set; }
        public string LocalPath { get; set; }
        public long ItemId { get; set; }
        string _contentFolder { get; set; }
        #region Image

        private ImageSource _imageSource;

        public ImageSource ImageSource
        {
            get { return _imageSource; }
            private set { SetProperty(ref _imageSource, value); }
        }

        #endregion

        #region IsLoaded

        private bool _isLoaded;

        public bool IsLoaded { get { return _isLoaded; } }

        #endregion

        #endregion

        #region Constructors

        public ImageViewModel(string source, long itemId, ILibraryService libraryService)
        {
            _libraryService = libraryService;
            _contentFolder = ApplicationGlobals.GetContentFolder();

            // Any source starting with "http", https included, is treated as remote; everything
            // else is taken as relative to the content folder.
            if (source.StartsWith("http"))
            {
                Url = source;
            }
            else
            {
                LocalPath = Path.Combine(_contentFolder, source);
            }

            ItemId = itemId;

        }

        #endregion

        #region Methods

        public bool Load()
        {
            if (_isLoaded) return _isLoaded;

            // With neither a Url nor a LocalPath there is nothing to load, and false is returned.
            if (string.IsNullOrEmpty(Url) && string.IsNullOrWhiteSpace(LocalPath)) return _isLoaded;

            // LocalPath takes precedence over Url. A Url is URL-decoded, so sequences such as %20
            // are resolved before the Uri; a local path is a file name and is used as it is.
            var imageSource = LocalPath ?? WebUtility.UrlDecode(Url);

            // A missing local file leaves the image empty and returns false, so a later Load tries
            // again.
            if (!string.IsNullOrWhiteSpace(LocalPath) && !File.Exists(imageSource))
            {
                _imageSource = null;
                return _isLoaded;
            }

            BitmapImage latestBitmap;

            try
            {
                // A string that is not an absolute URI throws here; the message goes to the
                // console and Load returns false.
                latestBitmap = new BitmapImage(new Uri(imageSource, UriKind.Absolute));
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Download failed:" + e.Message);

                _imageSource = null;

                return _isLoaded;
            }
            // CacheIfAvailable lets WPF serve a remote image from the request cache instead of
            // fetching it again.
            latestBitmap.UriCachePolicy = new RequestCachePolicy(RequestCacheLevel.CacheIfAvailable);
            // Runs only when a real download finishes. For a remote image it saves a PNG named
            // after ItemId, unless that file already exists, then stores the path with the content
            // folder prefix removed; e.g. with content folder C:\c and cache folder C:\c\img,
            // C:\c\img\42.png is stored as img\42.png.
            latestBitmap.DownloadCompleted += (s, e) =>
            {
                _isLoaded = true;
                if (string.IsNullOrWhiteSpace(LocalPath))
                {
                    var pngEncoder = new PngBitmapEncoder();
                    var cachedImagesFolder = ApplicationGlobals.GetCachedImagesFolder();
                    LocalPath = Path.Combine(cachedImagesFolder, ItemId + ".png");
                    if (!File.Exists(LocalPath))
                    {
                        pngEncoder.Frames.Add(BitmapFrame.Create(s as BitmapImage));
                        using (var filestream = new FileStream(LocalPath, FileMode.Create))
                        {
                            pngEncoder.Save(filestream);
                        }
                    }

                    _libraryService.StoreCachedImage(ItemId, LocalPath.Replace(_contentFolder + "\\", string.Empty));
                }
            };

            // A failed download clears the image through the notifying setter, decrements the
            // service's pending writes and still marks the image loaded, so Load does not retry.
            latestBitmap.DownloadFailed += (s, e) =>
            {
                _libraryService.DecrementPendingWrites();
                ImageSource = null;
                _isLoaded = true;
            };

            // When no download is in progress, as for a local file, the image counts as loaded at
            // once.
            if (!latestBitmap.IsDownloading)
            {
                _isLoaded = true;
            }

            // Assigned even while downloading, so a bound image control shows the bitmap once it
            // arrives.
            ImageSource = latestBitmap;

            return _isLoaded;
        }

        #endregion
    }
}
