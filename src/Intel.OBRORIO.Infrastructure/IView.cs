namespace Intel.OBRORIO.Infrastructure
{
    /// <summary>
    /// A view with its view model.
    /// </summary>
    public interface IView
    {
        IViewModel ViewModel { get; set; }
    }

    /// <summary>
    /// Marks the view models that views hold.
    /// </summary>
    public interface IViewModel
    {
    }
}
