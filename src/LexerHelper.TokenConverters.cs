/*
 * Provides a set of F# function objects, each of which takes a string and wraps it, unchanged, in
 * one `Parser.token` case. Each class overrides `FSharpFunc<string, Parser.token>.Invoke`, so an
 * instance can be passed wherever F# code expects a `string -> token` function. Most classes also
 * hold a static `Instance`, which lets callers reuse one object instead of allocating a new
 * function on each use. Several classes build the same case under different numbered names, so
 * instances with the same case produce equal-looking tokens from the same text. No class here
 * reads, trims, splits or converts the text.
 */
using Vallavan.Syntax;
using System;
using Microsoft.FSharp.Core;

public static partial class LexerHelper
{
	internal sealed partial class BooleanToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		/// <summary>
		/// F# calls this override when it applies the function value to an argument, so this body
		/// is the whole behaviour of the function.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// `Item` reaches the case constructor without any check. An empty string gives a
			// boolean token with empty text, and a spelling such as "Yes" is carried as written
			// rather than turned into true.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}
		/// <summary>
		/// Built once, when the class is first initialized, and `readonly` so the shared reference
		/// cannot be swapped later. No code in this part keeps data between calls, so one object
		/// can serve every caller.
		/// </summary>
		internal static readonly BooleanToken Instance = new BooleanToken();
	}

	/// <summary>
	/// `Serializable` marks the type for runtime serialization. The class has no instance fields of
	/// its own, so its type is the only thing there is to record.
	/// </summary>
	[global::System.Serializable]
	internal sealed class StringLiteralToken1 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		/// <summary>
		/// `DebuggerNonUserCode` makes a debugger with Just My Code treat this constructor as
		/// library code and step over it. The constructor is `internal`, so code outside the
		/// assembly cannot create further copies and must use `Instance`.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StringLiteralToken1()
        {
		}

		/// <summary>
		/// Applying this function to text returns a string-literal token that carries that text.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// Quotes and escapes are not removed here. If the caller passes the seven characters
			// "\"abc\"", the token carries all seven of them.
			return Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
		}

		/// <summary>
		/// Shared reusable instance, set up once when the class is initialized.
		/// </summary>
		internal static readonly StringLiteralToken1 Instance = new StringLiteralToken1();
	}

	[global::System.Serializable]
	internal sealed class CommaSeparatedFieldsToken1 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		/// <summary>
		/// Same constructor pattern as the other classes: internal, empty, and hidden from Just My
		/// Code stepping.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal CommaSeparatedFieldsToken1()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// The text is not split on commas. Input "Id, Name" becomes a single token holding
			// "Id, Name", space included, and splitting it is left to whatever consumes the token.
			return Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDFIELDS(Item);
		}

		/// <summary>
		/// Shared instance, one per process for this class.
		/// </summary>
		internal static readonly CommaSeparatedFieldsToken1 Instance = new CommaSeparatedFieldsToken1();
	}

	[global::System.Serializable]
	internal sealed class CommaSeparatedReferencesToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal CommaSeparatedReferencesToken()
        {
		}

		/// <summary>
		/// Maps any string to the comma-separated-references case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// As with the fields case, the list stays one string, so "A,B,C" becomes one token
			// rather than three.
			return Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDREFERENCES(Item);
		}

		/// <summary>
		/// Shared instance of the references converter.
		/// </summary>
		internal static readonly CommaSeparatedReferencesToken Instance = new CommaSeparatedReferencesToken();
	}

	[global::System.Serializable]
	internal sealed class StringLiteralToken2 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StringLiteralToken2()
        {
		}

		/// <summary>
		/// Builds exactly the same case as `StringLiteralToken1`, so the two instances produce
		/// equal-looking tokens from equal text and can be swapped without changing the result.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// Item is passed through as-is, including empty text.
			return Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
		}

		/// <summary>
		/// Shared instance. It is a separate object from `StringLiteralToken1.Instance` even though
		/// it behaves the same.
		/// </summary>
		internal static readonly StringLiteralToken2 Instance = new StringLiteralToken2();
	}

	[global::System.Serializable]
	internal sealed class LiteralOrEnumLiteralToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal LiteralOrEnumLiteralToken()
        {
		}

		/// <summary>
		/// Returns one combined case. Nothing here decides whether the text is a plain literal or
		/// an enum literal.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// For example, "Red" and "'Red'" both become this one case, holding their own text.
			return Parser.token.NewT_PROPERTYTYPE_LITERALORENUMLITERAL(Item);
		}

		/// <summary>
		/// Shared instance for the combined literal case.
		/// </summary>
		internal static readonly LiteralOrEnumLiteralToken Instance = new LiteralOrEnumLiteralToken();
	}

	[global::System.Serializable]
	internal sealed class StringLiteralToken3 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StringLiteralToken3()
        {
		}

		/// <summary>
		/// Third converter that produces the string-literal case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The token's text is the argument itself, with no transformation on the way.
			return Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
		}

		/// <summary>
		/// Shared instance for this numbered variant.
		/// </summary>
		internal static readonly StringLiteralToken3 Instance = new StringLiteralToken3();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken1 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken1()
        {
		}

		/// <summary>
		/// EnumLiteralToken1 through EnumLiteralToken12 all build the ENUMLITERAL case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The text is not checked against any set of enum names, so an unknown name such as
			// "Purple" still yields an enum-literal token.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		/// <summary>
		/// Shared instance for the first enum-literal converter.
		/// </summary>
		internal static readonly EnumLiteralToken1 Instance = new EnumLiteralToken1();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken1 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken1()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Builds the same boolean case as BooleanToken and the numbered BooleanToken classes. The text is
			// not converted to a bool, so any matched spelling is kept as it is.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		/// <summary>
		/// Shared instance for this boolean converter.
		/// </summary>
		internal static readonly BooleanToken1 Instance = new BooleanToken1();
	}

	[global::System.Serializable]
	internal sealed class LabelToken1 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal LabelToken1()
        {
		}

		/// <summary>
		/// Maps the text to the label case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The label text is kept whole, without trimming. An input of "  Name" keeps its two
			// leading spaces.
			return Parser.token.NewT_PROPERTYTYPE_LABEL(Item);
		}

		/// <summary>
		/// Shared instance for the first label converter.
		/// </summary>
		internal static readonly LabelToken1 Instance = new LabelToken1();
	}

	[global::System.Serializable]
	internal sealed class MultiLanguageToken1 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal MultiLanguageToken1()
        {
		}

		/// <summary>
		/// Maps the text to the multi-language case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The text is not broken into per-language parts here, so a value holding several
			// translations stays a single string inside one token.
			return Parser.token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);
		}

		/// <summary>
		/// Shared instance for the first multi-language converter.
		/// </summary>
		internal static readonly MultiLanguageToken1 Instance = new MultiLanguageToken1();
	}

	[global::System.Serializable]
	internal sealed class OptionValuesToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal OptionValuesToken()
        {
		}

		/// <summary>
		/// Maps the text to the option-values case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The option list is not split or counted. Input "A,B,,C", with an empty entry, goes
			// through unchanged.
			return Parser.token.NewT_PROPERTYTYPE_OPTIONVALUES(Item);
		}

		/// <summary>
		/// Shared instance for the option-values converter.
		/// </summary>
		internal static readonly OptionValuesToken Instance = new OptionValuesToken();
	}

	[global::System.Serializable]
	internal sealed class CommaSeparatedIdentifierOrLiteralToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal CommaSeparatedIdentifierOrLiteralToken()
        {
		}

		/// <summary>
		/// Maps the text to the identifier-or-literal list case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// Identifiers and literals inside the list are not told apart here. That split happens
			// later, if at all, from the single string carried in the token.
			return Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL(Item);
		}

		/// <summary>
		/// Shared instance for this list converter.
		/// </summary>
		internal static readonly CommaSeparatedIdentifierOrLiteralToken Instance = new CommaSeparatedIdentifierOrLiteralToken();
	}

	[global::System.Serializable]
	internal sealed class OrderByToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal OrderByToken()
        {
		}

		/// <summary>
		/// Maps the text to the order-by case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The sort clause stays one string, so "Name DESC, Id" becomes a single order-by token
			// rather than two sort keys.
			return Parser.token.NewT_PROPERTYTYPE_ORDERBY(Item);
		}

		/// <summary>
		/// Shared instance for the order-by converter.
		/// </summary>
		internal static readonly OrderByToken Instance = new OrderByToken();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken2 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken2()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Same case as `EnumLiteralToken1`, producing the same result for the same text.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken2 Instance = new EnumLiteralToken2();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken3 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken3()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case again; the text is passed through unchanged.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken3 Instance = new EnumLiteralToken3();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken4 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken4()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case; empty input gives an enum-literal token with empty text.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken4 Instance = new EnumLiteralToken4();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken5 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken5()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case, with no validation of the name.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken5 Instance = new EnumLiteralToken5();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken2 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken2()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case again; output matches `BooleanToken` for the same input.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken2 Instance = new BooleanToken2();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken6 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken6()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case, identical in effect to the other numbered enum-literal
			// converters.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken6 Instance = new EnumLiteralToken6();
	}

	[global::System.Serializable]
	internal sealed class PermissionToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal PermissionToken()
        {
		}

		/// <summary>
		/// Maps the text to the permission case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The permission text is not parsed into separate rights. A string listing several
			// rights is carried as one value.
			return Parser.token.NewT_PROPERTYTYPE_PERMISSION(Item);
		}

		/// <summary>
		/// Shared instance for the permission converter.
		/// </summary>
		internal static readonly PermissionToken Instance = new PermissionToken();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken3 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken3()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case; the text is kept as matched.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken3 Instance = new BooleanToken3();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken4 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken4()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case; same behaviour as the other boolean converters.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken4 Instance = new BooleanToken4();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken7 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken7()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case, with the text passed straight through.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken7 Instance = new EnumLiteralToken7();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken5 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken5()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case; no conversion to a bool value takes place.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken5 Instance = new BooleanToken5();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken6 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken6()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case; an empty argument gives an empty boolean token.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken6 Instance = new BooleanToken6();
	}

	[global::System.Serializable]
	internal sealed class LabelToken2 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal LabelToken2()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Label case, the same as `LabelToken1`.
			return Parser.token.NewT_PROPERTYTYPE_LABEL(Item);
		}

		internal static readonly LabelToken2 Instance = new LabelToken2();
	}

	[global::System.Serializable]
	internal sealed class MultiLanguageToken2 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal MultiLanguageToken2()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Multi-language case, the same as `MultiLanguageToken1`.
			return Parser.token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);
		}

		internal static readonly MultiLanguageToken2 Instance = new MultiLanguageToken2();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken7 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken7()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case, unchanged text.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken7 Instance = new BooleanToken7();
	}

	[global::System.Serializable]
	internal sealed class LabelToken3 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal LabelToken3()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Label case; LabelToken1 through LabelToken4 are interchangeable in output.
			return Parser.token.NewT_PROPERTYTYPE_LABEL(Item);
		}

		internal static readonly LabelToken3 Instance = new LabelToken3();
	}

	[global::System.Serializable]
	internal sealed class MultiLanguageToken3 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal MultiLanguageToken3()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Multi-language case; MultiLanguageToken1 through MultiLanguageToken4 are
			// interchangeable in output.
			return Parser.token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);
		}

		internal static readonly MultiLanguageToken3 Instance = new MultiLanguageToken3();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken8 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken8()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case, unchecked name.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken8 Instance = new EnumLiteralToken8();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken8 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken8()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case, with the text kept as given.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken8 Instance = new BooleanToken8();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken9 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken9()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case, the same as the other numbered boolean converters.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken9 Instance = new BooleanToken9();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken9 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken9()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case, passing the argument unchanged.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken9 Instance = new EnumLiteralToken9();
	}

	[global::System.Serializable]
	internal sealed class PageFieldReferenceToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal PageFieldReferenceToken()
        {
		}

		/// <summary>
		/// Maps the text to the page-field-reference case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The reference is not resolved to any field here. The token only carries the
			// referring text, so a name that matches no field still produces a token.
			return Parser.token.NewT_PROPERTYTYPE_PAGEFIELDREFERENCE(Item);
		}

		/// <summary>
		/// Shared instance for the page-field-reference converter.
		/// </summary>
		internal static readonly PageFieldReferenceToken Instance = new PageFieldReferenceToken();
	}

	[global::System.Serializable]
	internal sealed class LiteralToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal LiteralToken()
        {
		}

		/// <summary>
		/// Maps the text to the plain literal case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// `LITERAL` is a different case from `STRINGLITERAL` and `LITERALORENUMLITERAL`.
			// Choosing this converter instead of one of those changes which case the consumer of
			// the token receives, even for identical text.
			return Parser.token.NewT_PROPERTYTYPE_LITERAL(Item);
		}

		/// <summary>
		/// Shared instance for the plain literal converter.
		/// </summary>
		internal static readonly LiteralToken Instance = new LiteralToken();
	}

	[global::System.Serializable]
	internal sealed class CommaSeparatedStringsToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal CommaSeparatedStringsToken()
        {
		}

		/// <summary>
		/// Maps the text to the comma-separated-strings case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// Quoted items are neither separated nor unquoted. Input "'a','b'" remains one token
			// holding those seven characters.
			return Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDSTRINGS(Item);
		}

		/// <summary>
		/// Shared instance for this list converter.
		/// </summary>
		internal static readonly CommaSeparatedStringsToken Instance = new CommaSeparatedStringsToken();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken10 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken10()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case, the same as `EnumLiteralToken1`.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken10 Instance = new EnumLiteralToken10();
	}

	[global::System.Serializable]
	internal sealed class ClientSideBooleanExpressionToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal ClientSideBooleanExpressionToken()
        {
		}

		/// <summary>
		/// Maps the text to the client-side-boolean-expression case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The expression is neither evaluated nor syntax-checked here. Text such as "a && "
			// still yields a token, holding that partial expression.
			return Parser.token.NewT_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(Item);
		}

		/// <summary>
		/// Shared instance for the expression converter.
		/// </summary>
		internal static readonly ClientSideBooleanExpressionToken Instance = new ClientSideBooleanExpressionToken();
	}

	[global::System.Serializable]
	internal sealed class StringLiteralToken4 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StringLiteralToken4()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// String-literal case, the same as `StringLiteralToken1`.
			return Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
		}

		internal static readonly StringLiteralToken4 Instance = new StringLiteralToken4();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken11 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken11()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case, unchecked and unchanged.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken11 Instance = new EnumLiteralToken11();
	}

	[global::System.Serializable]
	internal sealed class StringLiteralToken5 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StringLiteralToken5()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// String-literal case; the quotes in the text are kept.
			return Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
		}

		internal static readonly StringLiteralToken5 Instance = new StringLiteralToken5();
	}

	[global::System.Serializable]
	internal sealed class StringLiteralToken6 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StringLiteralToken6()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// String-literal case, identical in effect to the other numbered string-literal
			// converters.
			return Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
		}

		internal static readonly StringLiteralToken6 Instance = new StringLiteralToken6();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken10 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken10()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case, with the text passed as it stands.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken10 Instance = new BooleanToken10();
	}

	[global::System.Serializable]
	internal sealed class StringLiteralToken7 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal StringLiteralToken7()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// String-literal case; StringLiteralToken1 through StringLiteralToken7 all produce
			// this case.
			return Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
		}

		internal static readonly StringLiteralToken7 Instance = new StringLiteralToken7();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken11 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken11()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case, the same as the other boolean converters.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken11 Instance = new BooleanToken11();
	}

	[global::System.Serializable]
	internal sealed class CommaSeparatedFieldsToken2 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal CommaSeparatedFieldsToken2()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Comma-separated-fields case, the same as `CommaSeparatedFieldsToken1`; the list is
			// not split.
			return Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDFIELDS(Item);
		}

		internal static readonly CommaSeparatedFieldsToken2 Instance = new CommaSeparatedFieldsToken2();
	}

	[global::System.Serializable]
	internal sealed class LabelToken4 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal LabelToken4()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Label case, unchanged text.
			return Parser.token.NewT_PROPERTYTYPE_LABEL(Item);
		}

		internal static readonly LabelToken4 Instance = new LabelToken4();
	}

	[global::System.Serializable]
	internal sealed class MultiLanguageToken4 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal MultiLanguageToken4()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Multi-language case, unchanged text.
			return Parser.token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);
		}

		internal static readonly MultiLanguageToken4 Instance = new MultiLanguageToken4();
	}

	[global::System.Serializable]
	internal sealed class Int32LiteralToken1 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal Int32LiteralToken1()
        {
		}

		/// <summary>
		/// Maps the text to the int32-literal case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// The text is not parsed into an int here. "42" stays the string "42", and an
			// out-of-range value such as "99999999999" or a non-number such as "abc" raises no
			// error at this point; any range check happens wherever the token's text is later
			// converted.
			return Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
		}

		/// <summary>
		/// Shared instance for the first int32 converter.
		/// </summary>
		internal static readonly Int32LiteralToken1 Instance = new Int32LiteralToken1();
	}

	[global::System.Serializable]
	internal sealed class Int32LiteralToken2 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal Int32LiteralToken2()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Same int32-literal case as `Int32LiteralToken1`, with the same lack of parsing or
			// overflow checks.
			return Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);
		}

		internal static readonly Int32LiteralToken2 Instance = new Int32LiteralToken2();
	}

	[global::System.Serializable]
	internal sealed class EnumLiteralToken12 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal EnumLiteralToken12()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Enum-literal case; this is the twelfth converter to build it.
			return Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);
		}

		internal static readonly EnumLiteralToken12 Instance = new EnumLiteralToken12();
	}

	[global::System.Serializable]
	internal sealed class BooleanToken12 : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BooleanToken12()
        {
		}

		public override Parser.token Invoke(string Item)
        {
			// Boolean case; `BooleanToken` plus BooleanToken1 through BooleanToken12 give thirteen
			// converters that produce it.
			return Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);
		}

		internal static readonly BooleanToken12 Instance = new BooleanToken12();
	}

	[global::System.Serializable]
	internal sealed partial class InterfaceImplementationsToken : global::Microsoft.FSharp.Core.FSharpFunc<string, Parser.token>
    {
		/// <summary>
		/// Internal, empty constructor, hidden from Just My Code stepping like the others.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal InterfaceImplementationsToken()
        {
		}

		/// <summary>
		/// Maps the text to the interface-implementations case.
		/// </summary>
		public override Parser.token Invoke(string Item)
        {
			// A list of several interface names is kept as one string. Input "IA, IB" becomes a
			// single token rather than two.
			return Parser.token.NewT_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS(Item);
		}
	}
}
