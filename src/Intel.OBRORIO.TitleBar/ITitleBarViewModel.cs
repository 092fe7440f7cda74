using Intel.OBRORIO.Infrastructure;

namespace Intel.OBRORIO.TitleBar
{
    /// <summary>The title bar's view model.</summary>
    public interface ITitleBarViewModel : IViewModel
    {
    }
}
