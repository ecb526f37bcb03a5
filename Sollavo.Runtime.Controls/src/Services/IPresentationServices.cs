/*
 * Defines a three-state navigation mode and a provider interface that hands out navigation, edit
 * and content-resolution service objects.
 */
namespace Sollavo.Runtime.Controls.Services
{
    public enum NavigationMode
    {
        None,
        Navigation,
        Editing
    }

    public interface IPresentationServices
    {
        INavigationServices GetNavigationServices();
        IEditServices GetEditServices();
        IContentResolutionServices GetContentResolutionServices();
    }
}
