using System.Collections.Immutable;
using Vallavan.Index.Xliff;

namespace Vallavan.Index
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>The translation (XLIFF) files of the workspace's modules, each with the module it lies in.</summary>
        public ImmutableArray<ContextualizedXliffFile> TranslationFiles { get; internal set; } = ImmutableArray<ContextualizedXliffFile>.Empty;
    }
}
