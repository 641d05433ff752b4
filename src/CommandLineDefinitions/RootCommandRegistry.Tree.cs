/*
 * Builds the prism command line once, in RootCommandRegistry's static constructor. The tree has
 * the root command, an index command, the graph group built by SubCommandRegistry, and a report
 * group with four report commands. Every argument and option is kept in a static field. Each
 * command's action reads its values back from the parse result through those same field objects
 * and hands them, with the cancellation token, to IndexCommand.RunAsync or to a ReportCommand
 * method. The actions read the fields only when a command runs, and by then the constructor has
 * assigned all of them.
 */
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
            // A flag option: giving --strict alone sets it, and when it is absent GetValue returns
            // false, so IndexCommand.RunAsync receives false.
            PrimaryFlagOption = new Option<bool>("--strict") { Description = "Fail (exit -20) when a compilation unit does not parse." };
            TertiaryCommand.Arguments.Add(PrimaryArgument);
            TertiaryCommand.Options.Add(PrimaryFlagOption);
            TertiaryCommand.SetAction((parseResult, cancellationToken) =>
                IndexCommand.RunAsync(parseResult.GetValue(PrimaryArgument), parseResult.GetValue(PrimaryFlagOption), cancellationToken));
            RootCommand.Subcommands.Add(TertiaryCommand);
            // Reading SubCommandRegistry.PrimaryRootCommand runs SubCommandRegistry's static
            // constructor first, because that class declares one, so the graph group arrives here
            // with flows and the query commands already attached.
            RootCommand.Subcommands.Add(SubCommandRegistry.PrimaryRootCommand);

            // The report group gets no action of its own, so a report is run through one of its
            // subcommands, as in report unreferenced ./app.
            SecondaryCommand = new Command("report", "Write an XML report on a workspace.");
            RootCommand.Subcommands.Add(SecondaryCommand);

            QuaternaryCommand = new Command("dependencies", "The objects each object depends on, with the type of each dependency.");
            // Workspace, Output and SystemName return a new object on every call, so each command
            // owns its own symbols. An action must pass GetValue the very object that was added to
            // its command.
            SecondaryArgument = Workspace();
            // Created here but attached only to the usages command below, as its second positional
            // argument.
            TertiaryArgument = new Argument<string>("object") { Description = "The object whose usages to report: its name, \"Type Name\" or \"Type Number\"." };
            QuaternaryTextOption = Output();
            QuinaryTextOption = SystemName();
            // Also created here, but it is added to the onprem command, not to dependencies.
            SenaryTextOption = Output();
            QuaternaryCommand.Arguments.Add(SecondaryArgument);
            QuaternaryCommand.Options.Add(QuaternaryTextOption);
            QuaternaryCommand.Options.Add(QuinaryTextOption);
            // When --output or --system-name is not given, GetValue returns null for it.
            QuaternaryCommand.SetAction((parseResult, cancellationToken) => ReportCommand.DependenciesAsync(
                parseResult.GetValue(SecondaryArgument), parseResult.GetValue(QuaternaryTextOption), parseResult.GetValue(QuinaryTextOption), cancellationToken));
            SecondaryCommand.Subcommands.Add(QuaternaryCommand);

            QuinaryCommand = new Command("unreferenced", "The objects nothing in the workspace refers to.");
            QuinaryArgument = Workspace();
            SeptenaryTextOption = Output();
            OctonaryTextOption = SystemName();
            // NonaryTextOption also belongs to the onprem command; unreferenced takes only
            // OctonaryTextOption.
            NonaryTextOption = SystemName();
            QuinaryCommand.Arguments.Add(QuinaryArgument);
            QuinaryCommand.Options.Add(SeptenaryTextOption);
            QuinaryCommand.Options.Add(OctonaryTextOption);
            QuinaryCommand.SetAction((parseResult, cancellationToken) => ReportCommand.UnreferencedAsync(
                parseResult.GetValue(QuinaryArgument), parseResult.GetValue(SeptenaryTextOption), parseResult.GetValue(OctonaryTextOption), cancellationToken));
            SecondaryCommand.Subcommands.Add(QuinaryCommand);

            SenaryCommand = new Command("onprem", "The procedures scoped OnPrem and the places that use them.");
            OctonaryArgument = Workspace();
            SenaryCommand.Arguments.Add(OctonaryArgument);
            SenaryCommand.Options.Add(SenaryTextOption);
            SenaryCommand.Options.Add(NonaryTextOption);
            SenaryCommand.SetAction((parseResult, cancellationToken) => ReportCommand.OnPremAsync(
                parseResult.GetValue(OctonaryArgument), parseResult.GetValue(SenaryTextOption), parseResult.GetValue(NonaryTextOption), cancellationToken));
            SecondaryCommand.Subcommands.Add(SenaryCommand);

            SeptenaryCommand = new Command("usages", "The declarations of an object that are used, and the places that use each.");
            NonaryArgument = Workspace();
            DecimalTextOption = Output();
            UndecimalTextOption = SystemName();
            SeptenaryCommand.Arguments.Add(NonaryArgument);
            // Positional arguments bind in the order they were added: in report usages ./app
            // Customer, ./app goes to the workspace and Customer to the object.
            SeptenaryCommand.Arguments.Add(TertiaryArgument);
            SeptenaryCommand.Options.Add(DecimalTextOption);
            SeptenaryCommand.Options.Add(UndecimalTextOption);
            SeptenaryCommand.SetAction((parseResult, cancellationToken) => ReportCommand.UsagesAsync(parseResult.GetValue(NonaryArgument),
                parseResult.GetValue(TertiaryArgument), parseResult.GetValue(DecimalTextOption), parseResult.GetValue(UndecimalTextOption), cancellationToken));
            SecondaryCommand.Subcommands.Add(SeptenaryCommand);
        }

        static Argument<string> Workspace() =>
            new("workspace") { Description = "The workspace: a folder with app.json and .al files, an app.json or an .app package." };

        static Option<string> Output() => new("--output") { Description = "The file to write the report to (else standard output)." };

        static Option<string> SystemName() => new("--system-name") { Description = "The name of the system the report is for, written in its header." };
    }
}
