/*
 * Models a node property as a closed union of four cases, each a nested subclass: Name holds a
 * string, No and LocalKey each hold an int, and MethodKind wraps the namespace-level MethodKind
 * type. Each case's constructor passes a fixed tag of 0 to 3 to the base class. Callers build
 * values through the static New factories and branch on Tag or the Is properties. Equality,
 * hashing and ordering all check the tag first and then the payload, so the two int cases never
 * mix even when their numbers match. Nested debug-view classes show each payload in the debugger.
 */
namespace Vallavan.Graph.Procedural2;

// Union ProceduralNodeProperty
[global::System.Serializable]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public abstract class ProceduralNodeProperty
    : global::System.IEquatable<global::Vallavan.Graph.Procedural2.ProceduralNodeProperty>, global::System.Collections.IStructuralEquatable
    , global::System.IComparable<global::Vallavan.Graph.Procedural2.ProceduralNodeProperty>, global::System.IComparable
    , global::System.Collections.IStructuralComparable
{
    /// <summary>
    /// Case number 0 to 3, set once by the nested case's constructor; every switch below relies on
    /// it matching the runtime subclass so that its downcasts succeed.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Internal, so only the nested case classes call it; outside code builds values through the
    /// New factory methods. DynamicDependency keeps the listed members of this type from being
    /// trimmed away, since they are reached by reflection.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal ProceduralNodeProperty(
      int _tag
    )
    {
        this._tag = _tag;
    }

    /// <summary>
    /// Builds the Name case, tag 0. A null string is accepted, and the comparison, equality and
    /// hashing below handle it without throwing.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Graph.Procedural2.ProceduralNodeProperty NewName(
      string item
    ) => new global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name(
      item
    );
    /// <summary>
    /// True only for Name; it tests Tag rather than the runtime type, which keeps it in step with
    /// the switch statements.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsName
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get => Tag == 0;
    }

    /// <summary>
    /// Builds the No case, tag 1, for any int value, including zero and negatives.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Graph.Procedural2.ProceduralNodeProperty NewNo(
      int item
    ) => new global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No(
      item
    );
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsNo
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get => Tag == 1;
    }

    /// <summary>
    /// Builds the LocalKey case, tag 2. It shares the int payload type with No, but LocalKey 5 and
    /// No 5 are still unequal because their tags differ.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Graph.Procedural2.ProceduralNodeProperty NewLocalKey(
      int item
    ) => new global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey(
      item
    );
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsLocalKey
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get => Tag == 2;
    }

    /// <summary>
    /// Builds the MethodKind case, tag 3. The parameter is fully qualified because, inside this
    /// class, the bare name MethodKind resolves to the nested case class, not to the type it wraps.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Graph.Procedural2.ProceduralNodeProperty NewMethodKind(
      global::Vallavan.Graph.Procedural2.MethodKind item
    ) => new global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind(
      item
    );
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsMethodKind
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get => Tag == 3;
    }

    /// <summary>
    /// Public case number; it decides the order between different cases, so Name sorts before No,
    /// No before LocalKey, and LocalKey before MethodKind.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get => _tag;
    }
    /// <summary>
    /// Text for DebuggerDisplay on the base and on every case class, produced by the F# printf
    /// structured formatter with the format string below.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay() =>
        global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Procedural2.ProceduralNodeProperty, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Procedural2.ProceduralNodeProperty, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(
          this
        );
    /// <summary>
    /// Uses the same F# printf path as __DebugDisplay but with the plain %+A format, so the text is
    /// the F# library's rendering of the union case.
    /// </summary>
    public override string ToString() =>
        global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Procedural2.ProceduralNodeProperty, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Procedural2.ProceduralNodeProperty, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Graph.Procedural2.ProceduralNodeProperty>("%+A")).Invoke(
          this
        );

    /// <summary>
    /// Typed comparison that passes the F# generic comparer; only a MethodKind payload ever
    /// receives it, and the other cases compare directly.
    /// </summary>
    public int CompareTo(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty obj) =>
        CompareTo(obj, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);

    /// <summary>
    /// Entry point for the non-generic IComparable. An argument of another type makes the cast
    /// throw InvalidCastException, while null casts cleanly and ends up returning 1.
    /// </summary>
    public int CompareTo(object obj) =>
        CompareTo((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty)obj);

    /// <summary>
    /// Orders by tag first and then by payload. Callers should rely only on the sign of the result,
    /// because the tag branch returns a difference rather than -1 or 1.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
        global::Vallavan.Graph.Procedural2.ProceduralNodeProperty other = (global::Vallavan.Graph.Procedural2.ProceduralNodeProperty)obj;
        // Any instance sorts after null, so a null argument gives a positive result.
        if (other == null)
        {
            return 1;
        }
        int thisTag = _tag;
        int otherTag = other._tag;
        if (thisTag != otherTag)
        {
            // Tags lie in 0 to 3, so this subtraction cannot overflow. For example, a Name
            // compared with a MethodKind gives 0 - 3 = -3.
            return thisTag - otherTag;
        }
        // Reached only when both tags are equal, so casting other to this instance's case class is
        // valid.
        switch (Tag)
        {
            case 1:
                // Int payloads use Int32.CompareTo; for example, No 3 against No 7 gives a
                // negative result.
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No)this).item
                    .CompareTo(((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No)other).item);
            case 2:
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey)this).item
                    .CompareTo(((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey)other).item);
            case 3:
                // The comparer is passed on so that structural comparison settings reach the
                // wrapped MethodKind value.
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind)this).item
                    .CompareTo(((MethodKind)other).item, comp);
            // Handles tag 0, Name. There is no explicit case 0, so any tag outside 1 to 3 lands
            // here and is cast to Name.
            default:
                // Ordinal comparison by character code, so culture plays no part. A null name
                // sorts before any non-null name, and two nulls compare equal.
                return string.CompareOrdinal(
                    ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name)this).item,
                    ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name)other).item);
        }
    }

    /// <summary>
    /// Structural hash that mixes the case tag with the payload's hash. No 5 and LocalKey 5
    /// therefore hash differently, by exactly 64.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
        int seed = _tag;
        // Worked values: tag 0 gives 0, tag 1 gives 64, tag 2 gives 128 and tag 3 gives 192. The
        // right shift adds nothing for tags below 4.
        int mixed = (seed << 6) + (seed >> 2);
        switch (Tag)
        {
            case 1:
                // Example: No 5 hashes to -1640531527 + (5 + 64) = -1640531458. The unchecked
                // block lets large payloads wrap around instead of throwing in a checked build.
                return unchecked(-1640531527 + (((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No)this).item + mixed));
            case 2:
                return unchecked(-1640531527 + (((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey)this).item + mixed));
            case 3:
                // Delegates to the payload's structural hash with the same comparer, in step with
                // the comparer-aware Equals below.
                return unchecked(-1640531527 + (((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind)this).item.GetHashCode(comp) + mixed));
            default:
                string name = ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name)this).item;
                // A null name adds 0, so Name(null) hashes to -1640531527 + (0 + 0) = -1640531527.
                return unchecked(-1640531527 + ((name == null ? 0 : name.GetHashCode()) + mixed));
        }
    }

    /// <summary>
    /// Sealed, so no case class can change hashing without also matching Equals. It uses the F#
    /// generic equality comparer.
    /// </summary>
    public sealed override int GetHashCode() =>
        GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// Structural equality: the tags must match, then the payloads are compared. Only the
    /// MethodKind payload receives the comparer.
    /// </summary>
    public bool Equals(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty obj, global::System.Collections.IEqualityComparer comp)
    {
        // A null argument, or an instance of a different case, is unequal without any look at the
        // payloads.
        if (obj == null || _tag != obj._tag)
        {
            return false;
        }
        switch (Tag)
        {
            case 1:
                // Int payloads are equal only when their values are identical.
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No)this).item
                    == ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No)obj).item;
            case 2:
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey)this).item
                    == ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey)obj).item;
            case 3:
                // The comparer is passed into the wrapped value's own structural Equals.
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind)this).item
                    .Equals(((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind)obj).item, comp);
            default:
                // Static string.Equals compares ordinally and accepts nulls, so two Name(null)
                // values are equal, and a null name never equals a non-null one.
                return string.Equals(
                    ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name)this).item,
                    ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name)obj).item);
        }
    }

    /// <summary>
    /// Entry point for the non-generic IStructuralEquatable. Any object that is not a
    /// ProceduralNodeProperty, including null, returns false instead of throwing.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
        global::Vallavan.Graph.Procedural2.ProceduralNodeProperty other = obj as global::Vallavan.Graph.Procedural2.ProceduralNodeProperty;
        if (other != null)
        {
            return Equals(other, comp);
        }
        return false;
    }

    /// <summary>
    /// IEquatable path, reached through Equals(object). It follows the same rules as the comparer
    /// overload, except that MethodKind payloads use their own Equals.
    /// </summary>
    public bool Equals(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty obj)
    {
        if (obj == null || _tag != obj._tag)
        {
            return false;
        }
        switch (Tag)
        {
            case 1:
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No)this).item
                    == ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No)obj).item;
            case 2:
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey)this).item
                    == ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey)obj).item;
            case 3:
                // Calls the payload's Equals without a comparer, unlike the structural overload
                // above.
                return ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind)this).item
                    .Equals(((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind)obj).item);
            default:
                return string.Equals(
                    ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name)this).item,
                    ((global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name)obj).item);
        }
    }

    /// <summary>
    /// Sealed together with GetHashCode so that equal values keep equal hashes. The as cast makes
    /// null and objects of other types return false.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        global::Vallavan.Graph.Procedural2.ProceduralNodeProperty other = obj as global::Vallavan.Graph.Procedural2.ProceduralNodeProperty;
        if (other != null)
        {
            return Equals(other);
        }
        return false;
    }

    /// <summary>
    /// Case 0, holding a string. DebuggerTypeProxy shows its payload through NameDebugView.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.NameDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class Name : global::Vallavan.Graph.Procedural2.ProceduralNodeProperty
    {
        /// <summary>
        /// Payload read directly by the base class's comparison, equality and hashing code, which
        /// is why it is internal rather than private.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string item;
        /// <summary>
        /// DynamicDependency keeps the base type's fields and properties from being trimmed, so
        /// members reached by reflection stay available.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal Name(
      string item
    ) : base(0) 
        {
            // Stored unchanged; no null check is made.
            this.item = item;
        }
        /// <summary>
        /// Read-only public access to the payload. With no setter and a readonly field, a case
        /// value never changes after it is built.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public string Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => item;
        }
    }

    /// <summary>
    /// Case 1, holding an int. Its tag of 1 places it between Name and LocalKey in the ordering.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.NoDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class No : global::Vallavan.Graph.Procedural2.ProceduralNodeProperty
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int item;
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal No(
      int item
    ) : base(1) 
        {
            // Stored as given; any int value is allowed.
            this.item = item;
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => item;
        }
    }

    /// <summary>
    /// Case 2, holding an int. It is built the same way as No but kept distinct from it by its tag.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKeyDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class LocalKey : global::Vallavan.Graph.Procedural2.ProceduralNodeProperty
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int item;
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal LocalKey(
      int item
    ) : base(2) 
        {
            // Stored as given; like No, it accepts any int value.
            this.item = item;
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => item;
        }
    }

    /// <summary>
    /// Case 3, wrapping the namespace-level MethodKind type whose name it shares.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKindDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class MethodKind : global::Vallavan.Graph.Procedural2.ProceduralNodeProperty
    {
        /// <summary>
        /// Fully qualified so that it names the wrapped type rather than this nested class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Vallavan.Graph.Procedural2.MethodKind item;
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal MethodKind(
      global::Vallavan.Graph.Procedural2.MethodKind item
    ) : base(3) 
        {
            // Stored without checks; comparison, hashing and equality of this case all delegate to
            // this value.
            this.item = item;
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public global::Vallavan.Graph.Procedural2.MethodKind Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => item;
        }
    }

    /// <summary>
    /// Debugger proxy for Name. The debugger builds it with the case instance and shows its Item
    /// property instead of the raw fields.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class NameDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name _obj;
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public NameDebugView(
      global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.Name obj
    )
        {
            // Keeps a reference to the viewed case; Item reads the payload from it on each access.
            _obj = obj;
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public string Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => _obj.item;
        }
    }

    /// <summary>
    /// Debugger proxy for No, following the same pattern as NameDebugView.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class NoDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No _obj;
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public NoDebugView(
      global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.No obj
    )
        {
            _obj = obj;
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => _obj.item;
        }
    }

    /// <summary>
    /// Debugger proxy for LocalKey, following the same pattern.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class LocalKeyDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey _obj;
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public LocalKeyDebugView(
      global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.LocalKey obj
    )
        {
            _obj = obj;
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => _obj.item;
        }
    }

    /// <summary>
    /// Debugger proxy for MethodKind; Item returns the wrapped value so the debugger can expand it
    /// further.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class MethodKindDebugView
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind _obj;
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.Procedural2.ProceduralNodeProperty))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public MethodKindDebugView(
      global::Vallavan.Graph.Procedural2.ProceduralNodeProperty.MethodKind obj
    )
        {
            _obj = obj;
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public global::Vallavan.Graph.Procedural2.MethodKind Item
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => _obj.item;
        }
    }
}
