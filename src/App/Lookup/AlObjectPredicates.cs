/*
 * Defines two predicates over AlObjectInfo as F# function values, so they can be passed wherever
 * F# code expects a function from an object info to bool. One tests whether a character offset
 * lies inside an object's span. The other tests whether an object has a given type and resolves to
 * a given name. Each keeps its inputs in fields set at construction and reads them on every
 * Invoke.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace App.Lookup
{
    static class AlObjectPredicates
    {
        [global::System.Serializable]
        internal sealed class OffsetWithinObject : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.AlObjectInfo, bool>
        {

            public int offset;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal OffsetWithinObject(int offset)
            {
                this.offset = offset;
            }

            /// <summary>
            /// Both bounds are inclusive: with Start.StartIndex 10 and Stop.StopIndex 20, offsets
            /// 10 and 20 match and 21 does not.
            /// </summary>
            public override bool Invoke(AlObjectInfo o) => o.Start.StartIndex <= offset && o.Stop.StopIndex >= offset;
        }

        [global::System.Serializable]
        internal sealed class ObjectTypeNameMatch : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.AlObjectInfo, bool>
        {


            public Vallavan.Syntax.ObjectType objType;

            public string name;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ObjectTypeNameMatch(Vallavan.Syntax.ObjectType objType, string name)
            {
                this.objType = objType;
                this.name = name;
            }

            /// <summary>
            /// The type is checked first, so TryName runs only for objects of the requested type. A
            /// reference with no name yields ValueNone, which never equals ValueSome(name). F#
            /// generic equality compares the strings ordinally, so case matters.
            /// </summary>
            public override bool Invoke(AlObjectInfo o) =>
                  o.Object.Type == objType
                  && o.Object.Reference is var tupledArg
                  && (Vallavan.Syntax.ReferenceExtensions.TryName(tupledArg) is var matchValue
                  && matchValue.Equals(FSharpValueOption<string>.NewValueSome(name), global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer));
        }
    }
}
