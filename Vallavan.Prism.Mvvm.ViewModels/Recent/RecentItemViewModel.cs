/*
 * Presents one recently opened workspace entry to the view. Display strings are computed from the
 * stored path, time and source reference each time they are read. Commands hand the entry to the
 * recent item service, the dialog service, the shell or the application messenger. The computed
 * properties raise no change notifications of their own, so the owner must call UpdateBindings to
 * refresh them.
 */
using System;
using System.Collections.Immutable;
using System.Data.Common;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Time;
using Vallavan.Workspace;


namespace Vallavan.Prism.Mvvm.ViewModels.Recent
{
    public sealed partial class RecentItemViewModel : ObservableObject
    {
        readonly IRecentItemService recentItemService;
        readonly IPathSegmentsGenerator segmentsGenerator;
        readonly IDialogService dialogService;
        readonly WorkspaceSourceRef sourceRef;
        readonly DateTime time;
        readonly FilePath path;
        /// <summary>
        /// Position of the entry in the list; only indexes 1 to 9 yield a keyboard shortcut.
        /// </summary>
        int sortIndex;

        public RecentItemViewModel(IRecentItemService recentItemService, IPathSegmentsGenerator segmentsGenerator, IDialogService dialogService, WorkspaceSourceRef sourceRef, DateTime time, FilePath path, int sortIndex)
        {
            this.recentItemService = recentItemService;
            this.segmentsGenerator = segmentsGenerator;
            this.dialogService = dialogService;
            this.sourceRef = sourceRef;
            this.time = time;
            this.path = path;
            this.sortIndex = sortIndex;
        }

        public string Path => path.Name;

        public string AbbreviatedPath
        {
            get
            {
                // On success the aliased form is shown; on failure the error text itself is
                // returned as the display path.
                var result = PathAliasing.rewritePathWithCommonAliasing(Path, PathComparison.Platform.StringComparison);
                return result.IsOk ? result.ResultValue.AliasedPath : result.ErrorValue;
            }
        }

        /// <summary>
        /// Only service-backed entries have an application URL; every other source kind gives null.
        /// </summary>
        public string? ApplicationUrl => sourceRef is WorkspaceSourceRef.Service s ? s.serviceInfo.ApplicationUrl.AbsoluteUri : null;

        public string Name => System.IO.Path.GetFileName(AbbreviatedPath);

        public string BasePath => System.IO.Path.GetDirectoryName(AbbreviatedPath);

        /// <summary>
        /// Parsed from the path on every read rather than taken from the constructor's sourceRef;
        /// HasError and the open commands use this value.
        /// </summary>
        public FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> TrySourceRef => WorkspaceSourceRef.FromFilePath(this.path);

        public WorkspaceSourceType SourceType => this.sourceRef.Type;

        public bool HasError => TrySourceRef.IsError;

        public FileName GetFileName()
        {
            var sourceRef = TrySourceRef;

            // A parsed reference must carry a workspace file name, or the call throws. A failed
            // parse with no detected type, or with a type other than AL_PROJECT, is treated as a
            // file. An AL_PROJECT failure is treated as a directory.
            if (sourceRef.IsOk)
            {

                if (FSharpOption<FileName>.get_IsNone(sourceRef.ResultValue.WorkspaceFileName))
                {
                    throw new InvalidOperationException("WorkspaceSourceRef.FileProvider is not supported as a recent item");
                }

                return sourceRef.ResultValue.WorkspaceFileName.Value;

            }
            else if (FSharpOption<WorkspaceSourceType>.get_IsNone(sourceRef.ErrorValue))
            {
                return FileName.FromFileName(Path);
            }
            else if (sourceRef.ErrorValue.Value == WorkspaceSourceType.AL_PROJECT)
            {
                return FileName.FromDirectoryName(Path);
            }
            else
            {
                return FileName.FromFileName(Path);
            }

        }

        /// <summary>
        /// Checks, if the item points to a valid file.
        /// </summary>
        public bool Exists => this.sourceRef.Type switch
        {
            WorkspaceSourceType.AL_PROJECT or WorkspaceSourceType.WORKSPACE => System.IO.Directory.Exists(Path),
            _ => System.IO.File.Exists(Path)
        };

        public DateTime Time => time;


        public string HumanTimeLabel
        {
            get
            {
                // Capitalises only the first character of the text from english(); an empty text
                // would fail at chars[0].
                var lower = this.time.english();
                var chars = lower.ToCharArray();
                chars[0] = char.ToUpper(chars[0]);
                return new string(chars);
            }
        }

        public string TimeSegment
        {
            get
            {
                // Uses the local clock. Example: 3 days ago gives "7 Days", 20 days gives "30
                // Days" and 45 days gives "Older"; a future time has a negative span and also
                // lands in "7 Days".
                var diff = DateTime.Now - time;

                return diff.TotalDays switch
                {
                    <= 7 => "7 Days",
                    <= 30 => "30 Days",
                    _ => "Older"
                };
            }
        }

        /// <summary>
        /// For the first 9 items a keyboard gesture is included.
        /// </summary>
        public string? InputGestureText => this.sortIndex switch
        {
            <= 0 or >= 10 => null,
            _ => $"Ctrl+{this.sortIndex}"
        };

        /// <summary>
        /// Gets an array of <see cref="AbstractRecentPathSegmentViewModel"/> that includes an aliased path segment if any.
        /// </summary>
        public ImmutableArray<AbstractRecentPathSegmentViewModel> PathSegments => ImmutableCollectionsMarshal.AsImmutableArray(segmentsGenerator.GetSegments(this.Path, true).ToArray());

        /// <summary>
        /// Same as PathSegments but passes false to the generator; each read asks the generator
        /// again and wraps the new array without a further copy.
        /// </summary>
        public ImmutableArray<AbstractRecentPathSegmentViewModel> PathSegmentsSansName => ImmutableCollectionsMarshal.AsImmutableArray(segmentsGenerator.GetSegments(this.Path, false).ToArray());

        public bool IsService => this.sourceRef.IsService;

        [ObservableProperty]
        public partial bool IsOpen { get; set; }

        public void UpdateBindings()
        {
            // Raises change events for the computed properties and re-queries whether the open
            // command can run, since none of these notify by themselves.
            OnPropertyChanged(nameof(HumanTimeLabel));
            OnPropertyChanged(nameof(PathSegments));
            OnPropertyChanged(nameof(PathSegmentsSansName));
            OnPropertyChanged(nameof(SourceType));
            OnPropertyChanged(nameof(Exists));
            this.OpenWorkspaceCommand.NotifyCanExecuteChanged();
        }


        [RelayCommand]
        public async Task OpenWorkspace()
        {
            // The three open commands differ only in the second argument to OpenAsync: null here,
            // true for ReDownloadWorkspace and false for OpenWorkspaceNoDownload.
            await this.recentItemService.OpenAsync(this.TrySourceRef, null);
        }


        [RelayCommand]
        public async Task ReDownloadWorkspace()
        {
            await this.recentItemService.OpenAsync(this.TrySourceRef, true);

        }


        [RelayCommand]
        public void OpenBusinessCentral()
        {
            if (sourceRef is WorkspaceSourceRef.Service service)
            {
                this.dialogService.Browse(service.serviceInfo.ApplicationUrl);
            }
        }

        [RelayCommand]
        public async Task OpenWorkspaceNoDownload()
        {
            await this.recentItemService.OpenAsync(this.TrySourceRef, false);
        }


        [RelayCommand]
        public void Remove()
        {
            // The receiver identifies the entry by its source reference and time together.
            PrismMessenger.Application.Send(new RemoveRecentItemMessage(sourceRef, time));
        }

        [RelayCommand]
        public void RemoveAll()
        {
            // Nothing is sent if the user declines the confirmation.
            if (dialogService.ConfirmDialog("Clear recent items", "Are you sure you wish to clear the list?"))
            {
                PrismMessenger.Application.Send(new RemoveAllRecentItemsMessage());
            }
        }

        [RelayCommand]
        public void SelectInWindowsExplorer()
        {
            // Reveals the full stored path, not the aliased display form.
            Shell.revealInFileExplorer(Path);
        }
    }

}
