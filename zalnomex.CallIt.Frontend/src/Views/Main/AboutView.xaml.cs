using System;
using System.Windows;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    public partial class AboutView : Window
    {
        public AboutView()
        {
            InitializeComponent();
        }
        private void AboutView_OnLoaded(object sender, RoutedEventArgs e)
        {
            AssemblyBuildInfo applicationInfo = AssemblyBuildInfo.Default;
            this.versionTextBlock.Text = applicationInfo.Version.ToString();
            this.buildDateTextBlock.Text = applicationInfo.BuildDate.ToString();
            this.descriptionTextBlock.Text = "CallIt";
            this.copyrightTextBlock.Text = Shared.Localization.Localization.Format("Copyright");
        }

        /// <summary>
        /// DialogResult is left unset, so a caller using ShowDialog gets false back.
        /// </summary>
        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
