/*
 * Adds the server engine's named queries to the graph group, one subcommand per call of Add. Add
 * makes every possible option object for each command but attaches only the ones its flags choose.
 * It then wires an action that passes all of them to GraphCommand.QueryAsync, using the command's
 * name as the query name.
 */
using System.CommandLine;
using Vallavan.PrismCmd;

namespace CommandLineDefinitions
{
    internal static partial class SubCommandRegistry
    {
        /// <summary>
        /// Adds the graph server engine's queries to the graph group, one command each: the
        /// workspace argument and the options the query reads.
        /// </summary>
        static void AddQueryCommands(Command group)
        {
            // nodes and node-paths take the same inputs: a required --origin, a --direction
            // limited to out or in, and an optional --limit.
            Add(group, "nodes", "Prints the nodes reached from a procedure (server engine).", origin: true, direction: true, limit: true);
            Add(group, "path", "Prints a shortest path from a procedure to another (server engine).", origin: true, target: true);
            Add(group, "commits", "Prints the committing procedures reached from a procedure: those that reach a Commit (server engine).", origin: true);
            Add(group, "rimd", "Prints the reads, inserts, modifies and deletes of a table reached from a procedure (server engine).", origin: true, table: true);
            // With no flags set, onprem takes only the workspace argument.
            Add(group, "onprem", "Prints the uses of on-premises procedures: each use and its procedure (server engine).");
            // originOptional adds --origin without making it required, so it may be left out.
            Add(group, "insights", "Prints the immediate insights of an object (--origin), or of the whole graph (server engine).", originOptional: true);
            Add(group, "node-paths", "Prints the object and procedure holding each node reached from a procedure (server engine).", origin: true, direction: true, limit: true);
        }

        static void Add(Command group, string name, string description, bool origin = false, bool originOptional = false, bool target = false, bool table = false, bool direction = false, bool limit = false)
        {
            var command = new Command(name, description);
            var workspace = new Argument<string>("workspace") { Description = "Workspace folder, its app.json, or an .app package." };
            // Required follows origin alone, so --origin is mandatory for origin: true and
            // optional for originOptional: true.
            var originOption = new Option<string>("--origin") { Description = originOptional ? "The object whose insights are printed." : "The procedure (Name or Object.Name) the query starts from.", Required = origin };
            var targetOption = new Option<string>("--target") { Description = "The procedure (Name or Object.Name) the path ends at.", Required = true };
            var tableOption = new Option<string>("--table") { Description = "The table's name.", Required = true };
            var directionOption = new Option<string>("--direction") { Description = "out: the nodes the origin leads to; in: the nodes that lead to it.", DefaultValueFactory = _ => "out" };
            // Any value other than out or in for --direction is a parse error.
            directionOption.AcceptOnlyFromAmong("out", "in");
            var limitOption = new Option<int>("--limit") { Description = "At most this many nodes." };
            command.Arguments.Add(workspace);
            if (origin || originOptional) command.Options.Add(originOption);
            if (target) command.Options.Add(targetOption);
            if (table) command.Options.Add(tableOption);
            if (direction) command.Options.Add(directionOption);
            if (limit) command.Options.Add(limitOption);
            // The command's name goes in as the first argument, so it also names the query
            // QueryAsync runs. For --limit, GetResult is null when the option was not given, and
            // then null is passed instead of int's default 0; --limit 25 passes 25.
            command.SetAction((parseResult, cancellationToken) => GraphCommand.QueryAsync(name,
                parseResult.GetValue(workspace),
                parseResult.GetValue(originOption),
                parseResult.GetValue(targetOption),
                parseResult.GetValue(tableOption),
                parseResult.GetValue(directionOption),
                parseResult.GetResult(limitOption) != null ? parseResult.GetValue(limitOption) : null,
                cancellationToken));
            group.Subcommands.Add(command);
        }
    }
}
