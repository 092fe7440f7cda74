using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Intel.OBRORIO.DAL;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.LocalData;
using Intel.OBRORIO.LocalData.Repositories;
using Newtonsoft.Json;

namespace Intel.OBRORIO.Services
{
    /// <summary>
    /// The current user's library: from the server, merged with the downloads on this machine, or
    /// the downloads alone.
    /// </summary>
    public class LibraryService : ILibraryService
    {
        private readonly IZentarioAPI _api;
        private readonly IDownloadRepository _downloads;
        private readonly IDataContext _dataContext;
        private int _pendingWrites;

        public LibraryService(IZentarioAPI api, IDownloadRepository downloads, IDataContext dataContext)
        {
            _api = api;
            _downloads = downloads;
            _dataContext = dataContext;
        }

        /// <summary>
        /// A server item that this user downloaded is replaced by its download. Each remote image
        /// is a pending write of its cached path. Without the server, the local library is given.
        /// </summary>
        public List<ItemDto> GetLibrary(bool fromServer)
        {
            var msisdn = ApplicationGlobals.CurrentUserMsisdn;
            if (fromServer)
            {
                try
                {
                    var items = _api.GetLibrary().Select(item => _downloads.Get(item.Id, msisdn) ?? item).ToList();
                    _pendingWrites = items.Count(item => (item.Thumbnail ?? item.Image ?? string.Empty).StartsWith("http"));
                    return items;
                }
                catch (WebException)
                {
                }
            }
            return _downloads.GetAll(msisdn);
        }

        /// <summary>
        /// Asks the server, which counts the downloads of each item and user against its limit.
        /// </summary>
        public bool CanDownload(long id)
        {
            return _api.CanDownload(id);
        }

        /// <summary>
        /// A download of the item on this machine whose content is still there, as a record of the
        /// given user; null when there is none.
        /// </summary>
        public ItemDto ExistingDownload(long id, string msisdn)
        {
            var existing = _downloads.GetById(id).FirstOrDefault(d => File.Exists(ContentPath(d.Url)));
            if (existing == null) return null;

            var copy = JsonConvert.DeserializeObject<ItemDto>(JsonConvert.SerializeObject(existing));
            copy.Msisdn = msisdn;
            return copy;
        }

        public void AddDownload(ItemDto item)
        {
            _downloads.Add(item);
            _dataContext.Commit();
        }

        /// <summary>
        /// Removes the current user's download, and its files when no other user's download uses
        /// them.
        /// </summary>
        public void DeleteDownload(long id)
        {
            var download = _downloads.Get(id, ApplicationGlobals.CurrentUserMsisdn);
            if (download == null) return;

            _downloads.Delete(download);
            if (!_downloads.GetById(id).Any(d => d.Name == download.Name))
            {
                var file = ContentPath(download.Name);
                var folder = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
                if (File.Exists(file)) File.Delete(file);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
            _dataContext.Commit();
        }

        /// <summary>
        /// Keeps the cached image path of the user's download of the item.
        /// </summary>
        public void StoreCachedImage(long id, string path)
        {
            var download = _downloads.Get(id, ApplicationGlobals.CurrentUserMsisdn);
            if (download != null) download.Image = path;
            DecrementPendingWrites();
        }

        /// <summary>
        /// The store is written when the last pending image is done.
        /// </summary>
        public void DecrementPendingWrites()
        {
            if (Interlocked.Decrement(ref _pendingWrites) == 0) _dataContext.Commit();
        }

        private static string ContentPath(string path)
        {
            return Path.Combine(ApplicationGlobals.GetContentFolder(), path ?? string.Empty);
        }
    }
}
