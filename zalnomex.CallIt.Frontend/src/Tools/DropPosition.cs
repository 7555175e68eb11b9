/*
 * Lists three drop placements, after, before and inside, numbered zero to two.
 */
namespace zalnomex.CallIt.Frontend.Tools
{
    public enum DropPosition
    {
        After = 0,
        Before = 1,
        Inside = 2
    }
}
