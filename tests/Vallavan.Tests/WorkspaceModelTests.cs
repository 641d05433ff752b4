/*
 * Covers smaller workspace pieces: listing files by pattern and depth, telling workspace kinds
 * apart from a path, matching versions against constraints in RequiredModuleStatus, and EventAgent
 * delivery. TempFolder builds a temporary tree whose files contain their own relative path, so a
 * read can be checked against the file's name.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using Xunit;
using WorkspaceFileProvider = Vallavan.Workspace.IFileProviderExtensions;

namespace Vallavan.Tests;

public class WorkspaceModelTests
{
    /// <summary>
    /// A file named "sub/b.al" is created with the text "sub/b.al", and its folders are created
    /// first.
    /// </summary>
    static string TempFolder(params string[] files)
    {
        var root = Directory.CreateTempSubdirectory("vallavan-").FullName;
        foreach (var file in files)
        {
            var full = Path.Join(root, file);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, file);
        }
        return root;
    }

    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, null, null);

    [Fact]
    public void FileProviderListsByPatternAndDepthAndReads()
    {
        var provider = new PhysicalFileProvider(new FilePath(TempFolder("a.al", "x.txt", "sub/b.al", "sub/deep/c.al")));
        // Names are turned to forward slashes and sorted so the expected arrays hold whatever
        // separator the platform uses.
        string[] List(IFileProvider p, PathRecursionDepth depth) =>
            WorkspaceFileProvider.GetFilesWithPattern(p, FilePath.Empty, depth, WorkspaceFilePatterns.ALFilePathPattern).Select(f => f.Name.Replace('\\', '/')).OrderBy(n => n).ToArray();

        // Bottom lists every depth, Levels(0) only the root and Levels(1) one level of subfolders;
        // x.txt never matches the .al pattern.
        Assert.Equal(new[] { "a.al", "sub/b.al", "sub/deep/c.al" }, List(provider, PathRecursionDepth.Bottom));
        Assert.Equal(new[] { "a.al" }, List(provider, PathRecursionDepth.NewLevels(0)));
        Assert.Equal(new[] { "a.al", "sub/b.al" }, List(provider, PathRecursionDepth.NewLevels(1)));
        // Restricted to "sub", the provider lists only files below it, yet names stay relative to
        // the original root.
        Assert.Equal(new[] { "sub/b.al", "sub/deep/c.al" }, List(new PathRestrictedFileProvider(provider, FilePath.New("sub")), PathRecursionDepth.Bottom));
        Assert.Equal("sub/b.al", Run(WorkspaceFileProvider.ReadSourceFileInfoAsync(provider, FilePath.New("sub", "b.al"), Guid.Empty, null)).Text);
    }

    [Fact]
    public void FromFilePathTellsWorkspaceKindsApart()
    {
        var root = TempFolder("project/app.json", "package.app", "notes.txt", "my.code-workspace", "plain/a.al");
        // Gives the type on success, the type held by the error otherwise, and null when the error
        // has no value.
        WorkspaceSourceType? Kind(string name)
        {
            var result = WorkspaceSourceRef.FromFilePath(FilePath.New(root, name));
            return result.IsOk ? result.ResultValue.Type : result.ErrorValue?.Value;
        }

        // A folder with app.json is an AL project, and a folder of bare .al files is a plain
        // workspace.
        Assert.Equal(WorkspaceSourceType.AL_PROJECT, Kind("project"));
        Assert.Equal(WorkspaceSourceType.WORKSPACE, Kind("plain"));
        Assert.Equal(WorkspaceSourceType.APP_JSON, Kind("project/app.json"));
        Assert.Equal(WorkspaceSourceType.APP_PACKAGE, Kind("package.app"));
        // A .code-workspace path is an error result, yet the error still names its type, as the
        // next line shows.
        Assert.True(WorkspaceSourceRef.FromFilePath(FilePath.New(root, "my.code-workspace")).IsError);
        Assert.Equal(WorkspaceSourceType.CODE_WORKSPACE, Kind("my.code-workspace"));
        // Unrecognised and missing paths give an error with no value.
        Assert.Null(WorkspaceSourceRef.FromFilePath(FilePath.New(root, "notes.txt")).ErrorValue);
        Assert.Null(WorkspaceSourceRef.FromFilePath(FilePath.New(root, "missing")).ErrorValue);
    }

    static Module NewModule(Guid id, string version, params ModuleDependency[] dependencies) =>
        new(id, "M" + version, "P", Version.Parse(version), SetModule.OfArray(dependencies), null, null, SetModule.Empty<Vallavan.Syntax.PreprocessorSymbol>(), false, false);

    [Fact]
    public void RequiredModuleStatusMatchesVersionsAgainstItsConstraints()
    {
        var id = Guid.NewGuid();
        var moduleRef = ModuleRef.NewModuleId(id);
        // The dependent requires the module with id at minimum version 2.0.
        var dependent = NewModule(Guid.NewGuid(), "1.0.0.0", new ModuleDependency(id, "Dep", "P", new Version(2, 0), null));
        var status = new RequiredModuleStatus(ResolvableVersionConstraints.Unconstrained, FSharpValueOption<ResolvedModule>.ValueNone)
            .AddVersionConstraint(moduleRef, TraceableVersionConstraint.FromDependency(FilePath.Empty, dependent, dependent.Dependencies.MinimumElement, ModuleSource.Workspace));

        // 2.1 satisfies the minimum and 1.9 falls below it; the same 2.1 with true as the third
        // argument fails, as does a different module ref.
        Assert.True(status.Matches(moduleRef, NewModule(id, "2.1.0.0"), false));
        Assert.False(status.Matches(moduleRef, NewModule(id, "1.9.0.0"), false));
        Assert.False(status.Matches(moduleRef, NewModule(id, "2.1.0.0"), true));
        Assert.False(status.Matches(ModuleRef.NewModuleId(Guid.NewGuid()), NewModule(id, "2.1.0.0"), false));
        Assert.True(status.VersionConstraints.HasModuleSource(ModuleSource.Workspace));

        // A module's own version is exact: below the dependency's minimum nothing can resolve.
        var conflicting = status.AddVersionConstraint(moduleRef, TraceableVersionConstraint.FromIntrinsic(FilePath.Empty, NewModule(id, "1.5.0.0")));
        Assert.True(conflicting.VersionConstraints.Resolve.IsError);
        Assert.False(conflicting.Matches(moduleRef, NewModule(id, "1.5.0.0"), false));

        // A resolution at 1.0 breaks the 2.0 minimum and throws; in the copy only Module becomes
        // 2.0 while Version stays 1.0, and it is accepted, so the check goes by the module's
        // version. Tag 1 is the ValueSome case.
        var old = new ResolvedModule(new Version(1, 0), 0u, FilePath.New("app.json"), null, NewModule(id, "1.0.0.0"), null, null, ModuleSource.Workspace, null, moduleRef);
        Assert.Throws<InvalidOperationException>(() => status.AddResolution(moduleRef, old));
        Assert.Equal(1, status.AddResolution(moduleRef, old with { Module = NewModule(id, "2.0.0.0") }).Resolution.Tag);
    }

    [Fact]
    public void EventAgentDeliversEachEventToItsSubscriber()
    {
        var agent = new EventAgent<int>();
        // Collecting starts before any trigger, and the using disposes the collector at the end.
        using var collected = Run(IEventAgentExtensions.CollectEventsAsync(agent));
        agent.Trigger(1, null);
        agent.Trigger(2, null);
        Run(agent.TriggerAsync(3, null));
        // Flushing waits until the queued events are delivered, so all three arrive in trigger
        // order, sync and async alike.
        Run(agent.FlushAsync);
        Assert.Equal(new[] { 1, 2, 3 }, collected.Value.ToArray());
    }
}
