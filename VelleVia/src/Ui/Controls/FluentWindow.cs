using System.Windows;

namespace VelleVia.Ui.Controls;

/// <summary>
/// Base class of the add-in's windows.
/// </summary>
public class FluentWindow : Window
{
}
