/*
 * Code-behind for the import wizard window. It builds the wizard's view model from the contact
 * module's contact manager, wires up the close and cancel callbacks, and sets the window's data
 * context. Before the wizard changes page, the validating handler can veto a forward move. It
 * checks only when the target page's data context implements IImportWizardPageViewModel and the
 * page being left sits at or before the file-type page. The page being left decides through
 * OnLeaveCanMoveForward.
 */
using System.Windows;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModel.Impl;
using zalnomex.CallIt.Frontend.ViewModel.Impl.Import;

namespace zalnomex.CallIt.Frontend.Views.Modules.Import
{
	/// <summary>
	/// Interaction logic for ImportWizardWindow.xaml
	/// </summary>
	public partial class ImportWizardWindow : ZalnomexWindow
	{
		public ImportWizardWindow(ViewModel.Impl.ContactModuleViewModel contactModuleViewModel)
		{			
			InitializeComponent();

            // A new view model is made for each window; only the contact manager comes from the
            // contact module.
            viewModel = new ImportWizardWindowViewModel(contactModuleViewModel.ContactManager);
			// Lets the view model close this window without holding a reference to it.
			viewModel.CloseWindow = Close;
			viewModel.CancelCallback = (success, resultMessage) => ShowCancelMessageBox(success, resultMessage);
			DataContext = viewModel;
		}

        /// <summary>
        /// This Validation currently only works for the Wizard pages which are System Controls!!
        /// </summary>
        void Wizard_Validating(object sender, Telerik.Windows.Controls.Wizard.WizardValidatingEventArgs e)
        {
            if (e.NextPage != null)
            {
                if (e.NextPage.DataContext != null)
                {
                    if (e.NextPage.DataContext is IImportWizardPageViewModel)
                    {
                        #region Allow Validation only on forward move

                        IImportWizardPageViewModel importWizardPageViewModel;
                        // The view model's index fetches the page being left, and the loop then
                        // finds that object's position in Items for the comparisons below.
                        int currentIndex = viewModel.CurrentPageIndex;
                        object selectedPage = Wizard.GetPageAt(currentIndex);
                        int selectedPageIndex = -1;
                        for (int i = 0; i < Wizard.Items.Count; i++)
                        {
                            // There is no break, so if the same object appears twice, the last
                            // position wins.
                            if (selectedPage == Wizard.Items[i])
                            {
                                selectedPageIndex = i;
                            }
                        }

                        // A page missing from Items, or one past the file-type index, is never
                        // checked; with that index at 2, leaving page 3 passes freely.
                        if (selectedPageIndex == -1 || selectedPageIndex > viewModel.S_SpecifyImportFileTypeIndex)
                        {
                            return;
                        }

                        #endregion


                        // A move back is never checked.
                        int nextPageIndex = Wizard.Items.IndexOf(e.NextPage);
                        // A target missing from Items (-1) counts as a forward move.
                        if (nextPageIndex != -1 && nextPageIndex < selectedPageIndex)
                        {
                            return;
                        }

                        // The check is asked of the page being left, on a forward move only;
                        // false keeps the wizard where it is.
                        FrameworkElement leftPage = selectedPage as FrameworkElement;
                        // If the left page is not a FrameworkElement, or its data context lacks
                        // the interface, the move goes ahead unchecked.
                        importWizardPageViewModel = leftPage != null ? leftPage.DataContext as IImportWizardPageViewModel : null;
                        if (importWizardPageViewModel == null)
                        {
                            return;
                        }
                        if (!importWizardPageViewModel.OnLeaveCanMoveForward())
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }
	}
}
