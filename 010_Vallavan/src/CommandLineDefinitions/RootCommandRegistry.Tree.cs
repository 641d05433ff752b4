using System.CommandLine;

namespace CommandLineDefinitions
{
    internal static partial class RootCommandRegistry
    {
        /// <summary>
        /// Builds the command tree from the fields above, in their order: each command is
        /// followed by its arguments and options.
        /// </summary>
        static RootCommandRegistry()
        {
            RootCommand = new RootCommand("prism: tools for AL source code (Business Central extensions).");
        }
    }
}
