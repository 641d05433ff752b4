using System.Collections.ObjectModel;

namespace Vallavan.Prism.Mvvm.Helpers;

public static class CollectionExtensions
{
    /// <summary>
    /// Inserts item before the first element that compares greater, so equal elements keep the
    /// order they were added in.
    /// </summary>
    public static void InsertSorted<T>(this Collection<T> collection, T item, Func<T, T, int> compare)
    {
        int index = 0;
        while (index < collection.Count && compare(collection[index], item) <= 0)
            index++;
        collection.Insert(index, item);
    }
}
