/*
 * Abstracts a WPF window's loaded state, visibility and Loaded event, plus switches that turn size
 * tracking on or off.
 */
using System.Windows;

namespace VelleVia.Services.Contracts;

public interface IWindow
{
    bool IsLoaded { get; }
    Visibility Visibility { get; set; }

    void EnableSizeTracking();
    void DisableSizeTracking();

    event RoutedEventHandler Loaded;
}
