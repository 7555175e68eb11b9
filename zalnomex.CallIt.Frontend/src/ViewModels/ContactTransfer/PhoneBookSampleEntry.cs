/*
 * Plain property bag holding a company, entry name, first name, last name and number type, all as
 * strings.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{

    public class PhoneBookSampleEntry
    {
        public string Company { get; set; }

        public string EntryName { get; set; }

        public string Firstname { get; set; }

        public string Lastname { get; set; }

        public string NumberType { get; set; }
    }
}
