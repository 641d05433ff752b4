/*
 * Translates report data set changes, keys and table fields into graph nodes and edges as steps of
 * a syntax fold. Each nested class is an F# closure whose Invoke receives the step list plus the
 * already folded results of child syntax, writes through the shared ICodeGraphWriter, and returns
 * the SyntaxNode list its parent links to. Parents hand child results to the edge helpers together
 * with an expected SyntaxKind, and the kinds returned here line up with those, for example
 * AbstractReportDataSetChange for ReportDataSetTranslator. Declarations are recorded in the
 * declaration and identifier dictionaries through IndexDeclaration, and identifier links are
 * written only when GraphDetailingOptions.Detail is set. Combiners concatenate sibling results in
 * order, and the no-op members contribute nothing.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
/// <summary>
/// Builds a report label node for a declared identifier when detail is on, linking it to each of
/// its IdentifierEqualsString entries with MultiLanguage edges; the step list and positions are
/// ignored.
/// </summary>
internal sealed class IdentifierDeclarationMapper : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, FSharpList<Vallavan.Syntax.IdentifierEqualsString>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
{
public ICodeGraphWriter graphWriter;

public GraphDetailingOptions detailingOptions;

/// <summary>
/// Shared with identifierIndex. Both are updated together through IndexDeclaration.
/// </summary>
public Dictionary<int, int> declarationIndex;

/// <summary>
/// This closure only hands both dictionaries on to IndexDeclaration for each label and never reads
/// them itself.
/// </summary>
public Dictionary<int, int> identifierIndex;

internal IdentifierDeclarationMapper(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
{
this.graphWriter = graphWriter;
this.detailingOptions = detailingOptions;
this.declarationIndex = declarationIndex;
this.identifierIndex = identifierIndex;
}

public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg356, Vallavan.Syntax.Identifier id, FSharpList<Vallavan.Syntax.IdentifierEqualsString> idss, ImmutableArray<Vallavan.Syntax.Position> _arg355)
{
if (detailingOptions.Detail)
{
// The returned integer is the label's node id; it is both the source of every MultiLanguage edge
// below and the id recorded as the identifier's declaration.
int thiz = CodeGraphWriterExtensions.WriteLabel(graphWriter, id, FSharpValueOption<string>.ValueNone, null);
WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, thiz, IdentifierIndexing.Declaration);
// Walks the F# list cell by cell: the loop runs while the current cell has a tail, and the empty
// list's tail is null. For [a; b] it writes a, moves to [b], writes b, moves to the empty list and
// stops; an empty idss writes no entries and leaves a label with no MultiLanguage edges.
FSharpList<Vallavan.Syntax.IdentifierEqualsString> xs = idss;
FSharpList<Vallavan.Syntax.IdentifierEqualsString> ys = xs.TailOrNull;
while (ys != null)
{
var x = xs.HeadOrDefault;
// Each entry becomes its own node, written before the edge so that its id can be the edge target.
int ix = CodeGraphWriterExtensions.WriteIdentifierEqualsString(graphWriter, x);
// Every edge write in this file is opened and closed as a pair, with nothing else written in
// between.
graphWriter.StartWriteEdge(thiz, EdgeLabel.MultiLanguage, ix);
graphWriter.StopWriteEdge();

xs = ys;
ys = xs.TailOrNull;
}
// The single result carries the label id with kind ReportLabel for the parent that consumes this
// fold.
var node = new SyntaxNode(thiz, SyntaxKind.ReportLabel);
return ImmutableList<SyntaxNode>.Empty.Add(node);
}
else
{
return ResultCollection.empty;
}

}
}
/// <summary>
/// Writes a ReportAddColumns node for an add-columns change, links it to its data item in detail
/// mode and to every column result, and returns it as an AbstractReportDataSetChange so
/// ReportDataSetTranslator can attach it.
/// </summary>
internal sealed class AddColumnsTranslator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.Identifier, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.ReportColumns, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
{
public ICodeGraphWriter graphWriter;

public GraphDetailingOptions detailingOptions;

internal AddColumnsTranslator(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
{
this.graphWriter = graphWriter;
this.detailingOptions = detailingOptions;
}

public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg357, Folded<Vallavan.Syntax.Identifier, ImmutableList<SyntaxNode>> idacc, Folded<Vallavan.Syntax.ReportColumns, ImmutableList<SyntaxNode>> rcacc)
{
// The node is written whatever the detail setting, so the change exists in the graph even when
// identifier links are left out.
graphWriter.StartWriteNode(NodeLabel.ReportAddColumns);
int rac = graphWriter.StopWriteNode();
if (detailingOptions.Detail)
{
// The identifier fold is read only in detail mode and is expected to hold exactly one node, whose
// id becomes the DataItem edge target; ResultCollection.exactlyOne decides what happens with any
// other count.
var idx = ResultCollection.exactlyOne(idacc.Result);
int id = idx.Id;
graphWriter.StartWriteEdge(rac, EdgeLabel.DataItem, id);
graphWriter.StopWriteEdge();
}
var cols = rcacc.Result;
// Each column result is linked with a Column edge, with ReportElement passed as the expected child
// kind and no flow edges written.
WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, rac, cols, SyntaxKind.ReportElement, EdgeLabel.Column);
// AbstractReportDataSetChange is the kind ReportDataSetTranslator passes to WriteChildEdgesNoFlow,
// which keeps this change attachable to its data set.
var node = new SyntaxNode(rac, SyntaxKind.AbstractReportDataSetChange);
return ImmutableList<SyntaxNode>.Empty.Add(node);
}
}
/// <summary>
/// Translates a positioned data item change: the positioning node is linked by an Anchor edge to
/// the identifier in detail mode and by DataItem edges to each data item result.
/// </summary>
internal sealed class PositionedDataItemTranslator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Positioning, Folded<Vallavan.Syntax.Identifier, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.ReportDataItems, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
{
public ICodeGraphWriter graphWriter;

public GraphDetailingOptions detailingOptions;

internal PositionedDataItemTranslator(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
{
this.graphWriter = graphWriter;
this.detailingOptions = detailingOptions;
}

public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg358, Vallavan.Syntax.Positioning psng, Folded<Vallavan.Syntax.Identifier, ImmutableList<SyntaxNode>> idacc, Folded<Vallavan.Syntax.ReportDataItems, ImmutableList<SyntaxNode>> rdiacc)
{
// Unlike the other change translators, no separate change node is created here; the node written
// by WritePositioning is the one linked and returned.
int tag = CodeGraphWriterExtensions.WritePositioning(graphWriter, psng);
if (detailingOptions.Detail)
{
var idx = ResultCollection.exactlyOne(idacc.Result);
int id = idx.Id;
graphWriter.StartWriteEdge(tag, EdgeLabel.Anchor, id);
graphWriter.StopWriteEdge();
}
var items = rdiacc.Result;
WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, tag, items, SyntaxKind.ReportElement, EdgeLabel.DataItem);
var node = new SyntaxNode(tag, SyntaxKind.AbstractReportDataSetChange);
return ImmutableList<SyntaxNode>.Empty.Add(node);
}
}
/// <summary>
/// Records a modify-data-item change as a ModifyDataItem node, with a DataItem edge to its target
/// in detail mode and edges for each property result.
/// </summary>
internal sealed class ModifyDataItemTranslator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.Identifier, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
{
public ICodeGraphWriter graphWriter;

public GraphDetailingOptions detailingOptions;

internal ModifyDataItemTranslator(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
{
this.graphWriter = graphWriter;
this.detailingOptions = detailingOptions;
}

public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg359, Folded<Vallavan.Syntax.Identifier, ImmutableList<SyntaxNode>> idacc, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc)
{
graphWriter.StartWriteNode(NodeLabel.ModifyDataItem);
int mdi = graphWriter.StopWriteNode();
if (detailingOptions.Detail)
{
var idx = ResultCollection.exactlyOne(idacc.Result);
int id = idx.Id;
graphWriter.StartWriteEdge(mdi, EdgeLabel.DataItem, id);
graphWriter.StopWriteEdge();
}
var props = pacc.Result;
// Properties are linked whether or not detail is on, unlike the target identifier.
WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, mdi, props);
var node = new SyntaxNode(mdi, SyntaxKind.AbstractReportDataSetChange);
return ImmutableList<SyntaxNode>.Empty.Add(node);
}
}
/// <summary>
/// Shared singleton that returns ResultCollection.empty for its step, ignoring the step list.
/// </summary>
internal sealed class NoOpStepTranslator : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg360)
{
return ResultCollection.empty;
}

internal static readonly NoOpStepTranslator Instance = new NoOpStepTranslator();
}
/// <summary>
/// Joins the results of two sibling data set changes in order, the first's nodes before the
/// second's, so [n1] and [n2; n3] give the parent [n1; n2; n3].
/// </summary>
internal sealed class DataSetChangeCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.DataSetChange, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.DataSetChange, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg361, Folded<Vallavan.Syntax.DataSetChange, ImmutableList<SyntaxNode>> dsc1acc, Folded<Vallavan.Syntax.DataSetChange, ImmutableList<SyntaxNode>> dsc2acc)
{
var dsc1 = dsc1acc.Result;
var dsc2 = dsc2acc.Result;
// ImmutableList.AddRange returns a new list and leaves both inputs unchanged.
var results = dsc1.AddRange(dsc2);
return results;
}

internal static readonly DataSetChangeCombiner Instance = new DataSetChangeCombiner();
}
/// <summary>
/// Creates the ReportDataSet node that owns a data set's changes, links each change result with a
/// DataSetChange edge, and returns it with kind ReportDataSetChange.
/// </summary>
internal sealed class ReportDataSetTranslator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.ConcreteDataSetChange, ImmutableList<SyntaxNode>>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
{
public ICodeGraphWriter graphWriter;

internal ReportDataSetTranslator(ICodeGraphWriter graphWriter)
{
this.graphWriter = graphWriter;
}

public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg363, Folded<Vallavan.Syntax.ConcreteDataSetChange, ImmutableList<SyntaxNode>> cdscacc, ImmutableArray<Vallavan.Syntax.Position> _arg362)
{
graphWriter.StartWriteNode(NodeLabel.ReportDataSet);
// Written with no detail check, so every report data set gets a node; the positions argument is
// not read.
int rds = graphWriter.StopWriteNode();
var cdscs = cdscacc.Result;
// Children are expected with kind AbstractReportDataSetChange, the kind returned by
// AddColumnsTranslator, PositionedDataItemTranslator and ModifyDataItemTranslator.
WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, rds, cdscs, SyntaxKind.AbstractReportDataSetChange, EdgeLabel.DataSetChange);
var ret = new SyntaxNode(rds, SyntaxKind.ReportDataSetChange);
return ImmutableList<SyntaxNode>.Empty.Add(ret);
}
}
/// <summary>
/// Behaves like NoOpStepTranslator: a shared instance that returns ResultCollection.empty.
/// </summary>
internal sealed class NoOpTranslator : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg234)
{
return ResultCollection.empty;
}

internal static readonly NoOpTranslator Instance = new NoOpTranslator();
}
/// <summary>
/// Concatenates the results of two sibling keys, first list before second; with detail off
/// KeyTranslator returns ResultCollection.empty, so the lists joined here may hold nothing.
/// </summary>
internal sealed class KeyCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.Key, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.Key, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg235, Folded<Vallavan.Syntax.Key, ImmutableList<SyntaxNode>> k1acc, Folded<Vallavan.Syntax.Key, ImmutableList<SyntaxNode>> k2acc)
{
var k1 = k1acc.Result;
var k2 = k2acc.Result;
var ks = k1.AddRange(k2);
return ks;
}

internal static readonly KeyCombiner Instance = new KeyCombiner();
}
/// <summary>
/// Takes the key's step list, enabled flag, identifier and folded fields and properties, and
/// returns a KeyTranslator closure that still waits for the positions; nothing reaches the graph
/// until that closure is invoked.
/// </summary>
internal sealed class KeyTranslatorFactory : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, bool, Vallavan.Syntax.Identifier, Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>>
{
public ICodeGraphWriter graphWriter;

public GraphDetailingOptions detailingOptions;

public Dictionary<int, int> declarationIndex;

public Dictionary<int, int> identifierIndex;

internal KeyTranslatorFactory(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
{
this.graphWriter = graphWriter;
this.detailingOptions = detailingOptions;
this.declarationIndex = declarationIndex;
this.identifierIndex = identifierIndex;
}

public override FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> _arg237, bool enabled, Vallavan.Syntax.Identifier id, Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>> fieldsacc, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc)
{
// Passing this factory lets the returned closure read the writer, options and dictionaries from
// it.
return new KeyTranslator(graphWriter, detailingOptions, declarationIndex, identifierIndex, this, _arg237, enabled, id, fieldsacc, pacc);
}
}
/// <summary>
/// Second stage of the curried key translation, holding every argument the factory received until
/// the positions arrive.
/// </summary>
internal sealed class KeyTranslator : FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
{
public ICodeGraphWriter graphWriter;

public GraphDetailingOptions detailingOptions;

public Dictionary<int, int> declarationIndex;

public Dictionary<int, int> identifierIndex;

/// <summary>
/// Invoke reads the writer, detail options and both dictionaries through this reference rather than
/// from its own fields; the factory sets both to the same objects when it builds this closure.
/// </summary>
public KeyTranslatorFactory ParentFactory;

public FSharpList<SyntaxTranslation.Step> _arg237;

public bool enabled;

public Vallavan.Syntax.Identifier id;

public Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>> fieldsacc;

public Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc;

internal KeyTranslator(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, KeyTranslatorFactory parentFactory, FSharpList<SyntaxTranslation.Step> _arg237, bool enabled, Vallavan.Syntax.Identifier id, Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>> fieldsacc, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc)
{
this.graphWriter = graphWriter;
this.detailingOptions = detailingOptions;
this.declarationIndex = declarationIndex;
this.identifierIndex = identifierIndex;
ParentFactory = parentFactory;
this._arg237 = _arg237;
this.enabled = enabled;
this.id = id;
this.fieldsacc = fieldsacc;
this.pacc = pacc;
}

/// <summary>
/// The positions argument is not read; it only completes the curried call.
/// </summary>
public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Vallavan.Syntax.Position> _arg236)
{
var parent = ParentFactory;
bool enabled = this.enabled;
var id = this.id;
var fsacc = fieldsacc;
var pacc = this.pacc;
var graphWriter = parent.graphWriter;
var detailingOptions = parent.detailingOptions;
var declarationIndex = parent.declarationIndex;
var identifierIndex = parent.identifierIndex;
// With detail off no key node is written, the folded fields and properties are not linked, and the
// caller gets ResultCollection.empty.
if (detailingOptions.Detail)
{
// The enabled flag is stored on the key node by WriteKey, and the returned id is indexed as the
// key identifier's declaration.
int thiz = CodeGraphWriterExtensions.WriteKey(graphWriter, id, enabled);
WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, thiz, IdentifierIndexing.Declaration);
var fs = fsacc.Result;
// Each field reference becomes a Field edge, expected with kind Expression and written with
// FlowOptions.Skip; this helper, unlike WriteChildEdgesNoFlow, also receives the detailing
// options.
WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, thiz, fs, SyntaxKind.Expression, EdgeLabel.Field, FlowOptions.Skip);
WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, thiz, pacc.Result);
var node = new SyntaxNode(thiz, SyntaxKind.Key);
return ImmutableList<SyntaxNode>.Empty.Add(node);
}
else
{
return ResultCollection.empty;
}

}
}
/// <summary>
/// Forwards the folded key results unchanged, dropping the step list and positions, so this wrapper
/// adds no node of its own.
/// </summary>
internal sealed class KeyPassThrough : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.Key, ImmutableList<SyntaxNode>>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg239, Folded<Vallavan.Syntax.Key, ImmutableList<SyntaxNode>> kacc, ImmutableArray<Vallavan.Syntax.Position> _arg238)
{
return kacc.Result;
}

internal static readonly KeyPassThrough Instance = new KeyPassThrough();
}
/// <summary>
/// Concatenates the results of two sibling fields, keeping the first's nodes before the second's.
/// </summary>
internal sealed class FieldCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.Field, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.Field, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg240, Folded<Vallavan.Syntax.Field, ImmutableList<SyntaxNode>> f1acc, Folded<Vallavan.Syntax.Field, ImmutableList<SyntaxNode>> f2acc)
{
var f1 = f1acc.Result;
var f2 = f2acc.Result;
var fs = f1.AddRange(f2);
return fs;
}

internal static readonly FieldCombiner Instance = new FieldCombiner();
}
/// <summary>
/// Writes a Field node from the field header, indexes it as a declaration, links its type in detail
/// mode and links its properties in every mode.
/// </summary>
internal sealed class FieldTranslator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Tuple<int, bool, Vallavan.Syntax.Identifier, Vallavan.Syntax.TypeDefinition>, Folded<Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
{
public ICodeGraphWriter graphWriter;

public GraphDetailingOptions detailingOptions;

public Dictionary<int, int> declarationIndex;

public Dictionary<int, int> identifierIndex;

internal FieldTranslator(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
{
this.graphWriter = graphWriter;
this.detailingOptions = detailingOptions;
this.declarationIndex = declarationIndex;
this.identifierIndex = identifierIndex;
}

public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg242, Tuple<int, bool, Vallavan.Syntax.Identifier, Vallavan.Syntax.TypeDefinition> fh, Folded<Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>> tdacc, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc, ImmutableArray<Vallavan.Syntax.Position> _arg241)
{
// Only Item1, passed to WriteField as sign, and Item3, the field identifier, are read from the
// header; the type is taken from the folded tdacc instead.
int sign = fh.Item1;
var id = fh.Item3;
// The Type edge below is written only when tryOneOrNone returns Some for the type fold's results.
var tdOpt = ResultCollection.tryOneOrNone(tdacc.Result);
int tag = CodeGraphWriterExtensions.WriteField(graphWriter, id, sign);
var declIndex = declarationIndex;
var idIndex = identifierIndex;
int tag_ = tag;
var key = IdentifierIndexing.Declaration;
// Unlike the label and key translators, the field node is written and indexed as a declaration
// even with detail off.
WorkspaceCodeGraphTranslations.IndexDeclaration(declIndex, idIndex, id, tag_, key);
if (detailingOptions.Detail)
{
if (tdOpt.IsSome)
{
// WriteTypeEdge receives the type fold's Source along with the id of the single type node.
CodeGraphWriterExtensions.WriteTypeEdge(graphWriter, tag, EdgeLabel.Type, tdacc.Source, tdOpt.Value.Id);
}
}
// Property edges are written outside the detail check, so they appear in both modes.
WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, tag, pacc.Result);
var node = new SyntaxNode(tag, SyntaxKind.Field);
return ImmutableList<SyntaxNode>.Empty.Add(node);
}
}
/// <summary>
/// System fields add nothing to the graph: each one maps to ResultCollection.empty.
/// </summary>
internal sealed class NoOpSystemFieldTranslator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.SystemField, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Vallavan.Syntax.SystemField sf)
{
return ResultCollection.empty;
}

internal static readonly NoOpSystemFieldTranslator Instance = new NoOpSystemFieldTranslator();
}
/// <summary>
/// Combining a system field with the rest of its list also yields ResultCollection.empty whatever
/// both inputs hold, so a system field list contributes no nodes to its parent.
/// </summary>
internal sealed class SystemFieldListCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.SystemField, ImmutableList<SyntaxNode>>, Folded<FSharpList<Vallavan.Syntax.SystemField>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
{
public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Folded<Vallavan.Syntax.SystemField, ImmutableList<SyntaxNode>> sfacc, Folded<FSharpList<Vallavan.Syntax.SystemField>, ImmutableList<SyntaxNode>> sfsacc)
{
return ResultCollection.empty;
}

internal static readonly SystemFieldListCombiner Instance = new SystemFieldListCombiner();
}
}
