/*
 * Builds an immutable index node for one object snapshot. indexSnapshot streams search results for
 * the source object through indexSnapshotStream and feeds them to a builder keyed by the module
 * id. It then copies the object's name, name reference, optional id and file location, and freezes
 * the node. Options bundles the workspace agent, symbol index, context and context builder that
 * indexing reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Vallavan.Folder.ContextBuilder;
using Vallavan.FileSystem;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index;

[RequireQualifiedAccess]
public static partial class ObjectSnapshotIndexing
{
    public static ObjectSnapshotIndexNode<TContext> indexSnapshot<TContext>(Guid moduleId, AlObject sourceObject, FilePath location,
        Options<TContext> options)
    {
        ObjectSnapshotIndexNodeBuilder<TContext> indexNodeBuilder = new(moduleId);

        IEnumerable<ObjectIndexSearchResult<TContext>> sourceResults = indexSnapshotStream<TContext>(sourceObject, moduleId, options);

        indexNodeBuilder.AddResults(sourceResults);
        indexNodeBuilder.nameRef = sourceObject.NameReference;
        indexNodeBuilder.name = sourceObject.Name;
        FSharpOption<int> objectId = sourceObject.Id;
        // An F# None option is represented as null, so a null check maps it to ValueNone; Some
        // 50000 becomes ValueSome 50000.
        indexNodeBuilder.id = objectId != null ? FSharpValueOption<int>.NewValueSome(objectId.Value) : FSharpValueOption<int>.ValueNone;
        indexNodeBuilder.path = location;

        return indexNodeBuilder.ToImmutable();
    }

    public sealed class Options<TContext>
    {
        internal readonly Vallavan.Workspace.IWorkspaceAgent workspace;
        internal readonly WorkspaceSymbolIndex symbols;
        internal readonly TContext context;
        internal readonly ContextBuilder<TContext> builder;

        /// <summary>
        /// Keeps the fields and properties from being trimmed, because the reflection-based
        /// formatting in ToString reads them.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Vallavan.Index.ObjectSnapshotIndexing.Options<>))]
        public Options(IWorkspaceAgent workspace, WorkspaceSymbolIndex symbols, TContext context, ContextBuilder<TContext> builder) =>
            (this.workspace, this.symbols, this.context, this.builder) = (workspace, symbols, context, builder);

        /// <summary>
        /// "%+A" prints the structured contents of the instance.
        /// </summary>
        public override string ToString() => PrintfModule.PrintFormatToString(new PrintfFormat<FSharpFunc<Options<TContext>, String>, Unit, String, String, Options<TContext>>("%+A")).Invoke(this);

        public IWorkspaceAgent Workspace => workspace;

        public WorkspaceSymbolIndex Symbols => symbols;

        public TContext Context => context;

        public ContextBuilder<TContext> Builder => builder;
    }
}
