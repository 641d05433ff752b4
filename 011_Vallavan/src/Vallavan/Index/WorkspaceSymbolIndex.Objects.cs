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
    // workspace (symbol = position in the index) and the syntax of each.
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>The index of objects given by their syntax alone.</summary>
        public WorkspaceSymbolIndex(IEnumerable<AlObject> objects) : this(Index(objects)) { }

        private WorkspaceSymbolIndex(WorkspaceSymbolIndex built)
            : this(built.logger, built.objects, built.symbolByReference, built.extensions, built.FileCount, built.CompilationUnitErrorCount) { }

        private static WorkspaceSymbolIndex Index(IEnumerable<AlObject> objects)
        {
            var builder = new WorkspaceSymbolIndexBuilder(null, Serilog.Core.Logger.None);
            foreach (var o in objects)
                builder.Add(o);
            return builder.ToImmutable(new Progress<WorkspaceSymbolIndexResolutionPhase>());
        }

        /// <summary>Every object of the workspace, by symbol.</summary>
        public IEnumerable<ObjectSymbolIndexNode> Objects =>
            objects.Select(o => new ObjectSymbolIndexNode(o.Symbol, o.Reference.Type, o.Number, o.Name));

        /// <summary>The syntax of an object.</summary>
        public AlObject GetObject(int symbol) => objects[symbol].Syntax;
    }
}
