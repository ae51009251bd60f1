/*
 * Contract for displaying the page at a given URL string.
 */
namespace VelleVia.Services;

public interface IBrowserWindowService
{
    void Show(string url);
}
