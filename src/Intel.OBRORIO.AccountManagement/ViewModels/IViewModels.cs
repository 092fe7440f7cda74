using Intel.OBRORIO.Infrastructure;
using Microsoft.Practices.Prism.Regions;

namespace Intel.OBRORIO.AccountManagement.ViewModels
{
    /// <summary>The sign-in page's view model.</summary>
    public interface ILoginViewModel : IViewModel, INavigationAware
    {
    }

    /// <summary>The account settings and update-details pages' view model.</summary>
    public interface IAccountSettingsViewModel : IViewModel, INavigationAware
    {
    }

    /// <summary>The change-password page's view model.</summary>
    public interface IChangePasswordViewModel : IViewModel, INavigationAware
    {
    }
}
