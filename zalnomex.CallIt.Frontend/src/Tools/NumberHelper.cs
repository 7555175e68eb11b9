using System.Linq;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Normalizes a caller's number and finds the display name of the stored contact that has it.
    /// </summary>
    public static class NumberHelper
    {
        public static string Normalize(string number)
        {
            return DependencyResolver.Resolve<IPhoneNumberNormalizer>().Normalize(number);
        }

        public static string GetContactName(string number)
        {
            string normalized = Normalize(number);
            using (DataService dataService = DataService.Create())
            {
                PhoneNumber phoneNumber = dataService.CreateQuery<PhoneNumber>().FirstOrDefault(p => p.Number == normalized && p.Contact != null);
                return phoneNumber == null ? null : phoneNumber.Contact.DisplayName;
            }
        }
    }
}
