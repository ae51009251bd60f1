/*
 * Pairs a company name with a start date as plain properties that raise no change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace VelleVia.ViewModels.Models
{
    public partial class License : ObservableObject
    {
        public DateTime StartDate { get ; set;}

        public string CompanyName { get; set; }
    }
}
