/*
 * Closure classes that plug into a fold over the syntax tree and turn each folded piece into nodes
 * and edges on an ICodeGraphWriter. Each Invoke receives its children's already-folded results
 * through Folded<..., ImmutableList<SyntaxNode>>.Result, writes its own node, links it to those
 * child nodes, and returns a SyntaxNode list holding the new node's id and kind so the parent can
 * link to it in turn. The merger classes concatenate the results of sibling folds, and the Empty
 * classes supply the empty result for a list with no items. The factory classes capture shared
 * state (writer, BuildContext, current object id) and return a second-stage function that does the
 * writing once the positions array is supplied.
 */
namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
	#region Local Functions

	/// <summary>
	/// Handles one enum value: it writes the value's node, registers it as a declaration, attaches
	/// its folded properties and returns that node as a one-element list.
	/// </summary>
	[System.Serializable]
	internal sealed class EnumValueFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, int, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		public ICodeGraphWriter graphWriter;
		/// <summary>
		/// The same dictionary instances are handed to IndexDeclaration on every call, so anything
		/// added for one enum value is still there when the next value is folded.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, int> declarationIndex;
		public System.Collections.Generic.Dictionary<int, int> identifierIndex;

		internal EnumValueFolder(
			ICodeGraphWriter graphWriter,
			System.Collections.Generic.Dictionary<int, int> declarationIndex,
			System.Collections.Generic.Dictionary<int, int> identifierIndex)
		{
			this.graphWriter = graphWriter;
			this.declarationIndex = declarationIndex;
			this.identifierIndex = identifierIndex;
		}

		/// <summary>
		/// The step list and the positions array are not read; only the value number, the name and
		/// the folded properties shape the output.
		/// </summary>
		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg389,
			int value,
			Vallavan.Syntax.Identifier name,
			Vallavan.Folder.Folded<Vallavan.Syntax.Property,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc,
			System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> _arg388)
		{
			// The node is written first because the indexing and edge calls below both need its id
			// a.
			var a = CodeGraphWriterExtensions.WriteEnumValue(
				graphWriter,
				name,
				value);

			// Registers the name against the new node id with the Declaration mode, so later
			// lookups through these dictionaries can find this enum value.
			IndexDeclaration(
				declarationIndex,
				identifierIndex,
				name,
				a,
				IdentifierIndexing.Declaration);

			// pacc.Result holds the nodes produced by folding this value's properties; edges run
			// from node a to each of them.
			WritePropertyEdges(
				graphWriter,
				a,
				pacc.Result);

			// Tagged EnumValue so a parent that dispatches on Kind can recognise it.
			var b = new SyntaxNode(
				a,
				SyntaxKind.EnumValue);

			// A one-element list keeps the shape every fold result shares, so mergers can join
			// results with AddRange.
			var bs = System.Collections.Immutable.ImmutableList.Create<SyntaxNode>();
			return bs.Add(b);
		}
	}

	/// <summary>
	/// Result for an empty sequence in the fold: it ignores the steps and returns
	/// ResultCollection.empty. It holds no state, so the single Instance is reused.
	/// </summary>
	[System.Serializable]
	internal sealed class EmptyStepsFunction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		internal static readonly EmptyStepsFunction Instance = new EmptyStepsFunction();

		internal EmptyStepsFunction()
		{
		}

		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg390) =>
			ResultCollection.empty;
	}

	/// <summary>
	/// Joins the results of two adjacent assembly folds. The first list comes first: [x] and [y, z]
	/// give [x, y, z]. The lists are immutable, so AddRange builds a new list and leaves both
	/// inputs unchanged.
	/// </summary>
	[System.Serializable]
	internal sealed class AssemblyResultMerger : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.DotNetAssembly, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Vallavan.Syntax.DotNetAssembly, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		internal static readonly AssemblyResultMerger Instance = new AssemblyResultMerger();

		internal AssemblyResultMerger()
		{
		}

		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg391,
			Vallavan.Folder.Folded<Vallavan.Syntax.DotNetAssembly,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> a1acc,
			Vallavan.Folder.Folded<Vallavan.Syntax.DotNetAssembly,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> a2acc)
		{
			var a = a1acc.Result;
			var b = a2acc.Result;

			return a.AddRange(b);
		}
	}

	/// <summary>
	/// Writes one .NET assembly node, attaches its properties and its type declarations, and
	/// returns that node as a one-element list.
	/// </summary>
	[System.Serializable]
	internal sealed class AssemblyNodeBuilder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Vallavan.Syntax.DotNetTypeDeclaration, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		public ICodeGraphWriter graphWriter;

		internal AssemblyNodeBuilder(ICodeGraphWriter graphWriter)
		{
			this.graphWriter = graphWriter;
		}

		/// <summary>
		/// The step list and positions are not read; id names the assembly, pacc carries its folded
		/// properties and tacc its folded type declarations.
		/// </summary>
		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg393,
			Vallavan.Syntax.Identifier id,
			Vallavan.Folder.Folded<Vallavan.Syntax.Property,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc,
			Vallavan.Folder.Folded<Vallavan.Syntax.DotNetTypeDeclaration,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> tacc,
			System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> _arg392)
		{
			var o = CodeGraphWriterExtensions.WriteDotNetAssembly(
				graphWriter,
				id);

			// Property edges are written before the type edges, both starting from the assembly
			// node o.
			WritePropertyEdges(
				graphWriter,
				o,
				pacc.Result);

			// tacc.Result holds the nodes built by ReferenceTranslation, which stamps them with
			// SyntaxKind.DotNetType; that matches the kind passed here, and the
			// EdgeLabel.DotNetType label is used for these edges.
			WriteChildEdgesNoFlow(
				graphWriter,
				o,
				tacc.Result,
				SyntaxKind.DotNetType,
				EdgeLabel.DotNetType);

			// Tagged DotNetAssembly so the enclosing fold can tell assembly results apart from
			// others.
			var res = new SyntaxNode(
				o,
				SyntaxKind.DotNetAssembly);

			var empty = System.Collections.Immutable.ImmutableList.Create<SyntaxNode>();
			return empty.Add(res);
		}
	}

	/// <summary>
	/// Same empty result as EmptyStepsFunction, used as a separate stateless singleton for another
	/// point in the fold.
	/// </summary>
	[System.Serializable]
	internal sealed class EmptyResultFunction3 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		internal static readonly EmptyResultFunction3 Instance = new EmptyResultFunction3();

		internal EmptyResultFunction3()
		{
		}

		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg394) =>
			ResultCollection.empty;
	}

	/// <summary>
	/// Joins the results of two adjacent type-declaration folds, first list first. The combined
	/// list is what AssemblyNodeBuilder later reads as tacc.Result.
	/// </summary>
	[System.Serializable]
	internal sealed class TypeResultMerger : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.DotNetTypeDeclaration, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Vallavan.Syntax.DotNetTypeDeclaration, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		internal static readonly TypeResultMerger Instance = new TypeResultMerger();

		internal TypeResultMerger()
		{
		}

		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg395,
			Vallavan.Folder.Folded<Vallavan.Syntax.DotNetTypeDeclaration,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> t1acc,
			Vallavan.Folder.Folded<Vallavan.Syntax.DotNetTypeDeclaration,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> t2acc)
		{
			var a = t1acc.Result;
			var b = t2acc.Result;

			return a.AddRange(b);
		}
	}

	/// <summary>
	/// First stage of a two-stage translation for a .NET type reference. Invoke only captures id,
	/// exp, alias and the folded properties in a ReferenceTranslation; nothing reaches the writer
	/// until that object is applied to the positions array.
	/// </summary>
	[System.Serializable]
	internal sealed class ReferenceTranslationFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Vallavan.Syntax.Expression, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Identifier>, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>>
	{
		/// <summary>
		/// Id of the object whose identifier table is searched when a reference is resolved.
		/// </summary>
		public int currentObject;
		public ICodeGraphWriter graphWriter;
		public BuildContext context;

		internal ReferenceTranslationFactory(int currentObject, ICodeGraphWriter graphWriter, BuildContext context)
		{
			this.currentObject = currentObject;
			this.graphWriter = graphWriter;
			this.context = context;
		}

		/// <summary>
		/// The factory passes itself as Factory; ReferenceTranslation reads the writer, context and
		/// current object through it rather than through its own copies.
		/// </summary>
		public override Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg397,
			Vallavan.Syntax.Identifier id,
			Vallavan.Syntax.Expression exp,
			Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Identifier> alias,
			Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc) =>
			new ReferenceTranslation(currentObject, graphWriter, context, this, _arg397, id, exp, alias, pacc);
	}

	/// <summary>
	/// Second stage: resolves the reference to an existing node if one can be found, or writes a
	/// new DotNetType node, then attaches the properties.
	/// </summary>
	[System.Serializable]
	internal sealed class ReferenceTranslation : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		public int currentObject;
		public ICodeGraphWriter graphWriter;
		public BuildContext context;
		public ReferenceTranslationFactory Factory;
		public Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg397;
		public Vallavan.Syntax.Identifier id;
		public Vallavan.Syntax.Expression exp;
		public Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Identifier> alias;
		public Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc;

		internal ReferenceTranslation(
			int currentObject,
			ICodeGraphWriter graphWriter,
			BuildContext context,
			ReferenceTranslationFactory factory,
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg397,
			Vallavan.Syntax.Identifier id,
			Vallavan.Syntax.Expression exp,
			Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Identifier> alias,
			Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
		{
			this.currentObject = currentObject;
			this.graphWriter = graphWriter;
			this.context = context;
			Factory = factory;
			this._arg397 = _arg397;
			this.id = id;
			this.exp = exp;
			this.alias = alias;
			this.pacc = pacc;
		}

		/// <summary>
		/// The positions argument is not read; all inputs come from the fields captured by the
		/// factory.
		/// </summary>
		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> _arg396)
		{
			var factory = Factory;

			// A null gm is how an F# option represents None, meaning no referenceable identifier
			// could be formed from id, alias and exp.
			var gm = Vallavan.Index.DotNetTypeIndexNode<object>.TryReferenceIdentifier(
				id,
				alias,
				exp);

			// A new DotNetType node is written whenever resolution fails at any step: no
			// identifier, no table for currentObject in ObjectIdentifiers, or no entry for the
			// name in that table. For example, if object 7's table maps the name to 42, objectId
			// is 42 and no node is written. The var pattern in the switch always matches and only
			// binds gm.Value.
			int objectId = gm is null ?
				CodeGraphWriterExtensions.WriteDotNetType(factory.graphWriter, id, alias)
				: gm.Value switch
				{
					var refIdent =>
					factory.context.ObjectIdentifiers.TryGetValue(
						factory.currentObject,
						out var iindex) ?
					iindex.TryGetValue(
						refIdent.Name,
						out var targetId) ?
					targetId
					: CodeGraphWriterExtensions.WriteDotNetType(factory.graphWriter, id, alias)
					: CodeGraphWriterExtensions.WriteDotNetType(factory.graphWriter, id, alias)
				};

			// Properties are attached to whichever node was chosen, so a reused node can gain
			// edges from several references.
			WritePropertyEdges(factory.graphWriter, objectId, pacc.Result);

			// Always tagged DotNetType, whether the node was reused or new, which is the kind
			// AssemblyNodeBuilder links with.
			var gu = new SyntaxNode(objectId, SyntaxKind.DotNetType);

			var gv = System.Collections.Immutable.ImmutableList.Create<SyntaxNode>();
			return gv.Add(gu);
		}
	}

	/// <summary>
	/// Joins an object's folded properties with the folded results of its variables, procedure and
	/// event tuple. Properties come first; ObjectDetailTranslation later reads the combined list as
	/// cbacc.Result.
	/// </summary>
	[System.Serializable]
	internal sealed class PropertyResultMerger : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		internal static readonly PropertyResultMerger Instance = new PropertyResultMerger();

		internal PropertyResultMerger()
		{
		}

		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg6,
			Vallavan.Folder.Folded<Vallavan.Syntax.Property,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc,
			Vallavan.Folder.Folded<System.Tuple<
				Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>,
				Vallavan.Syntax.ProcedureDeclaration,
				Vallavan.Syntax.EventDeclaration,
				System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> cacc)
		{
			var a = pacc.Result;
			var b = cacc.Result;

			return a.AddRange(b);
		}
	}

	/// <summary>
	/// Callback run once for each interface symbol; it writes an Implements edge from the codeunit
	/// node to that symbol, resolved through context.SymbolNodes.
	/// </summary>
	[System.Serializable]
	internal sealed class ImplementsEdgeWriter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit>
	{
		public ICodeGraphWriter graphWriter;
		public BuildContext context;
		public int codeunitId;

		internal ImplementsEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int codeunitId)
		{
			this.graphWriter = graphWriter;
			this.context = context;
			this.codeunitId = codeunitId;
		}

		/// <summary>
		/// Returning null is how F# unit is represented, which the FSharpFunc&lt;int, Unit&gt;
		/// signature requires.
		/// </summary>
		public override Microsoft.FSharp.Core.Unit Invoke(int interfaceSymbol)
		{
			CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, codeunitId, EdgeLabel.Implements, interfaceSymbol, context.SymbolNodes);
			return null;
		}
	}

	/// <summary>
	/// First stage for an object's details. Invoke captures the folded child results and returns an
	/// ObjectDetailTranslation; the object node and its edges are written only when that is applied
	/// to positions.
	/// </summary>
	[System.Serializable]
	internal sealed class ObjectDetailFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, int, string, Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.ObjectReference>, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>>
	{
		public int currentObject;
		public Vallavan.Syntax.AlObject alObject;
		public ICodeGraphWriter graphWriter;
		public BuildContext context;
		/// <summary>
		/// Read only when a Variable result is handled: it decides whether variable edges are
		/// written.
		/// </summary>
		public GraphDetailingOptions detailingOptions;

		internal ObjectDetailFactory(
			int currentObject,
			Vallavan.Syntax.AlObject alObject,
			ICodeGraphWriter graphWriter,
			BuildContext context,
			GraphDetailingOptions detailingOptions)
		{
			this.currentObject = currentObject;
			this.alObject = alObject;
			this.graphWriter = graphWriter;
			this.context = context;
			this.detailingOptions = detailingOptions;
		}

		public override Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg5,
			int _arg4,
			string _arg3,
			Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.ObjectReference> _arg2,
			Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property,
				System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>,
					Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration,
					System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> cbacc) =>
			new ObjectDetailTranslation(currentObject, alObject, graphWriter, context, detailingOptions, this, _arg5, _arg4, _arg3, _arg2, cbacc);
	}

	/// <summary>
	/// Second stage: writes the object node, its Implements edges, and one edge to each folded
	/// child node, chosen by the child's kind.
	/// </summary>
	[System.Serializable]
	internal sealed class ObjectDetailTranslation : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		public int currentObject;
		public Vallavan.Syntax.AlObject alObject;
		public ICodeGraphWriter graphWriter;
		public BuildContext context;
		public GraphDetailingOptions detailingOptions;
		public ObjectDetailFactory Factory;
		public Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg5;
		public int _arg4;
		public string _arg3;
		public Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.ObjectReference> _arg2;
		public Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> cbacc;

		internal ObjectDetailTranslation(
			int currentObject,
			Vallavan.Syntax.AlObject alObject,
			ICodeGraphWriter graphWriter,
			BuildContext context,
			GraphDetailingOptions detailingOptions,
			ObjectDetailFactory factory,
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg5,
			int _arg4,
			string _arg3,
			Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.ObjectReference> _arg2,
			Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> cbacc)
		{
			this.currentObject = currentObject;
			this.alObject = alObject;
			this.graphWriter = graphWriter;
			this.context = context;
			this.detailingOptions = detailingOptions;
			Factory = factory;
			this._arg5 = _arg5;
			this._arg4 = _arg4;
			this._arg3 = _arg3;
			this._arg2 = _arg2;
			this.cbacc = cbacc;
		}

		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> _arg1)
		{
			var factory = Factory;

			// The object node h must exist first, because every edge below starts from it.
			var h = ObjectNode(
				factory.graphWriter,
				factory.context,
				factory.alObject,
				factory.currentObject);

			// ForEachInterface calls the ImplementsEdgeWriter once per symbol it yields, linking h
			// to each interface.
			ForEachInterface(factory.currentObject, factory.context, new ImplementsEdgeWriter(factory.graphWriter, factory.context, h));

			// The combined property and member results, in the order the mergers concatenated
			// them.
			var greg =
				cbacc.Result;

			// Each StartWriteEdge is closed by StopWriteEdge before the next one starts, so no two
			// edges are ever open at once.
			foreach (var res in greg)
			{
				switch (res)
				{
					case var r when r.Kind == SyntaxKind.Property:

						factory.graphWriter.StartWriteEdge(
							from1: h,
							label: EdgeLabel.Property,
							to1: r.Id);

						factory.graphWriter.StopWriteEdge();

						break;

					case var r when r.Kind == SyntaxKind.Trigger:

						factory.graphWriter.StartWriteEdge(
							from1: h,
							label: EdgeLabel.Trigger,
							to1: r.Id);

						factory.graphWriter.StopWriteEdge();

						break;

					// Variable edges depend on detailing: when Detail is false, no edge is written
					// from h to the variable node and the result is skipped.
					case var r when r.Kind == SyntaxKind.Variable:

						if (factory.detailingOptions.Detail)
						{
							factory.graphWriter.StartWriteEdge(
								from1: h,
								label: EdgeLabel.Variable,
								to1: r.Id);

							factory.graphWriter.StopWriteEdge();
						}

						break;

					case var r when r.Kind == SyntaxKind.Procedure:

						factory.graphWriter.StartWriteEdge(
							from1: h,
							label: EdgeLabel.Procedure,
							to1: r.Id);

						factory.graphWriter.StopWriteEdge();

						break;

					// Any kind without a case above throws UnmappedResultException, so a new kind
					// produced by a child fold needs its own case here or the whole object
					// translation fails.
					case var r:
						throw new UnmappedResultException(r);
				}
			}

			// Tagged Object so the enclosing fold can recognise the result.
			var gv = new SyntaxNode(h, SyntaxKind.Object);

			var gp = System.Collections.Immutable.ImmutableList.Create<SyntaxNode>();
			return gp.Add(gv);
		}
	}

	/// <summary>
	/// Joins a procedure's folded properties with its folded declaration results, properties first,
	/// into a new immutable list.
	/// </summary>
	[System.Serializable]
	internal sealed class ProcedureResultMerger : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Vallavan.Syntax.ProcedureDeclaration, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		internal static readonly ProcedureResultMerger Instance = new ProcedureResultMerger();

		internal ProcedureResultMerger()
		{
		}

		public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(
			Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> _arg11,
			Vallavan.Folder.Folded<Vallavan.Syntax.Property,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc,
			Vallavan.Folder.Folded<Vallavan.Syntax.ProcedureDeclaration,
				System.Collections.Immutable.ImmutableList<SyntaxNode>> pdacc)
		{
			var a = pacc.Result;
			var b = pdacc.Result;

			return a.AddRange(b);
		}
	}

	/// <summary>
	/// Works the same way as ImplementsEdgeWriter, but writes an Extends edge from the interface
	/// node interfaceId to each symbol passed in, again resolved through context.SymbolNodes.
	/// </summary>
	[System.Serializable]
	internal sealed class ExtendsEdgeWriter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit>
	{
		public ICodeGraphWriter graphWriter;
		public BuildContext context;
		public int interfaceId;

		internal ExtendsEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int interfaceId)
		{
			this.graphWriter = graphWriter;
			this.context = context;
			this.interfaceId = interfaceId;
		}

		public override Microsoft.FSharp.Core.Unit Invoke(int interfaceSymbol)
		{
			CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, interfaceId, EdgeLabel.Extends, interfaceSymbol, context.SymbolNodes);
			return null;
		}
	}

	[System.Serializable]
	internal sealed partial class ProcedureTranslationFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, string, Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.ObjectReference>, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.ProcedureDeclaration>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
	{
		/// <summary>
		/// The object id and the AL object are captured at construction, together with the writer
		/// and build context, and shared by every invocation.
		/// </summary>
		public int currentObject;
		public Vallavan.Syntax.AlObject alObject;
		public ICodeGraphWriter graphWriter;
		public BuildContext context;

		internal ProcedureTranslationFactory(int currentObject, Vallavan.Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context)
		{
			this.currentObject = currentObject;
			this.alObject = alObject;
			this.graphWriter = graphWriter;
			this.context = context;
		}
	}

	#endregion Local Functions
}
