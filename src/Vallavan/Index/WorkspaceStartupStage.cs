/*
 * Represents one of four startup stages (Initial, Discovery, Indexing, Completed) as a sealed
 * class that carries an integer tag from 0 to 3. Each stage is one shared static instance, reached
 * through its static property, and an Is property tests the tag. Equality, hashing and ordering
 * all use only the tag, so stages sort in tag order: Initial, Discovery, Indexing, Completed. The
 * text forms come from F# structured printing.
 */
namespace Vallavan.Index;

[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
[Microsoft.FSharp.Core.RequireQualifiedAccess]
[Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
public sealed class WorkspaceStartupStage : IEquatable<WorkspaceStartupStage>, System.Collections.IStructuralEquatable, IComparable<WorkspaceStartupStage>, IComparable, System.Collections.IStructuralComparable
{
    /// <summary>
    /// The case number, 0 to 3. Every equality, hash and comparison member below reads only this
    /// field.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceStartupStage))]
    [System.Diagnostics.DebuggerNonUserCode]
    internal WorkspaceStartupStage(int _tag)
    {
        this._tag = _tag;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly WorkspaceStartupStage _unique_Initial = new WorkspaceStartupStage(0);

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static WorkspaceStartupStage Initial
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        get
        {
            return _unique_Initial;
        }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsInitial
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            // Tests the tag rather than the reference, so any instance with tag 0 counts as
            // Initial.
            return this.Tag == 0;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly WorkspaceStartupStage _unique_Discovery = new WorkspaceStartupStage(1);

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static WorkspaceStartupStage Discovery
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        get
        {
            return _unique_Discovery;
        }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDiscovery
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 1;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly WorkspaceStartupStage _unique_Indexing = new WorkspaceStartupStage(2);

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static WorkspaceStartupStage Indexing
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        get
        {
            return _unique_Indexing;
        }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsIndexing
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 2;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly WorkspaceStartupStage _unique_Completed = new WorkspaceStartupStage(3);

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static WorkspaceStartupStage Completed
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
        get
        {
            return _unique_Completed;
        }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCompleted
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 3;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _tag;
        }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.Runtime.CompilerServices.SpecialName]
    internal object __DebugDisplay()
    {
        // The debugger display uses the same structured printing as ToString, with extra format
        // flags.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<WorkspaceStartupStage, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<WorkspaceStartupStage, string>, Microsoft.FSharp.Core.Unit, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        // The %+A format prints the case name, so Completed.ToString() gives "Completed".
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<WorkspaceStartupStage, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<WorkspaceStartupStage, string>, Microsoft.FSharp.Core.Unit, string, string, WorkspaceStartupStage>("%+A")).Invoke(this);
    }

    public int CompareTo(WorkspaceStartupStage obj)
    {
        // A null argument sorts before every stage, so stage.CompareTo(null) is 1.
        if (obj == null)
        {
            return 1;
        }
        // The result is the tag difference, not just -1, 0 or 1. For example, Completed against
        // Discovery gives 3 - 1 = 2, so callers should test only the sign. Tags stay within 0 to
        // 3, so the subtraction cannot overflow.
        return _tag - obj._tag;
    }

    /// <summary>
    /// The cast throws InvalidCastException for an object that is not a stage. A null passes the
    /// cast and gives 1.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((WorkspaceStartupStage)obj);

    /// <summary>
    /// The comparer argument is ignored, and ordering is always by tag.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) => CompareTo((WorkspaceStartupStage)obj);

    /// <summary>
    /// The hash is the tag itself, so Initial hashes to 0 and Completed to 3. The comparer is
    /// ignored.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) => _tag;

    /// <summary>
    /// Both hash members give the same value, which keeps them consistent with both Equals forms.
    /// </summary>
    public sealed override int GetHashCode() => GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// The comparer is ignored, and a null argument gives false.
    /// </summary>
    public bool Equals(WorkspaceStartupStage obj, System.Collections.IEqualityComparer comp) => obj != null && _tag == obj._tag;

    public bool Equals(object obj, System.Collections.IEqualityComparer comp) => obj is WorkspaceStartupStage other && Equals(other, comp);

    public bool Equals(WorkspaceStartupStage obj) => obj != null && _tag == obj._tag;

    /// <summary>
    /// An object of another type, or null, gives false here, whereas CompareTo(object) throws for
    /// the other-type case.
    /// </summary>
    public sealed override bool Equals(object obj) => obj is WorkspaceStartupStage other && Equals(other);
}
