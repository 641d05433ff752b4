using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;

#pragma warning disable 1591
#nullable disable

namespace Vallavan.Workspace
{
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class IPackageCacheAgentExtensions
    {
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static ImmutableArray<IPackageCacheModuleAgent> ModulesAtOrAfterVersion(IPackageCacheAgent @this, Version version)
        {
            // Keeps a package when it has no commit, or when its commit version is equal to or newer
            // than version. Packages keep the order in which Packages enumerates them.
            return System.Collections.Immutable.ImmutableArray.CreateRange<IPackageCacheModuleAgent>(@this.Packages.Where(module =>
            {
                FSharpOption<PackageCommit> commit = module.Commit;
                if (commit == null)
                    return true;
                PackageCommitVersion commitVersion = commit.Value.CommitVersion;
                // A commit version that is not PackageCommitVersion.At is treated as
                // PrismCommitVersions.AtOrBefore_2_1 for the comparison.
                Version committedVersion = commitVersion is PackageCommitVersion.At at ? at.Item : PrismCommitVersions.AtOrBefore_2_1;
                return committedVersion >= version;
            }));
        }
    }
}
