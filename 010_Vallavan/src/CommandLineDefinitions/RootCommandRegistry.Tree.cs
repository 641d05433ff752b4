using System.CommandLine;
using Vallavan.PrismCmd;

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

            TertiaryCommand = new Command("index", "Load a workspace, index its symbols and print the statistics.");
            PrimaryArgument = new Argument<string>("workspace") { Description = "The workspace: a folder with app.json and .al files, an app.json or an .app package." };
            PrimaryFlagOption = new Option<bool>("--strict") { Description = "Fail (exit -20) when a compilation unit does not parse." };
            TertiaryCommand.Arguments.Add(PrimaryArgument);
            TertiaryCommand.Options.Add(PrimaryFlagOption);
            TertiaryCommand.SetAction((parseResult, cancellationToken) =>
                IndexCommand.RunAsync(parseResult.GetValue(PrimaryArgument), parseResult.GetValue(PrimaryFlagOption), cancellationToken));
            RootCommand.Subcommands.Add(TertiaryCommand);
            RootCommand.Subcommands.Add(SubCommandRegistry.PrimaryRootCommand);
        }
    }
}
