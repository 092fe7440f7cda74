using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure.Properties;

namespace Intel.OBRORIO.Infrastructure
{
    /// <summary>
    /// The session and the application's settings: the user settings are kept by Save(), the
    /// application settings come from the client's App.config.
    /// </summary>
    public static class ApplicationGlobals
    {
        #region User settings

        public static string SessionToken
        {
            get { return Settings.Default.SessionToken; }
            set { Settings.Default.SessionToken = value; }
        }

        public static string CurrentUserMsisdn
        {
            get { return Settings.Default.CurrentUserMsisdn; }
            set { Settings.Default.CurrentUserMsisdn = value; }
        }

        public static long StoreId
        {
            get { return Settings.Default.StoreId; }
            set { Settings.Default.StoreId = value; }
        }

        public static bool EulaAccepted
        {
            get { return Settings.Default.EulaAccepted; }
            set { Settings.Default.EulaAccepted = value; }
        }

        public static void Save()
        {
            Settings.Default.Save();
        }

        #endregion

        #region Application settings

        public static string ServerUrl { get { return Settings.Default.ServerUrl; } }
        public static string WebStoreUrl { get { return Settings.Default.WebStoreUrl; } }
        public static string RegisterUrl { get { return Settings.Default.RegisterUrl; } }

        /// <summary>
        /// The countries held in settings as "value=name" pairs separated by semicolons.
        /// </summary>
        public static List<CountryDto> GetAvailableCountries()
        {
            return Settings.Default.AvailableCountries
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('='))
                .Select(parts => new CountryDto { Value = parts[0].Trim(), Name = parts[1].Trim() })
                .ToList();
        }

        #endregion

        #region Folders

        /// <summary>
        /// The content folder under the user's application data; mounts the content storage.
        /// </summary>
        public static string GetContentFolder()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OBRORIO", "Content");
            ContentStorage.Instance.Mount(folder);
            return folder;
        }

        /// <summary>
        /// The cached item images, inside the content folder.
        /// </summary>
        public static string GetCachedImagesFolder()
        {
            return Directory.CreateDirectory(Path.Combine(GetContentFolder(), "Images")).FullName;
        }

        #endregion
    }

    /// <summary>
    /// The storage of downloaded content: mounted on first use of the content folder, unmounted
    /// when the application exits.
    /// </summary>
    public class ContentStorage
    {
        public static readonly ContentStorage Instance = new ContentStorage();

        private ContentStorage()
        {
        }

        public string MountedFolder { get; private set; }

        public void Mount(string folder)
        {
            Directory.CreateDirectory(folder);
            MountedFolder = folder;
        }

        public void UnMount()
        {
            MountedFolder = null;
        }
    }
}
