/*
 * Models the lifecycle of a package module agent as a closed F#-style union with four cases:
 * Initial, Started, Error and Completed, tagged 0 to 3. The three cases that carry no data are
 * shared singletons, while Error is a subclass that holds the exception that ended the agent.
 * Equality and hashing compare tags first and look further only for Error, where the held
 * exceptions decide the result. IsTerminal and CanProcess read the tag alone to decide whether an
 * agent in a given state may still handle a kind of message.
 */
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using System;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicOperators;
using Str = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Workspace.WorkspacePackageModuleAgentState, string>, Microsoft.FSharp.Core.Unit, string, string>;
namespace Vallavan.Workspace
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [RequireQualifiedAccess]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class WorkspacePackageModuleAgentState : IEquatable<WorkspacePackageModuleAgentState>, IStructuralEquatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspacePackageModuleAgentState _unique_Initial = new WorkspacePackageModuleAgentState(0);

        [DebuggerNonUserCode]
        [DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Workspace.WorkspacePackageModuleAgentState))]
        internal WorkspacePackageModuleAgentState(int _tag) {
            this._tag = _tag;
        }
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static WorkspacePackageModuleAgentState Initial {
            [DebuggerNonUserCode]
            get { return WorkspacePackageModuleAgentState._unique_Initial; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsInitial {
            [DebuggerNonUserCode]
            get { return this.Tag == 0; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspacePackageModuleAgentState _unique_Started = new WorkspacePackageModuleAgentState(1);

        [DebuggerNonUserCode]
        [CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static global::Vallavan.Workspace.WorkspacePackageModuleAgentState Started {
            [DebuggerNonUserCode]
            get { return WorkspacePackageModuleAgentState._unique_Started; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsStarted {
            [DebuggerNonUserCode]
            get { return this.Tag == 1; }
        }
        [Serializable]
        [DebuggerTypeProxy(typeof(global::Vallavan.Workspace.WorkspacePackageModuleAgentState.ErrorDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Error : WorkspacePackageModuleAgentState
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::System.Exception item;
            [DebuggerNonUserCode]
            [DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields, typeof(global::Vallavan.Workspace.WorkspacePackageModuleAgentState))]
            internal Error(global::System.Exception item) : base(2) {
                this.item = item;
            }
            [DebuggerNonUserCode]
            [CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            internal global::System.Exception Item {
                [DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }

        [DebuggerNonUserCode]
        [CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        internal static global::Vallavan.Workspace.WorkspacePackageModuleAgentState NewError(global::System.Exception item) {
            return new WorkspacePackageModuleAgentState.Error(item);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsError {
            [DebuggerNonUserCode]
            get { return this.Tag == 2; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WorkspacePackageModuleAgentState _unique_Completed = new WorkspacePackageModuleAgentState(3);

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static WorkspacePackageModuleAgentState Completed {
            [DebuggerNonUserCode]
            get { return WorkspacePackageModuleAgentState._unique_Completed; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsCompleted {
            [DebuggerNonUserCode]
            get { return this.Tag == 3; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Tag {
            [DebuggerNonUserCode]
            get { return this._tag; }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            // Formats the value with F# structured printing for the DebuggerDisplay attribute,
            // using a different format string than ToString.
            return ExtraTopLevelOperators.PrintFormatToString(
                new Str("%+0.8A")
            ).Invoke(this);
        }

        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString(
                new Str("%+A")
            ).Invoke(this);
        }

        /// <summary>
        /// Nullary cases hash to their tag, so Initial gives 0, Started 1 and Completed 3. For
        /// Error, num is 2 and (2 &lt;&lt; 6) + (2 &gt;&gt; 2) is 128, so the result is -1640531527
        /// + (exceptionHash + 128), computed in unchecked int arithmetic that wraps on overflow.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this != null) {
                int num = 0;
                switch (this.Tag) {
                    case 2: {
                            Error unionCase = (Error)this;
                            num = 2;
                            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Exception>(comp, unionCase.item) + ((num << 6) + (num >> 2)));
                        }
                    default: {
                            return this._tag;
                        }
                }
            }
            return 0;
        }

        /// <summary>
        /// Goes through the comparer overload with F#'s generic equality comparer, so both hashing
        /// paths give the same value for the same case.
        /// </summary>
        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Tags are compared first, so different cases are never equal. For two Error values the
        /// casts rely on tag 2 being used only by Error, and the exceptions are compared through
        /// comp. Two nulls are equal, while null against a value is not.
        /// </summary>
        internal bool Equals(WorkspacePackageModuleAgentState obj, IEqualityComparer comp) {
            if (this != null) {
                if (obj != null) {
                    int num = this._tag;
                    int tag = obj._tag;
                    if (num == tag) {
                        switch (this.Tag) {
                            case 2: {
                                    Error unionCase = (Error)this;
                                    Error otherObj = (Error)obj;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Exception>(comp, unionCase.item, otherObj.item);
                                }
                            default: {
                                    return true;
                                }
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
            else if (obj != null) {
                return false;
            }
            else {
                return true;
            }
        }

        /// <summary>
        /// An argument of any other type, including null, gives false before the typed comparison
        /// runs.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            WorkspacePackageModuleAgentState workspacePackageModuleAgentState;
            if ((workspacePackageModuleAgentState = (obj as WorkspacePackageModuleAgentState)) != null) {
                return this.Equals(workspacePackageModuleAgentState, comp);
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Error and Completed are final states; Initial and Started are not.
        /// </summary>
        internal bool IsTerminal {
            get {
                switch (this.Tag) {
                    case 2:
                    case 3:
                        return true;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// Start is accepted only in Initial, and CompilationUnitParseResult only in Started. Any
        /// other message kind is accepted in every non-terminal state. For example, a Start in
        /// Started falls through to false, and a third message kind arriving in Error or Completed
        /// is refused.
        /// </summary>
        internal bool CanProcess(WorkspacePackageModuleAgentMessage msg) {
            WorkspacePackageModuleAgentMessage workspacePackageModuleAgentMessage;
            if ((workspacePackageModuleAgentMessage = msg) is WorkspacePackageModuleAgentMessage.Start) {
                if (this.Tag == 0) {
                    return true;
                }
            }
            else if (workspacePackageModuleAgentMessage is WorkspacePackageModuleAgentMessage.CompilationUnitParseResult) {
                if (this.Tag == 1) {
                    return true;
                }
            }
            else {
                switch (this.Tag) {
                    case 2:
                    case 3:
                        return false;
                    default:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same tag-then-payload rule as the comparer overload, but Error payloads are compared
        /// with F#'s generic equality intrinsic and no comparer is supplied.
        /// </summary>
        public bool Equals(global::Vallavan.Workspace.WorkspacePackageModuleAgentState obj) {
            if (this != null) {
                if (obj != null) {
                    int num = this._tag;
                    int tag = obj._tag;
                    if (num == tag) {
                        switch (this.Tag) {
                            case 2: {
                                    Error unionCase = (Error)this;
                                    Error otherObj = (Error)obj;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Exception>(unionCase.item, otherObj.item);
                                }
                            default: {
                                    return true;
                                }
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
            else if (obj != null) {
                return false;
            }
            else {
                return true;
            }
        }

        /// <summary>
        /// Object overload: null and non-matching types give false before the typed Equals is
        /// reached.
        /// </summary>
        public sealed override bool Equals(object obj) {
            WorkspacePackageModuleAgentState workspacePackageModuleAgentState;
            if ((workspacePackageModuleAgentState = (obj as WorkspacePackageModuleAgentState)) != null) {
                return this.Equals(workspacePackageModuleAgentState);
            }
            else {
                return false;
            }
        }

        [SpecialName]
        internal class ErrorDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly WorkspacePackageModuleAgentState.Error _obj;
            [DebuggerNonUserCode]
            [DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields, typeof(global::Vallavan.Workspace.WorkspacePackageModuleAgentState))]
            public ErrorDebugView(WorkspacePackageModuleAgentState.Error obj) {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            public global::System.Exception Item {
                [DebuggerNonUserCode]
                get { return this._obj.item; }
            }
        }
    }
}
