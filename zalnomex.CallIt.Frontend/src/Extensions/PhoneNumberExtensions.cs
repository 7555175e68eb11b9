using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class PhoneNumberSearchExtensions
    {
        /// <summary>The text a number is found and sorted by: its display name and the number.</summary>
        public static string SearchName(this PhoneNumber phoneNumber)
        {
            return phoneNumber.DisplayName + " " + phoneNumber.Number;
        }
    }
}
