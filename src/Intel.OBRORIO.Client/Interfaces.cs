using Intel.OBRORIO.Infrastructure;

namespace Intel.OBRORIO.Client
{
    /// <summary>The shell's view model.</summary>
    public interface IShellViewModel : IViewModel
    {
    }

    /// <summary>The licence page's view model.</summary>
    public interface IEulaViewModel : IViewModel
    {
    }
}
