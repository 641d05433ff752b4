/*
 * Supplies the callbacks a syntax fold calls for type expressions, annotations, permissions and
 * properties while it builds a code graph, and each callback returns the list of SyntaxNode
 * results for its piece of syntax. Merger callbacks join the results already folded for child
 * parts, passthroughs forward one child's result unchanged, and empty callbacks return
 * ResultCollection.empty. Writer callbacks hold the shared ICodeGraphWriter and
 * GraphDetailingOptions, emit a node, link it to the child nodes found in the folded results, and
 * return that single node. Most writers act only when Detail is set, while the annotation writer
 * always writes its node. Node ids come from the writer, so an edge can only be written after the
 * node it starts from. Stateless callbacks are shared through a static Instance, and the others
 * are built per use around the state they capture.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Graph {
  static public partial class WorkspaceCodeGraphTranslations {
    sealed internal partial class IdentifierOptionCollector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, TypeDefinition, Folded<FSharpList<FSharpOption<Identifier>>, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      /// <summary>
      /// Forwards the result already folded for the identifier-option list. The steps, type
      /// definition and positions add nothing here.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, TypeDefinition td, Folded<FSharpList<FSharpOption<Identifier>>, ImmutableList<SyntaxNode>> valuesacc, ImmutableArray<Position> p) {
        return valuesacc.Result;
      }
      /// <summary>
      /// The class holds no state, so one shared instance serves every use.
      /// </summary>
      internal static readonly IdentifierOptionCollector Instance = new IdentifierOptionCollector();
    }
    
    /// <summary>
    /// Handles an option value by contributing no graph nodes, whatever the value is.
    /// </summary>
    [Serializable]
    sealed internal class EmptyOptionValue : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, OptionValue, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, OptionValue idOpt) {
        return ResultCollection.empty;
      }
      internal static readonly EmptyOptionValue Instance = new EmptyOptionValue();
    }
    
    /// <summary>
    /// Combines one cons cell of an identifier-option list. The head's results come first and the
    /// tail's follow, so applied along the list the results keep the list's order.
    /// </summary>
    [Serializable]
    sealed internal class IdentifierListMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>>, Folded<FSharpList<FSharpOption<Identifier>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>> idacc, Folded<FSharpList<FSharpOption<Identifier>>, ImmutableList<SyntaxNode>> idsacc) {
        var idResults = idacc.Result;
        var idsResults = idsacc.Result;
        // ImmutableList.AddRange returns a new list and leaves both inputs unchanged.
        return idResults.AddRange(idsResults);
      }
      internal static readonly IdentifierListMerger Instance = new IdentifierListMerger();
    }
    
    /// <summary>
    /// For a type with a dimension list, only the element type's folded result is forwarded, so the
    /// dimensions produce no node of their own.
    /// </summary>
    [Serializable]
    sealed internal class TypeListPassthrough : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, TypeDefinition, FSharpList<int>, Folded<TypeDefinition, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, TypeDefinition typeDef, FSharpList<int> dimensions, Folded<TypeDefinition, ImmutableList<SyntaxNode>> etacc, ImmutableArray<Position> positions) {
        return etacc.Result;
      }
      internal static readonly TypeListPassthrough Instance = new TypeListPassthrough();
    }
    
    /// <summary>
    /// Builds a dictionary type node with optional key and value edges, and does so only when
    /// Detail is on.
    /// </summary>
    [Serializable]
    sealed internal class DictionaryNodeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, TypeDefinition, Folded<TypeDefinition, ImmutableList<SyntaxNode>>, Folded<TypeDefinition, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      /// <summary>
      /// This is the writer that receives the dictionary node and its edges.
      /// </summary>
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal DictionaryNodeWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, TypeDefinition typeDef, Folded<TypeDefinition, ImmutableList<SyntaxNode>> keyacc, Folded<TypeDefinition, ImmutableList<SyntaxNode>> valueacc, ImmutableArray<Position> positions) {
        if (detailingOptions.Detail) {
          // tryOneOrNone picks the key's node from its folded result. When it yields none, the key
          // edge is skipped below, but the dictionary node is still written.
          var key = ResultCollection.tryOneOrNone(keyacc.Result);
          var val = ResultCollection.tryOneOrNone(valueacc.Result);
          // The node is bracketed by StartWriteNode and StopWriteNode, and its id comes from
          // StopWriteNode, so both edges must be written after this pair.
          graphWriter.StartWriteNode(NodeLabel.Dictionary);
          var nodeId = graphWriter.StopWriteNode();
          // The edge is given the key's Folded.Source together with the key node's id.
          if (key.IsSome) CodeGraphWriterExtensions.WriteTypeEdge(graphWriter, nodeId, EdgeLabel.LabelKey, keyacc.Source, key.Value.Id);
          if (val.IsSome) CodeGraphWriterExtensions.WriteTypeEdge(graphWriter, nodeId, EdgeLabel.LabelValue, valueacc.Source, val.Value.Id);
          // Only the dictionary node is returned, and the key and value nodes stay reachable
          // through its edges.
          var output = new SyntaxNode(nodeId, SyntaxKind.Type);
          return ImmutableList<SyntaxNode>.Empty.Add(output);
        } else {
          // Without Detail nothing is written, and the key and value results are dropped as well.
          return ResultCollection.empty;
        }
      }
    }
    
    /// <summary>
    /// Follows the same pattern as DictionaryNodeWriter but writes a single element edge, and only
    /// when Detail is on.
    /// </summary>
    [Serializable]
    sealed internal class ListNodeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, TypeDefinition, Folded<TypeDefinition, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal ListNodeWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, TypeDefinition typeDef, Folded<TypeDefinition, ImmutableList<SyntaxNode>> eacc, ImmutableArray<Position> positions) {
        if (detailingOptions.Detail) {
          // With no single element node found, the list node is still written but has no element
          // edge.
          var e = ResultCollection.tryOneOrNone(eacc.Result);
          graphWriter.StartWriteNode(NodeLabel.List);
          var nodeId = graphWriter.StopWriteNode();
          // Like the dictionary edges, this edge needs nodeId and so must follow StopWriteNode.
          if (e.IsSome) CodeGraphWriterExtensions.WriteTypeEdge(graphWriter, nodeId, EdgeLabel.LabelElement, eacc.Source, e.Value.Id);
          var output = new SyntaxNode(nodeId, SyntaxKind.Type);
          return ImmutableList<SyntaxNode>.Empty.Add(output);
        } else {
          return ResultCollection.empty;
        }
      }
    }
    
    /// <summary>
    /// Unlike the structural type writers, this callback also carries currentObject and the
    /// BuildContext, which it hands on to WriteTypeNode together with the writer.
    /// </summary>
    [Serializable]
    sealed internal class TypeDefinitionNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, TypeDefinition, ImmutableList<SyntaxNode>> {
      /// <summary>
      /// This value is passed unchanged to WriteTypeNode.
      /// </summary>
      public int currentObject;
      public ICodeGraphWriter graphWriter;
      public BuildContext context;
      public GraphDetailingOptions detailingOptions;
      internal TypeDefinitionNodeBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) {
        this.currentObject = currentObject;
        this.graphWriter = graphWriter;
        this.context = context;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, TypeDefinition td) {
        // The type-definition hook writes nodes only under detailed output. The null final
        // argument is passed through to WriteTypeNode unchanged.
        if (detailingOptions.Detail) {
          return WorkspaceCodeGraphTranslations.WriteTypeNode(graphWriter, currentObject, context, td, null);
        } else {
          return ResultCollection.empty;
        }
      }
    }
    
    /// <summary>
    /// Writes an annotation named by its identifier, with its folded argument expressions as
    /// children.
    /// </summary>
    [Serializable]
    sealed internal class AnnotationNodeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Expression, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal AnnotationNodeWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Expression, ImmutableList<SyntaxNode>> eacc, ImmutableArray<Position> positions) {
        // The annotation node is written even without Detail, and only the argument edges depend
        // on that option.
        var annotation = CodeGraphWriterExtensions.WriteAnnotation(graphWriter, id);
        if (detailingOptions.Detail) {
          // Argument expressions are linked as actual parameters with flow skipped. This must
          // follow WriteAnnotation, because the edges need the annotation's id.
          WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, annotation, eacc.Result, SyntaxKind.Expression, EdgeLabel.ActualParameter, FlowOptions.Skip);
        }
        // The node is tagged as an Annotation, which keeps it distinct from the expression results
        // it links to.
        var output = new SyntaxNode(annotation, SyntaxKind.Annotation);
        return ImmutableList<SyntaxNode>.Empty.Add(output);
      }
    }
    
    /// <summary>
    /// Joins one annotation's results with the results of the rest of the list. The head comes
    /// first, so the order of annotations is kept.
    /// </summary>
    [Serializable]
    sealed internal class AnnotationListMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Annotation, ImmutableList<SyntaxNode>>, Folded<FSharpList<Annotation>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Annotation, ImmutableList<SyntaxNode>> aacc, Folded<FSharpList<Annotation>, ImmutableList<SyntaxNode>> asacc) {
        var annotationResults = aacc.Result;
        var annotationsResults = asacc.Result;
        return annotationResults.AddRange(annotationsResults);
      }
      internal static readonly AnnotationListMerger Instance = new AnnotationListMerger();
    }
    
    /// <summary>
    /// This callback sees only the steps and has no graph output, so it returns the empty result
    /// without reading anything.
    /// </summary>
    [Serializable]
    sealed internal class EmptyStepResult3 : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
        return ResultCollection.empty;
      }
      internal static readonly EmptyStepResult3 Instance = new EmptyStepResult3();
    }
    
    /// <summary>
    /// Joins the results of two permissions with the first one's nodes ahead of the second's. The
    /// positions are ignored.
    /// </summary>
    [Serializable]
    sealed internal class PermissionListMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Permission, ImmutableList<SyntaxNode>>, Folded<Permission, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Permission, ImmutableList<SyntaxNode>> p1acc, Folded<Permission, ImmutableList<SyntaxNode>> p2acc, ImmutableArray<Position> positions) {
        var firstResults = p1acc.Result;
        var secondResults = p2acc.Result;
        return firstResults.AddRange(secondResults);
      }
      internal static readonly PermissionListMerger Instance = new PermissionListMerger();
    }
    
    /// <summary>
    /// Callback handed to ResolveObjectReference. For each symbol id it is called with, it writes
    /// an Object edge from the permission node to that symbol, looked up through
    /// context.SymbolNodes.
    /// </summary>
    [Serializable]
    sealed internal class PermissionObjectLinker : FSharpFunc<int, Microsoft.FSharp.Core.Unit> {
      public ICodeGraphWriter graphWriter;
      public BuildContext context;
      /// <summary>
      /// This is the id of the already written permission node, which is the source of every Object
      /// edge.
      /// </summary>
      public int permissionId;
      internal PermissionObjectLinker(ICodeGraphWriter graphWriter, BuildContext context, int permissionId) {
        this.graphWriter = graphWriter;
        this.context = context;
        this.permissionId = permissionId;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(int osym) {
        CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, permissionId, EdgeLabel.Object, osym, context.SymbolNodes);
        // F# represents its unit value as null, so returning null is the required empty result.
        return null;
      }
    }
    
    /// <summary>
    /// Writes a permission node and, if the permission names an object, links it to the resolved
    /// symbol. This happens only under Detail.
    /// </summary>
    [Serializable]
    sealed internal class PermissionNodeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, PermissionInfo, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      public int currentObject;
      public ICodeGraphWriter graphWriter;
      public BuildContext context;
      public GraphDetailingOptions detailingOptions;
      internal PermissionNodeWriter(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) {
        this.currentObject = currentObject;
        this.graphWriter = graphWriter;
        this.context = context;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Property property, PermissionInfo pi, ImmutableArray<Position> positions) {
        if (detailingOptions.Detail) {
          // The permission node is written first because the object edge needs its id.
          var permissionId = CodeGraphWriterExtensions.WritePermission(graphWriter, pi);
          // An F# None option is null at runtime, so this null check is the test for a missing
          // object.
          var optO = Vallavan.Syntax.Extensions.TryPermissionObject(pi);
          if (optO != null) {
            // The object is resolved relative to currentObject, and an edge is written only when
            // ResolveObjectReference invokes the linker.
            WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, optO.Value, new PermissionObjectLinker(graphWriter, context, permissionId));
          }
          // Only the permission node is returned. The object symbol is a graph node and is not
          // part of the result list.
          var output = new SyntaxNode(permissionId, SyntaxKind.Permission);
          return ImmutableList<SyntaxNode>.Empty.Add(output);
        } else {
          return ResultCollection.empty;
        }
      }
    }
    
    /// <summary>
    /// This is another steps-only callback with no graph output. It returns the empty result.
    /// </summary>
    [Serializable]
    sealed internal class EmptyResultFunction5 : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
        return ResultCollection.empty;
      }
      internal static readonly EmptyResultFunction5 Instance = new EmptyResultFunction5();
    }
    
    /// <summary>
    /// Joins the results of two properties with the first one's nodes ahead of the second's. The
    /// positions are ignored.
    /// </summary>
    [Serializable]
    sealed internal class PropertyListMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Property, ImmutableList<SyntaxNode>>, Folded<Property, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Property, ImmutableList<SyntaxNode>> p1acc, Folded<Property, ImmutableList<SyntaxNode>> p2acc, ImmutableArray<Position> positions) {
        var firstResults = p1acc.Result;
        var secondResults = p2acc.Result;
        return firstResults.AddRange(secondResults);
      }
      internal static readonly PropertyListMerger Instance = new PropertyListMerger();
    }
    
    /// <summary>
    /// A property given only by its identifier contributes no graph nodes.
    /// </summary>
    [Serializable]
    sealed internal class EmptyPropertyResult : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Property property, Identifier id, ImmutableArray<Position> positions) {
        return ResultCollection.empty;
      }
      internal static readonly EmptyPropertyResult Instance = new EmptyPropertyResult();
    }
    
    /// <summary>
    /// Writes a property holding a single string value as one Property node, and only when Detail
    /// is on.
    /// </summary>
    [Serializable]
    sealed internal class PropertyValueNodeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, string, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal PropertyValueNodeWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Property property, Identifier id, string value, ImmutableArray<Position> positions) {
        if (detailingOptions.Detail) {
          // The identifier and value are written together, and the returned id becomes the one
          // result node.
          var propertyNameId = CodeGraphWriterExtensions.WritePropertyValue(graphWriter, id, value);
          var output = new SyntaxNode(propertyNameId, SyntaxKind.Property);
          return ImmutableList<SyntaxNode>.Empty.Add(output);
        } else {
          return ResultCollection.empty;
        }
      }
    }
    
    /// <summary>
    /// The body matches PropertyValueNodeWriter's, so the same identifier and value give the same
    /// kind of node through WritePropertyValue.
    /// </summary>
    [Serializable]
    sealed internal class PropertyTextNodeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, string, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal PropertyTextNodeWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Property property, Identifier id, string value, ImmutableArray<Position> positions) {
        if (detailingOptions.Detail) {
          var propertyPropertyId = CodeGraphWriterExtensions.WritePropertyValue(graphWriter, id, value);
          var output = new SyntaxNode(propertyPropertyId, SyntaxKind.Property);
          return ImmutableList<SyntaxNode>.Empty.Add(output);
        } else {
          return ResultCollection.empty;
        }
      }
    }
    
    /// <summary>
    /// Writes a property holding a list of strings, gated by Detail like the single-value writers.
    /// </summary>
    [Serializable]
    sealed internal class PropertyStringListWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, FSharpList<string>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal PropertyStringListWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Property property, Identifier id, FSharpList<string> value, ImmutableArray<Position> positions) {
        if (detailingOptions.Detail) {
          // The whole string list goes to WritePropertyValues in one call, so a single node represents every
          // value. An empty list still produces a node.
          var propertyPropertyId = CodeGraphWriterExtensions.WritePropertyValues(graphWriter, id, value);
          var output = new SyntaxNode(propertyPropertyId, SyntaxKind.Property);
          return ImmutableList<SyntaxNode>.Empty.Add(output);
        } else {
          return ResultCollection.empty;
        }
      }
    }
    
    /// <summary>
    /// OptimizedClosures.FSharpFunc takes at most five arguments, so this six-argument case is
    /// split in two. The first five arguments are captured here, and a PropertyLabelNodeWriter is
    /// returned to take the positions.
    /// </summary>
    [Serializable]
    sealed internal class PropertyInvokeState : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, string, FSharpOption<LabelAttributes>, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>> {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal PropertyInvokeState(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, Property property, Identifier id, string value, FSharpOption<LabelAttributes> attributes) {
        // The writer, the options and this closure are passed along as well, so the returned
        // function carries all the state it needs when it is later applied to the positions.
        return new PropertyLabelNodeWriter(graphWriter, detailingOptions, this, steps, property, id, value, attributes);
      }
    }
  }
}
