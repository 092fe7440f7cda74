using Microsoft.Practices.Prism.Events;

namespace Intel.OBRORIO.Infrastructure
{
    /// <summary>A module finished loading; the payload counts the modules loaded.</summary>
    public class ModuleLoadedEvent : CompositePresentationEvent<long> { }

    /// <summary>The licence was accepted.</summary>
    public class EulaAcceptedEvent : CompositePresentationEvent<bool> { }

    /// <summary>The user signed in (true) or out (false).</summary>
    public class LoggedInChangedEvent : CompositePresentationEvent<bool> { }

    /// <summary>Show the details of the item with this id.</summary>
    public class MoreInformationEvent : CompositePresentationEvent<long> { }

    /// <summary>Delete the download of the item with this id.</summary>
    public class DeleteDownloadEvent : CompositePresentationEvent<long> { }

    /// <summary>A download started (true) or ended (false).</summary>
    public class DownloadingEvent : CompositePresentationEvent<bool> { }

    /// <summary>Close the item details.</summary>
    public class CloseDetailDialogEvent : CompositePresentationEvent<CloseDetailDialogEvent> { }
}
