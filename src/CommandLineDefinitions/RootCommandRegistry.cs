/*
 * Holds System.CommandLine commands, positional string arguments and bool and string options as
 * internal static fields of a partial class, so code in the same assembly reaches them by name
 * instead of passing them around. Fields marked readonly can be assigned only by this type's
 * static initializers or static constructor, after which the references stay fixed. Fields without
 * readonly can be replaced at any time, and readers get whatever was stored last. Until assigned,
 * every reference field is null and the int is zero.
 */
using System.CommandLine;

namespace CommandLineDefinitions
{
    internal static partial class RootCommandRegistry
    {
        internal static readonly Command RootCommand;
        internal static readonly Command SecondaryCommand;
        /// <summary>
        /// Unlike the commands around it, this is not readonly, so the reference can be swapped
        /// after type initialization; read it each time rather than caching it.
        /// </summary>
        internal static Command ActiveCommand;
        internal static readonly Command TertiaryCommand;
        internal static readonly Argument<string> PrimaryArgument;
        internal static readonly Option<bool> PrimaryFlagOption;
        /// <summary>
        /// The one bool option left assignable after initialization; it is null until something
        /// stores a value.
        /// </summary>
        internal static Option<bool> SecondaryFlagOption;
        internal static readonly Option<string> PrimaryTextOption;
        internal static readonly Option<string> SecondaryTextOption;
        internal static readonly Option<string> TertiaryTextOption;
        internal static readonly Command QuaternaryCommand;
        internal static readonly Argument<string> SecondaryArgument;
        internal static readonly Argument<string> TertiaryArgument;
        internal static readonly Argument<string> QuaternaryArgument;
        internal static Argument<string> ActiveArgument;
        internal static readonly Option<string> QuaternaryTextOption;
        internal static readonly Option<string> QuinaryTextOption;
        internal static readonly Option<string> SenaryTextOption;
        internal static readonly Command QuinaryCommand;
        internal static readonly Argument<string> QuinaryArgument;
        internal static readonly Argument<string> SenaryArgument;
        internal static readonly Argument<string> SeptenaryArgument;
        internal static Argument<string> ActiveTextArgument;
        internal static readonly Option<string> SeptenaryTextOption;
        internal static readonly Option<string> OctonaryTextOption;
        internal static readonly Option<string> NonaryTextOption;
        internal static readonly Command SenaryCommand;
        internal static readonly Argument<string> OctonaryArgument;
        internal static readonly Command SeptenaryCommand;
        internal static readonly Argument<string> NonaryArgument;
        internal static readonly Option<string> DecimalTextOption;
        internal static readonly Option<string> UndecimalTextOption;
        internal static readonly Command OctonaryCommand;
        /// <summary>
        /// Mutable int that starts at zero and can change after type initialization.
        /// </summary>
        internal static int StaticInitState;
    }
}
