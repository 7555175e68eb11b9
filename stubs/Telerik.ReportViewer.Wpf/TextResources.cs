// Stands in for Telerik Reporting's WPF viewer texts (Telerik.ReportViewer.Wpf.TextResources): the captions a caller may localize.
namespace Telerik.ReportViewer.Wpf
{
    public class TextResources
    {
        public static TextResources Instance { get; } = new TextResources();

        public string NavigateForward { get; set; } public string NavigateBackward { get; set; } public string NavigateFirst { get; set; }
        public string NavigateLast { get; set; } public string NavigateToPageText { get; set; } public string ToggleParameters { get; set; }
        public string ExportAcrobatFile { get; set; } public string ExportExcelFile { get; set; } public string ExportExcelMLFile { get; set; }
        public string ExportCsvFile { get; set; } public string ExportHtmlFile { get; set; } public string ExportImageFile { get; set; }
        public string ExportRtfFile { get; set; } public string ExportTextFile { get; set; } public string ExportWordFile { get; set; }
        public string ExportPowerpointFile { get; set; } public string ExportXpsFile { get; set; } public string ExportNoSupported { get; set; }
        public string ZoomMode { get; set; } public string ChangePageOrientation { get; set; } public string ShowPrintPreview { get; set; }
        public string PrintPage { get; set; } public string Parameters { get; set; } public string ParameterPrompt { get; set; }
        public string ParameterClear { get; set; } public string ParameterReset { get; set; } public string ParameterSelectAll { get; set; }
        public string SearchButtonText { get; set; }
        public string SendEmailDialogEmailFormatLabel { get; set; } public string SendEmailDialogUsernameLabel { get; set; }
        public string SendEmailDialogSubjectLabel { get; set; } public string SendEmailDialogBodyLabel { get; set; }
        public string SendEmailDialogSendButton { get; set; } public string SendEmailDialogCancelButton { get; set; }
        public string SendEmailDialogProceedButton { get; set; } public string SendEmailDialogError { get; set; }
        public string SendEmailDialogSuccess { get; set; } public string SendEmailDialogFilesMissing { get; set; }
        public string StateReportParameterSelectionAgentCaption { get; set; } public string StateReportParameterSelectionAgentAll { get; set; }
        public string StateReportParameterSelectionAgentSingle { get; set; } public string StateReportParameterSelectionQueueCaption { get; set; }
        public string StateReportParameterSelectionQueueAll { get; set; } public string StateReportParameterSelectionQueueSingle { get; set; }
        public string StateReportParameterSelectionPauseCodeCaption { get; set; } public string StateReportParameterSelectionPauseCodeAll { get; set; }
        public string StateReportParameterSelectionPauseCodeSingle { get; set; }
        public string FormatNameAtomFeed { get; set; } public string FormatNameExcel { get; set; } public string FormatNameExcel2011 { get; set; }
        public string FormatNameExcelML { get; set; } public string FormatNameCSV { get; set; } public string FormatNamePdf { get; set; }
        public string ScaleModeActualSize { get; set; } public string ScaleModeFitPage { get; set; } public string ScaleModeFitPageWidth { get; set; }
        public string ScaleModeFitSize { get; set; }
        public string PageOrientationAuto { get; set; } public string PageOrientationPortrait { get; set; } public string PageOrientationLandscape { get; set; }
    }
}
