/*
 * Hosts a Telerik WPF report viewer, fills its interface labels from the application's localized
 * resources when the window loads, and adds wheel-driven zooming at the page edges. The caller
 * sets ReportSource before the window loads, and OnLoaded hands both the localized text and that
 * source to the viewer. The preview mouse-wheel handler finds the viewer's inner scroll viewer and
 * its view model. It uses the _delta counter so that only the third notch in a row against the
 * bottom or top edge changes the zoom by 10.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Reporting;
using Telerik.ReportViewer.Wpf;
using zalnomex.CallIt.Shared.Localization;
using System;
using Telerik.Windows.Controls;
using System.Linq;

namespace zalnomex.CallIt.Frontend.Views.Reports
{
    /// <summary>
    /// Interaction logic for ReportWindow.xaml
    /// </summary>
    public partial class ReportWindow : Window
    {
        #region Private Members

        /// <summary>
        /// Counts consecutive wheel notches at a page edge, upwards for notches down and downwards
        /// for notches up. The third one changes the zoom, and any
        /// uncounted notch resets it to 0.
        /// </summary>
        private int _delta = 0;

        /// <summary>
        /// Held until OnLoaded passes it to the viewer; if it is still null then, the viewer is
        /// given null as its source.
        /// </summary>
        private InstanceReportSource _reportSource;

        #endregion

        #region Constructors

        public ReportWindow()
        {
          InitializeComponent();
        }

        #endregion

        /// <summary> 
        /// Report to display. 
        /// </summary>
        public InstanceReportSource ReportSource
        {
          get { return _reportSource; }
          // Only stores the value, which reaches reportViewer in OnLoaded, so a report set after
          // the window has loaded is not shown.
          set
          {
            _reportSource = value;
          }
        }
    
        #region Events

        /// <summary>
        /// Runs on the window's Loaded event. Each group of labels is fetched once as a LocString
        /// by its eLocalization entry, and GetFormatted then picks each label by key within that
        /// group. The labels are written onto the object returned by TextResources.Instance, and
        /// that same object is assigned to the viewer.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
          TextResources instance = TextResources.Instance;
          LocString naviResource = LocResolver.Get( eLocalization.Report_ResourcenText_Navigation );
          instance.NavigateForward = naviResource.GetFormatted( "NEXT_PAGE");
          instance.NavigateBackward = naviResource.GetFormatted( "PREVIOUS_PAGE");
          instance.NavigateFirst = naviResource.GetFormatted( "FIRST_PAGE");
          instance.NavigateLast = naviResource.GetFormatted( "LAST_PAGE");
          instance.NavigateToPageText = naviResource.GetFormatted( "_NAVI_TEXT");
          LocString toggleResource = LocResolver.Get(eLocalization.Report_ResourcenText_Toggle);
          instance.ToggleParameters = toggleResource.GetFormatted ( "_TOGGLE_PARAM");
        LocString exportResource = LocResolver.Get(eLocalization.Report_ResourcenText_Export);
          instance.ExportAcrobatFile = exportResource.GetFormatted ( "_ACROBAT_FILE");
          instance.ExportExcelFile = exportResource.GetFormatted ( "_EXCEL_FILE");
          instance.ExportExcelMLFile = exportResource.GetFormatted ( "_EXCELML_FILE");
          instance.ExportCsvFile = exportResource.GetFormatted ( "_CSV_FILE");
          instance.ExportHtmlFile = exportResource.GetFormatted ( "_HTML_FILE");
          instance.ExportImageFile = exportResource.GetFormatted ( "_IMAGE_FILE");
          instance.ExportRtfFile = exportResource.GetFormatted ( "_RTF_FILE");
          instance.ExportTextFile = exportResource.GetFormatted ( "_TEXT_FILE");
          instance.ExportWordFile = exportResource.GetFormatted ( "_WORD_FILE");
          instance.ExportPowerpointFile = exportResource.GetFormatted ( "_POWERPOINT_FILE");
          instance.ExportXpsFile = exportResource.GetFormatted ( "_XPS_FILE");
          instance.ExportNoSupported = exportResource.GetFormatted ( "_EXPORT_NO_SUPPORT");
          LocString viewResource = LocResolver.Get(eLocalization.Report_ResourcenText_View);
          instance.ZoomMode = viewResource.GetFormatted ( "_ZOOM_MODE");
          instance.ChangePageOrientation = viewResource.GetFormatted ( "_PAGE_ORIENTATION");
          instance.ShowPrintPreview = viewResource.GetFormatted ( "_PREVIEW_PAGES");
          LocString printResource = LocResolver.Get(eLocalization.Report_ResourcenText_Print);
          instance.PrintPage = printResource.GetFormatted ( "_PRINT_PAGES");
          LocString dialogResource = LocResolver.Get(eLocalization.Report_ResourcenText_Dialog);
            instance.Parameters = dialogResource.GetFormatted ( "_PARAMETER");
          instance.ParameterPrompt = dialogResource.GetFormatted ( "_PARAM_PROMPT");
          instance.ParameterClear = dialogResource.GetFormatted ( "_PARAM_CLEAR");
          instance.ParameterReset = dialogResource.GetFormatted ( "_PARAM_RESET");
          instance.ParameterSelectAll = dialogResource.GetFormatted ( "_PARAM_SELECTALL");
          instance.SearchButtonText = dialogResource.GetFormatted ( "_PARAM_SEARCH");
          LocString sendEmailDialogResource = LocResolver.Get(eLocalization.Report_ResourcenText_SendEmailDialog);
          instance.SendEmailDialogEmailFormatLabel = sendEmailDialogResource.GetFormatted ( "_EMAIL_FORMAT");
          instance.SendEmailDialogUsernameLabel = sendEmailDialogResource.GetFormatted("_USERNAME");
          instance.SendEmailDialogSubjectLabel = sendEmailDialogResource.GetFormatted("_SUBJECT");
          instance.SendEmailDialogBodyLabel = sendEmailDialogResource.GetFormatted("_BODY");
          instance.SendEmailDialogSendButton = sendEmailDialogResource.GetFormatted("_SEND_BUTTON");
          instance.SendEmailDialogCancelButton = sendEmailDialogResource.GetFormatted("_CANCEL_BUTTON");
          instance.SendEmailDialogProceedButton = sendEmailDialogResource.GetFormatted("_PROCEED_BUTTON");
          instance.SendEmailDialogError = sendEmailDialogResource.GetFormatted("_ERROR");
          instance.SendEmailDialogSuccess = sendEmailDialogResource.GetFormatted("_SUCCESS");
          instance.SendEmailDialogFilesMissing = sendEmailDialogResource.GetFormatted("_FILESMISSING");
          LocString stateReportResource = LocResolver.Get(eLocalization.Report_ResourcenText_StateReport);
          instance.StateReportParameterSelectionAgentCaption = stateReportResource.GetFormatted ( "_AGENT_CAPTION");
          instance.StateReportParameterSelectionAgentAll = stateReportResource.GetFormatted ( "_AGENT_ALL");
          instance.StateReportParameterSelectionAgentSingle = stateReportResource.GetFormatted ( "_AGENT_SINGLE");
          instance.StateReportParameterSelectionQueueCaption = stateReportResource.GetFormatted ( "_QUEUE_CAPTION");
          instance.StateReportParameterSelectionQueueAll = stateReportResource.GetFormatted ( "_QUEUE_ALL");
          instance.StateReportParameterSelectionQueueSingle = stateReportResource.GetFormatted ( "_QUEUE_SINGLE");
          instance.StateReportParameterSelectionPauseCodeCaption = stateReportResource.GetFormatted ( "_PAUSECODE_CAPTION");
          instance.StateReportParameterSelectionPauseCodeAll = stateReportResource.GetFormatted ( "_PAUSECODE_ALL");
          instance.StateReportParameterSelectionPauseCodeSingle = stateReportResource.GetFormatted ( "_PAUSECODE_SINGLE");
          LocString formatResource = LocResolver.Get(eLocalization.Report_ResourcenText_ExportFormats);
          instance.FormatNameAtomFeed = formatResource.GetFormatted ( "_FORMAT_ATOMFEED");
          instance.FormatNameExcel = formatResource.GetFormatted ( "_FORMAT_EXCEL");
          instance.FormatNameExcel2011 = formatResource.GetFormatted ( "_FORMAT_EXCEL2011");
          instance.FormatNameExcelML = formatResource.GetFormatted ( "_FORMAT_EXCELML");
          instance.FormatNameCSV = formatResource.GetFormatted ( "_FORMAT_CSV");
          instance.FormatNamePdf = formatResource.GetFormatted ( "_FORMAT_PDF");
          LocString scalingResource = LocResolver.Get(eLocalization.Report_ResourcenText_Scaling);
          instance.ScaleModeActualSize = scalingResource.GetFormatted ( "_SCALE_ACTUAL");
          instance.ScaleModeFitPage = scalingResource.GetFormatted ( "_SCALE_FITPAGE");
          instance.ScaleModeFitPageWidth = scalingResource.GetFormatted ( "_SCALE_FITWIDTH");
          instance.ScaleModeFitSize = scalingResource.GetFormatted ( "_SCALE_FITSIZE");
          LocString orientResource = LocResolver.Get(eLocalization.Report_ResourcenText_Orientation);
          instance.PageOrientationAuto = orientResource.GetFormatted ( "_ORIENT_AUTO");
          instance.PageOrientationPortrait = orientResource.GetFormatted ( "_ORIENT_PORTRAIT");
          instance.PageOrientationLandscape= orientResource.GetFormatted ( "_ORIENT_LANDSCAPE");

          // Hands the filled labels to the viewer before the report is assigned on the next line.
          reportViewer.TextResources = instance;
          reportViewer.ReportSource = ReportSource;
        }

        void ReportViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
          // Relies on the viewer's visual tree containing a ScrollViewer named PaneScrollViewer.
          // If none is found, for example before the template is built, the wheel gets no zoom
          // behaviour and _delta is left unchanged.
          var scrollViewer = reportViewer.ChildrenOfType<ScrollViewer>().FirstOrDefault(i => i.Name.Equals("PaneScrollViewer"));
          if (scrollViewer == null)
            return;

          // The zoom values live on the view model that is the DataContext of the viewer's first
          // visual child; any other tree shape ends the handler silently.
          var settings = VisualTreeHelper.GetChild(reportViewer, 0) as FrameworkElement;
          if (settings == null)
            return;

          var viewModel = settings.DataContext as ReportViewerModel;
          if (viewModel == null)
            return;
          
          // A negative Delta is a notch down. The event is never marked handled, so in every
          // branch the viewer still receives the wheel notch as well.
          if (e.Delta < 0)
          {
            // Counts only when already scrolled to the bottom. For example, at the bottom with
            // Zoom 100 below MaximumZoom, three notches set _delta to 1, 2 and then 3, which
            // raises Zoom to 110 and resets _delta to 0. A pending upward count such as -2
            // restarts at 1 rather than cancelling out.
            if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
            {
              if (viewModel.Zoom < viewModel.MaximumZoom)
              {
                _delta = _delta < 0 ? 1 : _delta + 1;
                // Returns without resetting, so the count carries over to the next notch.
                if (_delta != 3)
                  return;

                viewModel.Zoom += 10;

                _delta = 0;

                return;
              }
            }
          }

          // Mirrors the downward case: notches up at the very top count towards -3 while Zoom is
          // above 10.
          if (e.Delta > 0)
          {
            var fieldValue = scrollViewer.VerticalOffset;
            // Uses exact comparison, so the offset must be exactly 0.0 for the notch to count.
            if (fieldValue.Equals(0.0))
            {
              if (viewModel.Zoom > 10)
              {
                _delta = _delta > 0 ? -1 : _delta - 1;
                if (_delta != -3)
                  return;

                viewModel.Zoom -= 10;

                // After zooming out, jumps to the bottom of the scrollable area. Unless the
                // content fits without scrolling, the next upward notch then no longer finds the
                // offset at 0 and does not start a new count.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.ScrollableHeight);

                _delta = 0;

                return;
              }
            }
          }

          // Reached for a notch that is not at the matching edge, when the zoom is already at its
          // limit, or when Delta is 0. This is what makes the three counted notches have to come
          // in a row.
          _delta = 0;
        }
        
        #endregion
    }
}
