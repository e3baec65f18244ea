/*
 * Tab page contract returning icon names for unselected and selected states.
 */
namespace EllaBex.Interfaces
{
    public interface ITabPageIcons
    {
        string GetIcon();
        string GetSelectedIcon();
    }
}
