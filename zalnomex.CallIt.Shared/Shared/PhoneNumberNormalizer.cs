// Normalizing of phone numbers as a resolvable service.
namespace zalnomex.CallIt.Shared
{
    using zalnomex.CallIt.Shared.Phone;

    public interface IPhoneNumberNormalizer
    {
        string Normalize(string phoneNumber);
    }

    public class PhoneNumberNormalizer : IPhoneNumberNormalizer
    {
        public string Normalize(string phoneNumber)
        {
            return PhoneNumberHelper.Normalize(phoneNumber);
        }
    }
}
