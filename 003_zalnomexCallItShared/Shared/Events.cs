// Names of data-change events the client's controls react to.
namespace zalnomex.CallIt.Shared.Events
{
    public static class PhoneBookDataChangedEvent
    {
        /// <summary>Category (entity type name) of a change to the phone books.</summary>
        public const string CategoryName = "PhoneBook";
    }
}
