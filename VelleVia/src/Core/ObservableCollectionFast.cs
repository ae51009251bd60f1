using System.Collections.ObjectModel;

namespace VelleVia.Core;

/// <summary>
/// The ObservableCollection the view models bind lists to.
/// </summary>
public class ObservableCollectionFast<T> : ObservableCollection<T>
{
}
