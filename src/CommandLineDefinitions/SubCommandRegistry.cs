/*
 * Holds two commands, a string argument, string options and an int option as internal static
 * fields; the readonly ones are fixed once type initialization ends, while the Active fields stay
 * assignable and are null until set.
 */
using System.CommandLine;

namespace CommandLineDefinitions
{
    internal static partial class SubCommandRegistry
    {
        internal static readonly Command PrimaryRootCommand;
        internal static readonly Command PrimaryChildCommand;
        internal static Command ActiveChildCommand;
        internal static readonly Argument<string> PrimaryChildArgument;
        internal static readonly Option<string> PrimaryChildTextOption;
        internal static Option<string> ActiveChildTextOption;
        internal static readonly Option<int> PrimaryChildCountOption;
        internal static Option<int> ActiveChildCountOption;
        internal static readonly Option<string> SecondaryChildTextOption;
        /// <summary>
        /// Plain mutable int, zero until assigned.
        /// </summary>
        internal static int StaticInitState;
    }
}
