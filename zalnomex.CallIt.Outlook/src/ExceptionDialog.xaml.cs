/*
 * Shows error details in a WPF window and lets the user either close it or turn the details into a
 * prefilled Outlook mail, which opens for editing before the window closes.
 */
namespace zalnomex.CallIt.Outlook
{
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Office.Interop.Outlook;

	public partial class ExceptionDialog : Window
	{
        private readonly string exceptionDetails;

		public ExceptionDialog(string exceptionDetails)
		{
            this.exceptionDetails = exceptionDetails;
			this.InitializeComponent();
		}

		private void SendExceptionReportButton_Click(object sender, RoutedEventArgs e)
        {
            // Creates the mail through the running Outlook application, and the cast expects a
            // mail item back for this item type.
            var mailItem = (MailItem)AddinModule.CurrentInstance.OutlookApp.CreateItem(OlItemType.olMailItem);
            mailItem.Body = exceptionDetails;
            mailItem.To = "support@vendor.example";
            mailItem.Subject = "[Call It] Fehlerbericht";

            // Passing false opens the mail without blocking, so the user can still edit or discard
            // it before sending.
            mailItem.Display(false);

            this.Close();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ExceptionDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ExceptionDetailsTextBox.Text = this.exceptionDetails;
        }
    }
}
