using System.Collections.Generic;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.LocalData.Repositories;
using Microsoft.Practices.Prism.Commands;

namespace Intel.OBRORIO.AccountManagement.ViewModels
{
    /// <summary>
    /// Once the server no longer serves this version, the user picks a profile stored on this
    /// machine and opens its local library.
    /// </summary>
    public class SwitchUserViewModel : ViewModelBase, IViewModel
    {
        public SwitchUserViewModel(IProfileRepository profiles)
        {
            Profiles = profiles.GetAll();
            SwitchUserCommand = new DelegateCommand<ProfileDto>(SwitchUser);
        }

        public List<ProfileDto> Profiles { get; private set; }

        public DelegateCommand<ProfileDto> SwitchUserCommand { get; private set; }

        private void SwitchUser(ProfileDto profile)
        {
            ApplicationGlobals.CurrentUserMsisdn = profile.MobileNumber;
            ApplicationGlobals.Save();
            ApplicationCommands.NavigateCommand.Execute("Intel.OBRORIO.Library.Views.LibraryView");
        }
    }
}
