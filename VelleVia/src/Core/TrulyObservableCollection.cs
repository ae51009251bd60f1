using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace VelleVia.Core;

/// <summary>
/// An ObservableCollection that also raises CollectionChanged (as a Replace of the item at its
/// index) when a property of one of its items changes.
/// </summary>
public class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
{
    public TrulyObservableCollection()
    {
    }

    public TrulyObservableCollection(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            Add(item);
        }
    }

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        item.PropertyChanged += OnItemPropertyChanged;
    }

    protected override void SetItem(int index, T item)
    {
        this[index].PropertyChanged -= OnItemPropertyChanged;
        base.SetItem(index, item);
        item.PropertyChanged += OnItemPropertyChanged;
    }

    protected override void RemoveItem(int index)
    {
        this[index].PropertyChanged -= OnItemPropertyChanged;
        base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
        foreach (var item in this)
        {
            item.PropertyChanged -= OnItemPropertyChanged;
        }

        base.ClearItems();
    }

    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, IndexOf((T)sender)));
    }
}
