/*
 * Hosts a Telerik WPF report viewer in a window and shows a report instance that the caller
 * supplies through ReportSource. The load handler reads ReportSource.ReportDocument for the window
 * title and then hands the source to the viewer, so ReportSource must be set before the window
 * loads or that handler throws a NullReferenceException. Before that, the handler replaces the
 * viewer's captions, tooltips and messages with strings picked from German, English and French
 * resources. A preview mouse-wheel handler adds page turning: at the bottom or top edge of the
 * viewer's inner scroll area, three wheel notches in a row move to the next or previous page. The
 * notch count lives in a field that persists across wheel events.
 */
namespace zalnomex.CallIt.Frontend.Views.Reports
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using zalnomex.CallIt.Shared.Localization;

    using Telerik.ReportViewer.Wpf;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for ReportWindow.xaml
    /// </summary>
    public partial class ReportWindow
    {
        /// <summary>
        /// Number of wheel notches in a row at a page edge. Between events it stays -2 to 2, because
        /// reaching 3 or -3 turns the page and resets it. Downward notches count up from 0 and
        /// upward notches count down from 0, so a change of direction restarts the count.
        /// </summary>
        private int mouseScrollSteps = 0;

        /// <summary>
        /// Backs ReportSource and is null until the caller assigns it; nothing in this class writes
        /// it except the property setter.
        /// </summary>
        private Telerik.Reporting.InstanceReportSource reportSource;

        /// <summary>
        /// Only builds the XAML tree. The report is bound to the viewer in OnLoaded, so assigning
        /// ReportSource after construction but before loading is enough.
        /// </summary>
        public ReportWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Plain pass-through with no change notification. Because the viewer receives the source
        /// only once in OnLoaded, a value assigned after the window has loaded never reaches the
        /// viewer.
        /// </summary>
        public Telerik.Reporting.InstanceReportSource ReportSource
        {
            get
            {
                return this.reportSource;
            }

            set
            {
                this.reportSource = value;
            }
        }

        /// <summary>
        /// Is executed when the window is loaded
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A single TextResources instance is filled property by property and handed to the
            // viewer once, after every property below is set.
            var resources = new TextResources();

            // update the viewer's labels via language settings
            LocString label = new LocString();
            // Each block builds a fresh LocString, so no language value carries over from the
            // block before. It fills the three language slots, and Localize() reduces them to the
            // one string stored in the viewer property. Here and in most blocks, the French slot
            // takes the same resource as the English slot.
            label.German = Properties.Resources.general_cmd_back_de;
            label.English = Properties.Resources.general_cmd_back;
            label.French = Properties.Resources.general_cmd_back;
            resources.BackButtonToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_currentPage_de;
            label.English = Properties.Resources.general_xlb_currentPage;
            label.French = Properties.Resources.general_xlb_currentPage;
            resources.CurrentPageToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_documentmap_de;
            label.English = Properties.Resources.general_xlb_documentmap;
            label.French = Properties.Resources.general_xlb_documentmap;
            resources.DocumentMapToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_export_de;
            label.English = Properties.Resources.general_xlb_export;
            label.French = Properties.Resources.general_xlb_export;
            resources.ExportButtonText = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_exportformat_de;
            label.English = Properties.Resources.general_xlb_exportformat;
            label.French = Properties.Resources.general_xlb_exportformat;
            resources.ExportSelectFormatText = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_exporttooltip_de;
            label.English = Properties.Resources.general_xlb_exporttooltip;
            label.French = Properties.Resources.general_xlb_exporttooltip;
            resources.ExportToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_firstpage_de;
            label.English = Properties.Resources.general_xlb_firstpage;
            label.French = Properties.Resources.general_xlb_firstpage;
            resources.FirstPageToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_of_de;
            label.English = Properties.Resources.general_xlb_of;
            label.French = Properties.Resources.general_xlb_of;
            resources.LabelOf = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_lastpage_de;
            label.English = Properties.Resources.general_xlb_lastpage;
            label.French = Properties.Resources.general_xlb_lastpage;
            resources.LastPageToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_invalidparameter_de;
            label.English = Properties.Resources.report_xlb_invalidparameter;
            label.French = Properties.Resources.report_xlb_invalidparameter;
            resources.MissingOrInvalidParameter = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_missingsource_de;
            label.English = Properties.Resources.report_xlb_missingsource;
            label.French = Properties.Resources.report_xlb_missingsource;
            resources.MissingReportSource = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_nextpage_de;
            label.English = Properties.Resources.general_xlb_nextpage;
            label.French = Properties.Resources.general_xlb_nextpage;
            resources.NextPageToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_nopage_de;
            label.English = Properties.Resources.report_xlb_nopage;
            label.French = Properties.Resources.report_xlb_nopage;
            resources.NoPageToDisplay = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_parameters_de;
            label.English = Properties.Resources.report_xlb_parameters;
            label.French = Properties.Resources.report_xlb_parameters;
            resources.ParametersToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_prevpage_de;
            label.English = Properties.Resources.general_xlb_prevpage;
            label.French = Properties.Resources.general_xlb_prevpage;
            resources.PreviousPageToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_print_de;
            label.English = Properties.Resources.general_xlb_print;
            label.French = Properties.Resources.general_xlb_print;
            resources.PrintToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_processing_de;
            label.English = Properties.Resources.report_xlb_processing;
            label.French = Properties.Resources.report_xlb_processing;
            resources.ProcessingReportMessage = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_refresh_de;
            label.English = Properties.Resources.general_xlb_refresh;
            label.French = Properties.Resources.general_xlb_refresh;
            resources.RefreshToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_cancelled_de;
            label.English = Properties.Resources.report_xlb_cancelled;
            label.French = Properties.Resources.report_xlb_cancelled;
            resources.RenderingCancelled = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_false_de;
            label.English = Properties.Resources.report_xlb_false;
            label.French = Properties.Resources.report_xlb_false;
            resources.ReportParametersFalseValueLabel = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_inputerror_de;
            label.English = Properties.Resources.report_xlb_inputerror;
            label.French = Properties.Resources.report_xlb_inputerror;
            resources.ReportParametersInputDataError = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_stop_de;
            label.English = Properties.Resources.general_xlb_stop;
            label.French = Properties.Resources.general_xlb_stop;
            resources.StopRenderingToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_novalue_de;
            label.English = Properties.Resources.report_xlb_novalue;
            label.French = Properties.Resources.report_xlb_novalue;
            resources.ReportParametersNoValueText = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_null_de;
            label.English = Properties.Resources.report_xlb_null;
            label.French = Properties.Resources.report_xlb_null;
            resources.ReportParametersNullText = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_refreshdocument_de;
            label.English = Properties.Resources.general_xlb_refreshdocument;
            label.French = Properties.Resources.general_xlb_refreshdocument;
            resources.ReportParametersPreviewButtonText = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_selectall_de;
            label.English = Properties.Resources.report_xlb_selectall;
            label.French = Properties.Resources.report_xlb_selectall;
            resources.ReportParametersSelectAllText = label.Localize();

            // The search dialog's stop title reuses the same stop strings as StopRenderingToolTip,
            // so both show identical text.
            label = new LocString();
            label.German = Properties.Resources.general_xlb_stop_de;
            label.English = Properties.Resources.general_xlb_stop;
            label.French = Properties.Resources.general_xlb_stop;
            resources.SearchDialogStopTitle = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_selectvalue_de;
            label.English = Properties.Resources.report_xlb_selectvalue;
            label.French = Properties.Resources.report_xlb_selectvalue;
            resources.ReportParametersSelectAValueText = label.Localize();

            // All three language slots take the same resource, so this label does not change with
            // the language. The same holds for the results format label and the zoom tooltip
            // further down.
            label = new LocString();
            label.German = Properties.Resources.report_xlb_page;
            label.English = Properties.Resources.report_xlb_page;
            label.French = Properties.Resources.report_xlb_page;
            resources.SearchDialogPageText = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_true_de;
            label.English = Properties.Resources.report_xlb_true;
            label.French = Properties.Resources.report_xlb_true;
            resources.ReportParametersTrueValueLabel = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_noresults_de;
            label.English = Properties.Resources.report_xlb_noresults;
            label.French = Properties.Resources.report_xlb_noresults;
            resources.SearchDialogNoResultsLabel = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_results;
            label.English = Properties.Resources.report_xlb_results;
            label.French = Properties.Resources.report_xlb_results;
            resources.SearchDialogResultsFormatLabel = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.report_xlb_searching_de;
            label.English = Properties.Resources.report_xlb_searching;
            label.French = Properties.Resources.report_xlb_searching;
            resources.SearchDialogSearchInProgress = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_find_de;
            label.English = Properties.Resources.general_xlb_find;
            label.French = Properties.Resources.general_xlb_find;
            resources.SearchDialogCaptionText = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_searchsettings_de;
            label.English = Properties.Resources.general_xlb_searchsettings;
            label.French = Properties.Resources.general_xlb_searchsettings;
            resources.SearchToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_actpagewidth_de;
            label.English = Properties.Resources.general_xlb_actpagewidth;
            label.French = Properties.Resources.general_xlb_actpagewidth;
            resources.TogglePageLayoutToolTip = label.Localize();

            label = new LocString();
            label.German = Properties.Resources.general_xlb_zoom;
            label.English = Properties.Resources.general_xlb_zoom;
            label.French = Properties.Resources.general_xlb_zoom;
            resources.ZoomToolTip = label.Localize();

            // Replaces the viewer's text set in one assignment. This happens before the report
            // source is given to the viewer below.
            this.Viewer.TextResources = resources;

            // The window title comes from the report document's name, so ReportSource and its
            // ReportDocument must both be non-null here.
            this.Title = this.ReportSource.ReportDocument.DocumentName;
            this.Viewer.ReportSource = this.ReportSource;
        }

        private void ReportViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Searches the viewer's visual descendants for the ScrollViewer whose Name equals a
            // resource string. If the template has not produced it yet, the lookup yields null.
            ScrollViewer viewer = this.Viewer.ChildrenOfType<ScrollViewer>().FirstOrDefault(d => d.Name == Properties.Resources.report_xsv_views);

            // This and the next two early exits leave mouseScrollSteps unchanged. The handler
            // never sets e.Handled, so ordinary scrolling still takes place.
            if (viewer == null)
            {
                return;
            }

            // Takes the viewer's first visual child as the root of its template. That child's
            // DataContext is expected to be the ReportViewerModel holding the current page and the
            // page count.
            var rootFrame = VisualTreeHelper.GetChild(this.Viewer, 0) as FrameworkElement;

            if (rootFrame == null)
            {
                return;
            }

            var viewerModel = rootFrame.DataContext as ReportViewerModel;

            if (viewerModel == null)
            {
                return;
            }

            // DOWN
            if (e.Delta < 0)
            {
                // Exact double equality, so the bottom edge counts only when the offset equals
                // ScrollableHeight exactly. A downward notch anywhere above that edge falls
                // through to the reset at the end.
                if (viewer.VerticalOffset == viewer.ScrollableHeight)
                {
                    // On the last page no notches are counted. Control falls through to the reset,
                    // so repeated notches there never accumulate.
                    if (viewerModel.CurrentPage < viewerModel.PagesCount)
                    {
                        // Switches from an upward run to a downward one by restarting at 1. For
                        // example, a count of -2 becomes 1; after that the count goes 1, 2, 3 on
                        // three downward notches at the bottom.
                        this.mouseScrollSteps = this.mouseScrollSteps < 0 ? 1 : this.mouseScrollSteps + 1;

                        if (this.mouseScrollSteps == 3)
                        {
                            // Moves to the next page through the model without touching the scroll
                            // offset. The count is cleared, and the early return skips the final
                            // reset.
                            viewerModel.CurrentPage = viewerModel.CurrentPage + 1;
                            this.mouseScrollSteps = 0;
                            return;
                        }

                        // Returning here keeps the partial count of 1 or 2 so the next downward
                        // notch at the edge can continue it.
                        return;
                    }
                }
            }

            // UP
            if (e.Delta > 0)
            {
                // Copies the offset so it can be compared against the top edge; an upward notch
                // below the top falls through to the reset.
                var voiceOffset = viewer.VerticalOffset;

                // Exact comparison with zero: the top edge counts only when the offset is exactly
                // 0.
                if (voiceOffset.Equals(0d))
                {
                    // On the first page (CurrentPage 1 or less) no upward notches are counted, and
                    // control reaches the reset below.
                    if (viewerModel.CurrentPage > 1)
                    {
                        // Mirror of the downward case: a positive count restarts at -1, otherwise
                        // it drops by one. For example, 2 becomes -1, then -2, then -3.
                        this.mouseScrollSteps = this.mouseScrollSteps > 0 ? -1 : this.mouseScrollSteps - 1;

                        if (this.mouseScrollSteps == -3)
                        {
                            viewerModel.CurrentPage = viewerModel.CurrentPage - 1;
                            // After stepping back a page, this jumps to the bottom so reading
                            // continues upward from the end of the previous page. The downward
                            // path does no matching scroll to the top.
                            viewer.ScrollToBottom();
                            this.mouseScrollSteps = 0;
                            return;
                        }

                        // Keeps the partial upward count of -1 or -2 for the next notch.
                        return;
                    }
                }
            }

            // Reached for any notch away from an edge, for notches at an edge on the first or last
            // page, and for a zero delta. Clearing the count here means the three notches must
            // come in a row while the view stays at the edge; a single notch elsewhere starts the
            // count over.
            this.mouseScrollSteps = 0;
        }
    }
}
