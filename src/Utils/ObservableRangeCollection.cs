#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;

#endregion

namespace Portals.Utils;

/// <summary>
///     Extends the BCL <see cref="ObservableCollection{T}" /> class. Adds methods for replacing a
///     collection and adding multiple items to a collection in one go. This avoids the need to raise
///     multiple change events and allows you to provide more meaningful details to event consumers
///     on exactly what has changed in a collection.
/// </summary>
/// <typeparam name="T">The type that the derived collection will contain.</typeparam>
public class ObservableRangeCollection<T> : ObservableCollection<T>
{
    /// <summary>
    ///     Replaces the entire contents of the collection with the specified range. Raises a single
    ///     collection change signal with action 'reset'.
    /// </summary>
    /// <param name="collection"></param>
    public void ReplaceRange(IEnumerable<T> collection)
    {
        if (collection == null) throw new ArgumentNullException("collection");
        // Throws if a CollectionChanged handler is currently running, which prevents changes from
        // inside a notification.
        CheckReentrancy();
        // Clear out anything existing with direct access to the field.
        // (All changes would be cached until the Add for loop finishes if using the Clear and Add methods.
        Items.Clear();
        foreach (var item in collection)
        {
            // Writing to Items skips the per-item events; a single Reset is raised after the loop.
            Items.Add(item);
        }

        // Raise the change event to reset the collection
        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    ///     Adds the specified range to the current collection. Only raises a single collection change
    ///     signal with action 'reset' after range items have been added to the collection.
    /// </summary>
    /// <param name="collection"></param>
    public void AddRange(IEnumerable<T> collection)
    {
        if (collection == null) throw new ArgumentNullException("collection");
        // An empty range still raises a Reset event.
        CheckReentrancy();
        // Adding directly to the items prevents multiple item added change events.
        foreach (var item in collection)
        {
            Items.Add(item);
        }

        // Raise the change event to reset the collection
        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
