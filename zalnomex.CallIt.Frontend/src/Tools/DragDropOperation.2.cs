/*
 * Pairs a payload fixed at construction with a drop position that callers may change later.
 */
namespace zalnomex.CallIt.Frontend.Tools
{
    public class DragDropOperation
    {
        public DragDropOperation(object payload)
        {
            Payload = payload;
        }

        public DropPosition DropPosition { get; set; }

        public object Payload { get; private set; }
    }
}
