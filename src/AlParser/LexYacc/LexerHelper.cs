/*
 * Wraps raw text in cases of the parser's token union, using small stateless function objects that
 * derive from F#'s FSharpFunc<string, token>. Each class overrides Invoke to hand its string
 * argument, unchanged, to one token constructor such as NewT_PROPERTYTYPE_BOOLEAN or
 * NewT_PROPERTYTYPE_STRINGLITERAL, so passing an instance to F# code is the same as passing it a
 * function from string to token. Most classes expose one shared Instance that is created when the
 * class is initialized. None of them hold fields, so callers can share that instance and nothing
 * carries over between calls. Several distinct classes build the same token case, and for a given
 * string they return tokens with the same case and the same text.
 */
using System;
using Microsoft.FSharp.Core;
using static Vallavan.Syntax.Parser;

namespace AlParser.LexYacc;

public static partial class LexerHelper
{
    internal sealed partial class StringLiteralToken : FSharpFunc<string, token>
    {
        /// <summary>
        /// Invoke is the one abstract member FSharpFunc requires, and F# code that applies this
        /// object to a string arrives here. The string becomes the token's payload as it is, with
        /// no trimming, unquoting or checks in this method.
        /// </summary>
        public override token Invoke(string Item)
        {
            // Example: with Item = "abc" the result is the T_PROPERTYTYPE_STRINGLITERAL case
            // carrying "abc". Whatever text the caller matched is what the token holds.
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        /// <summary>
        /// Unlike the classes that follow, this declaration has no Serializable attribute and
        /// declares no constructor. Its Instance works the same way: one object made during static
        /// initialization and reused for every later read.
        /// </summary>
        internal static readonly StringLiteralToken Instance = new StringLiteralToken();
    }
    /// <summary>
    /// Serializable lets the runtime's formatters serialize the function object. With no instance
    /// fields, the serialized form carries only the type, and deserializing yields a new object
    /// rather than the shared Instance.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralToken1 : FSharpFunc<string, token>
    {
        /// <summary>
        /// DebuggerNonUserCode lets a debugger that runs with Just My Code step over this empty
        /// constructor instead of stopping in it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken1() { }
        public override token Invoke(string Item)
        {
            // Example: Invoke("Normal") returns T_PROPERTYTYPE_ENUMLITERAL carrying "Normal". The
            // text is not checked against any set of allowed names here, so any string passes
            // through.
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        /// <summary>
        /// The field is readonly, so after static initialization it always refers to the same
        /// object. Callers share it instead of allocating a function object per token.
        /// </summary>
        internal static readonly EnumLiteralToken1 Instance = new EnumLiteralToken1();
    }
    [Serializable]
    internal sealed class BooleanToken1 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken1() { }
        public override token Invoke(string Item)
        {
            // No conversion to a bool happens here. "TRUE" and "true" stay two different strings
            // inside the T_PROPERTYTYPE_BOOLEAN token, and any later interpretation works on the
            // raw text.
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        /// <summary>
        /// A static readonly initializer runs once per class in a process, no later than the first
        /// read of Instance, so every reader, including concurrent first readers, gets the same
        /// object.
        /// </summary>
        internal static readonly BooleanToken1 Instance = new BooleanToken1();
    }
    [Serializable]
    internal sealed class ReferenceToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReferenceToken() { }
        public override token Invoke(string Item)
        {
            // The reference text is stored whole as the T_PROPERTYTYPE_REFERENCE payload. No
            // splitting, lookup or resolution happens in this method.
            return token.NewT_PROPERTYTYPE_REFERENCE(Item);
        }
        internal static readonly ReferenceToken Instance = new ReferenceToken();
    }
    [Serializable]
    internal sealed class ClientSideBooleanExpressionToken1 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ClientSideBooleanExpressionToken1() { }
        public override token Invoke(string Item)
        {
            // The expression text is kept as a plain string inside
            // T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION. It is neither parsed nor evaluated in
            // this method.
            return token.NewT_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(Item);
        }
        internal static readonly ClientSideBooleanExpressionToken1 Instance = new ClientSideBooleanExpressionToken1();
    }
    [Serializable]
    internal sealed class BooleanToken2 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken2() { }
        public override token Invoke(string Item)
        {
            // This builds the same case as BooleanToken1, so both turn "false" into
            // T_PROPERTYTYPE_BOOLEAN carrying "false". Changing the constructor called here
            // affects only the code that holds BooleanToken2.Instance.
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken2 Instance = new BooleanToken2();
    }
    [Serializable]
    internal sealed class BooleanToken3 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken3() { }
        public override token Invoke(string Item)
        {
            // BooleanToken1 through BooleanToken9 all have this same body. They give identical
            // output for identical input and differ only as runtime types.
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken3 Instance = new BooleanToken3();
    }
    [Serializable]
    internal sealed class BooleanToken4 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken4() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken4 Instance = new BooleanToken4();
    }
    [Serializable]
    internal sealed class BooleanToken5 : FSharpFunc<string, token>
    {
        /// <summary>
        /// The constructor is internal, so only this assembly can create further objects. The
        /// shared Instance below makes doing so unnecessary.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken5() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken5 Instance = new BooleanToken5();
    }
    [Serializable]
    internal sealed class ClientSideBooleanExpressionToken2 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ClientSideBooleanExpressionToken2() { }
        public override token Invoke(string Item)
        {
            // This matches ClientSideBooleanExpressionToken1 case for case. An input such as "x =
            // 1" comes back unchanged as the expression payload.
            return token.NewT_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(Item);
        }
        internal static readonly ClientSideBooleanExpressionToken2 Instance = new ClientSideBooleanExpressionToken2();
    }
    [Serializable]
    internal sealed class EnumLiteralToken2 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken2() { }
        public override token Invoke(string Item)
        {
            // EnumLiteralToken1 through EnumLiteralToken10 all forward to
            // NewT_PROPERTYTYPE_ENUMLITERAL with this body. Editing one changes only the code that
            // uses that class.
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken2 Instance = new EnumLiteralToken2();
    }
    [Serializable]
    internal sealed class LabelToken1 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal LabelToken1() { }
        public override token Invoke(string Item)
        {
            // The label text becomes the T_PROPERTYTYPE_LABEL payload as it is, and no translation
            // or lookup is done on it here.
            return token.NewT_PROPERTYTYPE_LABEL(Item);
        }
        internal static readonly LabelToken1 Instance = new LabelToken1();
    }
    [Serializable]
    internal sealed class MultiLanguageToken1 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal MultiLanguageToken1() { }
        public override token Invoke(string Item)
        {
            // The whole input is one payload of T_PROPERTYTYPE_MULTILANGUAGE, however many parts
            // it contains. Invoke does not split it or pick any part.
            return token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);
        }
        internal static readonly MultiLanguageToken1 Instance = new MultiLanguageToken1();
    }
    [Serializable]
    internal sealed class StringLiteralToken1 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken1() { }
        public override token Invoke(string Item)
        {
            // Quotes or escape sequences in Item are kept as they are. This method neither strips
            // nor decodes them before building the string-literal token.
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken1 Instance = new StringLiteralToken1();
    }
    [Serializable]
    internal sealed class LabelToken2 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal LabelToken2() { }
        public override token Invoke(string Item)
        {
            // LabelToken1, LabelToken2 and LabelToken3 all build T_PROPERTYTYPE_LABEL, so a given
            // label string yields the same token from any of them.
            return token.NewT_PROPERTYTYPE_LABEL(Item);
        }
        internal static readonly LabelToken2 Instance = new LabelToken2();
    }
    [Serializable]
    internal sealed class MultiLanguageToken2 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal MultiLanguageToken2() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);
        }
        internal static readonly MultiLanguageToken2 Instance = new MultiLanguageToken2();
    }
    [Serializable]
    internal sealed class StringLiteralToken2 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken2() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        /// <summary>
        /// This is the single shared object for StringLiteralToken2. Reading it from several places
        /// never creates more than one.
        /// </summary>
        internal static readonly StringLiteralToken2 Instance = new StringLiteralToken2();
    }
    [Serializable]
    internal sealed class LiteralOrEnumLiteralToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal LiteralOrEnumLiteralToken() { }
        public override token Invoke(string Item)
        {
            // This builds the combined case T_PROPERTYTYPE_LITERALORENUMLITERAL rather than
            // choosing between the string-literal and enum-literal cases. Nothing in Item is
            // inspected to decide the case.
            return token.NewT_PROPERTYTYPE_LITERALORENUMLITERAL(Item);
        }
        internal static readonly LiteralOrEnumLiteralToken Instance = new LiteralOrEnumLiteralToken();
    }
    [Serializable]
    internal sealed class StringLiteralToken3 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken3() { }
        public override token Invoke(string Item)
        {
            // StringLiteralToken and StringLiteralToken1 through StringLiteralToken18 share this
            // body, so "abc" gives the same T_PROPERTYTYPE_STRINGLITERAL token whichever of them
            // is called.
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken3 Instance = new StringLiteralToken3();
    }
    [Serializable]
    internal sealed class BooleanToken6 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken6() { }
        public override token Invoke(string Item)
        {
            // A null Item is not intercepted here. It is forwarded to the token constructor as is,
            // so any handling of null happens there or earlier.
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken6 Instance = new BooleanToken6();
    }
    [Serializable]
    internal sealed class CommaSeparatedReferencesToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CommaSeparatedReferencesToken() { }
        public override token Invoke(string Item)
        {
            // Example: "A, B" stays the single string "A, B" inside
            // T_PROPERTYTYPE_COMMASEPARATEDREFERENCES. The commas are not split on in this method.
            return token.NewT_PROPERTYTYPE_COMMASEPARATEDREFERENCES(Item);
        }
        internal static readonly CommaSeparatedReferencesToken Instance = new CommaSeparatedReferencesToken();
    }
    [Serializable]
    internal sealed class StringLiteralToken4 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken4() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken4 Instance = new StringLiteralToken4();
    }
    [Serializable]
    internal sealed class EnumLiteralToken3 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken3() { }
        public override token Invoke(string Item)
        {
            // Input flows straight through: Invoke("Value") yields T_PROPERTYTYPE_ENUMLITERAL
            // carrying "Value", with the same case and text as the other enum-literal classes.
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken3 Instance = new EnumLiteralToken3();
    }
    [Serializable]
    internal sealed class BooleanToken7 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken7() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken7 Instance = new BooleanToken7();
    }
    [Serializable]
    internal sealed class EnumLiteralToken4 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken4() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken4 Instance = new EnumLiteralToken4();
    }
    [Serializable]
    internal sealed class StringLiteralToken5 : FSharpFunc<string, token>
    {
        /// <summary>
        /// As with every class here, the constructor takes no arguments and sets no state, so all
        /// calls to Invoke behave the same regardless of earlier calls.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken5() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken5 Instance = new StringLiteralToken5();
    }
    [Serializable]
    internal sealed class StringLiteralToken6 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken6() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken6 Instance = new StringLiteralToken6();
    }
    [Serializable]
    internal sealed class StringLiteralToken7 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken7() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken7 Instance = new StringLiteralToken7();
    }
    [Serializable]
    internal sealed class EnumLiteralToken5 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken5() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken5 Instance = new EnumLiteralToken5();
    }
    [Serializable]
    internal sealed class StringLiteralToken8 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken8() { }
        public override token Invoke(string Item)
        {
            // Returns a new token on each call, wrapping whatever string the caller passed. The
            // string-literal case is fixed by this class and does not depend on the input.
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken8 Instance = new StringLiteralToken8();
    }
    [Serializable]
    internal sealed class StringLiteralToken9 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken9() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken9 Instance = new StringLiteralToken9();
    }
    [Serializable]
    internal sealed class EnumLiteralToken6 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken6() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken6 Instance = new EnumLiteralToken6();
    }
    [Serializable]
    internal sealed class StringLiteralToken10 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken10() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken10 Instance = new StringLiteralToken10();
    }
    [Serializable]
    internal sealed class MemberReferenceToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal MemberReferenceToken() { }
        public override token Invoke(string Item)
        {
            // The member reference text, dots or qualifiers included, is stored whole as the
            // T_PROPERTYTYPE_MEMBERREFERENCE payload, with no parsing here.
            return token.NewT_PROPERTYTYPE_MEMBERREFERENCE(Item);
        }
        internal static readonly MemberReferenceToken Instance = new MemberReferenceToken();
    }
    [Serializable]
    internal sealed class FiltersToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FiltersToken() { }
        public override token Invoke(string Item)
        {
            // Filter text is not broken into conditions in this method. The entire matched string
            // becomes the T_PROPERTYTYPE_FILTERS payload.
            return token.NewT_PROPERTYTYPE_FILTERS(Item);
        }
        internal static readonly FiltersToken Instance = new FiltersToken();
    }
    [Serializable]
    internal sealed class LabelToken3 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal LabelToken3() { }
        public override token Invoke(string Item)
        {
            // This is the third class building T_PROPERTYTYPE_LABEL. Its output cannot be told
            // apart from LabelToken1 or LabelToken2 for the same input.
            return token.NewT_PROPERTYTYPE_LABEL(Item);
        }
        internal static readonly LabelToken3 Instance = new LabelToken3();
    }
    [Serializable]
    internal sealed class StringLiteralToken11 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken11() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken11 Instance = new StringLiteralToken11();
    }
    [Serializable]
    internal sealed class StringLiteralToken12 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken12() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken12 Instance = new StringLiteralToken12();
    }
    [Serializable]
    internal sealed class StringLiteralToken13 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken13() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken13 Instance = new StringLiteralToken13();
    }
    [Serializable]
    internal sealed class StringLiteralToken14 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken14() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken14 Instance = new StringLiteralToken14();
    }
    [Serializable]
    internal sealed class EnumLiteralToken7 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken7() { }
        public override token Invoke(string Item)
        {
            // Same mapping as the other enum-literal classes: whatever string arrives is wrapped
            // unchanged in T_PROPERTYTYPE_ENUMLITERAL.
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken7 Instance = new EnumLiteralToken7();
    }
    [Serializable]
    internal sealed class EnumLiteralToken8 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken8() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken8 Instance = new EnumLiteralToken8();
    }
    [Serializable]
    internal sealed class StringLiteralToken15 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken15() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken15 Instance = new StringLiteralToken15();
    }
    [Serializable]
    internal sealed class PageFieldReferenceToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal PageFieldReferenceToken() { }
        public override token Invoke(string Item)
        {
            // The page field reference is kept as one string inside
            // T_PROPERTYTYPE_PAGEFIELDREFERENCE. No part of it is validated or resolved here.
            return token.NewT_PROPERTYTYPE_PAGEFIELDREFERENCE(Item);
        }
        internal static readonly PageFieldReferenceToken Instance = new PageFieldReferenceToken();
    }
    [Serializable]
    internal sealed class EnumLiteralToken9 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken9() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken9 Instance = new EnumLiteralToken9();
    }
    [Serializable]
    internal sealed class EnumLiteralToken10 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal EnumLiteralToken10() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }
        internal static readonly EnumLiteralToken10 Instance = new EnumLiteralToken10();
    }
    [Serializable]
    internal sealed class StringLiteralToken16 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken16() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken16 Instance = new StringLiteralToken16();
    }
    [Serializable]
    internal sealed class StringLiteralToken17 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken17() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken17 Instance = new StringLiteralToken17();
    }
    [Serializable]
    internal sealed class ClientSideBooleanExpressionToken3 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ClientSideBooleanExpressionToken3() { }
        public override token Invoke(string Item)
        {
            // ClientSideBooleanExpressionToken1, 2 and 3 all produce
            // T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION, so the same expression text yields the
            // same token from each of them.
            return token.NewT_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(Item);
        }
        internal static readonly ClientSideBooleanExpressionToken3 Instance = new ClientSideBooleanExpressionToken3();
    }
    [Serializable]
    internal sealed class BooleanToken8 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken8() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken8 Instance = new BooleanToken8();
    }
    [Serializable]
    internal sealed class BooleanToken9 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken9() { }
        public override token Invoke(string Item)
        {
            // BooleanToken9 gives output identical to BooleanToken8 above: for "true" both return
            // T_PROPERTYTYPE_BOOLEAN carrying "true".
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
        internal static readonly BooleanToken9 Instance = new BooleanToken9();
    }
    [Serializable]
    internal sealed class StringLiteralToken18 : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StringLiteralToken18() { }
        public override token Invoke(string Item)
        {
            return token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }
        internal static readonly StringLiteralToken18 Instance = new StringLiteralToken18();
    }
    [Serializable]
    internal sealed class ImageToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ImageToken() { }
        public override token Invoke(string Item)
        {
            // The image value is passed through as text into T_PROPERTYTYPE_IMAGE. No file or
            // resource is looked up in this method.
            return token.NewT_PROPERTYTYPE_IMAGE(Item);
        }
        internal static readonly ImageToken Instance = new ImageToken();
    }
    [Serializable]
    internal sealed class CommaSeparatedStringsToken : FSharpFunc<string, token>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CommaSeparatedStringsToken() { }
        public override token Invoke(string Item)
        {
            // Example: "a,b,c" stays one string inside T_PROPERTYTYPE_COMMASEPARATEDSTRINGS.
            // Splitting into separate strings does not happen here.
            return token.NewT_PROPERTYTYPE_COMMASEPARATEDSTRINGS(Item);
        }
        internal static readonly CommaSeparatedStringsToken Instance = new CommaSeparatedStringsToken();
    }
    [Serializable]
    internal sealed partial class BooleanToken : FSharpFunc<string, token>
    {
        /// <summary>
        /// This constructor is internal and skipped by Just My Code stepping like the others,
        /// though this partial class declares no shared Instance field in this file.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BooleanToken() { }
        public override token Invoke(string Item)
        {
            // This builds T_PROPERTYTYPE_BOOLEAN from the raw text, matching BooleanToken1 through
            // BooleanToken9 for any given input.
            return token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }
    }
}
