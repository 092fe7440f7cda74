using Intel.OBRORIO.Infrastructure;
using Microsoft.Practices.Prism.Regions;

namespace Intel.OBRORIO.Library.ViewModels
{
    /// <summary>The library page's view model.</summary>
    public interface ILibraryViewModel : IViewModel, INavigationAware
    {
    }

    /// <summary>An item's image.</summary>
    public interface IImageViewModel : IViewModel
    {
    }

    /// <summary>The downloaded content a viewer shows.</summary>
    public interface IContentViewModel : IViewModel
    {
        string ContentSource { get; }
    }
}
