using CommunityToolkit.Mvvm.Messaging;
using Vallavan.Workspace;

namespace Vallavan.Prism.Mvvm.Messaging
{
    /// <summary>
    /// The application-wide messenger; receivers are held weakly.
    /// </summary>
    public static class PrismMessenger
    {
        public static IMessenger Application { get; } = new WeakReferenceMessenger();
    }
}

namespace Vallavan.Prism.Mvvm.Messaging.Messages
{
    /// <summary>
    /// Asks the owner of the recent list to remove the entry of this source opened at this time.
    /// </summary>
    public sealed record RemoveRecentItemMessage(WorkspaceSourceRef SourceRef, DateTime Time);

    /// <summary>
    /// Asks the owner of the recent list to clear it.
    /// </summary>
    public sealed record RemoveAllRecentItemsMessage;
}
