/*
 * Repositories over the shared IDataContext collections: downloads keyed by item id and msisdn,
 * profiles keyed by MobileNumber, and settings keyed by name. They change only the in-memory
 * collections, so callers must call IDataContext.Commit to write the file. The lists they return
 * are new, but the items in them are the stored objects, so editing one changes what Commit
 * writes.
 */
using System.Collections.Generic;
using System.Linq;
using Intel.OBRORIO.DTO;

namespace Intel.OBRORIO.LocalData.Repositories
{
    /// <summary>The downloads of each user; the services commit the changes.</summary>
    public interface IDownloadRepository
    {
        List<ItemDto> GetAll(string msisdn);
        List<ItemDto> GetById(long id);
        ItemDto Get(long id, string msisdn);
        void Add(ItemDto download);
        void Delete(ItemDto download);
    }

    public class DownloadRepository : IDownloadRepository
    {
        private readonly IDataContext _context;

        public DownloadRepository(IDataContext context)
        {
            _context = context;
        }

        public List<ItemDto> GetAll(string msisdn)
        {
            // This uses ordinal string equality, so a null msisdn matches only records whose
            // Msisdn is null.
            return _context.Downloads.Where(d => d.Msisdn == msisdn).ToList();
        }

        public List<ItemDto> GetById(long id)
        {
            // Returns every user's record of the item. Callers use it to see whether anyone else
            // still holds the same content.
            return _context.Downloads.Where(d => d.Id == id).ToList();
        }

        public ItemDto Get(long id, string msisdn)
        {
            // Gives the first match or null. While records arrive through Add, each id and msisdn
            // pair has at most one record.
            return _context.Downloads.FirstOrDefault(d => d.Id == id && d.Msisdn == msisdn);
        }

        /// <summary>Replaces the user's earlier record of the same item.</summary>
        public void Add(ItemDto download)
        {
            // Removing first turns a re-add into a replacement. For example, a second download of
            // item 7 by one user leaves a single record for that user, while another user's record
            // of item 7 stays.
            _context.Downloads.RemoveAll(d => d.Id == download.Id && d.Msisdn == download.Msisdn);
            _context.Downloads.Add(download);
        }

        public void Delete(ItemDto download)
        {
            // Removes the first element equal to the argument under ItemDto's Equals. With default
            // equality, that means the stored object itself, such as one that Get returned.
            _context.Downloads.Remove(download);
        }
    }

    /// <summary>The profiles of the users who signed in on this machine.</summary>
    public interface IProfileRepository
    {
        List<ProfileDto> GetAll();
        ProfileDto Get(string msisdn);
        void Save(ProfileDto profile);
    }

    public class ProfileRepository : IProfileRepository
    {
        private readonly IDataContext _context;

        public ProfileRepository(IDataContext context)
        {
            _context = context;
        }

        public List<ProfileDto> GetAll()
        {
            // Returns a copy, so a caller can iterate over it while profiles are being saved.
            return _context.Profiles.ToList();
        }

        public ProfileDto Get(string msisdn)
        {
            return _context.Profiles.FirstOrDefault(p => p.MobileNumber == msisdn);
        }

        public void Save(ProfileDto profile)
        {
            // Uses the same remove-then-add as DownloadRepository.Add, keyed on MobileNumber. The
            // saved profile moves to the end of the list.
            _context.Profiles.RemoveAll(p => p.MobileNumber == profile.MobileNumber);
            _context.Profiles.Add(profile);
        }
    }

    /// <summary>Named values kept on this machine.</summary>
    public interface ISettingRepository
    {
        string Get(string name);
        void Set(string name, string value);
    }

    public class SettingRepository : ISettingRepository
    {
        private readonly IDataContext _context;

        public SettingRepository(IDataContext context)
        {
            _context = context;
        }

        public string Get(string name)
        {
            string value;
            // A missing name gives null instead of throwing. A null name throws
            // ArgumentNullException from the dictionary.
            return _context.Settings.TryGetValue(name, out value) ? value : null;
        }

        public void Set(string name, string value)
        {
            // Indexer assignment adds the name or overwrites its value.
            _context.Settings[name] = value;
        }
    }
}
