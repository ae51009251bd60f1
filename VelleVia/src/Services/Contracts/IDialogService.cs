/*
 * Show takes a view model of any class type; Register pairs a view-model type with a FluentWindow
 * type that has a parameterless constructor.
 */
using VelleVia.Ui.Controls;

namespace VelleVia.Services.Contracts;

public interface IDialogService
{
    void Show<TViewModel>(TViewModel viewModel)
        where TViewModel : class;

    void Register<TViewModel, TWindow>()
        where TViewModel : class
        where TWindow : FluentWindow, new();
}
