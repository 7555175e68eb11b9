/*
 * Holds a string value paired with an integer order, both settable after construction.
 */
namespace zalnomex.CallIt.Frontend.Model
{
    public class OrderedString
    {
        public OrderedString(int order, string value)
        {
            Order = order;
            Value = value;
        }
        public int Order { get; set; }
        public string Value { get; set; }
    }
}
