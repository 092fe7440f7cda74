using Microsoft.Practices.Prism.Commands;

namespace Intel.OBRORIO.Infrastructure
{
    /// <summary>
    /// Names of the shell's regions.
    /// </summary>
    public static class RegionNames
    {
        public const string Content = "ContentRegion";
        public const string Title = "TitleRegion";
    }

    /// <summary>
    /// Application-wide commands; the view models that carry them out register with them.
    /// </summary>
    public static class ApplicationCommands
    {
        public static readonly CompositeCommand NavigateCommand = new CompositeCommand();
        public static readonly CompositeCommand LaunchUrlCommand = new CompositeCommand();
        public static readonly CompositeCommand CheckUpdateCommand = new CompositeCommand();
        public static readonly CompositeCommand ShowAboutCommand = new CompositeCommand();
        public static readonly CompositeCommand LogOutCommand = new CompositeCommand();
    }

    /// <summary>
    /// Item types, numbered as the server's item "type".
    /// </summary>
    public enum ItemContentType
    {
        Audio = 1,
        Video = 2,
        Ebook = 3,
        App = 4
    }
}
