/*
 * Supplies ready-made F# function values of type string -> Vallavan.Syntax.Parser.token, each of
 * which wraps its input string in one case of the parser's token union. A caller applies one of
 * the nested classes, usually through its static Instance, to a string. The override of Invoke
 * passes that string unchanged to a NewT_PROPERTYTYPE_* factory and returns the token that factory
 * builds. The code here declares no mutable state, so the shared instances may be used by any
 * caller in any order. Several classes differ only in name and build the same token case, so
 * swapping one for another of the same kind leaves results unchanged.
 */
#nullable disable
using System;
using System.Diagnostics;
using Vallavan.Syntax;
using Microsoft.FSharp.Core;

public static partial class LexerHelper
{
    internal sealed partial class InterfaceImplementationsPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        /// <summary>
        /// Invoke is what runs when F# applies this function value to a string. It forwards Item as
        /// is to the interface-implementations factory, with no trimming, null check or validation
        /// of its own, so applying the function to s gives exactly what calling the factory with s
        /// would give.
        /// </summary>
        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS(Item);
        }

        /// <summary>
        /// Static readonly singleton created during type initialization. A caller that needs a
        /// string -&gt; token function for this case can pass this one object instead of allocating
        /// a new one for each use.
        /// </summary>
        internal static readonly LexerHelper.InterfaceImplementationsPropertyToken Instance = new LexerHelper.InterfaceImplementationsPropertyToken();
    }

    /// <summary>
    /// Maps a string to the ENUMLITERAL token case. Serializable lets runtime serialization accept
    /// a value of this type, and because the class declares no instance fields, nothing beyond the
    /// type itself is carried. EnumLiteralPropertyToken2 through 8 call the same factory, so any of
    /// them turns the same input into the same kind of token.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken1 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        /// <summary>
        /// DebuggerNonUserCode marks this empty constructor as non-user code, so a debugger set to
        /// Just My Code steps over it. Being internal, it can be called only inside this assembly,
        /// and the Instance field below is the only place this file calls it.
        /// </summary>
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken1()
        {
        }

        /// <summary>
        /// Takes the text without looking at it, so the choice of enum member is not made or
        /// checked at this point.
        /// </summary>
        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        /// <summary>
        /// Built once when the class is first initialized. The readonly field is never reassigned,
        /// so every reader gets the same object.
        /// </summary>
        internal static readonly LexerHelper.EnumLiteralPropertyToken1 Instance = new LexerHelper.EnumLiteralPropertyToken1();
    }

    /// <summary>
    /// Produces a BOOLEAN token from the given string without converting it to a bool.
    /// Invoke("yes") and Invoke("true") both reach the factory exactly as written, so this class
    /// itself accepts any text.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken1 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        /// <summary>
        /// Empty because the function needs nothing beyond the argument passed to Invoke.
        /// </summary>
        [DebuggerNonUserCode]
        internal BooleanPropertyToken1()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        /// <summary>
        /// Shared singleton; a caller holding it can apply it to any number of strings, because
        /// each call depends only on its argument.
        /// </summary>
        internal static readonly LexerHelper.BooleanPropertyToken1 Instance = new LexerHelper.BooleanPropertyToken1();
    }

    /// <summary>
    /// The output of BooleanPropertyToken2 matches that of BooleanPropertyToken1 and every other
    /// numbered BOOLEAN class down to 18, because each Invoke calls the same factory. A change to
    /// boolean handling made in one of these bodies leaves the others behaving as before, so such a
    /// change has to be repeated in each one.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken2 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken2()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            // Same factory call as the other BOOLEAN classes; only the runtime type of the
            // function object tells them apart.
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken2 Instance = new LexerHelper.BooleanPropertyToken2();
    }

    /// <summary>
    /// Wraps the text in the COMMASEPARATEDFIELDS case without splitting it. An input such as "a,
    /// b,c" reaches the factory as one string, with commas and spaces included.
    /// </summary>
    [Serializable]
    internal sealed class CommaSeparatedFieldsPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal CommaSeparatedFieldsPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            // The separating of entries, if any, is not done here; Item goes to the factory whole.
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDFIELDS(Item);
        }

        internal static readonly LexerHelper.CommaSeparatedFieldsPropertyToken Instance = new LexerHelper.CommaSeparatedFieldsPropertyToken();
    }

    /// <summary>
    /// Same shape as the comma-separated fields class, but it builds the COMMASEPARATEDREFERENCES
    /// case. No splitting on commas happens here either, so the whole list stays as one string when
    /// it is handed to the factory.
    /// </summary>
    [Serializable]
    internal sealed class CommaSeparatedReferencesPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal CommaSeparatedReferencesPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDREFERENCES(Item);
        }

        internal static readonly LexerHelper.CommaSeparatedReferencesPropertyToken Instance = new LexerHelper.CommaSeparatedReferencesPropertyToken();
    }

    /// <summary>
    /// Builds the INTEGEREXPRESSION case from the raw text. Nothing here evaluates the expression
    /// or checks that it is numeric, so "1 + 2" is passed on as that string rather than as the
    /// number 3.
    /// </summary>
    [Serializable]
    internal sealed class IntegerExpressionPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal IntegerExpressionPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INTEGEREXPRESSION(Item);
        }

        internal static readonly LexerHelper.IntegerExpressionPropertyToken Instance = new LexerHelper.IntegerExpressionPropertyToken();
    }

    /// <summary>
    /// Builds COMMASEPARATEDENUMLITERALS from the string. An empty list, repeated entries or a
    /// trailing comma makes no difference to this class, because it passes the text through without
    /// reading it.
    /// </summary>
    [Serializable]
    internal sealed class CommaSeparatedEnumLiteralsPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal CommaSeparatedEnumLiteralsPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS(Item);
        }

        internal static readonly LexerHelper.CommaSeparatedEnumLiteralsPropertyToken Instance = new LexerHelper.CommaSeparatedEnumLiteralsPropertyToken();
    }

    /// <summary>
    /// Another ENUMLITERAL producer. Its Invoke body matches EnumLiteralPropertyToken1's, so only a
    /// check of the runtime type of the function object can tell the two apart.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken2 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken2()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        /// <summary>
        /// Singleton for the second ENUMLITERAL function. It is a separate object from
        /// EnumLiteralPropertyToken1.Instance, so reference comparison of the two yields false even
        /// though they behave alike.
        /// </summary>
        internal static readonly LexerHelper.EnumLiteralPropertyToken2 Instance = new LexerHelper.EnumLiteralPropertyToken2();
    }

    /// <summary>
    /// Third class with the ENUMLITERAL factory; the same input gives the same kind of token as
    /// classes 1 and 2.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken3 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken3()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        internal static readonly LexerHelper.EnumLiteralPropertyToken3 Instance = new LexerHelper.EnumLiteralPropertyToken3();
    }

    /// <summary>
    /// Builds LITERALORENUMLITERAL, a case separate from both LITERAL and ENUMLITERAL. The decision
    /// between a plain literal and an enum literal is not made here, because Invoke forwards the
    /// text without inspecting it.
    /// </summary>
    [Serializable]
    internal sealed class LiteralOrEnumLiteralPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal LiteralOrEnumLiteralPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_LITERALORENUMLITERAL(Item);
        }

        internal static readonly LexerHelper.LiteralOrEnumLiteralPropertyToken Instance = new LexerHelper.LiteralOrEnumLiteralPropertyToken();
    }

    /// <summary>
    /// BOOLEAN producer with a body identical to the other numbered boolean classes.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken3 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken3()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken3 Instance = new LexerHelper.BooleanPropertyToken3();
    }

    /// <summary>
    /// Another BOOLEAN producer; the input string goes to the factory unchanged.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken4 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken4()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken4 Instance = new LexerHelper.BooleanPropertyToken4();
    }

    /// <summary>
    /// Builds the LABEL case. Any quotes or escape sequences present in Item still reach the
    /// factory, because nothing here strips or decodes them.
    /// </summary>
    [Serializable]
    internal sealed class LabelPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal LabelPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_LABEL(Item);
        }

        internal static readonly LexerHelper.LabelPropertyToken Instance = new LexerHelper.LabelPropertyToken();
    }

    /// <summary>
    /// Builds MULTILANGUAGE from one string. The input stays a single value, and this class does
    /// not divide it into parts for each language.
    /// </summary>
    [Serializable]
    internal sealed class MultiLanguagePropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal MultiLanguagePropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);
        }

        internal static readonly LexerHelper.MultiLanguagePropertyToken Instance = new LexerHelper.MultiLanguagePropertyToken();
    }

    /// <summary>
    /// BOOLEAN producer; it shares its factory with the other numbered boolean classes.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken5 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken5()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken5 Instance = new LexerHelper.BooleanPropertyToken5();
    }

    /// <summary>
    /// BOOLEAN producer with the same Invoke body as the rest of its group.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken6 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken6()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken6 Instance = new LexerHelper.BooleanPropertyToken6();
    }

    /// <summary>
    /// BOOLEAN producer; choosing it over another numbered boolean class changes nothing in the
    /// token built.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken7 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken7()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken7 Instance = new LexerHelper.BooleanPropertyToken7();
    }

    /// <summary>
    /// Builds STRINGLITERAL. StringLiteralPropertyToken2 through 5 call the same factory, so the
    /// numbered string-literal classes give the same kind of token for the same input.
    /// </summary>
    [Serializable]
    internal sealed class StringLiteralPropertyToken1 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal StringLiteralPropertyToken1()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            // Item is not unquoted or unescaped first; surrounding quote characters, if present in
            // the text, are passed on with it.
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }

        internal static readonly LexerHelper.StringLiteralPropertyToken1 Instance = new LexerHelper.StringLiteralPropertyToken1();
    }

    /// <summary>
    /// Builds DATAITEMLINK from the text as given; the link is not resolved or checked against
    /// anything here.
    /// </summary>
    [Serializable]
    internal sealed class DataItemLinkPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal DataItemLinkPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_DATAITEMLINK(Item);
        }

        internal static readonly LexerHelper.DataItemLinkPropertyToken Instance = new LexerHelper.DataItemLinkPropertyToken();
    }

    /// <summary>
    /// Builds MEMBERREFERENCE, a case apart from REFERENCE. Switching a caller from this class to
    /// ReferencePropertyToken1 would change the token case the parser receives.
    /// </summary>
    [Serializable]
    internal sealed class MemberReferencePropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal MemberReferencePropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_MEMBERREFERENCE(Item);
        }

        internal static readonly LexerHelper.MemberReferencePropertyToken Instance = new LexerHelper.MemberReferencePropertyToken();
    }

    /// <summary>
    /// BOOLEAN producer; same body as classes 1 through 7.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken8 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken8()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken8 Instance = new LexerHelper.BooleanPropertyToken8();
    }

    /// <summary>
    /// BOOLEAN producer; it forwards Item unchanged.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken9 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken9()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken9 Instance = new LexerHelper.BooleanPropertyToken9();
    }

    /// <summary>
    /// BOOLEAN producer with no behavior of its own beyond the factory call.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken10 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken10()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken10 Instance = new LexerHelper.BooleanPropertyToken10();
    }

    /// <summary>
    /// BOOLEAN producer; same factory, same kind of result as the other numbered boolean classes.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken11 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken11()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken11 Instance = new LexerHelper.BooleanPropertyToken11();
    }

    /// <summary>
    /// BOOLEAN producer, the twelfth of its group.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken12 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken12()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken12 Instance = new LexerHelper.BooleanPropertyToken12();
    }

    /// <summary>
    /// Builds REFERENCE. ReferencePropertyToken2 and TrailingPropertyToken call the same factory,
    /// so all three give the same kind of token for equal input.
    /// </summary>
    [Serializable]
    internal sealed class ReferencePropertyToken1 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal ReferencePropertyToken1()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_REFERENCE(Item);
        }

        internal static readonly LexerHelper.ReferencePropertyToken1 Instance = new LexerHelper.ReferencePropertyToken1();
    }

    /// <summary>
    /// BOOLEAN producer; interchangeable in output with the other numbered boolean classes.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken13 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken13()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken13 Instance = new LexerHelper.BooleanPropertyToken13();
    }

    /// <summary>
    /// BOOLEAN producer whose Invoke matches that of BooleanPropertyToken13.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken14 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken14()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken14 Instance = new LexerHelper.BooleanPropertyToken14();
    }

    /// <summary>
    /// ENUMLITERAL producer; the same call as EnumLiteralPropertyToken1 through 3.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken4 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken4()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        internal static readonly LexerHelper.EnumLiteralPropertyToken4 Instance = new LexerHelper.EnumLiteralPropertyToken4();
    }

    /// <summary>
    /// Builds INT32LITERAL from text. No int.Parse or range check runs here, so an out-of-range
    /// value such as "99999999999" reaches the factory as a string instead of overflowing.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken1 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken1()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            // Signs, leading zeros and whitespace in Item are all kept, because the string is
            // handed over untouched.
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken1 Instance = new LexerHelper.Int32LiteralPropertyToken1();
    }

    /// <summary>
    /// Second INT32LITERAL producer, identical in output to Int32LiteralPropertyToken1.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken2 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken2()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken2 Instance = new LexerHelper.Int32LiteralPropertyToken2();
    }

    /// <summary>
    /// ENUMLITERAL producer; it forwards Item to the shared enum-literal factory.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken5 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken5()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        internal static readonly LexerHelper.EnumLiteralPropertyToken5 Instance = new LexerHelper.EnumLiteralPropertyToken5();
    }

    /// <summary>
    /// Builds the plain LITERAL case, which differs from STRINGLITERAL, INT32LITERAL and
    /// LITERALORENUMLITERAL; the text is not classified here.
    /// </summary>
    [Serializable]
    internal sealed class LiteralPropertyToken1 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal LiteralPropertyToken1()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_LITERAL(Item);
        }

        internal static readonly LexerHelper.LiteralPropertyToken1 Instance = new LexerHelper.LiteralPropertyToken1();
    }

    /// <summary>
    /// INT32LITERAL producer; same factory as the other numbered Int32 classes.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken3 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken3()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken3 Instance = new LexerHelper.Int32LiteralPropertyToken3();
    }

    /// <summary>
    /// INT32LITERAL producer; it does no numeric conversion of its own.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken4 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken4()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken4 Instance = new LexerHelper.Int32LiteralPropertyToken4();
    }

    /// <summary>
    /// INT32LITERAL producer with a body matching Int32LiteralPropertyToken1.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken5 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken5()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken5 Instance = new LexerHelper.Int32LiteralPropertyToken5();
    }

    /// <summary>
    /// INT32LITERAL producer; the sixth class of that kind.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken6 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken6()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken6 Instance = new LexerHelper.Int32LiteralPropertyToken6();
    }

    /// <summary>
    /// ENUMLITERAL producer; its output matches EnumLiteralPropertyToken1 through 5.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken6 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken6()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        internal static readonly LexerHelper.EnumLiteralPropertyToken6 Instance = new LexerHelper.EnumLiteralPropertyToken6();
    }

    /// <summary>
    /// STRINGLITERAL producer; same factory as StringLiteralPropertyToken1.
    /// </summary>
    [Serializable]
    internal sealed class StringLiteralPropertyToken2 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal StringLiteralPropertyToken2()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }

        internal static readonly LexerHelper.StringLiteralPropertyToken2 Instance = new LexerHelper.StringLiteralPropertyToken2();
    }

    /// <summary>
    /// ENUMLITERAL producer; it passes the text on unchanged.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken7 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken7()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        internal static readonly LexerHelper.EnumLiteralPropertyToken7 Instance = new LexerHelper.EnumLiteralPropertyToken7();
    }

    /// <summary>
    /// Second LITERAL producer, matching LiteralPropertyToken1 in output.
    /// </summary>
    [Serializable]
    internal sealed class LiteralPropertyToken2 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal LiteralPropertyToken2()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_LITERAL(Item);
        }

        internal static readonly LexerHelper.LiteralPropertyToken2 Instance = new LexerHelper.LiteralPropertyToken2();
    }

    /// <summary>
    /// INT32LITERAL producer; no parsing happens before the factory call.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken7 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken7()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken7 Instance = new LexerHelper.Int32LiteralPropertyToken7();
    }

    /// <summary>
    /// INT32LITERAL producer; the eighth class with this body.
    /// </summary>
    [Serializable]
    internal sealed class Int32LiteralPropertyToken8 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal Int32LiteralPropertyToken8()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
        }

        internal static readonly LexerHelper.Int32LiteralPropertyToken8 Instance = new LexerHelper.Int32LiteralPropertyToken8();
    }

    /// <summary>
    /// BOOLEAN producer; same factory as the earlier numbered boolean classes.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken15 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken15()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken15 Instance = new LexerHelper.BooleanPropertyToken15();
    }

    /// <summary>
    /// STRINGLITERAL producer; it forwards Item without unquoting it.
    /// </summary>
    [Serializable]
    internal sealed class StringLiteralPropertyToken3 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal StringLiteralPropertyToken3()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }

        internal static readonly LexerHelper.StringLiteralPropertyToken3 Instance = new LexerHelper.StringLiteralPropertyToken3();
    }

    /// <summary>
    /// STRINGLITERAL producer; identical in output to classes 1 through 3 of its group.
    /// </summary>
    [Serializable]
    internal sealed class StringLiteralPropertyToken4 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal StringLiteralPropertyToken4()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }

        internal static readonly LexerHelper.StringLiteralPropertyToken4 Instance = new LexerHelper.StringLiteralPropertyToken4();
    }

    /// <summary>
    /// BOOLEAN producer; the same factory call as the rest of the boolean group.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken16 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken16()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken16 Instance = new LexerHelper.BooleanPropertyToken16();
    }

    /// <summary>
    /// BOOLEAN producer; it passes the text through as is.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken17 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken17()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        internal static readonly LexerHelper.BooleanPropertyToken17 Instance = new LexerHelper.BooleanPropertyToken17();
    }

    /// <summary>
    /// ENUMLITERAL producer; the last numbered class of that kind.
    /// </summary>
    [Serializable]
    internal sealed class EnumLiteralPropertyToken8 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal EnumLiteralPropertyToken8()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
        }

        internal static readonly LexerHelper.EnumLiteralPropertyToken8 Instance = new LexerHelper.EnumLiteralPropertyToken8();
    }

    /// <summary>
    /// STRINGLITERAL producer; the fifth class with this body.
    /// </summary>
    [Serializable]
    internal sealed class StringLiteralPropertyToken5 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal StringLiteralPropertyToken5()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
        }

        internal static readonly LexerHelper.StringLiteralPropertyToken5 Instance = new LexerHelper.StringLiteralPropertyToken5();
    }

    /// <summary>
    /// Builds COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST from the raw text. A value such as "a=\"x\",
    /// b=\"y\"" is not split into pairs or unquoted here; the whole string goes to the factory.
    /// </summary>
    [Serializable]
    internal sealed class CommaSeparatedIdentifierEqualsStringListPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal CommaSeparatedIdentifierEqualsStringListPropertyToken()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST(Item);
        }

        internal static readonly LexerHelper.CommaSeparatedIdentifierEqualsStringListPropertyToken Instance = new LexerHelper.CommaSeparatedIdentifierEqualsStringListPropertyToken();
    }

    /// <summary>
    /// Second REFERENCE producer, matching ReferencePropertyToken1 in output.
    /// </summary>
    [Serializable]
    internal sealed class ReferencePropertyToken2 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal ReferencePropertyToken2()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_REFERENCE(Item);
        }

        internal static readonly LexerHelper.ReferencePropertyToken2 Instance = new LexerHelper.ReferencePropertyToken2();
    }

    /// <summary>
    /// BOOLEAN producer; the eighteenth class that calls the same boolean factory.
    /// </summary>
    [Serializable]
    internal sealed class BooleanPropertyToken18 : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        [DebuggerNonUserCode]
        internal BooleanPropertyToken18()
        {
        }

        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
        }

        /// <summary>
        /// Shared singleton for the last numbered boolean function.
        /// </summary>
        internal static readonly LexerHelper.BooleanPropertyToken18 Instance = new LexerHelper.BooleanPropertyToken18();
    }

    [Serializable]
    internal sealed partial class TrailingPropertyToken : FSharpFunc<string, Vallavan.Syntax.Parser.token>
    {
        /// <summary>
        /// Internal and empty, like the other constructors; no arguments are needed because Invoke
        /// relies on nothing but its input.
        /// </summary>
        [DebuggerNonUserCode]
        internal TrailingPropertyToken()
        {
        }

        /// <summary>
        /// Builds the REFERENCE case, the same as ReferencePropertyToken1 and 2, so text applied to
        /// this function reaches the parser as an ordinary reference token.
        /// </summary>
        public override Vallavan.Syntax.Parser.token Invoke(string Item)
        {
            return Vallavan.Syntax.Parser.token.NewT_PROPERTYTYPE_REFERENCE(Item);
        }
    }
}
