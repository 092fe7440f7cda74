/*
 * Account operations for the view models. The three Async methods run the blocking IZentarioAPI
 * call on the thread pool through RunAsync and hand the result to the callback on the caller's
 * synchronization context. A successful sign-in stores the token, msisdn and store id in
 * ApplicationGlobals, and the server's profile is saved and committed. GetLoggedInUser reads that
 * profile back by the stored msisdn, and Logout clears the session values. A WebException becomes
 * a failure value passed to the callback rather than an exception.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Intel.OBRORIO.DAL;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.LocalData;
using Intel.OBRORIO.LocalData.Repositories;

namespace Intel.OBRORIO.Services
{
    /// <summary>
    /// Signs in and out through the server and keeps the profiles of signed-in users locally.
    /// </summary>
    public class AccountManagementService : IAccountManagementService
    {
        private readonly IZentarioAPI _api;
        private readonly IProfileRepository _profiles;
        private readonly IDataContext _dataContext;

        public AccountManagementService(IZentarioAPI api, IProfileRepository profiles, IDataContext dataContext)
        {
            _api = api;
            _profiles = profiles;
            _dataContext = dataContext;
        }

        /// <summary>
        /// On success the session and the profile are kept; an unreachable server fails the sign-in
        /// with its message.
        /// </summary>
        public void LoginAsync(Action<object, ResultDto<LoginResultDto>> callback, LoginDto login)
        {
            RunAsync(callback, () =>
            {
                ResultDto<LoginResultDto> result;
                try { result = _api.Login(login); }
                catch (WebException e) { return new ResultDto<LoginResultDto> { Object = new LoginResultDto { ErrorMessage = e.Message } }; }

                // Global state changes only on success. A rejected sign-in leaves the previous
                // session values in place.
                if (result.Object.Success)
                {
                    ApplicationGlobals.SessionToken = result.Object.SessionToken;
                    ApplicationGlobals.CurrentUserMsisdn = login.Msisdn;
                    ApplicationGlobals.StoreId = result.Object.StoreId;
                    // Saved before the profile is kept, so if that write throws, the session
                    // values are already stored.
                    ApplicationGlobals.Save();
                    KeepProfile(result.Object.Profile);
                }
                return result;
            });
        }

        public void ChangePasswordAsync(Action<object, bool> callback, ChangePasswordDto changePassword)
        {
            RunAsync(callback, () =>
            {
                // Any WebException reads as false, just like a refusal from the server, so the
                // callback cannot tell the two apart.
                try { return _api.ChangePassword(changePassword); }
                catch (WebException) { return false; }
            });
        }

        /// <summary>
        /// Calls back with the server's profile, kept locally, or an empty one on failure.
        /// </summary>
        public void UpdateAccountDetailsAsync(Action<object, ProfileDto> callback, ProfileDto profile)
        {
            RunAsync(callback, () =>
            {
                ProfileDto result;
                try { result = _api.UpdateProfile(profile); }
                catch (WebException) { return new ProfileDto(); }

                // An empty MobileNumber marks a failed update, like the empty ProfileDto from the
                // catch. It is not kept, because keeping it would store a profile under an empty
                // key.
                if (!string.IsNullOrWhiteSpace(result.MobileNumber)) KeepProfile(result);
                return result;
            });
        }

        public ProfileDto GetLoggedInUser()
        {
            // Null when nobody is signed in, and also null when an msisdn is set but no profile
            // was stored for it.
            return string.IsNullOrEmpty(ApplicationGlobals.CurrentUserMsisdn) ? null : _profiles.Get(ApplicationGlobals.CurrentUserMsisdn);
        }

        public void Logout()
        {
            // Only the session is cleared. The user's profile and downloads stay on disk, so a
            // later sign-in finds them again.
            ApplicationGlobals.SessionToken = string.Empty;
            ApplicationGlobals.CurrentUserMsisdn = string.Empty;
            ApplicationGlobals.StoreId = 0;
            ApplicationGlobals.Save();
        }

        private void KeepProfile(ProfileDto profile)
        {
            _profiles.Save(profile);
            // Commit writes the whole data context, so any unsaved download or setting changes go
            // to disk as well.
            _dataContext.Commit();
        }

        /// <summary>
        /// Runs the work off the calling thread and calls back on the caller's synchronization
        /// context.
        /// </summary>
        private void RunAsync<T>(Action<object, T> callback, Func<T> work)
        {
            // The context is captured on the calling thread, before Task.Run. With no current
            // context, a plain SynchronizationContext posts the callback to the thread pool.
            var context = SynchronizationContext.Current ?? new SynchronizationContext();
            // If the work throws anything other than WebException, task.Result rethrows it as an
            // AggregateException inside the posted delegate, and the callback is not called.
            Task.Run(work).ContinueWith(task => context.Post(state => callback(this, task.Result), null));
        }
    }
}
