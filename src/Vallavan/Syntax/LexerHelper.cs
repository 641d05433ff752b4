#pragma warning disable 1591

using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax 
{

  public static partial class LexerHelper
  {
    internal sealed partial class Converter_142_5 : FSharpFunc<string, Parser.token>
    {
        /// <summary>
        /// Invoke is the override FSharpFunc runs when this object is applied as a function. It
        /// hands the lexeme to the T_PROPERTYTYPE_REFERENCE case unchanged, so Invoke("abc") yields
        /// that case holding "abc". No trimming, parsing or null check happens here.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_REFERENCE(Item);

        /// <summary>
        /// A single shared instance works because Invoke keeps nothing between calls, so one object
        /// can serve every caller. Readonly stops the field from being pointed at a different
        /// converter after type initialization.
        /// </summary>
        internal static readonly Converter_142_5 Instance = new Converter_142_5();
    }

    /// <summary>
    /// Serializable lets runtime serialization write this converter out, for example when it sits
    /// inside a larger serialized object graph. The class declares no fields of its own to store.
    /// </summary>
    [Serializable]
    internal sealed class Converter_142_6 : FSharpFunc<string, Parser.token>
    {
        /// <summary>
        /// DebuggerNonUserCode marks this empty constructor as non-user code, so a debugger with
        /// Just My Code enabled steps over it. Because the constructor is internal, only this
        /// assembly can create instances, and other code reads the shared Instance.
        /// </summary>
        [DebuggerNonUserCode]
        internal Converter_142_6()
        {
        }
        /// <summary>
        /// Uses the same pass-through pattern for the T_PROPERTYTYPE_ENUMLITERAL case. This is the
        /// most frequent target in the set, with fourteen classes mapping to it, so the converter
        /// chosen, not the text, decides that the token is an enum literal.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_142_6 Instance = new Converter_142_6();
    }

    [Serializable]
    internal sealed class Converter_142_7 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_142_7()
        {
        }
        /// <summary>
        /// Wraps the lexeme as T_PROPERTYTYPE_INT32LITERAL while it is still a string. For example,
        /// "12" is stored as two characters, not the number 12, and text outside the Int32 range
        /// causes no error at this step.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);

        internal static readonly Converter_142_7 Instance = new Converter_142_7();
    }

    [Serializable]
    internal sealed class Converter_142_8 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_142_8()
        {
        }
        /// <summary>
        /// Maps to T_PROPERTYTYPE_OBJECTREFERENCE, a different case from the
        /// T_PROPERTYTYPE_REFERENCE built by Converter_142_5. The same text given to the two
        /// converters therefore yields tokens of different kinds.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_OBJECTREFERENCE(Item);

        internal static readonly Converter_142_8 Instance = new Converter_142_8();
    }

    [Serializable]
    internal sealed class Converter_144 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_144()
        {
        }
        /// <summary>
        /// Wraps the text as T_PROPERTYTYPE_TABLEFILTER. Converter_166 builds this same case from
        /// the same input, so the two produce matching tokens for any given string.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_TABLEFILTER(Item);

        internal static readonly Converter_144 Instance = new Converter_144();
    }

    [Serializable]
    internal sealed class Converter_145 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_145()
        {
        }
        /// <summary>
        /// Another ENUMLITERAL converter. Instances of different converter classes are separate
        /// objects even when their output matches, so ReferenceEquals between this Instance and
        /// Converter_142_6.Instance is false.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_145 Instance = new Converter_145();
    }

    [Serializable]
    internal sealed class Converter_146 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_146()
        {
        }
        /// <summary>
        /// Wraps the text as T_PROPERTYTYPE_BOOLEAN without checking that it reads as a boolean.
        /// Invoke("Yes") and Invoke("maybe") both succeed here, and each token carries its text
        /// exactly as given.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_146 Instance = new Converter_146();
    }

    [Serializable]
    internal sealed class Converter_147 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_147()
        {
        }
        /// <summary>
        /// Builds T_PROPERTYTYPE_TABLEVIEW from the raw text. Converter_160_6 and Converter_167
        /// produce the same case, so any of the three fits a call site that needs this token.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_TABLEVIEW(Item);

        internal static readonly Converter_147 Instance = new Converter_147();
    }

    [Serializable]
    internal sealed class Converter_149 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_149()
        {
        }
        /// <summary>
        /// Maps to BOOLEAN like Converter_146. Twelve classes share that case, and the call site's
        /// choice of instance is the only thing that ties its input to it.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_149 Instance = new Converter_149();
    }

    [Serializable]
    internal sealed class Converter_150 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_150()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_150 Instance = new Converter_150();
    }

    [Serializable]
    internal sealed class Converter_151 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_151()
        {
        }
        /// <summary>
        /// Wraps the whole text as one T_PROPERTYTYPE_COMMASEPARATEDSTRINGS token. The commas are
        /// not split here, so "a,b,c" reaches the parser as a single five-character string.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDSTRINGS(Item);

        internal static readonly Converter_151 Instance = new Converter_151();
    }

    [Serializable]
    internal sealed class Converter_152 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_152()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_152 Instance = new Converter_152();
    }

    [Serializable]
    internal sealed class Converter_154 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_154()
        {
        }
        /// <summary>
        /// Builds T_PROPERTYTYPE_LITERAL. That case is kept apart from the STRINGLITERAL and
        /// LITERALORENUMLITERAL cases other converters produce, although each of them takes the
        /// same plain string.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_LITERAL(Item);

        internal static readonly Converter_154 Instance = new Converter_154();
    }

    [Serializable]
    internal sealed class Converter_155 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_155()
        {
        }
        /// <summary>
        /// Maps to ENUMLITERAL again. A null Item is passed straight to the case constructor,
        /// because Invoke performs no check of its own.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_155 Instance = new Converter_155();
    }

    [Serializable]
    internal sealed class Converter_156 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_156()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_156 Instance = new Converter_156();
    }

    [Serializable]
    internal sealed class Converter_157 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_157()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_157 Instance = new Converter_157();
    }

    [Serializable]
    internal sealed class Converter_158 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_158()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_158 Instance = new Converter_158();
    }

    [Serializable]
    internal sealed class Converter_159 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_159()
        {
        }
        /// <summary>
        /// Holds the text in T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION without evaluating or
        /// parsing it. Operators or nested parts inside the expression stay inside the one string.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(Item);

        internal static readonly Converter_159 Instance = new Converter_159();
    }

    [Serializable]
    internal sealed class Converter_160 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_160 Instance = new Converter_160();
    }

    [Serializable]
    internal sealed class Converter_160_2 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_2()
        {
        }
        /// <summary>
        /// Builds INT32LITERAL, as Converter_142_7 and Converter_172_15 do. The bodies of the three
        /// classes are identical, so their results for the same input match case and text.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);

        internal static readonly Converter_160_2 Instance = new Converter_160_2();
    }

    [Serializable]
    internal sealed class Converter_160_3 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_3()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_160_3 Instance = new Converter_160_3();
    }

    [Serializable]
    internal sealed class Converter_160_4 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_4()
        {
        }
        /// <summary>
        /// Maps to REFERENCE, matching Converter_142_5. Converter_172 is a third class that builds
        /// this case.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_REFERENCE(Item);

        internal static readonly Converter_160_4 Instance = new Converter_160_4();
    }

    [Serializable]
    internal sealed class Converter_160_5 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_5()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_160_5 Instance = new Converter_160_5();
    }

    [Serializable]
    internal sealed class Converter_160_6 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_6()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_TABLEVIEW(Item);

        internal static readonly Converter_160_6 Instance = new Converter_160_6();
    }

    [Serializable]
    internal sealed class Converter_160_7 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_7()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_160_7 Instance = new Converter_160_7();
    }

    [Serializable]
    internal sealed class Converter_160_8 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_8()
        {
        }
        /// <summary>
        /// Wraps the text as T_PROPERTYTYPE_COMMASEPARATEDFIELDS, a separate case from
        /// COMMASEPARATEDSTRINGS. The input is handled identically, and only the case that results
        /// differs.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDFIELDS(Item);

        internal static readonly Converter_160_8 Instance = new Converter_160_8();
    }

    [Serializable]
    internal sealed class Converter_160_9 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_9()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_160_9 Instance = new Converter_160_9();
    }

    [Serializable]
    internal sealed class Converter_160_10 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_160_10()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_160_10 Instance = new Converter_160_10();
    }

    [Serializable]
    internal sealed class Converter_161 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_161()
        {
        }
        /// <summary>
        /// Builds T_PROPERTYTYPE_STRINGLITERAL from the text as given. Any quote characters in the
        /// lexeme stay part of the string, because Invoke removes nothing.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);

        internal static readonly Converter_161 Instance = new Converter_161();
    }

    [Serializable]
    internal sealed class Converter_162 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_162()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_162 Instance = new Converter_162();
    }

    [Serializable]
    internal sealed class Converter_163 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_163()
        {
        }
        /// <summary>
        /// Keeps the text as T_PROPERTYTYPE_STYLEEXPRESSION. As with the client-side boolean
        /// expression case, nothing here evaluates or splits it.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_STYLEEXPRESSION(Item);

        internal static readonly Converter_163 Instance = new Converter_163();
    }

    [Serializable]
    internal sealed class Converter_165 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_165()
        {
        }
        /// <summary>
        /// Builds the same COMMASEPARATEDSTRINGS case as Converter_151. Again the commas stay
        /// inside the single string.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDSTRINGS(Item);

        internal static readonly Converter_165 Instance = new Converter_165();
    }

    [Serializable]
    internal sealed class Converter_166 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_166()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_TABLEFILTER(Item);

        internal static readonly Converter_166 Instance = new Converter_166();
    }

    [Serializable]
    internal sealed class Converter_167 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_167()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_TABLEVIEW(Item);

        internal static readonly Converter_167 Instance = new Converter_167();
    }

    [Serializable]
    internal sealed class Converter_168 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_168()
        {
        }
        /// <summary>
        /// Produces T_PROPERTYTYPE_LITERALORENUMLITERAL. Nothing here decides between literal and
        /// enum literal, since the string goes into the token unchanged.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_LITERALORENUMLITERAL(Item);

        internal static readonly Converter_168 Instance = new Converter_168();
    }

    [Serializable]
    internal sealed class Converter_169 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_169()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_COMMASEPARATEDFIELDS(Item);

        internal static readonly Converter_169 Instance = new Converter_169();
    }

    [Serializable]
    internal sealed class Converter_170 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_170()
        {
        }
        /// <summary>
        /// Wraps the text as T_PROPERTYTYPE_LABEL. Converter_172_13 builds the same case.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_LABEL(Item);

        internal static readonly Converter_170 Instance = new Converter_170();
    }

    [Serializable]
    internal sealed class Converter_171 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_171()
        {
        }
        /// <summary>
        /// Wraps the text as T_PROPERTYTYPE_MULTILANGUAGE in one piece. Invoke does not split it
        /// into separate values.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);

        internal static readonly Converter_171 Instance = new Converter_171();
    }

    [Serializable]
    internal sealed class Converter_172 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_REFERENCE(Item);

        internal static readonly Converter_172 Instance = new Converter_172();
    }

    [Serializable]
    internal sealed class Converter_172_2 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_2()
        {
        }
        /// <summary>
        /// Builds T_PROPERTYTYPE_TABLERELATION, the only converter in this set that targets this
        /// case.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_TABLERELATION(Item);

        internal static readonly Converter_172_2 Instance = new Converter_172_2();
    }

    [Serializable]
    internal sealed class Converter_172_3 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_3()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);

        internal static readonly Converter_172_3 Instance = new Converter_172_3();
    }

    [Serializable]
    internal sealed class Converter_172_4 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_4()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_172_4 Instance = new Converter_172_4();
    }

    [Serializable]
    internal sealed class Converter_172_5 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_5()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_172_5 Instance = new Converter_172_5();
    }

    [Serializable]
    internal sealed class Converter_172_6 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_6()
        {
        }
        /// <summary>
        /// Produces LITERALORENUMLITERAL like Converter_168, again leaving the text untouched.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_LITERALORENUMLITERAL(Item);

        internal static readonly Converter_172_6 Instance = new Converter_172_6();
    }

    [Serializable]
    internal sealed class Converter_172_7 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_7()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_172_7 Instance = new Converter_172_7();
    }

    [Serializable]
    internal sealed class Converter_172_8 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_8()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_172_8 Instance = new Converter_172_8();
    }

    [Serializable]
    internal sealed class Converter_172_9 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_9()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_172_9 Instance = new Converter_172_9();
    }

    [Serializable]
    internal sealed class Converter_172_10 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_10()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_172_10 Instance = new Converter_172_10();
    }

    [Serializable]
    internal sealed class Converter_172_11 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_11()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        internal static readonly Converter_172_11 Instance = new Converter_172_11();
    }

    [Serializable]
    internal sealed class Converter_172_12 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_12()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_BOOLEAN(Item);

        internal static readonly Converter_172_12 Instance = new Converter_172_12();
    }

    [Serializable]
    internal sealed class Converter_172_13 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_13()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_LABEL(Item);

        internal static readonly Converter_172_13 Instance = new Converter_172_13();
    }

    [Serializable]
    internal sealed class Converter_172_14 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_14()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_MULTILANGUAGE(Item);

        internal static readonly Converter_172_14 Instance = new Converter_172_14();
    }

    [Serializable]
    internal sealed class Converter_172_15 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_15()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_INT32LITERAL(Item);

        internal static readonly Converter_172_15 Instance = new Converter_172_15();
    }

    [Serializable]
    internal sealed class Converter_172_16 : FSharpFunc<string, Parser.token>
    {
        [DebuggerNonUserCode]
        internal Converter_172_16()
        {
        }
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_ENUMLITERAL(Item);

        /// <summary>
        /// Static readonly fields such as this are assigned once during type initialization, before
        /// first use. Concurrent readers therefore all get the same object.
        /// </summary>
        internal static readonly Converter_172_16 Instance = new Converter_172_16();
    }

    [Serializable]
    internal sealed partial class Converter_172_17 : FSharpFunc<string, Parser.token>
    {
        /// <summary>
        /// Internal, empty constructor as in the other converters. Because Invoke reads only its
        /// argument, any instance of this class behaves the same as any other.
        /// </summary>
        [DebuggerNonUserCode]
        internal Converter_172_17()
        {
        }
        /// <summary>
        /// Builds the same STRINGLITERAL case as Converter_161 and Converter_172_3, passing the
        /// text through unchanged.
        /// </summary>
        public override Parser.token Invoke(string Item) => Parser.token.NewT_PROPERTYTYPE_STRINGLITERAL(Item);
    }
  }
}
#pragma warning restore 1591
