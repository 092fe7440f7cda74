using System.IO;
using System.IO.Compression;
using System.Net;
using Intel.OBRORIO.DAL;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.LocalData.Repositories;
using Settings = Intel.OBRORIO.Infrastructure.Properties.Settings;

namespace Intel.OBRORIO.Services
{
    /// <summary>
    /// The licence and migration flags of the user settings, the session, the end-of-life flag
    /// that the update check records, and the epub reader assets.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        /// <summary>The local setting in which the update check records the end-of-life answer.</summary>
        public const string EndOfLifeSetting = "EOL";

        private const string EpubAssetsFolder = "EpubReader";

        private readonly ISettingRepository _settings;
        private readonly IZentarioAPI _api;

        public SettingsService(ISettingRepository settings, IZentarioAPI api)
        {
            _settings = settings;
            _api = api;
        }

        public bool IsEulaAccepted()
        {
            return ApplicationGlobals.EulaAccepted;
        }

        public void AcceptEula()
        {
            ApplicationGlobals.EulaAccepted = true;
            ApplicationGlobals.Save();
        }

        public void RemoveEula()
        {
            ApplicationGlobals.EulaAccepted = false;
            ApplicationGlobals.Save();
        }

        public bool IsMigrationRequired()
        {
            return Settings.Default.UpgradeRequired;
        }

        public void MigrationDone()
        {
            Settings.Default.UpgradeRequired = false;
            Settings.Default.Save();
        }

        public bool IsLoggedIn()
        {
            return !string.IsNullOrEmpty(ApplicationGlobals.SessionToken) && !string.IsNullOrEmpty(ApplicationGlobals.CurrentUserMsisdn);
        }

        public bool IsEOL()
        {
            return _settings.Get(EndOfLifeSetting) == bool.TrueString;
        }

        /// <summary>
        /// Fetches the epub reader assets into the content folder when they are absent; an
        /// unreachable server leaves that to the next check.
        /// </summary>
        public void CheckForEpubAssets()
        {
            var contentFolder = ApplicationGlobals.GetContentFolder();
            if (Directory.Exists(Path.Combine(contentFolder, EpubAssetsFolder))) return;

            var archive = Path.Combine(contentFolder, EpubAssetsFolder + ".zip");
            try
            {
                _api.DownloadFile("files/epub-assets.zip", archive);
                ZipFile.ExtractToDirectory(archive, contentFolder);
            }
            catch (WebException)
            {
            }
            finally
            {
                File.Delete(archive);
            }
        }
    }
}
