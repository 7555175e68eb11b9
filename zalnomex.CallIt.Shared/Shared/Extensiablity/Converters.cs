// Display-name converter interfaces the client's Model classes implement.
namespace zalnomex.CallIt.Shared.Extensiablity
{
    public interface IContactConverter
    {
    }

    public interface IPhoneNumberConverter
    {
    }
}
