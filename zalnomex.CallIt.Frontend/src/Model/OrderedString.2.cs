/*
 * Holds a string value paired with an integer order, both set through the constructor and freely
 * changeable afterwards through plain get/set properties with no validation.
 */
using System;

namespace zalnomex.CallIt.Frontend.Model
{
    public class OrderedString
    {
        private Int32 _order;
        private string _value;

        public OrderedString(Int32 order, string value)
        {
            this.Order = order;
            this.Value = value;
        }

        public Int32 Order
        {
            get { return _order; }
            set { _order = value; }
        }
        public string Value
        {
            get { return _value; }
  	        set { _value = value; }
        }
    }
}
