/*
 * Describes one selectable filter option: its name, description, value, selection state and item
 * count, with each partial property's change notification supplied by the toolkit's source
 * generator.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace VelleVia.ViewModels.Models
{
    public partial class FilterData : ObservableObject
    {
        [ObservableProperty]
        public partial string Name { get; set; }

        [ObservableProperty]
        public partial string Description { get; set; }

        [ObservableProperty]
        public partial string Value { get; set; }

        [ObservableProperty]
        public partial bool IsSelected { get; set; }

        [ObservableProperty]
        public partial int NumberOfItems { get; set; }
    }
}
