/*
 * Gives the list and channel-reader collector starters their constructors; each stores the event
 * agent passed in as its own @this, unchanged and with no check for null.
 */
namespace Vallavan.Workspace
{
    public static partial class IEventAgentExtensions
    {
        internal sealed partial class ListCollectorStarter<TEvent>
        {
            internal ListCollectorStarter(IEventAgent<TEvent> @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ChannelReaderCollectorStarter<TEvent>
        {
            internal ChannelReaderCollectorStarter(IEventAgent<TEvent> @this)
            {
                this.@this = @this;
            }
        }
    }
}
