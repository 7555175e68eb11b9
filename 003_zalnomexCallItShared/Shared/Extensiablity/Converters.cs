// Display-name converters the client hands to shared code (implemented by the client's Model classes).
namespace zalnomex.CallIt.Shared.Extensiablity
{
    using zalnomex.CallIt.Shared.Database;

    public interface IContactConverter
    {
        string GetShortDisplayName(Contact contact);

        string GetLongDisplayName(Contact contact);
    }

    public interface IPhoneNumberConverter
    {
        string GetTypeDisplayName(PhoneNumber phoneNumber);

        string GetShortDisplayName(PhoneNumber phoneNumber);

        string GetLongDisplayName(PhoneNumber phoneNumber);

        string GetShortDisplayNameWithNumber(PhoneNumber phoneNumber);
    }
}
