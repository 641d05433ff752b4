/*
 * Keeps the list of navigation pages observable for the view, and EvaluateConditionalPageByKind
 * adds at most one page of each kind. Lookups scan the items by PageKind. Adding a kind creates
 * the item through the provider and inserts it in sorted order, and removing a kind deletes the
 * first item of that kind.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection.Metadata;
using Vallavan.Prism.Mvvm.Helpers;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages;

public sealed class ObservablePageCollection(
	IPageNavigationItemProvider provider
	) : ObservableCollection<PageNavigationItemViewModel>
{
	public bool HasPageLike(PrismPageKind kind)
	{
		return this.Any(x => x.PageKind == kind);
	}

	public bool TryFindPageByKind(PrismPageKind kind, [NotNullWhen(true)] out PageNavigationItemViewModel? result)
	{
		// Returns the first match, so later items of the same kind are never looked at.
		foreach (var item in this.Where(x => x.PageKind == kind))
		{
			result = item;
			return true;
		}

		result = null;
		return false;
	}

	public void RemovePageByKind(PrismPageKind kind)
	{
		if (this.TryFindPageByKind(kind, out var item))
		{
			Remove(item);
		}
	}

	public void EvaluateConditionalPageByKind(PrismPageKind kind, bool isPresent, Func<PageNavigationItemViewModel, PageNavigationItemViewModel, int>? compare = null)
	{
		if (isPresent)
		{
			if (!this.HasPageLike(kind))
			{
				var item = provider.Create(kind, false, null);

				this.InsertSorted(item, compare ?? this.DefaultCompare);
			}
		}
		else
		{
			this.RemovePageByKind(kind);
		}
	}

	private int DefaultCompare(PageNavigationItemViewModel left, PageNavigationItemViewModel right) => left.PageKind.CompareTo(right.PageKind);
}
