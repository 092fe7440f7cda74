using System;
using System.Collections.Generic;
using Intel.OBRORIO.DTO;

namespace Intel.OBRORIO.Infrastructure.Services
{
    /// <summary>
    /// The licence, migration, session and end-of-life state of the application.
    /// </summary>
    public interface ISettingsService
    {
        bool IsEulaAccepted();
        void AcceptEula();
        void RemoveEula();
        bool IsMigrationRequired();
        void MigrationDone();
        bool IsLoggedIn();
        bool IsEOL();
        void CheckForEpubAssets();
    }

    /// <summary>
    /// The account on the server. The *Async calls run off the calling thread and call back on
    /// the caller's synchronization context with (sender, result).
    /// </summary>
    public interface IAccountManagementService
    {
        void LoginAsync(Action<object, ResultDto<LoginResultDto>> callback, LoginDto login);
        void ChangePasswordAsync(Action<object, bool> callback, ChangePasswordDto changePassword);
        void UpdateAccountDetailsAsync(Action<object, ProfileDto> callback, ProfileDto profile);
        ProfileDto GetLoggedInUser();
        void Logout();
    }

    /// <summary>
    /// The current user's library and downloads.
    /// </summary>
    public interface ILibraryService
    {
        List<ItemDto> GetLibrary(bool fromServer);
        bool CanDownload(long id);
        ItemDto ExistingDownload(long id, string msisdn);
        void AddDownload(ItemDto item);
        void DeleteDownload(long id);
        void StoreCachedImage(long id, string path);
        void DecrementPendingWrites();
    }
}
