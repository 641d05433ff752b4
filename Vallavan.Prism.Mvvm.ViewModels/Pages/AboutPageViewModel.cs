using System.Collections.Immutable;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.VisualBasic;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages
{
    public sealed partial class AboutPageViewModel(
        IDialogService dialogService) : ViewModel
    {
        public required string ProfileTitleText { get; init; }
        public required object Context { get; init; }
        public required int BuildYear { get; init; }
        public required string BuildSha { get; init; }
        public required string BuildTimestamp { get; init; }
        public required string BuildExpirationTimestamp { get; init; }

        [RelayCommand]
        public void HomePage()
        {
            // Reads the home address from the current site's environment each time the command
            // runs, not at construction.
            dialogService.Browse(VallavanSite.Current.Environment.Home);
        }

        public string CopyrightMessage => $"Copyright © {this.BuildYear} Vallavan ApS";
    }
}
