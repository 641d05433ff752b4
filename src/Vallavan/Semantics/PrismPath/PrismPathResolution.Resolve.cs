/*
 * Turns a node path into prism path steps. resolve climbs from the node to the root through TryUp,
 * puts the root first, and concatenates one SubpathSteps sequence per node. A procedure directly
 * under an object also gets its overload index. That index comes from flattening the object's
 * procedures with objectProcedures and procedures, then matching names while ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Semantics.PrismPath
{
    /// <summary>What the prism path resolution asks of the symbols: the namespace an object is declared in.</summary>
    public interface IPrismPathSymbols
    {
        FSharpOption<QualifiedName> TryNamespace(int objectSymbol);
    }

    /// <summary>A node path and the symbol of the object it lies in.</summary>
    public sealed record SymbolNodePath(int ObjectSymbol, SemanticAnalysis.NodePath NodePath);

    /// <summary>Whether the object step names the object with its namespace (Qualified) or without (Unqualified).</summary>
    public sealed class PrismPathNaming
    {
        public int Tag { get; }
        private PrismPathNaming(int tag) => Tag = tag;
        public static readonly PrismPathNaming Qualified = new(0), Unqualified = new(1);
    }

    public static partial class PrismPathResolution
    {
        internal static PrismPathStep step(PrismPathStepKind kind, string name) =>
            new PrismPathStep(kind, PrismPathStepValue.NewName(PrismPathNameParser.DotQuoteUnqualifiedName(name)));

        /// <summary>
        /// The prism path of a node path: the steps of its nodes from the object down. A procedure
        /// that has overloads in its object is followed by its overload index.
        /// </summary>
        public static IEnumerable<PrismPathStep> resolve(IPrismPathSymbols symbols, PrismPathNaming qnaming, SymbolNodePath nodePath)
        {
            // The list starts with the given path itself. A procedure in an object in a
            // compilation unit yields [procedure, object, compilation unit], which is reversed
            // below so the root comes first.
            var subpaths = new List<SemanticAnalysis.NodePath>();
            for (var up = FSharpValueOption<SemanticAnalysis.NodePath>.NewValueSome(nodePath.NodePath); up.IsValueSome; up = up.Item.TryUp)
                subpaths.Add(up.Item);
            subpaths.Reverse();
            // overloadIndex and each SubpathSteps run only as the returned sequence is enumerated,
            // and every subpath receives the whole SymbolNodePath.
            return subpaths.SelectMany(subpath => new SubpathSteps(subpath, qnaming, symbols, nodePath, overloadIndex(subpath), 0, null));
        }

        /// <summary>The place of a procedure among the procedures of its object that have its name; none without overloads.</summary>
        private static FSharpOption<int> overloadIndex(SemanticAnalysis.NodePath subpath)
        {
            // None unless the step is a procedure whose parent is an object step.
            if (subpath is not SemanticAnalysis.NodePath.ProcedureStep procedureStep || procedureStep.item.parent is not SemanticAnalysis.NodePath.ObjectStep objectStep)
                return null;
            // Throws ArgumentException when the step holds a Seq or Empty rather than one
            // Procedure.
            var name = SemanticAnalysis.procedureDeclaratorToIdentifier(procedureStep.item.node).Name;
            // The comparison is ordinal and case-insensitive: among Post, post and Check, looking
            // for Post keeps [Post, post].
            var overloads = procedures(objectProcedures(objectStep.item.node))
                .Where(p => string.Equals(p.Item3.Name, name, System.StringComparison.OrdinalIgnoreCase))
                .ToList();
            // A name used only once has no overloads.
            if (overloads.Count < 2)
                return null;
            // Matched by reference to the step's own node, in declaration order, so post above
            // gets 1; a node missing from the list gets none.
            var index = overloads.FindIndex(p => ReferenceEquals(p, procedureStep.item.node));
            return index < 0 ? null : FSharpOption<int>.Some(index);
        }

        /// <summary>
        /// Object kinds not listed yield Empty, so their procedures never get an overload index.
        /// </summary>
        private static ProcedureDeclaration objectProcedures(AlObject o) => o switch
        {
            AlObject.Codeunit x => x.Item4.Item2.Item2,
            AlObject.Interface x => x.Item3.Item2,
            AlObject.Table x => x.Item3.Item5.Item2,
            AlObject.TableExtension x => x.Item4.Item5.Item2,
            AlObject.Page x => x.Item3.Item6.Item2,
            AlObject.PageExtension x => x.Item4.Item6.Item2,
            AlObject.Report x => x.Item3.Item6.Item2,
            AlObject.ReportExtension x => x.Item4.Item6.Item2,
            AlObject.Query x => x.Item3.Item3.Item2,
            AlObject.XmlPort x => x.Item3.Item4.Item2,
            AlObject.ControlAddIn x => x.Item2.Item2,
            _ => new ProcedureDeclaration.Empty(),
        };

        /// <summary>
        /// Flattens the Seq tree left before right, which is the order overload indexes follow.
        /// </summary>
        private static IEnumerable<ProcedureDeclaration.Procedure> procedures(ProcedureDeclaration p) => p switch
        {
            ProcedureDeclaration.Seq s => procedures(s.Item1).Concat(procedures(s.Item2)),
            ProcedureDeclaration.Procedure x => new[] { x },
            _ => Enumerable.Empty<ProcedureDeclaration.Procedure>(),
        };

        internal sealed partial class SubpathSteps
        {
            public SemanticAnalysis.NodePath subpath;
            public PrismPathNaming qnaming;
            public IPrismPathSymbols symbols;
            public SymbolNodePath nodePath;
            public FSharpOption<int> overloadIndex;
            public int pc;
            public PrismPathStep current;

            public SubpathSteps(SemanticAnalysis.NodePath subpath, PrismPathNaming qnaming, IPrismPathSymbols symbols, SymbolNodePath nodePath, FSharpOption<int> overloadIndex, int pc, PrismPathStep current)
            {
                this.subpath = subpath;
                this.qnaming = qnaming;
                this.symbols = symbols;
                this.nodePath = nodePath;
                this.overloadIndex = overloadIndex;
                this.pc = pc;
                this.current = current;
            }

            public override void Close()
            {
                this.pc = 57;
            }

            public override bool CheckClose => false;

            public override PrismPathStep LastGenerated => this.current;

            /// <summary>
            /// Starts over with the same inputs, pc 0 and no current step, so two enumerations do
            /// not share progress.
            /// </summary>
            public override IEnumerator<PrismPathStep> GetFreshEnumerator() =>
                new SubpathSteps(this.subpath, this.qnaming, this.symbols, this.nodePath, this.overloadIndex, 0, null);
        }
    }
}
