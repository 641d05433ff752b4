/*
 * Tests several view models built directly, without a window: translation language picker entries,
 * outline node type sets and names, recent workspace items, diff metric descriptors and lazy
 * values. The recent item test drives its remove commands through a local Dialogs whose confirm
 * answer is fixed, and it listens on the shared PrismMessenger.Application, so it unregisters in a
 * finally block.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Al.Outline;
using Vallavan.Prism.Mvvm.ViewModels.Al.Translation;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.Mvvm.ViewModels.Git;
using Vallavan.Prism.Mvvm.ViewModels.Recent;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Workspace;
using Xunit;

namespace Vallavan.Tests;

public class ViewModelTests
{
    [Fact]
    public void LanguagePickerEntriesShowNamesFlagRoleAndABlankEntry()
    {
        // A target entry for da-DK gives English and native names, a flag emoji and the role
        // "Target".
        var danish = new TranslationLanguageViewModel(new LanguageTag("da-DK"), isSource: false);
        Assert.Equal(("Danish (Denmark)", "dansk (Danmark)", "🇩🇰", "Target"), (danish.EnglishName, danish.NativeName, danish.Flag, danish.Role));
        // Read through the base type, the same entry exposes its tag name and matches only its own
        // tag.
        SelectableTranslationLanguageViewModel entry = danish;
        Assert.Equal(("Danish (Denmark)", "da-DK"), (entry.EnglishName, entry.TagName));
        Assert.True(entry.IsLanguage(new LanguageTag("da-DK")));
        Assert.Equal(new LanguageTag("da-DK"), entry.TryLanguageTag.Value);

        // The neutral culture "de" has no flag, and isSource makes its role "Source".
        var german = new TranslationLanguageViewModel(new LanguageTag("de"), isSource: true);
        Assert.Equal(("Source", "German"), (german.Role, german.EnglishName));
        Assert.Null(german.Flag);
        // A specific culture without a Windows locale id (English, World) has no flag either.
        Assert.Null(new TranslationLanguageViewModel(new LanguageTag("en-001"), isSource: false).Flag);

        // The blank entry has no tag or name, holds None as its tag, and matches no language.
        SelectableTranslationLanguageViewModel blank = new BlankTranslationLanguageViewModel();
        Assert.True(blank.IsBlank);
        Assert.Null(blank.TagName);
        Assert.Null(blank.EnglishName);
        Assert.True(blank.TryLanguageTag.IsNone);
        Assert.False(blank.IsLanguage(new LanguageTag("da-DK")));
    }

    [Fact]
    public void OutlineKindsHavePrettyNamesAndSets()
    {
        // Local scope shows up as a "Local" prefix on the pretty name, so spaced and pluralized
        // give "Local Procedures", while ToString lists the set flags separated by commas.
        var local = OutlineNodeTypes.Procedure | OutlineNodeTypes.ScopeLocal;
        Assert.Equal("Local Procedures", local.ToPrettyString(spaced: true, pluralized: true));
        Assert.Equal("LocalProcedure", local.ToPrettyString());
        Assert.Equal("ScopeLocal, Procedure", local.ToString());
        // AddControlsTo builds the type from a positioning; After gives AddControlsAfter.
        Assert.Equal("AddControlsAfter", OutlineNodeTypes.AddControlsTo(Syntax.Positioning.After).ToPrettyString());
        Assert.Equal("Controls", OutlineNodeTypes.PageField.ToPrettyString(pluralized: true));
        Assert.Equal("Field Element", OutlineNodeTypes.XmlPortFieldElement.ToPrettyString(spaced: true));

        // These counts pin the number of node types and object types, so adding a kind changes
        // them.
        Assert.Equal(124, OutlineNodeTypes.Types.Length);
        Assert.Equal(20, OutlineNodeTypes.ObjectSet.Count);
        Assert.True(OutlineNodeTypes.CodeunitObject.IsObject);
        // Concretized drops the Virtual flag and keeps TableField.
        Assert.Equal(OutlineNodeTypes.TableField, (OutlineNodeTypes.TableField | OutlineNodeTypes.Virtual).Concretized);
        Assert.Equal(OutlineNodeTypes.PageActionDeclarationSet, OutlineNodeTypes.PageActionRef.CollectionType);
        Assert.True(OutlineNodeTypes.ReportAddColumns.IsReportDataSetChange);
        Assert.False(OutlineNodeTypes.PageAction.IsReportDataSetChange);
    }

    /// <summary>
    /// Browse does nothing, and ConfirmDialog returns the fixed answer, which decides whether
    /// RemoveAll goes ahead.
    /// </summary>
    sealed class Dialogs(bool confirm) : IDialogService
    {
        public void Browse(Uri uri) { }
        public bool ConfirmDialog(string title, string message) => confirm;
    }

    [Fact]
    public void RecentItemShowsLabelsAndTimeSegmentAndSendsRemoveMessages()
    {
        // The path lies under the user profile, so AbbreviatedPath and BasePath start with "~".
        var path = Path.Join(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "work", "app");
        var sourceRef = new WorkspaceSourceRef.Folder(new FilePath(path));
        var time = DateTime.Now.AddDays(-2);
        RecentItemViewModel Item(DateTime t, int sortIndex, bool confirm = true) =>
            new(null, null, new Dialogs(confirm), sourceRef, t, new FilePath(path), sortIndex);

        var item = Item(time, 3);
        Assert.Equal((Path.Join("~", "work", "app"), "app", Path.Join("~", "work")), (item.AbbreviatedPath, item.Name, item.BasePath));
        // Two days back reads "2 days ago", and sort index 3 gives the gesture Ctrl+3; index 10
        // gets none.
        Assert.Equal(("2 days ago", "Ctrl+3"), (item.HumanTimeLabel, item.InputGestureText));
        Assert.Null(Item(time, 10).InputGestureText);
        // Items 3, 10 and 40 days old fall into the "7 Days", "30 Days" and "Older" segments.
        Assert.Equal(new[] { "7 Days", "30 Days", "Older" }, new[] { 3, 10, 40 }.Select(d => Item(DateTime.Now.AddDays(-d), 0).TimeSegment));

        var sent = new List<object>();
        // The list serves as the recipient, so UnregisterAll(sent) in finally removes both
        // handlers from the shared messenger.
        PrismMessenger.Application.Register<RemoveRecentItemMessage>(sent, (r, m) => sent.Add(m));
        PrismMessenger.Application.Register<RemoveAllRecentItemsMessage>(sent, (r, m) => sent.Add(m));
        try
        {
            item.RemoveCommand.Execute(null);
            // With confirm false, RemoveAll sends nothing, so only the single-item message,
            // compared by its source and time, is in the list.
            Item(time, 0, confirm: false).RemoveAllCommand.Execute(null);
            Assert.Equal(new object[] { new RemoveRecentItemMessage(sourceRef, time) }, sent);
            // With confirm true, the remove-all message arrives second.
            item.RemoveAllCommand.Execute(null);
            Assert.IsType<RemoveAllRecentItemsMessage>(sent[1]);
        }
        finally
        {
            PrismMessenger.Application.UnregisterAll(sent);
        }
    }

    [Fact]
    public void DiffMetricsDescriptorListsTheCountsInOrder()
    {
        var metrics = new DiffMetricsViewModel { AddedCount = 3, ModifiedCount = 1, DeletedCount = 2, TypeChangedCount = 4, RenamedCount = 5, CopiedCount = 6 };
        // The counts appear in the order added, modified, deleted, type changed, renamed, copied,
        // with the prefixes + ~ - ± R C; Empty shows every count as zero.
        Assert.Equal("+3 ~1 -2 ±4 R5 C6", metrics.Descriptor);
        Assert.Equal("+0 ~0 -0 ±0 R0 C0", DiffMetricsViewModel.Empty.Descriptor);
    }

    [Fact]
    public void LazyValuesEvaluateOnceAndUpdatableOnesFollowTheirEvaluator()
    {
        int calls = 0;
        var lazy = new LazyViewModel(() => ++calls);
        // Two reads leave calls at 1, so the value is computed once.
        Assert.Equal((1, 1, 1), ((int)lazy.Value, (int)lazy.Value, calls));

        var updatable = new UpdatableLazyViewModel();
        var changed = new List<string>();
        updatable.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        Assert.Null(updatable.Value);
        updatable.Evaluator = new Lazy<object>(() => "first");
        Assert.Equal("first", updatable.Value);
        updatable.Evaluator = new Lazy<object>(() => "second");
        Assert.Equal("second", updatable.Value);
        // Value is null until an evaluator is set, and each assignment of Evaluator raises a
        // change for Evaluator and then for Value.
        Assert.Equal(new[] { "Evaluator", "Value", "Evaluator", "Value" }, changed);
    }
}
