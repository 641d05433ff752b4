/*
 * Builds the graph group and its flows command in SubCommandRegistry's static constructor, then
 * lets AddQueryCommands attach the server engine's query commands to the same group. The flows
 * action reads each option back from the parse result and calls GraphCommand.FlowsAsync, turning
 * an absent --limit or --depth into null.
 */
using System.CommandLine;
using Vallavan.PrismCmd;

namespace CommandLineDefinitions
{
    internal static partial class SubCommandRegistry
    {
        /// <summary>The raw SPARQL query of the graph command (server engine).</summary>
        internal static readonly Option<string> SparqlOption;

        /// <summary>
        /// Builds the graph commands from the fields above, in their order: the group, then its
        /// command followed by its argument and options.
        /// </summary>
        static SubCommandRegistry()
        {
            // Assigned first because the lines that fill the group, and RootCommandRegistry, read
            // this field.
            PrimaryRootCommand = new Command("graph", "Code graph queries on a workspace.");
            PrimaryChildCommand = new Command("flows", "Prints the flows from a procedure: each traversal's source, target and depth.");
            // ActiveChildCommand is a second reference to the same flows command, not a second
            // command.
            ActiveChildCommand = PrimaryChildCommand;
            PrimaryChildArgument = new Argument<string>("workspace") { Description = "Workspace folder, its app.json, or an .app package." };
            PrimaryChildTextOption = new Option<string>("--origin") { Description = "The procedure (Name or Object.Name) the flows start from.", Required = true };
            ActiveChildTextOption = new Option<string>("--direction") { Description = "out: the flows the origin leads to; in: the flows that lead to it.", DefaultValueFactory = _ => "out" };
            // Values other than out or in are rejected at parse time; when none is given, out is
            // used.
            ActiveChildTextOption.AcceptOnlyFromAmong("out", "in");
            PrimaryChildCountOption = new Option<int>("--limit") { Description = "Stop after about this many traversals (a node's edges are not cut off)." };
            ActiveChildCountOption = new Option<int>("--depth") { Description = "Print only traversals up to this depth." };
            SecondaryChildTextOption = new Option<string>("--engine") { Description = "The code graph service.", DefaultValueFactory = _ => "procedural" };
            // The engine defaults to procedural, and only procedural and server are accepted.
            SecondaryChildTextOption.AcceptOnlyFromAmong("procedural", "server");
            SparqlOption = new Option<string>("--sparql") { Description = "With the server engine: a SPARQL query to run on the code graph first; its rows are printed." };

            // Flows is added before the query commands, so it is the group's first subcommand.
            PrimaryRootCommand.Subcommands.Add(PrimaryChildCommand);
            AddQueryCommands(PrimaryRootCommand);
            PrimaryChildCommand.Arguments.Add(PrimaryChildArgument);
            PrimaryChildCommand.Options.Add(PrimaryChildTextOption);
            PrimaryChildCommand.Options.Add(ActiveChildTextOption);
            PrimaryChildCommand.Options.Add(PrimaryChildCountOption);
            PrimaryChildCommand.Options.Add(ActiveChildCountOption);
            PrimaryChildCommand.Options.Add(SecondaryChildTextOption);
            PrimaryChildCommand.Options.Add(SparqlOption);
            // For --limit and --depth, GetResult is null when the option is absent, so FlowsAsync
            // gets null rather than 0. For example, --depth 3 alone gives a depth of 3 and no
            // limit.
            PrimaryChildCommand.SetAction((parseResult, cancellationToken) => GraphCommand.FlowsAsync(
                parseResult.GetValue(PrimaryChildArgument),
                parseResult.GetValue(PrimaryChildTextOption),
                parseResult.GetValue(ActiveChildTextOption),
                parseResult.GetResult(PrimaryChildCountOption) != null ? parseResult.GetValue(PrimaryChildCountOption) : null,
                parseResult.GetResult(ActiveChildCountOption) != null ? parseResult.GetValue(ActiveChildCountOption) : null,
                parseResult.GetValue(SecondaryChildTextOption),
                parseResult.GetValue(SparqlOption),
                cancellationToken));
        }
    }
}
