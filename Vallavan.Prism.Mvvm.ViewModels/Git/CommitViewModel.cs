/*
 * Display data for one Git commit; every member must be set in the object initializer and cannot
 * change afterwards.
 */
using System;

namespace Vallavan.Prism.Mvvm.ViewModels.Git;

public sealed class CommitViewModel : ViewModel
{
    public required string Sha { get; init; }
    public required string ShortSha { get; init; }
    public required string AuthorName { get; init; }
    public required string CommitterName { get; init; }
    public required string CommitterEmail { get; init; }
    public required DateTimeOffset CommitterWhen { get; init; }
    public required string Message { get; init; }
    public required string MessageShort { get; init; }
}
