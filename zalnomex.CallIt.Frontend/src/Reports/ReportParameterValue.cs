/*
 * Pairs a text to show with the value it stands for; both are set only by the constructor, since
 * the setters are private, and neither is checked for null.
 */
namespace zalnomex.CallIt.Frontend.Reports
{
    public class ReportParameterValue
    {
        private string _DisplayText;
        private string _Value;

        public ReportParameterValue(string displayText, string value)
        {
            this.DisplayText = displayText;
            this.Value = value;
        }

        public string DisplayText
        {
            get
            {
                return _DisplayText;
            }
            private set
            {
                _DisplayText = value;
            }
        }

        public string Value
        {
            get
            {
                return _Value;
            }
            private set
            {
                _Value = value;
            }
        }
    }
}
