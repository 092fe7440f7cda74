/*
 * Registers this module's views for region navigation and maps the login, account settings and
 * change password view model interfaces to their classes in the Unity container. Each view takes
 * its view model interface in its constructor, so these mappings must exist before any of those
 * views is resolved.
 */
using Intel.OBRORIO.AccountManagement.ViewModels;
using Intel.OBRORIO.AccountManagement.Views;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Intel.OBRORIO.AccountManagement
{
    /// <summary>
    /// Module responsible for displaying account settings view and for registering types for Login and Account Settings
    /// </summary>
    public class AccountManagementModule : ModuleBase
    {
        private readonly ISettingsService _settingService;

        public AccountManagementModule(IUnityContainer container, IRegionManager manager, IEventAggregator eventAggregator, ISettingsService settingService)
            : base(container, manager, eventAggregator)
        {
            _settingService = settingService;
        }

        #region Implementation of ModuleBase

        protected override void InitializeModule()
        {
        }

        /// <summary>
        /// RegisterType without a lifetime manager gives a transient lifetime, so each resolve
        /// creates a new view model. AccountSettingsView and UpdateAccountDetailsView therefore
        /// each receive a separate AccountSettingsViewModel instance.
        /// </summary>
        protected override void RegisterTypes()
        {
            Container.RegisterTypeForNavigation<LoginView>();
            Container.RegisterTypeForNavigation<AccountSettingsView>();
            Container.RegisterTypeForNavigation<NoInternet>();
            Container.RegisterTypeForNavigation<ChangePasswordView>();
            Container.RegisterTypeForNavigation<UpdateAccountDetailsView>();
            Container.RegisterTypeForNavigation<SwitchUserView>();

            Container.RegisterType<ILoginViewModel, LoginViewModel>();
            Container.RegisterType<IAccountSettingsViewModel, AccountSettingsViewModel>();
            Container.RegisterType<IChangePasswordViewModel, ChangePasswordViewModel>();
        }

        #endregion
    }
}
