// Stands in for HigLabo.Net.Mail: mail addresses, priority and transfer encodings as plain holders.
namespace HigLabo.Net.Mail
{
    public enum MailPriority { Low, Normal, High }
    public enum TransferEncoding { SevenBit, EightBit, Base64 }

    public class MailAddress
    {
        public MailAddress(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() { return Value; }
    }
}
