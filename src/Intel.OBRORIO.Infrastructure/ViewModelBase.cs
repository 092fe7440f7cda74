using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.ViewModel;

namespace Intel.OBRORIO.Infrastructure
{
    /// <summary>
    /// Base of the view models: change notification and the busy flag.
    /// </summary>
    public abstract class ViewModelBase : NotificationObject
    {
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        /// <summary>
        /// Sets the field and notifies when the value changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
