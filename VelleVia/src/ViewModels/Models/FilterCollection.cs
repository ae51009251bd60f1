/*
 * Groups a labelled list of filter entries with flags for showing a search box and for the
 * expanded state; each partial property's change notification comes from the toolkit's source
 * generator.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using VelleVia.Core;

namespace VelleVia.ViewModels.Models
{
    public partial class FilterCollection : ObservableObject
    {
        [ObservableProperty]
        public partial string Label { get; set; }

        [ObservableProperty]
        public partial bool HasSeachBox { get; set; }

        [ObservableProperty]
        public partial bool IsExpanded { get; set; }

        [ObservableProperty]
        public partial TrulyObservableCollection<FilterData> FilterData { get; set; }
    }
}
