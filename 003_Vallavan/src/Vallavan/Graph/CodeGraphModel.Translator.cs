// The translator's two types that the code graph model names (the service's GraphIndex and the
// translation's progress). Their members come with the translator (WorkspaceCodeGraphTranslator);
// both are partial so that its declarations join these.
namespace Vallavan.Graph
{
    public sealed partial class WorkspaceCodeGraphIndex
    {
    }

    public sealed partial class WorkspaceCodeGraphTranslatorProgress
    {
    }
}
