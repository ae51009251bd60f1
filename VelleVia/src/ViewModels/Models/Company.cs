/*
 * Holds a company's id, name and feature strings as plain settable properties that raise no change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;

namespace VelleVia.ViewModels.Models
{
    public class Company : ObservableObject
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<string> Features { get; set; }
    }
}
