/*
 * Dialog that shows an exception message and its details. The constructor only stores both
 * strings. Once the window has loaded, the labels are set in German or English from the UI
 * culture, and the stored strings are copied into their text boxes. The copy button puts the
 * details text on the clipboard, and the close button closes the window.
 */
using System.Globalization;
using System.Threading;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Views {
	/// <summary>
	/// Interaction logic for ExceptionDialog.xaml
	/// </summary>
	public partial class ExceptionDialog {

		private readonly string _messageString;
		private readonly string _detailsString;

		public ExceptionDialog(string exceptionMessage, string exceptionDetails) {
			_messageString = exceptionMessage;
			_detailsString = exceptionDetails;
			InitializeComponent();
		}

		private void CloseButton_OnClick(object sender, RoutedEventArgs e) {
			Close();
		}

		private void CopyDetailsToClipboardButton_OnClick(object sender, RoutedEventArgs e) {
			try {
				// Any exception from the clipboard is swallowed, so a failed copy leaves the
				// dialog open and shows no message.
				Clipboard.SetText(DetailsTextBox.Text);
			} catch {
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e) {
            var culture = getCurrentlyUsedCultureInfo();
            // Only a German language culture gets the German labels; every other language falls
            // back to English.
            if (culture.TwoLetterISOLanguageName == "de") {
                TitleTextBlock.Text = "Ausnahmefehler";
                SubtitleTextBlock.Text = "Fehlermeldung";
                InfoTextBlock.Text = "Ein schwerwiegender Fehler ist wieder Erwarten aufgetreten.";
                HintTextBlock.Text = "Technische Details";
                FooterTextBlock.Text = "Helfen Sie uns indem Sie uns mit einer genauen Beschreibung, wie dieser Fehler zustande kommen konnte, unterstützen.";
            } else {
                TitleTextBlock.Text = "Exception";
                SubtitleTextBlock.Text = "Error message";
                InfoTextBlock.Text = "An exception occured.";
                HintTextBlock.Text = "Technical details";
                FooterTextBlock.Text = "Help us by describing exactly how this error came about.";
            }

			MessageTextBox.Text = _messageString;
			DetailsTextBox.Text = _detailsString;
		}

        private static CultureInfo getCurrentlyUsedCultureInfo() {
            var culture = Thread.CurrentThread.CurrentUICulture;
            // A specific culture is replaced by its parent, so de-DE becomes de, while an already
            // neutral culture is returned unchanged.
            if (!culture.IsNeutralCulture) {
                culture = culture.Parent;
            }
            return culture;
        }
	}
}
