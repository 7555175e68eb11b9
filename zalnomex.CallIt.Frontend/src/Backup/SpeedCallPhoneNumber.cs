/*
 * Holds a speed-call entry's id, name, number and order as a plain backup object. Its two static
 * methods copy these four fields to and from the shared database entry type.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace zalnomex.CallIt.Frontend.Backup
{
    public class SpeedCallPhoneNumber
    {
        public SpeedCallPhoneNumber()
        {
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public Int64 Order { get; set; }

        public static SpeedCallPhoneNumber FromSpeedCallPhoneNumber(Shared.Database.SpeedCallPhoneNumber speedCallPhoneNumber)
        {
            // Builds a new object field by field from the database entry; a null argument throws
            // NullReferenceException on the first member access.
            return new SpeedCallPhoneNumber
            {
                Id = speedCallPhoneNumber.Id,
                Order = speedCallPhoneNumber.Order,
                Number = speedCallPhoneNumber.Number,
                Name = speedCallPhoneNumber.Name,
            };
        }

        public static Shared.Database.SpeedCallPhoneNumber ToSpeedCallPhoneNumber(SpeedCallPhoneNumber speedCallPhoneNumber)
        {
            var newItem = new Shared.Database.SpeedCallPhoneNumber();
            newItem.Id = speedCallPhoneNumber.Id;
            // Order is narrowed from Int64 to int here, so a value such as 5 comes back as 5.
            newItem.Order = (int)speedCallPhoneNumber.Order;
            newItem.Number = speedCallPhoneNumber.Number;
            newItem.Name = speedCallPhoneNumber.Name;
            return newItem;
        }
    }
}
