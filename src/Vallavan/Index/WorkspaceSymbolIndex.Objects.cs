using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index
{
    // The part of the symbol index that the code graph translator reads: the objects of the
    // workspace (symbol = position in the index) as it names them, and their syntax.
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>An index of objects known by their syntax alone, in the order given (symbol = position).</summary>
        public WorkspaceSymbolIndex(IEnumerable<AlObject> objects) : this(Of(objects)) { }

        private WorkspaceSymbolIndex(WorkspaceSymbolIndex index)
            : this(index.logger, index.objects, index.symbolByReference, index.extensions, index.FileCount, index.CompilationUnitErrorCount) { }

        private static WorkspaceSymbolIndex Of(IEnumerable<AlObject> objects)
        {
            var builder = new WorkspaceSymbolIndexBuilder(null, Serilog.Core.Logger.None);
            foreach (var o in objects)
                builder.Add(o);
            return builder.ToImmutable(new Progress<WorkspaceSymbolIndexResolutionPhase>());
        }

        /// <summary>Every object of the workspace, by symbol, as the code graph names it.</summary>
        public IEnumerable<ObjectSymbolIndexNode> ObjectNodes =>
            objects.Select(o => new ObjectSymbolIndexNode(o.Symbol, o.Reference.Type, o.Number, o.Name));

        /// <summary>The syntax of an object.</summary>
        public AlObject GetObject(int symbol) => objects[symbol].Syntax;
    }
}
