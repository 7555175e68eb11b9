/*
 * Marks a tab item's place as first, last or middle.
 */
namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public enum TabItemPosition
    {
        FirstItem = 0,
        LastItem = 1,
        Middle = 2
    }
}
