/*
 * Defines a closed set of 119 telemetry event kinds as instances of one sealed class, told apart
 * only by an integer tag from 0 to 118. Each case has three parts: a static readonly field built
 * once with its tag, a public static property that returns that cached object, and an IsX property
 * that tests Tag against the same number. Name turns a tag into a dotted, hyphenated event string
 * through one switch, and FeatureTelemetry.Trigger2 writes that string to the Serilog log, so Name
 * is what ends up in logs. Equality, hashing and ordering all read only the tag, so two instances
 * with the same tag are equal and instances sort by declaration order. The F# attributes on the
 * type present it to F# code as a union with these cases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Site.FeatureTelemetry;
/// <summary>
/// The kinds of telemetry event.
/// </summary>
[global::System.Serializable]
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
[global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public sealed class TelemetryEventKind : global::System.IEquatable<TelemetryEventKind>, global::System.Collections.IStructuralEquatable, global::System.IComparable<TelemetryEventKind>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
    /// <summary>
    /// The tag is the only instance state. IsX, Tag, Name, Equals, CompareTo and GetHashCode all
    /// read it. Being readonly, it cannot be changed after construction, so an instance never
    /// switches case.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Trimming could remove fields, nested types and properties that are reached only through
    /// reflection, such as by the %A formatting that ToString and __DebugDisplay use. This
    /// attribute keeps them.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TelemetryEventKind))]
    [DebuggerNonUserCode]
    internal TelemetryEventKind(int _tag) {
        // The tag is stored without a range check. The constructor is internal, so only this
        // assembly can build instances. A tag outside 0 to 118 matches no IsX property, and Name
        // falls to its default branch for it.
        this._tag = _tag;
    }
    /// <summary>
    /// Built once when the type initializes, with tag 0. Ping hands out this same object on every
    /// call, so comparing two Ping values succeeds on the reference check in Equals before tags are
    /// compared.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_Ping = new TelemetryEventKind(0);
    /// <summary>
    /// Returns the cached tag-0 instance, whose Name is "ping". The CompilationMapping number on
    /// the getter equals the tag, which lets F# tooling map the property to union case 0.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind Ping { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_Ping; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsPing {
        // True for the shared Ping object and for any other instance built with tag 0, because the
        // test reads the tag, not the reference.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 0; }
    }
    /// <summary>
    /// Cached instance for tag 1. Start returns it on every call, so there is only one Start object
    /// unless internal code builds another with tag 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_Start = new TelemetryEventKind(1);
    /// <summary>
    /// Returns the tag-1 instance. Name gives "start" for it, with no dotted group prefix, unlike
    /// most later cases.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind Start { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_Start; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsStart {
        // Compares against 1, the number passed to the constructor for _unique_Start. The two must
        // stay equal or IsStart would report the wrong case.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 1; }
    }
    /// <summary>
    /// Cached instance for tag 2. Because CompareTo orders by tag, Exit sorts after Ping (0) and
    /// Start (1).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_Exit = new TelemetryEventKind(2);
    /// <summary>
    /// Returns the tag-2 instance. Name maps tag 2 to "exit".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind Exit { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_Exit; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsExit {
        // True only when the tag is 2. For the shared Exit object that is the case.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 2; }
    }
    /// <summary>
    /// Cached instance for tag 3, the first case whose Name carries a group prefix,
    /// "perf-metrics.".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_AppStartupPerformance = new TelemetryEventKind(3);
    /// <summary>
    /// Returns the tag-3 instance. Its Name is "perf-metrics.app-startup", which shares its prefix
    /// with tag 14, WorkspaceStartupPerformance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind AppStartupPerformance { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_AppStartupPerformance; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsAppStartupPerformance {
        // Checks for tag 3. As with every IsX property, the comparison goes through Tag, which
        // just returns _tag.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 3; }
    }
    /// <summary>
    /// Cached instance for tag 4. Its property carries no FeatureTelemetry attribute, unlike tag 5,
    /// the next case in the same family.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFromBcDialog = new TelemetryEventKind(4);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFromBcDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFromBcDialog; } }
    /// <summary>
    /// Tag 4's test. Name maps this tag to "open.from-bc-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFromBcDialog {
        // Must stay in step with the 4 passed to the constructor for _unique_OpenFromBcDialog.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 4; }
    }
    /// <summary>
    /// Cached instance for tag 5. Its getter is tagged with
    /// FeatureTelemetry(FeatureEventKind.OpenFromBc). Tags 4, 6, 7 and 8 in the same family carry
    /// no such attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFromBcConnected = new TelemetryEventKind(5);
    /// <summary>
    /// OPENING
    /// OPEN FROM/WITH BUSINESS CENTRAL
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFromBcConnected { [FeatureTelemetry(FeatureEventKind.OpenFromBc)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFromBcConnected; } }
    /// <summary>
    /// Tag 5's test. Name maps this tag to "open.from-bc-connected".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFromBcConnected {
        // True for tag 5 only. Equality works the same way, so an instance equal to
        // OpenFromBcConnected always passes this test.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 5; }
    }
    /// <summary>
    /// Cached instance for tag 6. Name maps it to "open.from-bc-connection-error", one of the error
    /// outcomes in this group.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFromBcConnectionError = new TelemetryEventKind(6);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFromBcConnectionError { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFromBcConnectionError; } }
    /// <summary>
    /// Tag 6's test. It has no FeatureTelemetry attribute on its getter.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFromBcConnectionError {
        // Compares with 6, the constructor argument for _unique_OpenFromBcConnectionError.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 6; }
    }
    /// <summary>
    /// Cached instance for tag 7. Name maps it to "open.from-bc-symbol-files-downloaded".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFromBcSymbolFilesDownloaded = new TelemetryEventKind(7);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFromBcSymbolFilesDownloaded { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFromBcSymbolFilesDownloaded; } }
    /// <summary>
    /// Tag 7's test. The success case is 7, and its failure counterpart follows as 8.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFromBcSymbolFilesDownloaded {
        // True only for tag 7.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 7; }
    }
    /// <summary>
    /// Cached instance for tag 8. Name maps it to "open.from-bc-symbol-files-download-error".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFromBcSymbolFilesDownloadError = new TelemetryEventKind(8);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFromBcSymbolFilesDownloadError { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFromBcSymbolFilesDownloadError; } }
    /// <summary>
    /// Tag 8's test. It is the last of the five from-bc cases, which run from 4 to 8.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFromBcSymbolFilesDownloadError {
        // Compares with 8, the constructor argument for this case's field.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 8; }
    }
    /// <summary>
    /// Cached instance for tag 9. Its Name is "open.workspace". Its getter carries no
    /// FeatureTelemetry attribute. FeatureEventKind.OpenWorkspace is attached to tag 13,
    /// OpenWorkspaceWindow, instead.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenWorkspace = new TelemetryEventKind(9);
    /// <summary>
    /// OPENING
    /// Opening a new workspace
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenWorkspace { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenWorkspace; } }
    /// <summary>
    /// Tag 9's test. It is distinct from IsOpenWorkspaceWindow (13), even though both names start
    /// with OpenWorkspace.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenWorkspace {
        // True for tag 9 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 9; }
    }
    /// <summary>
    /// Cached instance for tag 10. Name maps it to "open.workspace-file-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenWorkspaceFileDialog = new TelemetryEventKind(10);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenWorkspaceFileDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenWorkspaceFileDialog; } }
    /// <summary>
    /// Tag 10's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenWorkspaceFileDialog {
        // Compares with 10. Changing either this number or the constructor argument alone would
        // break IsOpenWorkspaceFileDialog.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 10; }
    }
    /// <summary>
    /// Cached instance for tag 11. Name maps it to "open.workspace-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenWorkspaceDialog = new TelemetryEventKind(11);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenWorkspaceDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenWorkspaceDialog; } }
    /// <summary>
    /// Tag 11's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenWorkspaceDialog {
        // True only when the tag is 11.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 11; }
    }
    /// <summary>
    /// Cached instance for tag 12. Name maps it to "open.package-file-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenPackageFileDialog = new TelemetryEventKind(12);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenPackageFileDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenPackageFileDialog; } }
    /// <summary>
    /// Tag 12's test. Tag 84, OpenPackageCacheDialog, is a separate "open.package-cache-dialog"
    /// event.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenPackageFileDialog {
        // Compares with 12.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 12; }
    }
    /// <summary>
    /// Cached instance for tag 13. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.OpenWorkspace), and Name maps it to
    /// "open.workspace-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenWorkspaceWindow = new TelemetryEventKind(13);
    /// <summary>
    /// OPENING
    /// OPEN WORKSPACE
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenWorkspaceWindow { [FeatureTelemetry(FeatureEventKind.OpenWorkspace)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenWorkspaceWindow; } }
    /// <summary>
    /// Tag 13's test. Its closing counterpart is tag 107, ClosedWorkspaceWindow, named
    /// "closed.workspace-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenWorkspaceWindow {
        // True for tag 13 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 13; }
    }
    /// <summary>
    /// Cached instance for tag 14. It is declared after 13, but in Name's switch its case label
    /// appears before 13's. Label order has no effect on which string a tag gets.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_WorkspaceStartupPerformance = new TelemetryEventKind(14);
    /// <summary>
    /// Returns the tag-14 instance, named "perf-metrics.workspace-startup".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind WorkspaceStartupPerformance { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_WorkspaceStartupPerformance; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsWorkspaceStartupPerformance {
        // Compares with 14.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 14; }
    }
    /// <summary>
    /// Cached instance for tag 15. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.GoToObject), and Name maps it to "goto.object".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_GoToObject = new TelemetryEventKind(15);
    /// <summary>
    /// NAVIGATION USING GO TO OBJECT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind GoToObject { [FeatureTelemetry(FeatureEventKind.GoToObject)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 15)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_GoToObject; } }
    /// <summary>
    /// Tag 15's test. Tags 15, 18, 27, 53 and 55 all share the "goto." prefix in Name.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGoToObject {
        // True for tag 15 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 15; }
    }
    /// <summary>
    /// Cached instance for tag 16. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.RemoteNavigation), the only remoting case with such an
    /// attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_RemotingGoToDefinition = new TelemetryEventKind(16);
    /// <summary>
    /// NAVIGATION
    /// REMOTING GO TO DEFINITION
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind RemotingGoToDefinition { [FeatureTelemetry(FeatureEventKind.RemoteNavigation)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 16)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_RemotingGoToDefinition; } }
    /// <summary>
    /// Tag 16's test. Name maps it to "remoting.goto-definition". The "remoting." group covers tags
    /// 16 and 19 through 22.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRemotingGoToDefinition {
        // Compares with 16.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 16; }
    }
    /// <summary>
    /// Cached instance for tag 17. Name maps it to "navigate-to", with no group prefix.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_NavigateTo = new TelemetryEventKind(17);
    /// <summary>
    /// NAVIGATION
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind NavigateTo { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 17)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_NavigateTo; } }
    /// <summary>
    /// Tag 17's test. The getter has no FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsNavigateTo {
        // True for tag 17 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 17; }
    }
    /// <summary>
    /// Cached instance for tag 18. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.GoToShortcut).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_GoToShortcut = new TelemetryEventKind(18);
    /// <summary>
    /// NAVIGATION
    /// GO TO SHORTCUT KEY
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind GoToShortcut { [FeatureTelemetry(FeatureEventKind.GoToShortcut)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 18)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_GoToShortcut; } }
    /// <summary>
    /// Tag 18's test. Name maps it to "goto.shortcut".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGoToShortcut {
        // Compares with 18.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 18; }
    }
    /// <summary>
    /// Cached instance for tag 19. Name maps it to "remoting.find-object-usages". Its getter has no
    /// FeatureTelemetry attribute, unlike the local FindObjectUsages (29).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_RemotingFindObjectUsages = new TelemetryEventKind(19);
    /// <summary>
    /// NAVIGATION
    /// REMOTING FIND OBJECT USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind RemotingFindObjectUsages { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 19)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_RemotingFindObjectUsages; } }
    /// <summary>
    /// Tag 19's test. It is distinct from IsFindObjectUsages, which checks 29.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRemotingFindObjectUsages {
        // True for tag 19 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 19; }
    }
    /// <summary>
    /// Cached instance for tag 20, the first of three remoting cases without a doc comment.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_RemotingImmediateInsights = new TelemetryEventKind(20);
    /// <summary>
    /// Returns the tag-20 instance, named "remoting.immediate-insights".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind RemotingImmediateInsights { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 20)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_RemotingImmediateInsights; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRemotingImmediateInsights {
        // Compares with 20.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 20; }
    }
    /// <summary>
    /// Cached instance for tag 21.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_RemotingUiAutomation = new TelemetryEventKind(21);
    /// <summary>
    /// Returns the tag-21 instance, named "remoting.ui-automation".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind RemotingUiAutomation { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 21)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_RemotingUiAutomation; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRemotingUiAutomation {
        // True for tag 21 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 21; }
    }
    /// <summary>
    /// Cached instance for tag 22, the last of the remoting cases.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_RemotingWorkspaceDiagnostics = new TelemetryEventKind(22);
    /// <summary>
    /// Returns the tag-22 instance, named "remoting.workspace-diagnostics".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind RemotingWorkspaceDiagnostics { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 22)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_RemotingWorkspaceDiagnostics; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRemotingWorkspaceDiagnostics {
        // Compares with 22.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 22; }
    }
    /// <summary>
    /// Cached instance for tag 23. Its getter carries
    /// FeatureTelemetry(FeatureEventKind.CodeLineMarking). ClearCodeline (24) carries the same one,
    /// so two event kinds share a single FeatureEventKind.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_MarkCodeline = new TelemetryEventKind(23);
    /// <summary>
    /// CODELINES
    /// MARK CODELINE
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind MarkCodeline { [FeatureTelemetry(FeatureEventKind.CodeLineMarking)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 23)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_MarkCodeline; } }
    /// <summary>
    /// Tag 23's test. Name maps it to "mark-codeline".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsMarkCodeline {
        // True for tag 23 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 23; }
    }
    /// <summary>
    /// Cached instance for tag 24. Its FeatureTelemetry value is the same CodeLineMarking as tag
    /// 23, but Equals still tells the two apart by tag.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ClearCodeline = new TelemetryEventKind(24);
    /// <summary>
    /// CODELINES
    /// CLEAR CODELINE
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ClearCodeline { [FeatureTelemetry(FeatureEventKind.CodeLineMarking)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 24)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ClearCodeline; } }
    /// <summary>
    /// Tag 24's test. Name maps it to "clear-codeline".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsClearCodeline {
        // Compares with 24.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 24; }
    }
    /// <summary>
    /// Cached instance for tag 25. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.CodelineCopyToClipboard).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodelineCopyToClipboard = new TelemetryEventKind(25);
    /// <summary>
    /// CODELINES
    /// CODELINE COPY TO CLIPBOARD
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodelineCopyToClipboard { [FeatureTelemetry(FeatureEventKind.CodelineCopyToClipboard)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 25)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodelineCopyToClipboard; } }
    /// <summary>
    /// Tag 25's test. Name maps it to "codeline.copy-to-clipboard", sharing the "codeline." prefix
    /// with tag 26.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodelineCopyToClipboard {
        // True for tag 25 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 25; }
    }
    /// <summary>
    /// Cached instance for tag 26. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.CodelineCopyToNewWindow).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodelineCopyToNewWindow = new TelemetryEventKind(26);
    /// <summary>
    /// CODELINES
    /// CODELINES COPY TO NEW WINDOW
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodelineCopyToNewWindow { [FeatureTelemetry(FeatureEventKind.CodelineCopyToNewWindow)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 26)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodelineCopyToNewWindow; } }
    /// <summary>
    /// Tag 26's test. Name maps it to "codeline.copy-to-new-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodelineCopyToNewWindow {
        // Compares with 26.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 26; }
    }
    /// <summary>
    /// Cached instance for tag 27. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.GoToLineInVsCode), and its Name falls in the "goto."
    /// group.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_GoToLineInVsCode = new TelemetryEventKind(27);
    /// <summary>
    /// CODELINES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind GoToLineInVsCode { [FeatureTelemetry(FeatureEventKind.GoToLineInVsCode)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 27)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_GoToLineInVsCode; } }
    /// <summary>
    /// Tag 27's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGoToLineInVsCode {
        // True for tag 27 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 27; }
    }
    /// <summary>
    /// Cached instance for tag 28. Name maps it to "open.find-built-in-function-usages-window". It
    /// has no FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFindBuiltInFunctionUsagesWindow = new TelemetryEventKind(28);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFindBuiltInFunctionUsagesWindow { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 28)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFindBuiltInFunctionUsagesWindow; } }
    /// <summary>
    /// Tag 28's test. Tag 31 spells the same words as "builtin" in its Name, so a search over log
    /// names has to match both spellings.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFindBuiltInFunctionUsagesWindow {
        // Compares with 28.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 28; }
    }
    /// <summary>
    /// Cached instance for tag 29. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindObjectUsages).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_FindObjectUsages = new TelemetryEventKind(29);
    /// <summary>
    /// OBJECT USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind FindObjectUsages { [FeatureTelemetry(FeatureEventKind.FindObjectUsages)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 29)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_FindObjectUsages; } }
    /// <summary>
    /// Tag 29's test. Name maps it to "find-object-usages".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFindObjectUsages {
        // True for tag 29 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 29; }
    }
    /// <summary>
    /// Cached instance for tag 30. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindDeclarationUsages).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_FindDeclarationUsages = new TelemetryEventKind(30);
    /// <summary>
    /// DECLARATION USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind FindDeclarationUsages { [FeatureTelemetry(FeatureEventKind.FindDeclarationUsages)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 30)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_FindDeclarationUsages; } }
    /// <summary>
    /// Tag 30's test. Name maps it to "find-declaration-usages".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFindDeclarationUsages {
        // Compares with 30.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 30; }
    }
    /// <summary>
    /// Cached instance for tag 31. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindBuiltInFunctionObjectUsages).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_FindBuiltInFunctionObjectUsages = new TelemetryEventKind(31);
    /// <summary>
    /// BUILT-IN FUNCTION OBJECT USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind FindBuiltInFunctionObjectUsages { [FeatureTelemetry(FeatureEventKind.FindBuiltInFunctionObjectUsages)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 31)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_FindBuiltInFunctionObjectUsages; } }
    /// <summary>
    /// Tag 31's test. Name maps it to "find-builtin-function-object-usages".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFindBuiltInFunctionObjectUsages {
        // True for tag 31 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 31; }
    }
    /// <summary>
    /// Cached instance for tag 32. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.UsagesFieldFilterChange). The attribute drops the "Window"
    /// that appears in the property name.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_UsagesWindowFieldFilterChange = new TelemetryEventKind(32);
    /// <summary>
    /// OBJECT USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind UsagesWindowFieldFilterChange { [FeatureTelemetry(FeatureEventKind.UsagesFieldFilterChange)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 32)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_UsagesWindowFieldFilterChange; } }
    /// <summary>
    /// Tag 32's test. Name maps it to "usages-window.field-filter-change". The "usages-window."
    /// prefix covers tags 32 to 35.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsUsagesWindowFieldFilterChange {
        // Compares with 32.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 32; }
    }
    /// <summary>
    /// Cached instance for tag 33. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.UsagesTemporaryFilterChange).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_UsagesWindowTemporaryFilterChange = new TelemetryEventKind(33);
    /// <summary>
    /// OBJECT USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind UsagesWindowTemporaryFilterChange { [FeatureTelemetry(FeatureEventKind.UsagesTemporaryFilterChange)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 33)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_UsagesWindowTemporaryFilterChange; } }
    /// <summary>
    /// Tag 33's test. Name maps it to "usages-window.temporary-filter-change".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsUsagesWindowTemporaryFilterChange {
        // True for tag 33 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 33; }
    }
    /// <summary>
    /// Cached instance for tag 34. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.UsagesCopyToClipboard).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_UsagesWindowCopyToClipboard = new TelemetryEventKind(34);
    /// <summary>
    /// OBJECT USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind UsagesWindowCopyToClipboard { [FeatureTelemetry(FeatureEventKind.UsagesCopyToClipboard)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 34)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_UsagesWindowCopyToClipboard; } }
    /// <summary>
    /// Tag 34's test. Name maps it to "usages-window.copy-to-clipboard".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsUsagesWindowCopyToClipboard {
        // Compares with 34.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 34; }
    }
    /// <summary>
    /// Cached instance for tag 35. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.NamespaceToNamespaceObjectUsages).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_NamespaceToNamespaceObjectUsages = new TelemetryEventKind(35);
    /// <summary>
    /// NAMESPACE TO NAMESPACE OBJECT USAGES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind NamespaceToNamespaceObjectUsages { [FeatureTelemetry(FeatureEventKind.NamespaceToNamespaceObjectUsages)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 35)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_NamespaceToNamespaceObjectUsages; } }
    /// <summary>
    /// Tag 35's test. Its Name, "usages-window.namespace-to-namespace-object-usages", puts it in
    /// the usages-window group even though the property name does not contain that word.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsNamespaceToNamespaceObjectUsages {
        // True for tag 35 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 35; }
    }
    /// <summary>
    /// Cached instance for tag 36, the first of seven "codegraph." cases, which run from 36 to 42.
    /// None of them has a FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodegraphStart = new TelemetryEventKind(36);
    /// <summary>
    /// Returns the tag-36 instance, named "codegraph.start".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodegraphStart { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 36)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodegraphStart; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodegraphStart {
        // Compares with 36.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 36; }
    }
    /// <summary>
    /// Cached instance for tag 37.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodegraphStop = new TelemetryEventKind(37);
    /// <summary>
    /// Returns the tag-37 instance, named "codegraph.stop".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodegraphStop { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 37)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodegraphStop; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodegraphStop {
        // True for tag 37 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 37; }
    }
    /// <summary>
    /// Cached instance for tag 38.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodegraphRestart = new TelemetryEventKind(38);
    /// <summary>
    /// Returns the tag-38 instance, named "codegraph.restart".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodegraphRestart { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 38)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodegraphRestart; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodegraphRestart {
        // Compares with 38.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 38; }
    }
    /// <summary>
    /// Cached instance for tag 39.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodegraphRunning = new TelemetryEventKind(39);
    /// <summary>
    /// Returns the tag-39 instance, named "codegraph.running".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodegraphRunning { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 39)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodegraphRunning; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodegraphRunning {
        // True for tag 39 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 39; }
    }
    /// <summary>
    /// Cached instance for tag 40.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodegraphExportingTriples = new TelemetryEventKind(40);
    /// <summary>
    /// Returns the tag-40 instance, named "codegraph.exporting-triples".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodegraphExportingTriples { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 40)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodegraphExportingTriples; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodegraphExportingTriples {
        // Compares with 40.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 40; }
    }
    /// <summary>
    /// Cached instance for tag 41.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodegraphStartingService = new TelemetryEventKind(41);
    /// <summary>
    /// Returns the tag-41 instance, named "codegraph.starting-service".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodegraphStartingService { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 41)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodegraphStartingService; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodegraphStartingService {
        // True for tag 41 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 41; }
    }
    /// <summary>
    /// Cached instance for tag 42, the last codegraph case.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodegraphStartupError = new TelemetryEventKind(42);
    /// <summary>
    /// Returns the tag-42 instance, named "codegraph.startup-error".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodegraphStartupError { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 42)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodegraphStartupError; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodegraphStartupError {
        // Compares with 42.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 42; }
    }
    /// <summary>
    /// Cached instance for tag 43. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindFlowsFrom).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFindFlowsFromWindow = new TelemetryEventKind(43);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFindFlowsFromWindow { [FeatureTelemetry(FeatureEventKind.FindFlowsFrom)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 43)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFindFlowsFromWindow; } }
    /// <summary>
    /// Tag 43's test. Name maps it to "open.find-flows.from-window", a name with three dotted
    /// parts.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFindFlowsFromWindow {
        // True for tag 43 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 43; }
    }
    /// <summary>
    /// Cached instance for tag 44. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindFlowsTo).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFindFlowsToWindow = new TelemetryEventKind(44);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFindFlowsToWindow { [FeatureTelemetry(FeatureEventKind.FindFlowsTo)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 44)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFindFlowsToWindow; } }
    /// <summary>
    /// Tag 44's test. Name maps it to "open.find-flows.to-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFindFlowsToWindow {
        // Compares with 44.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 44; }
    }
    /// <summary>
    /// Cached instance for tag 45. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindShortestPath).
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFindShortestPathWindow = new TelemetryEventKind(45);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFindShortestPathWindow { [FeatureTelemetry(FeatureEventKind.FindShortestPath)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 45)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFindShortestPathWindow; } }
    /// <summary>
    /// Tag 45's test. Name maps it to "open.find-shortest-path.window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFindShortestPathWindow {
        // True for tag 45 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 45; }
    }
    /// <summary>
    /// Cached instance for tag 46. Its getter has no FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenReachableCommittingWindow = new TelemetryEventKind(46);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenReachableCommittingWindow { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 46)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenReachableCommittingWindow; } }
    /// <summary>
    /// Tag 46's test. Name maps it to "open.reachable-committing.window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenReachableCommittingWindow {
        // Compares with 46.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 46; }
    }
    /// <summary>
    /// Cached instance for tag 47. Its getter has no FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenReachableRimdingWindow = new TelemetryEventKind(47);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenReachableRimdingWindow { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 47)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenReachableRimdingWindow; } }
    /// <summary>
    /// Tag 47's test. Name maps it to "open.reachable-rimding.window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenReachableRimdingWindow {
        // True for tag 47 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 47; }
    }
    /// <summary>
    /// Cached instance for tag 48. In Name's switch, its case label is placed after 49's. That
    /// order does not change the result.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenProceduralGraphFromWindow = new TelemetryEventKind(48);
    /// <summary>
    /// Returns the tag-48 instance. It is tagged
    /// FeatureTelemetry(FeatureEventKind.OutboundProceduralFlowGraph) and named
    /// "open.procedural-graph-from.window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenProceduralGraphFromWindow { [FeatureTelemetry(FeatureEventKind.OutboundProceduralFlowGraph)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 48)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenProceduralGraphFromWindow; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenProceduralGraphFromWindow {
        // Compares with 48.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 48; }
    }
    /// <summary>
    /// Cached instance for tag 49.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenProceduralGraphToWindow = new TelemetryEventKind(49);
    /// <summary>
    /// Returns the tag-49 instance. It is tagged
    /// FeatureTelemetry(FeatureEventKind.InboundProceduralFlowGraph) and named
    /// "open.procedural-graph-to.window". So "To" pairs with Inbound and "From" (48) pairs with
    /// Outbound.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenProceduralGraphToWindow { [FeatureTelemetry(FeatureEventKind.InboundProceduralFlowGraph)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 49)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenProceduralGraphToWindow; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenProceduralGraphToWindow {
        // True for tag 49 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 49; }
    }
    /// <summary>
    /// Cached instance for tag 50. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.RimdOverview), but Name maps tag 50 to
    /// "open.rimd-details.window". Log searches have to use that string, not "overview".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenRimdOverviewWindow = new TelemetryEventKind(50);
    /// <summary>
    /// OPENING
    /// APP: OPEN RIMD OVERVIEW
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenRimdOverviewWindow { [FeatureTelemetry(FeatureEventKind.RimdOverview)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 50)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenRimdOverviewWindow; } }
    /// <summary>
    /// Tag 50's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenRimdOverviewWindow {
        // Compares with 50.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 50; }
    }
    /// <summary>
    /// Cached instance for tag 51. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindReachableCommitting), and Name maps it to
    /// "open.commit-details.window".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenCommitDetailsWindow = new TelemetryEventKind(51);
    /// <summary>
    /// OPENING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenCommitDetailsWindow { [FeatureTelemetry(FeatureEventKind.FindReachableCommitting)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 51)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenCommitDetailsWindow; } }
    /// <summary>
    /// Tag 51's test. It is distinct from tag 46, OpenReachableCommittingWindow, which has no
    /// attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenCommitDetailsWindow {
        // True for tag 51 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 51; }
    }
    /// <summary>
    /// Cached instance for tag 52. Name maps it to "open.position-dialog". The event that follows
    /// it is tag 53, GoToPosition.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenPositionDialog = new TelemetryEventKind(52);
    /// <summary>
    /// NAVIGATION
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenPositionDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 52)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenPositionDialog; } }
    /// <summary>
    /// Tag 52's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenPositionDialog {
        // Compares with 52.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 52; }
    }
    /// <summary>
    /// Cached instance for tag 53. Name maps it to "goto.position". Its getter has no
    /// FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_GoToPosition = new TelemetryEventKind(53);
    /// <summary>
    /// NAVIGATION
    /// GO TO
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind GoToPosition { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 53)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_GoToPosition; } }
    /// <summary>
    /// Tag 53's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGoToPosition {
        // True for tag 53 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 53; }
    }
    /// <summary>
    /// Cached instance for tag 54. Name maps it to "open.prism-path-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenPrismPathDialog = new TelemetryEventKind(54);
    /// <summary>
    /// GO TO PRISM PATH
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenPrismPathDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 54)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenPrismPathDialog; } }
    /// <summary>
    /// Tag 54's test. It pairs with 55, which is the navigation itself.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenPrismPathDialog {
        // Compares with 54.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 54; }
    }
    /// <summary>
    /// Cached instance for tag 55. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.GoToPrismPath), and Name maps it to "goto.prism-path".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_GoToPrismPath = new TelemetryEventKind(55);
    /// <summary>
    /// GO TO PRISM PATH
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind GoToPrismPath { [FeatureTelemetry(FeatureEventKind.GoToPrismPath)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 55)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_GoToPrismPath; } }
    /// <summary>
    /// Tag 55's test. The dialog-opening tag 54 carries no attribute, so only this half of the pair
    /// is tagged.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGoToPrismPath {
        // True for tag 55 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 55; }
    }
    /// <summary>
    /// Cached instance for tag 56. Name maps it to "open.free-text-search-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFreeTextSearchDialog = new TelemetryEventKind(56);
    /// <summary>
    /// FREE TEXT SEARCH
    /// APP: OPEN FREE TEXT SEARCH DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFreeTextSearchDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 56)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFreeTextSearchDialog; } }
    /// <summary>
    /// Tag 56's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFreeTextSearchDialog {
        // Compares with 56.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 56; }
    }
    /// <summary>
    /// Cached instance for tag 57. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FreeTextSearch), and Name maps it to "free-text-search".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_FreeTextSearch = new TelemetryEventKind(57);
    /// <summary>
    /// FREE TEXT SEARCH
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind FreeTextSearch { [FeatureTelemetry(FeatureEventKind.FreeTextSearch)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 57)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_FreeTextSearch; } }
    /// <summary>
    /// Tag 57's test. Cases 56 to 63 follow one pattern: an untagged open-dialog event, then the
    /// tagged action event.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFreeTextSearch {
        // True for tag 57 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 57; }
    }
    /// <summary>
    /// Cached instance for tag 58. Name maps it to "open.find-fields-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFindFieldsDialog = new TelemetryEventKind(58);
    /// <summary>
    /// FIND FIELDS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFindFieldsDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 58)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFindFieldsDialog; } }
    /// <summary>
    /// Tag 58's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFindFieldsDialog {
        // Compares with 58.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 58; }
    }
    /// <summary>
    /// Cached instance for tag 59. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindFields), and Name maps it to "find-fields".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_FindFields = new TelemetryEventKind(59);
    /// <summary>
    /// FIND FIELDS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind FindFields { [FeatureTelemetry(FeatureEventKind.FindFields)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 59)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_FindFields; } }
    /// <summary>
    /// Tag 59's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFindFields {
        // True for tag 59 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 59; }
    }
    /// <summary>
    /// Cached instance for tag 60. Name maps it to "open.find-procedures-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFindProceduresDialog = new TelemetryEventKind(60);
    /// <summary>
    /// FIND PROCEDURES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFindProceduresDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 60)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFindProceduresDialog; } }
    /// <summary>
    /// Tag 60's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFindProceduresDialog {
        // Compares with 60.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 60; }
    }
    /// <summary>
    /// Cached instance for tag 61. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindProcedures), and Name maps it to "find-procedures".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_FindProcedures = new TelemetryEventKind(61);
    /// <summary>
    /// FIND PROCEDURES
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind FindProcedures { [FeatureTelemetry(FeatureEventKind.FindProcedures)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 61)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_FindProcedures; } }
    /// <summary>
    /// Tag 61's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFindProcedures {
        // True for tag 61 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 61; }
    }
    /// <summary>
    /// Cached instance for tag 62. Name maps it to "open.find-publishers-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFindPublishersDialog = new TelemetryEventKind(62);
    /// <summary>
    /// FIND PUBLISHERS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFindPublishersDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 62)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFindPublishersDialog; } }
    /// <summary>
    /// Tag 62's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFindPublishersDialog {
        // Compares with 62.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 62; }
    }
    /// <summary>
    /// Cached instance for tag 63. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.FindPublishers), and Name maps it to "find-publishers".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_FindPublishers = new TelemetryEventKind(63);
    /// <summary>
    /// FIND PUBLISHERS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind FindPublishers { [FeatureTelemetry(FeatureEventKind.FindPublishers)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 63)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_FindPublishers; } }
    /// <summary>
    /// Tag 63's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFindPublishers {
        // True for tag 63 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 63; }
    }
    /// <summary>
    /// Cached instance for tag 64. Name maps it to "view-choice.start". It is not the same event as
    /// Start (tag 1), which is named "start".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_StartView = new TelemetryEventKind(64);
    /// <summary>
    /// START
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind StartView { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 64)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_StartView; } }
    /// <summary>
    /// Tag 64's test. The "view-choice." prefix covers tags 64, 65, 67, 68 and 69, but not 66.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsStartView {
        // Compares with 64.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 64; }
    }
    /// <summary>
    /// Cached instance for tag 65. Name maps it to "view-choice.object". Its getter has no
    /// FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ObjectView = new TelemetryEventKind(65);
    /// <summary>
    /// OBJECT INDEX VIEW
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ObjectView { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 65)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ObjectView; } }
    /// <summary>
    /// Tag 65's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsObjectView {
        // True for tag 65 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 65; }
    }
    /// <summary>
    /// Cached instance for tag 66. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ObjectIndexViewSettings), and Name maps it to
    /// "object-index.change-setting", the example name given for Trigger2.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ObjectIndexViewSettings = new TelemetryEventKind(66);
    /// <summary>
    /// OBJECT INDEX VIEW
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ObjectIndexViewSettings { [FeatureTelemetry(FeatureEventKind.ObjectIndexViewSettings)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 66)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ObjectIndexViewSettings; } }
    /// <summary>
    /// Tag 66's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsObjectIndexViewSettings {
        // Compares with 66.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 66; }
    }
    /// <summary>
    /// Cached instance for tag 67. Name maps it to "view-choice.extended". Its getter has no
    /// FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ExtendedObjectView = new TelemetryEventKind(67);
    /// <summary>
    /// EXTENDED OBJECT VIEW
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ExtendedObjectView { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 67)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ExtendedObjectView; } }
    /// <summary>
    /// Tag 67's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsExtendedObjectView {
        // True for tag 67 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 67; }
    }
    /// <summary>
    /// Cached instance for tag 68. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.DependencyView), and Name maps it to
    /// "view-choice.dependency".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_DependencyView = new TelemetryEventKind(68);
    /// <summary>
    /// DEPENDENCY VIEW
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind DependencyView { [FeatureTelemetry(FeatureEventKind.DependencyView)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 68)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_DependencyView; } }
    /// <summary>
    /// Tag 68's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDependencyView {
        // Compares with 68.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 68; }
    }
    /// <summary>
    /// Cached instance for tag 69.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_SourceView = new TelemetryEventKind(69);
    /// <summary>
    /// Returns the tag-69 instance. It is tagged FeatureTelemetry(FeatureEventKind.SourceView) and
    /// named "view-choice.source".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind SourceView { [FeatureTelemetry(FeatureEventKind.SourceView)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 69)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_SourceView; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsSourceView {
        // True for tag 69 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 69; }
    }
    /// <summary>
    /// Cached instance for tag 70. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.TriggerEvent), and Name maps it to "using.trigger-event".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_UsingTriggerEvent = new TelemetryEventKind(70);
    /// <summary>
    /// APP: USING TRIGGER EVENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind UsingTriggerEvent { [FeatureTelemetry(FeatureEventKind.TriggerEvent)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 70)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_UsingTriggerEvent; } }
    /// <summary>
    /// Tag 70's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsUsingTriggerEvent {
        // Compares with 70.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 70; }
    }
    /// <summary>
    /// Cached instance for tag 71. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ImportedExtensionDeclaration), and Name maps it to
    /// "using-imported.declaration". Neither string contains the word "extension" from the property
    /// name.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_UsingImportedExtension = new TelemetryEventKind(71);
    /// <summary>
    /// APP: USING IMPORTED EXTENSION
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind UsingImportedExtension { [FeatureTelemetry(FeatureEventKind.ImportedExtensionDeclaration)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 71)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_UsingImportedExtension; } }
    /// <summary>
    /// Tag 71's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsUsingImportedExtension {
        // True for tag 71 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 71; }
    }
    /// <summary>
    /// Cached instance for tag 72. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ObjectDependencies), and Name maps it to
    /// "open.save-object-dependencies-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenSaveObjectDependenciesDialog = new TelemetryEventKind(72);
    /// <summary>
    /// OBJECT DEPENDENCIES
    /// APP: OPEN SAVE OBJECT DEPENDENCIES DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenSaveObjectDependenciesDialog { [FeatureTelemetry(FeatureEventKind.ObjectDependencies)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 72)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenSaveObjectDependenciesDialog; } }
    /// <summary>
    /// Tag 72's test. It is distinct from tag 94, OpenObjectDependenciesWindow, which has no
    /// attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenSaveObjectDependenciesDialog {
        // Compares with 72.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 72; }
    }
    /// <summary>
    /// Cached instance for tag 73. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.UnreferencedObjects), and Name maps it to
    /// "open.save-unreferenced-objects-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenSaveUnreferencedObjectsDialog = new TelemetryEventKind(73);
    /// <summary>
    /// UNREFERENCED OBJECTS
    /// APP: OPEN SAVE UNREFERENCED OBJECTS DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenSaveUnreferencedObjectsDialog { [FeatureTelemetry(FeatureEventKind.UnreferencedObjects)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 73)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenSaveUnreferencedObjectsDialog; } }
    /// <summary>
    /// Tag 73's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenSaveUnreferencedObjectsDialog {
        // True for tag 73 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 73; }
    }
    /// <summary>
    /// Cached instance for tag 74. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.OnPremProcedureUsages), and Name maps it to
    /// "open.save-on-prem-procedure-usages-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenSaveOnPremProcedureUsagesDialog = new TelemetryEventKind(74);
    /// <summary>
    /// PROCEDURE USAGES
    /// APP: OPEN SAVE ON-PREM PROCEDURE USAGES DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenSaveOnPremProcedureUsagesDialog { [FeatureTelemetry(FeatureEventKind.OnPremProcedureUsages)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 74)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenSaveOnPremProcedureUsagesDialog; } }
    /// <summary>
    /// Tag 74's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenSaveOnPremProcedureUsagesDialog {
        // Compares with 74.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 74; }
    }
    /// <summary>
    /// Cached instance for tag 75.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenOutlineWindow = new TelemetryEventKind(75);
    /// <summary>
    /// Returns the tag-75 instance. It is tagged FeatureTelemetry(FeatureEventKind.Outline) and
    /// named "open.outline-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenOutlineWindow { [FeatureTelemetry(FeatureEventKind.Outline)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 75)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenOutlineWindow; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenOutlineWindow {
        // True for tag 75 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 75; }
    }
    /// <summary>
    /// Cached instance for tag 76. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.OutlineFilterChange), and Name maps it to
    /// "change-outline-filters". The verb comes first there, unlike most other names.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OutlineFilterChange = new TelemetryEventKind(76);
    /// <summary>
    /// APP: CHANGE OUTLINE FILTERS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OutlineFilterChange { [FeatureTelemetry(FeatureEventKind.OutlineFilterChange)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 76)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OutlineFilterChange; } }
    /// <summary>
    /// Tag 76's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOutlineFilterChange {
        // Compares with 76.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 76; }
    }
    /// <summary>
    /// Cached instance for tag 77.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_EventSubscriberSourceGenerated = new TelemetryEventKind(77);
    /// <summary>
    /// Returns the tag-77 instance. It is tagged
    /// FeatureTelemetry(FeatureEventKind.EventSubscriberSourceGenerated) and named
    /// "event-subscriber-source-generated".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind EventSubscriberSourceGenerated { [FeatureTelemetry(FeatureEventKind.EventSubscriberSourceGenerated)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 77)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_EventSubscriberSourceGenerated; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsEventSubscriberSourceGenerated {
        // True for tag 77 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 77; }
    }
    /// <summary>
    /// Cached instance for tag 78. Its getter has no FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenCodeFragmentWindow = new TelemetryEventKind(78);
    /// <summary>
    /// Returns the tag-78 instance, named "open.code-fragment-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenCodeFragmentWindow { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 78)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenCodeFragmentWindow; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenCodeFragmentWindow {
        // Compares with 78.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 78; }
    }
    /// <summary>
    /// Cached instance for tag 79. In Name's switch, its case label sits among the open.* window
    /// cases near 28, far from its own position in the declarations.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenTransferFieldsDialog = new TelemetryEventKind(79);
    /// <summary>
    /// Returns the tag-79 instance. It is tagged FeatureTelemetry(FeatureEventKind.TransferFields)
    /// and named "open.transfer-fields-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenTransferFieldsDialog { [FeatureTelemetry(FeatureEventKind.TransferFields)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 79)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenTransferFieldsDialog; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenTransferFieldsDialog {
        // True for tag 79 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 79; }
    }
    /// <summary>
    /// Cached instance for tag 80. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ViewDocumentation), and Name maps it to
    /// "open.documentation-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenDocumentationDialog = new TelemetryEventKind(80);
    /// <summary>
    /// DOCUMENTATION
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenDocumentationDialog { [FeatureTelemetry(FeatureEventKind.ViewDocumentation)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 80)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenDocumentationDialog; } }
    /// <summary>
    /// Tag 80's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenDocumentationDialog {
        // Compares with 80.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 80; }
    }
    /// <summary>
    /// Cached instance for tag 81. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ModuleGraph), and Name maps it to
    /// "open.module-graph-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenModuleGraphWindow = new TelemetryEventKind(81);
    /// <summary>
    /// MODULE GRAPH
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenModuleGraphWindow { [FeatureTelemetry(FeatureEventKind.ModuleGraph)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 81)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenModuleGraphWindow; } }
    /// <summary>
    /// Tag 81's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenModuleGraphWindow {
        // True for tag 81 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 81; }
    }
    /// <summary>
    /// Cached instance for tag 82. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.TableRelations), and Name maps it to
    /// "open.explore-table-relations-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenExploreTableRelationsWindow = new TelemetryEventKind(82);
    /// <summary>
    /// TABLE RELATIONS
    /// APP: OPEN EXPLORE TABLE RELATIONS WINDOW
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenExploreTableRelationsWindow { [FeatureTelemetry(FeatureEventKind.TableRelations)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 82)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenExploreTableRelationsWindow; } }
    /// <summary>
    /// Tag 82's test. It pairs with 83, the in-window node action.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenExploreTableRelationsWindow {
        // Compares with 82.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 82; }
    }
    /// <summary>
    /// Cached instance for tag 83. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ExploreTableRelationsNode), and Name maps it to
    /// "explore-table-relations-node", with no "open." prefix.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ExploreTableRelationsNode = new TelemetryEventKind(83);
    /// <summary>
    /// TABLE RELATIONS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ExploreTableRelationsNode { [FeatureTelemetry(FeatureEventKind.ExploreTableRelationsNode)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 83)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ExploreTableRelationsNode; } }
    /// <summary>
    /// Tag 83's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsExploreTableRelationsNode {
        // True for tag 83 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 83; }
    }
    /// <summary>
    /// Cached instance for tag 84. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ViewPackageCache), and Name maps it to
    /// "open.package-cache-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenPackageCacheDialog = new TelemetryEventKind(84);
    /// <summary>
    /// APP: VIEW PACKAGE CACHE
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenPackageCacheDialog { [FeatureTelemetry(FeatureEventKind.ViewPackageCache)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 84)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenPackageCacheDialog; } }
    /// <summary>
    /// Tag 84's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenPackageCacheDialog {
        // Compares with 84.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 84; }
    }
    /// <summary>
    /// Cached instance for tag 85. Name maps it to "open.feedback-dialog". Its getter has no
    /// FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenFeedbackDialog = new TelemetryEventKind(85);
    /// <summary>
    /// SEND FEEDBACK
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenFeedbackDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 85)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenFeedbackDialog; } }
    /// <summary>
    /// Tag 85's test. The follow-up send action is tag 86.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenFeedbackDialog {
        // True for tag 85 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 85; }
    }
    /// <summary>
    /// Cached instance for tag 86. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.SendFeedback), and Name maps it to "send-feedback".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_SendFeedback = new TelemetryEventKind(86);
    /// <summary>
    /// SEND FEEDBACK
    /// APP: SEND FEEDBACK
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind SendFeedback { [FeatureTelemetry(FeatureEventKind.SendFeedback)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 86)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_SendFeedback; } }
    /// <summary>
    /// Tag 86's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsSendFeedback {
        // Compares with 86.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 86; }
    }
    /// <summary>
    /// Cached instance for tag 87. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.ViewSettings), and Name maps it to "open.settings-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenSettingsDialog = new TelemetryEventKind(87);
    /// <summary>
    /// SETTINGS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenSettingsDialog { [FeatureTelemetry(FeatureEventKind.ViewSettings)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 87)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenSettingsDialog; } }
    /// <summary>
    /// Tag 87's test. Saving is the separate untagged case 88.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenSettingsDialog {
        // True for tag 87 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 87; }
    }
    /// <summary>
    /// Cached instance for tag 88. Name maps it to "save-settings". Its getter has no
    /// FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_SaveSettings = new TelemetryEventKind(88);
    /// <summary>
    /// SETTINGS
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind SaveSettings { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 88)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_SaveSettings; } }
    /// <summary>
    /// Tag 88's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsSaveSettings {
        // Compares with 88.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 88; }
    }
    /// <summary>
    /// Cached instance for tag 89. Name maps it to "open.about-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenAboutDialog = new TelemetryEventKind(89);
    /// <summary>
    /// ABOUT PRISM-SITE
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenAboutDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 89)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenAboutDialog; } }
    /// <summary>
    /// Tag 89's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenAboutDialog {
        // True for tag 89 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 89; }
    }
    /// <summary>
    /// Cached instance for tag 90. Name maps it to "open.diagnostics-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenDiagnosticsDialog = new TelemetryEventKind(90);
    /// <summary>
    /// DIAGNOSTICS
    /// APP: OPEN DIAGNOSTICS DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenDiagnosticsDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 90)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenDiagnosticsDialog; } }
    /// <summary>
    /// Tag 90's test. It is distinct from 91, the graph diagnostics dialog, and from 22, remoting
    /// workspace diagnostics.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenDiagnosticsDialog {
        // Compares with 90.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 90; }
    }
    /// <summary>
    /// Cached instance for tag 91. Name maps it to "open.graph-diagnostics-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenGraphDiagnosticsDialog = new TelemetryEventKind(91);
    /// <summary>
    /// DIAGNOSTICS
    /// APP: OPEN GRAPH DIAGNOSTICS DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenGraphDiagnosticsDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 91)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenGraphDiagnosticsDialog; } }
    /// <summary>
    /// Tag 91's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenGraphDiagnosticsDialog {
        // True for tag 91 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 91; }
    }
    /// <summary>
    /// Cached instance for tag 92. Name maps it to "open.workspace-explorer-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenWorkspaceExplorerDialog = new TelemetryEventKind(92);
    /// <summary>
    /// WORKSPACE EXPLORER
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenWorkspaceExplorerDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 92)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenWorkspaceExplorerDialog; } }
    /// <summary>
    /// Tag 92's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenWorkspaceExplorerDialog {
        // Compares with 92.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 92; }
    }
    /// <summary>
    /// Cached instance for tag 93. Its getter has no FeatureTelemetry attribute.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenWorkspaceDetailsWindow = new TelemetryEventKind(93);
    /// <summary>
    /// Returns the tag-93 instance, named "open.workspace-details-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenWorkspaceDetailsWindow { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 93)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenWorkspaceDetailsWindow; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenWorkspaceDetailsWindow {
        // True for tag 93 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 93; }
    }
    /// <summary>
    /// Cached instance for tag 94. Its getter has no FeatureTelemetry attribute, unlike the save
    /// dialog for object dependencies at 72.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenObjectDependenciesWindow = new TelemetryEventKind(94);
    /// <summary>
    /// Returns the tag-94 instance, named "open.object-dependencies-window".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenObjectDependenciesWindow { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 94)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenObjectDependenciesWindow; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenObjectDependenciesWindow {
        // Compares with 94.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 94; }
    }
    /// <summary>
    /// Cached instance for tag 95. Name maps it to "open.environment-explorer-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenEnvironmentExplorerDialog = new TelemetryEventKind(95);
    /// <summary>
    /// ENVIRONMENT EXPLORER
    /// APP: OPEN ENVIRONMENT EXPLORER DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenEnvironmentExplorerDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 95)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenEnvironmentExplorerDialog; } }
    /// <summary>
    /// Tag 95's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenEnvironmentExplorerDialog {
        // True for tag 95 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 95; }
    }
    /// <summary>
    /// Cached instance for tag 96, the first of the license cases, which run from 96 to 102. Name
    /// maps it to "update.license-status", the only name with the "update." prefix.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_UpdateLicenseStatus = new TelemetryEventKind(96);
    /// <summary>
    /// LICENSE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind UpdateLicenseStatus { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 96)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_UpdateLicenseStatus; } }
    /// <summary>
    /// Tag 96's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsUpdateLicenseStatus {
        // Compares with 96.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 96; }
    }
    /// <summary>
    /// Cached instance for tag 97. Name maps it to "open.terms-and-conditions".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenTermsAndConditions = new TelemetryEventKind(97);
    /// <summary>
    /// LICENSE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenTermsAndConditions { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 97)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenTermsAndConditions; } }
    /// <summary>
    /// Tag 97's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenTermsAndConditions {
        // True for tag 97 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 97; }
    }
    /// <summary>
    /// Cached instance for tag 98. Name maps it to "open.jdk-source-distribution-offer".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenJdkSourceDistributionOffer = new TelemetryEventKind(98);
    /// <summary>
    /// LICENSE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenJdkSourceDistributionOffer { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 98)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenJdkSourceDistributionOffer; } }
    /// <summary>
    /// Tag 98's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenJdkSourceDistributionOffer {
        // Compares with 98.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 98; }
    }
    /// <summary>
    /// Cached instance for tag 99. Name maps it to "open.third-party-licenses-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenThirdPartyLicensesDialog = new TelemetryEventKind(99);
    /// <summary>
    /// LICENSE MANAGEMENT
    /// APP: OPEN THIRD PARTY LICENSES DIALOG
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenThirdPartyLicensesDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 99)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenThirdPartyLicensesDialog; } }
    /// <summary>
    /// Tag 99's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenThirdPartyLicensesDialog {
        // True for tag 99 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 99; }
    }
    /// <summary>
    /// Cached instance for tag 100, the first tag with three digits. Name maps it to
    /// "open.jdk-licenses-dialog".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenJdkLicensesDialog = new TelemetryEventKind(100);
    /// <summary>
    /// LICENSE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenJdkLicensesDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 100)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenJdkLicensesDialog; } }
    /// <summary>
    /// Tag 100's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenJdkLicensesDialog {
        // Compares with 100.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 100; }
    }
    /// <summary>
    /// Cached instance for tag 101. Name maps it to "open.license-activation-dialog". The
    /// activation results are tags 116 and 117.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenLicenseActivationDialog = new TelemetryEventKind(101);
    /// <summary>
    /// LICENSE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenLicenseActivationDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 101)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenLicenseActivationDialog; } }
    /// <summary>
    /// Tag 101's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenLicenseActivationDialog {
        // True for tag 101 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 101; }
    }
    /// <summary>
    /// Cached instance for tag 102. Name maps it to "open.request-trial-license-dialog". The
    /// request itself is tag 118.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_OpenRequestTrialLicenseDialog = new TelemetryEventKind(102);
    /// <summary>
    /// LICENSE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind OpenRequestTrialLicenseDialog { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 102)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_OpenRequestTrialLicenseDialog; } }
    /// <summary>
    /// Tag 102's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsOpenRequestTrialLicenseDialog {
        // Compares with 102.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 102; }
    }
    /// <summary>
    /// Cached instance for tag 103. Name maps it to "recent.remove".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_RecentRemove = new TelemetryEventKind(103);
    /// <summary>
    /// RECENTS: REMOVE
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind RecentRemove { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 103)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_RecentRemove; } }
    /// <summary>
    /// Tag 103's test. It pairs with 104, the remove-all variant, under the "recent." prefix.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRecentRemove {
        // True for tag 103 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 103; }
    }
    /// <summary>
    /// Cached instance for tag 104. Name maps it to "recent.remove-all".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_RecentRemoveAll = new TelemetryEventKind(104);
    /// <summary>
    /// RECENTS: REMOVE ALL
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind RecentRemoveAll { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 104)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_RecentRemoveAll; } }
    /// <summary>
    /// Tag 104's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsRecentRemoveAll {
        // Compares with 104.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 104; }
    }
    /// <summary>
    /// Cached instance for tag 105. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.OptimizePackageCache), although its Name starts with
    /// "copy-to-clipboard.".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CopyToClipboardWindowsDefenderScript = new TelemetryEventKind(105);
    /// <summary>
    /// COPY TO CLIPBOARD
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CopyToClipboardWindowsDefenderScript { [FeatureTelemetry(FeatureEventKind.OptimizePackageCache)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 105)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CopyToClipboardWindowsDefenderScript; } }
    /// <summary>
    /// Tag 105's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCopyToClipboardWindowsDefenderScript {
        // True for tag 105 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 105; }
    }
    /// <summary>
    /// Cached instance for tag 106. Name maps it to "version-check".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_VersionCheck = new TelemetryEventKind(106);
    /// <summary>
    /// VERSION CHECK
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind VersionCheck { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 106)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_VersionCheck; } }
    /// <summary>
    /// Tag 106's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsVersionCheck {
        // Compares with 106.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 106; }
    }
    /// <summary>
    /// Cached instance for tag 107. Name maps it to "closed.workspace-window", the only name with
    /// the "closed." prefix. It mirrors tag 13.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ClosedWorkspaceWindow = new TelemetryEventKind(107);
    /// <summary>
    /// CLOSING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ClosedWorkspaceWindow { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 107)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ClosedWorkspaceWindow; } }
    /// <summary>
    /// Tag 107's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsClosedWorkspaceWindow {
        // True for tag 107 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 107; }
    }
    /// <summary>
    /// Cached instance for tag 108. Name maps it to "translation.default-language-selected". Its
    /// getter has no FeatureTelemetry attribute, unlike tag 110.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_TranslationDefaultLanguageSelected = new TelemetryEventKind(108);
    /// <summary>
    /// LANGUAGE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind TranslationDefaultLanguageSelected { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 108)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_TranslationDefaultLanguageSelected; } }
    /// <summary>
    /// Tag 108's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsTranslationDefaultLanguageSelected {
        // Compares with 108.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 108; }
    }
    /// <summary>
    /// Cached instance for tag 109. It is placed between the two translation cases (108 and 110),
    /// so sorting by tag puts it between them. Name maps it to "dispatcher-unhandled-exception".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_DispatcherUnhandledException = new TelemetryEventKind(109);
    /// <summary>
    /// ERROR HANDLING
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind DispatcherUnhandledException { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 109)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_DispatcherUnhandledException; } }
    /// <summary>
    /// Tag 109's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDispatcherUnhandledException {
        // True for tag 109 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 109; }
    }
    /// <summary>
    /// Cached instance for tag 110. Its getter is tagged
    /// FeatureTelemetry(FeatureEventKind.SelectTranslationLanguage), and Name maps it to
    /// "translation.language-selected".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_TranslationLanguageSelected = new TelemetryEventKind(110);
    /// <summary>
    /// LANGUAGE MANAGEMENT
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind TranslationLanguageSelected { [FeatureTelemetry(FeatureEventKind.SelectTranslationLanguage)] [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 110)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_TranslationLanguageSelected; } }
    /// <summary>
    /// Tag 110's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsTranslationLanguageSelected {
        // Compares with 110.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 110; }
    }
    /// <summary>
    /// Cached instance for tag 111. Name maps it to "procedure.copy-to-clipboard". It pairs with
    /// 112 under the "procedure." prefix.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ProcedureCopyToClipboard = new TelemetryEventKind(111);
    /// <summary>
    /// COPY TO CLIPBOARD
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ProcedureCopyToClipboard { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 111)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ProcedureCopyToClipboard; } }
    /// <summary>
    /// Tag 111's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsProcedureCopyToClipboard {
        // True for tag 111 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 111; }
    }
    /// <summary>
    /// Cached instance for tag 112.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ProcedureOpenInTextEditor = new TelemetryEventKind(112);
    /// <summary>
    /// Returns the tag-112 instance, named "procedure.open-in-text-editor".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ProcedureOpenInTextEditor { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 112)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ProcedureOpenInTextEditor; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsProcedureOpenInTextEditor {
        // Compares with 112.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 112; }
    }
    /// <summary>
    /// Cached instance for tag 113. Name maps it to "codeblock.copy-to-clipboard". Copy events
    /// under other prefixes are 25, 34, 105, 111 and 115.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_CodeblockCopyToClipboard = new TelemetryEventKind(113);
    /// <summary>
    /// COPY TO CLIPBOARD
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind CodeblockCopyToClipboard { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 113)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_CodeblockCopyToClipboard; } }
    /// <summary>
    /// Tag 113's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsCodeblockCopyToClipboard {
        // True for tag 113 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 113; }
    }
    /// <summary>
    /// Cached instance for tag 114.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_DeclarationSearchChangeFilters = new TelemetryEventKind(114);
    /// <summary>
    /// Returns the tag-114 instance, named "declaration-search.change-filters".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind DeclarationSearchChangeFilters { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 114)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_DeclarationSearchChangeFilters; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDeclarationSearchChangeFilters {
        // Compares with 114.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 114; }
    }
    /// <summary>
    /// Cached instance for tag 115. Name maps it to "declaration-search.copy-to-clipboard".
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_DeclarationSearchCopyToClipboard = new TelemetryEventKind(115);
    /// <summary>
    /// COPY TO CLIPBOARD
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind DeclarationSearchCopyToClipboard { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 115)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_DeclarationSearchCopyToClipboard; } }
    /// <summary>
    /// Tag 115's test.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDeclarationSearchCopyToClipboard {
        // True for tag 115 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 115; }
    }
    /// <summary>
    /// Cached instance for tag 116.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ActivateLicense = new TelemetryEventKind(116);
    /// <summary>
    /// Returns the tag-116 instance, named "activate-license". Its failure counterpart is 117.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ActivateLicense { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 116)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ActivateLicense; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsActivateLicense {
        // Compares with 116.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 116; }
    }
    /// <summary>
    /// Cached instance for tag 117.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_ActivateLicenseFailed = new TelemetryEventKind(117);
    /// <summary>
    /// Returns the tag-117 instance, named "activate-license-failed".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind ActivateLicenseFailed { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 117)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_ActivateLicenseFailed; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsActivateLicenseFailed {
        // True for tag 117 only.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 117; }
    }
    /// <summary>
    /// Cached instance for tag 118, the highest tag. Any new case added after it needs tag 119, a
    /// matching IsX test, and a case in Name; without that case, Name returns "ping" for it.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind _unique_TrialLicenseRequest = new TelemetryEventKind(118);
    /// <summary>
    /// Returns the tag-118 instance, named "trial-license-request".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public static global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind TrialLicenseRequest { [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 118)] [global::System.Diagnostics.DebuggerNonUserCode] get { return TelemetryEventKind._unique_TrialLicenseRequest; } }
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsTrialLicenseRequest {
        // Compares with 118.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this.Tag == 118; }
    }
    /// <summary>
    /// Tag exposes the case number that IsX, Name and the comparisons rely on. For the shared
    /// instances it ranges from 0 (Ping) to 118 (TrialLicenseRequest).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag {
        // Returns the stored tag unchanged. Every IsX property calls this getter rather than
        // reading _tag directly.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get { return this._tag; }
    }
    /// <summary>
    /// The DebuggerDisplay attribute on the type calls this method by name, and the "nq" in that
    /// attribute drops the quotes around the text it returns. It is internal, so only the debugger
    /// and this assembly reach it.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay() {
        // Builds debugger text with the F# printf format "%+0.8A", applied to this instance
        // through PrintFormatToString. The text comes from F# structured formatting, not from
        // Name.
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// ToString also uses F# structured formatting, with "%+A", rather than Name. Code that needs
    /// the dotted event string, as Trigger2 does, must read Name.
    /// </summary>
    public override string ToString() {
        // PrintFormatToString builds the format function and Invoke applies it to this instance to
        // get the string.
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Orders instances by tag, so sorting follows declaration order. For example, comparing Ping
    /// (0) with Exit (2) returns -1, and the reverse returns 1.
    /// </summary>
    public int CompareTo(global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind obj) {
        // This is a reference check. Because each static property hands out one cached object,
        // comparing a case with itself returns 0 here without reading tags.
        if (this == obj) {
            return 0;
        }
        else {
            if (this == null) {
                return -1;
            }
            else {
                // A null argument sorts before any instance, so this method returns 1 for it.
                if (obj == null) {
                    return 1;
                }
                else {
                    // Reads both tags directly. Two distinct objects with the same tag still
                    // compare as 0, which matches Equals.
                    int tag1 = this._tag;
                    int tag2 = obj._tag;
                    if (tag1 == tag2) {
                        return 0;
                    }
                    else {
                        // Returns only -1, 0 or 1, never the tag difference. For example, 3
                        // against 118 gives -1, not -115.
                        return ((tag1 < tag2) ? -1 : 1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// This is the non-generic IComparable entry point, which forwards to the typed overload.
    /// </summary>
    public int CompareTo(object obj) {
        // The cast is a hard cast, so an argument of another type throws InvalidCastException. A
        // null argument casts to null and yields 1.
        return this.CompareTo((global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind)obj);
    }
    /// <summary>
    /// This is the IStructuralComparable entry point. It returns the same results as the typed
    /// CompareTo, and the comparer passed in does not change the outcome.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp) {
        // A hard cast, as in CompareTo(object): an argument of another type throws before any
        // comparison happens.
        TelemetryEventKind _other = (TelemetryEventKind)obj;
        {
            // A reference check against the original argument. For the cached case objects, it
            // settles self-comparison with 0.
            if (this == obj) {
                return 0;
            }
            else {
                if (this == null) {
                    return -1;
                }
                else {
                    // A null argument sorts after this instance, so this returns 1.
                    if (_other == null) {
                        return 1;
                    }
                    else {
                        // Falls back to tag order, with the same -1, 0 or 1 results as the typed
                        // overload.
                        int tag1 = this._tag;
                        int tag2 = _other._tag;
                        if (tag1 == tag2) {
                            return 0;
                        }
                        else {
                            return ((tag1 < tag2) ? -1 : 1);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The hash is the tag itself. For example, Exit hashes to 2 and TrialLicenseRequest to 118.
    /// Equal tags give equal hashes, which keeps it consistent with Equals.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        // The comparer argument is not consulted. Hashes range over the tag values, so they are
        // small and distinct per case.
        return this == null ? 0 : this._tag;
    }
    /// <summary>
    /// A string that represents the name of this case.
    /// </summary>
    public string Name {
        // Name turns the tag into the event string written to the log. Trigger2 logs it under the
        // Event property.
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
            // Switches on Tag instead of type tests, because every case is the same class and
            // differs only in its number.
            int tag = this.Tag;
            // The case labels are not in numeric order. They are grouped roughly by name, such as
            // the open.* and codegraph.* groups, and the order does not affect the result. Each of
            // the tags 0 to 118 has its own label.
            switch (tag)
            {
                // Tag 0 (Ping) maps to "ping". The default branch returns the same string, so in
                // logs an unknown tag looks like a ping.
                case 0:
                {
                    return "ping";
                }
                case 1:
                {
                    return "start";
                }
                case 2:
                {
                    return "exit";
                }
                // Tag 3 and tag 14, which comes next, share the "perf-metrics." prefix.
                case 3:
                {
                    return "perf-metrics.app-startup";
                }
                case 14:
                {
                    return "perf-metrics.workspace-startup";
                }
                // Tag 13's case comes after 14's. A switch matches by value, so this order changes
                // nothing.
                case 13:
                {
                    return "open.workspace-window";
                }
                case 29:
                {
                    return "find-object-usages";
                }
                case 30:
                {
                    return "find-declaration-usages";
                }
                case 31:
                {
                    return "find-builtin-function-object-usages";
                }
                // Tags 43 to 47 give names with three dotted parts, such as
                // "open.find-flows.from-window", unlike the two-part names elsewhere.
                case 43:
                {
                    return "open.find-flows.from-window";
                }
                case 44:
                {
                    return "open.find-flows.to-window";
                }
                case 45:
                {
                    return "open.find-shortest-path.window";
                }
                case 46:
                {
                    return "open.reachable-committing.window";
                }
                case 47:
                {
                    return "open.reachable-rimding.window";
                }
                case 49:
                {
                    return "open.procedural-graph-to.window";
                }
                case 48:
                {
                    return "open.procedural-graph-from.window";
                }
                // Tag 50 (OpenRimdOverviewWindow) maps to a "details" name, not an "overview" one.
                // Its log entries appear under that string.
                case 50:
                {
                    return "open.rimd-details.window";
                }
                case 51:
                {
                    return "open.commit-details.window";
                }
                case 28:
                {
                    return "open.find-built-in-function-usages-window";
                }
                case 79:
                {
                    return "open.transfer-fields-dialog";
                }
                case 52:
                {
                    return "open.position-dialog";
                }
                case 54:
                {
                    return "open.prism-path-dialog";
                }
                case 56:
                {
                    return "open.free-text-search-dialog";
                }
                case 58:
                {
                    return "open.find-fields-dialog";
                }
                case 90:
                {
                    return "open.diagnostics-dialog";
                }
                case 91:
                {
                    return "open.graph-diagnostics-dialog";
                }
                case 92:
                {
                    return "open.workspace-explorer-dialog";
                }
                case 60:
                {
                    return "open.find-procedures-dialog";
                }
                case 62:
                {
                    return "open.find-publishers-dialog";
                }
                // The from-bc cases, tags 4 to 8, are grouped here, well after the window cases,
                // although they were declared first.
                case 4:
                {
                    return "open.from-bc-dialog";
                }
                case 5:
                {
                    return "open.from-bc-connected";
                }
                case 6:
                {
                    return "open.from-bc-connection-error";
                }
                case 7:
                {
                    return "open.from-bc-symbol-files-downloaded";
                }
                case 8:
                {
                    return "open.from-bc-symbol-files-download-error";
                }
                case 9:
                {
                    return "open.workspace";
                }
                case 10:
                {
                    return "open.workspace-file-dialog";
                }
                case 11:
                {
                    return "open.workspace-dialog";
                }
                case 12:
                {
                    return "open.package-file-dialog";
                }
                case 84:
                {
                    return "open.package-cache-dialog";
                }
                case 89:
                {
                    return "open.about-dialog";
                }
                case 85:
                {
                    return "open.feedback-dialog";
                }
                case 80:
                {
                    return "open.documentation-dialog";
                }
                case 75:
                {
                    return "open.outline-window";
                }
                case 81:
                {
                    return "open.module-graph-window";
                }
                case 93:
                {
                    return "open.workspace-details-window";
                }
                case 82:
                {
                    return "open.explore-table-relations-window";
                }
                case 83:
                {
                    return "explore-table-relations-node";
                }
                case 78:
                {
                    return "open.code-fragment-window";
                }
                case 72:
                {
                    return "open.save-object-dependencies-dialog";
                }
                case 73:
                {
                    return "open.save-unreferenced-objects-dialog";
                }
                case 74:
                {
                    return "open.save-on-prem-procedure-usages-dialog";
                }
                case 87:
                {
                    return "open.settings-dialog";
                }
                case 94:
                {
                    return "open.object-dependencies-window";
                }
                case 95:
                {
                    return "open.environment-explorer-dialog";
                }
                case 96:
                {
                    return "update.license-status";
                }
                case 97:
                {
                    return "open.terms-and-conditions";
                }
                case 98:
                {
                    return "open.jdk-source-distribution-offer";
                }
                case 99:
                {
                    return "open.third-party-licenses-dialog";
                }
                case 100:
                {
                    return "open.jdk-licenses-dialog";
                }
                case 101:
                {
                    return "open.license-activation-dialog";
                }
                case 102:
                {
                    return "open.request-trial-license-dialog";
                }
                // Tags 15, 53 and 55 begin the "goto." group here. Tags 18 and 27 join it a few
                // cases later.
                case 15:
                {
                    return "goto.object";
                }
                case 53:
                {
                    return "goto.position";
                }
                case 55:
                {
                    return "goto.prism-path";
                }
                // Tags 16 and 19 to 22 make up the "remoting." group, interrupted by 17 and 18.
                case 16:
                {
                    return "remoting.goto-definition";
                }
                case 17:
                {
                    return "navigate-to";
                }
                case 18:
                {
                    return "goto.shortcut";
                }
                case 19:
                {
                    return "remoting.find-object-usages";
                }
                case 20:
                {
                    return "remoting.immediate-insights";
                }
                case 21:
                {
                    return "remoting.ui-automation";
                }
                case 22:
                {
                    return "remoting.workspace-diagnostics";
                }
                case 23:
                {
                    return "mark-codeline";
                }
                case 24:
                {
                    return "clear-codeline";
                }
                case 25:
                {
                    return "codeline.copy-to-clipboard";
                }
                case 26:
                {
                    return "codeline.copy-to-new-window";
                }
                case 27:
                {
                    return "goto.line-in-vscode";
                }
                case 103:
                {
                    return "recent.remove";
                }
                case 104:
                {
                    return "recent.remove-all";
                }
                case 105:
                {
                    return "copy-to-clipboard.windows-defender-script";
                }
                case 106:
                {
                    return "version-check";
                }
                case 107:
                {
                    return "closed.workspace-window";
                }
                case 108:
                {
                    return "translation.default-language-selected";
                }
                case 109:
                {
                    return "dispatcher-unhandled-exception";
                }
                case 110:
                {
                    return "translation.language-selected";
                }
                // Tags 36 to 42 form the consecutive "codegraph." block.
                case 36:
                {
                    return "codegraph.start";
                }
                case 37:
                {
                    return "codegraph.stop";
                }
                case 38:
                {
                    return "codegraph.restart";
                }
                case 39:
                {
                    return "codegraph.running";
                }
                case 40:
                {
                    return "codegraph.exporting-triples";
                }
                case 41:
                {
                    return "codegraph.starting-service";
                }
                case 42:
                {
                    return "codegraph.startup-error";
                }
                // Tags 64 to 69, except 66, form the "view-choice." names, listed here in the
                // order 64, 67, 65, 69, 68.
                case 64:
                {
                    return "view-choice.start";
                }
                case 67:
                {
                    return "view-choice.extended";
                }
                // Tag 66 is the one case among 64 to 69 that is not under "view-choice.". It maps
                // to "object-index.change-setting".
                case 66:
                {
                    return "object-index.change-setting";
                }
                case 65:
                {
                    return "view-choice.object";
                }
                case 69:
                {
                    return "view-choice.source";
                }
                case 68:
                {
                    return "view-choice.dependency";
                }
                case 70:
                {
                    return "using.trigger-event";
                }
                case 71:
                {
                    return "using-imported.declaration";
                }
                case 111:
                {
                    return "procedure.copy-to-clipboard";
                }
                case 112:
                {
                    return "procedure.open-in-text-editor";
                }
                case 113:
                {
                    return "codeblock.copy-to-clipboard";
                }
                case 114:
                {
                    return "declaration-search.change-filters";
                }
                case 115:
                {
                    return "declaration-search.copy-to-clipboard";
                }
                case 116:
                {
                    return "activate-license";
                }
                case 117:
                {
                    return "activate-license-failed";
                }
                case 118:
                {
                    return "trial-license-request";
                }
                // Tags 32 to 35 map to the "usages-window." group.
                case 32:
                {
                    return "usages-window.field-filter-change";
                }
                case 33:
                {
                    return "usages-window.temporary-filter-change";
                }
                case 34:
                {
                    return "usages-window.copy-to-clipboard";
                }
                case 35:
                {
                    return "usages-window.namespace-to-namespace-object-usages";
                }
                case 59:
                {
                    return "find-fields";
                }
                case 61:
                {
                    return "find-procedures";
                }
                case 63:
                {
                    return "find-publishers";
                }
                case 57:
                {
                    return "free-text-search";
                }
                case 77:
                {
                    return "event-subscriber-source-generated";
                }
                case 76:
                {
                    return "change-outline-filters";
                }
                case 88:
                {
                    return "save-settings";
                }
                case 86:
                {
                    return "send-feedback";
                }
                // This branch is reached only for a tag outside 0 to 118, which only internal code
                // calling the constructor could produce. Such an instance gets the name "ping",
                // although IsPing and Equals(Ping) are false for it.
                default:
                {
                    return "ping";
                }
            }
        }
    }
    /// <summary>
    /// Hashing goes through the IEqualityComparer overload with F#'s generic equality comparer,
    /// which leads to the tag. Sealed, so it cannot diverge from Equals in a subclass.
    /// </summary>
    public sealed override int GetHashCode() {
        // LanguagePrimitives.GenericEqualityComparer is passed only to match the overload's
        // signature, and the result is the tag.
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// This is the IStructuralEquatable form of the typed equality. Like the overload without a
    /// comparer, it compares tags.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind obj, global::System.Collections.IEqualityComparer comp) {
        // A reference check. Since each case property returns the same cached object, this is how
        // equality between the shared case objects normally resolves.
        if (this == obj) {
            return true;
        }
        else {
            if (this == null) {
                return false;
            }
            else {
                // Null is never equal to an instance.
                if (obj == null) {
                    return false;
                }
                else {
                    // Two distinct objects with the same tag are equal. For example, a second
                    // instance built with tag 5 equals OpenFromBcConnected.
                    int tag1 = this._tag;
                    int tag2 = obj._tag;
                    return tag1 == tag2;
                }
            }
        }
    }
    /// <summary>
    /// IEquatable equality, used by generic collections such as HashSet and Dictionary keys. It
    /// agrees with GetHashCode because both rely on the tag alone.
    /// </summary>
    public bool Equals(global::Vallavan.Prism.Site.FeatureTelemetry.TelemetryEventKind obj) {
        // The reference check comes first. Tags are read only for distinct objects.
        if (this == obj) {
            return true;
        }
        else {
            if (this == null) {
                return false;
            }
            else {
                // A null argument gives false rather than an exception.
                if (obj == null) {
                    return false;
                }
                else {
                    // Equality reduces to comparing the two integers.
                    int tag1 = this._tag;
                    int tag2 = obj._tag;
                    return tag1 == tag2;
                }
            }
        }
    }
    /// <summary>
    /// This is the object form of structural equality, used through IStructuralEquatable.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        // The "as" cast yields null for any other type, so a mismatched argument gives false
        // instead of throwing, unlike CompareTo(object).
        TelemetryEventKind _other = obj as TelemetryEventKind;
        {
            // The reference check on the raw argument comes first. After it, only a non-null
            // TelemetryEventKind reaches the tag comparison in the typed overload.
            return this == obj || (this != null && _other != null && this.Equals(_other, comp));
        }
    }
    /// <summary>
    /// Overrides object.Equals so that untyped callers and non-generic collections also compare by
    /// tag. Sealed together with GetHashCode.
    /// </summary>
    public sealed override bool Equals(object obj) {
        // The safe cast again: non-TelemetryEventKind arguments become null and compare unequal.
        TelemetryEventKind _other = obj as TelemetryEventKind;
        {
            // Reference identity returns true directly. Otherwise a non-null argument is handed to
            // the typed Equals, which compares tags.
            return _other == this ? true : (_other == null ? false : this.Equals(_other));
        }
    }
}
