/*
 * Acts as the main window's view model: it holds the contacts, call, call-log and call-back child
 * view models and the phone manager, tracks which main view is shown, and turns menu commands into
 * dialogs, web pages, report windows and background jobs. Initialize must run before StartCall,
 * because the dial settings that StartCall reads are loaded only there. Backup, restore and phone
 * reset each show an Activity while they run, and a continuation on the dispatcher removes it when
 * the job finishes. Reports are built later on the dispatcher at Background priority. Each report
 * kind wires an ObjectDataSource to report parameters and then opens a non-modal ReportWindow.
 * Factory reset and a changed device connection both end in a restart of the application with
 * extra command-line arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using NLog;
using Telerik.Reporting;
using Telerik.Windows.Controls;
using zalnomex.ReplyAssistant.Core.Tools.Updates;
using zalnomex.CallIt.Frontend.Backup;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Reports;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.Views;
using zalnomex.CallIt.Frontend.Views.ContactTransfer;
using zalnomex.CallIt.Frontend.Views.Configuration;
using zalnomex.CallIt.Frontend.Views.ImportExport;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Frontend.Views.Profiles;
using zalnomex.CallIt.Frontend.Views.Reports;
using zalnomex.CallIt.Frontend.Views.Settings;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using Constants = zalnomex.CallIt.Frontend.Constants;
using ApplicationType = zalnomex.CallIt.Configuration.ApplicationType;
using CallLog = zalnomex.CallIt.Shared.Database.CallLog;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    #region Public Classes

    /// <summary>
    /// Coordinates the main window. Navigation changes only SelectedView and sends notifications to
    /// the view. Child view models are reached through the four read-only properties, and every
    /// other feature is started by one of the public methods.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Static Fields

        /// <summary>
        /// Logger shared by all instances under the "CallIt.Frontend" name. Only
        /// ResetToFactoryDefaults writes to it here, and every write is guarded by an IsWarnEnabled
        /// or IsTraceEnabled check.
        /// </summary>
        private static readonly Logger _log = LogManager.GetLogger( "CallIt.Frontend" );

        #endregion

        #region Private Fields

        /// <summary>
        /// The four child view models and the phone manager come from the constructor and are never
        /// replaced, so the public properties always hand out these same instances for binding.
        /// </summary>
        private readonly CallBackViewModel _callBackViewModel;
        private readonly CallLogViewModel _callLogViewModel;
        private readonly CallViewModel _callViewModel;
        private readonly ContactsViewModel _contactsViewModel;
        private readonly PhoneManager _phoneManager;
        /// <summary>
        /// Dial settings read from the configuration singleton. They are assigned only in
        /// Initialize and used only by StartCall, so they stay null until Initialize has run.
        /// </summary>
        private zalnomex.CallIt.Configuration.DialSettings _dialSettings;
        /// <summary>
        /// Backing field of SelectedView. The constructor sets it to View.Contacts, so the contacts
        /// view is the first one shown.
        /// </summary>
        private View _selectedView;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the dependencies and picks the contacts view. Loading settings and
        /// initializing the call view model wait for Initialize.
        /// </summary>
        public MainViewModel( ContactsViewModel contactsViewModel, CallViewModel callViewModel, CallLogViewModel callLogViewModel, CallBackViewModel callBackViewModel, PhoneManager phoneManager )
        {
            _contactsViewModel = contactsViewModel;
            _callViewModel = callViewModel;
            _callLogViewModel = callLogViewModel;
            _callBackViewModel = callBackViewModel;
            _phoneManager = phoneManager;
            // Writing the field directly, not through SelectedView, raises no change notification
            // during construction.
            _selectedView = View.Contacts;
        }

        #endregion

        #region Public Properties

        public CallBackViewModel CallBackViewModel
        {
            get { return _callBackViewModel; }
        }

        public CallLogViewModel CallLogViewModel
        {
            get { return _callLogViewModel; }
        }

        public CallViewModel CallViewModel
        {
            get { return _callViewModel; }
        }

        public ContactsViewModel ContactsViewModel
        {
            get { return _contactsViewModel; }
        }

        /// <summary>
        /// Which main view is active. ShowCall, ShowContacts and StartCall switch it, and the view
        /// binds to it.
        /// </summary>
        public View SelectedView
        {
            get { return _selectedView; }
            set
            {
                // A change event is raised only when the value really differs. Setting View.Call
                // twice in a row notifies once, so bound controls are not refreshed for nothing.
                if( value != _selectedView )
                {
                    _selectedView = value;
                    OnPropertyChanged( "SelectedView" );
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Hands the check to the UpdateManager singleton. As an explicit check it is started by
        /// the user rather than by a timer.
        /// </summary>
        public void CheckForUpdate()
        {
            UpdateManager.Current.CheckForUpdateExplicit();
        }

        public void Close()
        {
            // Does not close any window itself. It only sends a "Close" notification through
            // NotifyView, and the bound view decides what to do with it.
            NotifyView( "Close" );
        }

        /// <summary>
        /// Writes the backup into the file the user picks, in the background under an activity.
        /// </summary>
        public void CreateBackup()
        {
            // Filter, file name (with the date as yyyy-MM-dd) and extension as in MainViewModel.2.cs,
            // read from the string table under its resource names.
            var dialog = new SaveFileDialog();
            // The filter, name and extension texts come from the string table. LocString.Format
            // puts the date string into the file-name text.
            dialog.Filter = new LocString { Key = "CallIt_Backup_FileType", DefaultText = string.Empty }.ToString();
            // The date is written as a four-digit year, two-digit month and two-digit day joined
            // by hyphens, so backups made on different days get distinct default names.
            dialog.FileName = new LocString { Key = "CallIt_Backup_FileName", DefaultText = string.Empty }.Format( DateTime.Now.ToString( "yyyy-MM-dd" ) );
            dialog.DefaultExt = new LocString { Key = "CallIt_Backup_FileExtension", DefaultText = string.Empty }.ToString();
            // ShowDialog returns a nullable bool. Only an explicit true (Save pressed) goes on.
            // Cancel gives false, and a closed dialog may give null, and both leave without doing
            // anything.
            var result = dialog.ShowDialog();
            if( result.HasValue && result.Value )
            {
                // The activity is created before the operation starts so the user sees progress
                // for its whole run. It stays until the continuation below removes it.
                var activity = new Activity( "CreateBackup", new LocString { Key = "Backup_CreateBackupOperation_Title", Text = "Creating backup...", DefaultText = "Creating backup..." }.ToString() );
                // The lambda captures the dialog and reads FileName when it runs. The path
                // therefore comes from the dialog object after it was confirmed, and the argument
                // o is ignored.
                var operation = new AsyncOperation( o => BackupManager.Current.CreateBackupFile( dialog.FileName ) );
                // Removal runs through the dispatcher, so the activity list is changed on the UI
                // thread even though the backup work runs elsewhere.
                operation.ContinueWithDispatcher( () => activity.Remove() );
            }
        }

        /// <summary>
        /// Disposes three of the child view models in a fixed order: contacts, then call, then call
        /// log.
        /// </summary>
        public override void Dispose()
        {
            _contactsViewModel.Dispose();
            _callViewModel.Dispose();
            _callLogViewModel.Dispose();
        }

        public override void Initialize()
        {
            // Loads the typed DialSettings from the configuration singleton once. Later changes to
            // the configuration are not seen here until Initialize runs again.
            _dialSettings = zalnomex.CallIt.Configuration.Configuration.Current.GetSetting<zalnomex.CallIt.Configuration.DialSettings>();
            // The call view model is initialized before OnInitialized, so anything that reacts to
            // initialization finds the call view ready.
            _callViewModel.Initialize();
            OnInitialized();
        }

        public void OpenConfigurationView()
        {
            // The RunTime edition has no configuration dialog. It opens a web page instead and
            // returns early, so ConfigurationView is never created there.
            if( ApplicationManager.Current.Type == ApplicationType.RunTime )
            {
                // The page address contains the running version, so each version opens its own
                // configuration page. Process.Start with an address opens it in the default
                // browser.
                Process.Start( string.Format( "https://www.call-it.at/topic/{0}-configuration", ApplicationManager.Current.Version ) );
                return;
            }
            // The dialog is created for each opening (a closed window cannot be shown again) and
            // shown modally, so this call returns only after the dialog closes.
            var view = new ConfigurationView();
            view.ShowDialog();
        }

        /// <summary>
        /// Each Open...View method creates a new dialog and shows it modally. The method returns
        /// only after the dialog closes, and any result is ignored.
        /// </summary>
        public void OpenContactManagerView()
        {
            var view = new ContactManagerView();
            view.ShowDialog();
        }

        public void OpenContactTransferView()
        {
            var view = new ContactTransferView();
            view.ShowDialog();
        }

        public void OpenImportExportView()
        {
            var view = new ImportExportView();
            view.ShowDialog();
        }

        public void OpenManual()
        {
            // The manual path is worked out from the executing assembly's folder. For an assembly
            // in <install>\bin the result is <install>\Manual\ plus the localized file name, by
            // default Manual.pdf.
            var path = typeof( MainViewModel ).Assembly.GetAssemblyFolder();
            var info = new DirectoryInfo( path );
            // The parent folder is used because the Manual folder sits next to the assembly's
            // folder, not inside it.
            var parent = info.Parent;
            var folder = System.IO.Path.Combine( parent.FullName, "Manual" );
            // The file name is localized, so a language with its own entry under Manual_FileName
            // opens its own PDF. Otherwise Manual.pdf is used.
            var fileName = new LocString { Key = "Manual_FileName", Text = "Manual.pdf", DefaultText = "Manual.pdf" };
            var file = System.IO.Path.Combine( folder, fileName.ToString() );
            // Starting a document path opens it with the program registered for that file type.
            Process.Start( file );
        }

        public void OpenProfileManagerView()
        {
            var view = new ProfileManagerView();
            view.ShowDialog();
        }

        /// <summary>
        /// Opens one of five reports by name. An unknown name matches no case, so nothing happens
        /// and no error is raised. The clearing reports first ask the user for a contact, a company
        /// name or a number, and cancelling there ends the request without a report.
        /// </summary>
        public void OpenReport( string reportName )
        {
            // The work is only queued on the dispatcher at Background priority. OpenReport returns
            // at once, and the report is built after higher-priority UI work such as input and
            // rendering is done.
            Dispatcher.BeginInvoke(
                new Action( () =>
                    {
                        // One InstanceReportSource is shared by whichever case runs. Each case
                        // puts its report into it and hands it to a new ReportWindow.
                        var reportSource = new InstanceReportSource();
                        // A return inside a case leaves only this queued lambda, not OpenReport,
                        // which has already returned.
                        switch( reportName )
                        {
                            case "CallLogReport":
                            {
                                // The ObjectDataSource calls into the given data object, using the
                                // "CallLog" member for its rows. Each parameter added below passes
                                // the current value of the report parameter with the same name to
                                // that member.
                                var dataSource = new ObjectDataSource();
                                dataSource.DataSource = new CallLogReportData();
                                dataSource.DataMember = "CallLog";

                                // The filter parameters pass both values and on/off switches
                                // (ApplyDate, ApplyName, ApplyDeviceName). The data object can
                                // therefore ignore a filter the user switched off. DateStart is
                                // passed as text, separately from DateStartValue.
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateStartValue", typeof( DateTime ), "=Parameters.DateStartValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateEndValue", typeof( DateTime ), "=Parameters.DateEndValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "Names", typeof( object[] ), "=Parameters.Names.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DeviceNames", typeof( object[] ), "=Parameters.DeviceNames.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "ApplyDate", typeof( bool ), "=Parameters.ApplyDate.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateStart", typeof( string ), "=Parameters.DateStart.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "ApplyDeviceName", typeof( bool ), "=Parameters.ApplyDeviceName.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "ApplyName", typeof( bool ), "=Parameters.ApplyName.Value" ) );

                                // Distinct device names from the whole call log, sorted. They
                                // become both the choices and the preselected value of the "Names"
                                // parameter.
                                var names = new List<string>();
                                // The data service is disposed when the using block ends, and
                                // ToList runs the query before that, so the list does not depend
                                // on the service afterwards.
                                using( var service = DataService.CreateDataService() )
                                {
                                    names = ( from l in service.CreateQuery<CallLog>()
                                              select l.DeviceName ).Distinct().OrderBy( n => n ).ToList();
                                }

                                var report = new CallLogReport();
                                // Choices are plain strings turned into an object array.
                                // "=Fields.Item" uses each item itself as both the value and the
                                // shown text.
                                report.ReportParameters["Names"].AvailableValues.DataSource = names.Cast<object>().ToArray();
                                report.ReportParameters["Names"].AvailableValues.ValueMember = "=Fields.Item";
                                report.ReportParameters["Names"].AvailableValues.DisplayMember = "=Fields.Item";
                                // Every choice is preselected, so the report starts unfiltered by
                                // name until the user deselects entries. An empty call log gives
                                // an empty list.
                                report.ReportParameters["Names"].Value = names.Cast<object>().ToArray();

                                // Only the non-RunTime editions offer device filtering.
                                // The device configuration is reloaded before its MSNs are read. Only
                                // MSNs with a non-empty number are listed, and they are
                                // listed by Name, with all of them preselected.
                                if( ApplicationManager.Current.Type != ApplicationType.RunTime )
                                {
                                    zalnomex.CallIt.Device.Configuration.DeviceConfiguration.Current.Reload();

                                    // MSN entries with a null or empty Number are dropped before
                                    // the names are taken.
                                    var configurations = zalnomex.CallIt.Device.Configuration.DeviceConfiguration.Current.Msns.Where( d => !string.IsNullOrEmpty( d.Number ) );
                                    // Only the names are kept. Two entries with the same name
                                    // would appear twice, because no Distinct is applied here.
                                    var msns = configurations.Select( d => d.Name ).ToList();

                                    report.ReportParameters["DeviceNames"].AvailableValues.DataSource = msns.Cast<object>().ToArray();
                                    report.ReportParameters["DeviceNames"].AvailableValues.ValueMember = "=Fields.Item";
                                    report.ReportParameters["DeviceNames"].AvailableValues.DisplayMember = "=Fields.Item";
                                    report.ReportParameters["DeviceNames"].Value = msns.Cast<object>().ToArray();
                                }
                                else
                                {
                                    // In RunTime the device filter parameter and its filter
                                    // control are hidden. Allowing null and blank lets the report
                                    // run without a value that the user cannot enter.
                                    report.ReportParameters["DeviceNames"].Visible = false;
                                    report.ReportParameters["DeviceNames"].AllowNull = true;
                                    report.ReportParameters["DeviceNames"].AllowBlank = true;
                                    report.ReportParameters["DeviceNameFilter"].Visible = false;
                                }

                                // The data source is attached only after the parameters are set
                                // up, and the report is then placed in the shared report source.
                                report.DataSource = dataSource;
                                reportSource.ReportDocument = report;

                                var window = new ReportWindow
                                                 {
                                                     ReportSource =
                                                         reportSource
                                                 };

                                // Show rather than ShowDialog makes the report window non-modal,
                                // so several report windows can be open beside the main window.
                                window.Show();
                                break;
                            }
                            case "CallLogRankingReport":
                            {
                                var dataSource = new ObjectDataSource();
                                // The ranking report has its own data object but reads the same
                                // "CallLog" member name.
                                dataSource.DataSource = new CallLogRankingReportData();
                                dataSource.DataMember = "CallLog";

                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateStartValue", typeof( DateTime ), "=Parameters.DateStartValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateEndValue", typeof( DateTime ), "=Parameters.DateEndValue.Value" ) );
                                // MaxCount reaches the data object as text ("10", "25", "50" or
                                // "100"), not as a number.
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "MaxCount", typeof( string ), "=Parameters.MaxCount.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "ApplyDate", typeof( bool ), "=Parameters.ApplyDate.Value" ) );

                                var report = new CallLogRankingReport();
                                report.DataSource = dataSource;

                                // Each choice pairs localized display text with a fixed value.
                                // ValueMember "Value" and DisplayMember "DisplayText" below tell
                                // the report which is which.
                                report.ReportParameters["MaxCount"].AvailableValues.DataSource = new[]
                                                                                                    {
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Reports_CallLogRankingReport_MaxCount_10", Text = "Top 10", DefaultText = "Top 10" }.ToString(),
                                                                                                            "10" ),
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Reports_CallLogRankingReport_MaxCount_25", Text = "Top 25", DefaultText = "Top 25" }.ToString(),
                                                                                                            "25" ),
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Reports_CallLogRankingReport_MaxCount_50", Text = "Top 50", DefaultText = "Top 50" }.ToString(),
                                                                                                            "50" ),
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Reports_CallLogRankingReport_MaxCount_100", Text = "Top 100", DefaultText = "Top 100" }.ToString(),
                                                                                                            "100" )
                                                                                                    };
                                report.ReportParameters["MaxCount"].AvailableValues.ValueMember = "Value";
                                report.ReportParameters["MaxCount"].AvailableValues.DisplayMember = "DisplayText";
                                // The default "10" must equal one of the values above, or the
                                // report would start without a valid choice; the default shows
                                // "Top 10".
                                report.ReportParameters["MaxCount"].Value = "10";

                                reportSource.ReportDocument = report;

                                var window = new ReportWindow
                                                 {
                                                     ReportSource =
                                                         reportSource
                                                 };

                                window.Show();
                                break;
                            }
                            case "CallLogStatisticsReport":
                            {
                                var dataSource = new ObjectDataSource();
                                // The statistics report uses the same data object as the call log
                                // report, but passes only the two date values. Grouping by
                                // interval is left to the report.
                                dataSource.DataSource = new CallLogReportData();
                                dataSource.DataMember = "CallLog";

                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateStartValue", typeof( DateTime ), "=Parameters.DateStartValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateEndValue", typeof( DateTime ), "=Parameters.DateEndValue.Value" ) );

                                var report = new CallLogStatisticsReport();
                                report.DataSource = dataSource;

                                // The interval values Day, Week, Month and Year are fixed strings
                                // the report reads. Only their shown text is localized.
                                report.ReportParameters["Interval"].AvailableValues.DataSource = new[]
                                                                                                    {
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Base_Day", Text = "Day", DefaultText = "Day" }.ToString(),
                                                                                                            "Day" ),
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Base_Week", Text = "Week", DefaultText = "Week" }.ToString(),
                                                                                                            "Week" ),
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Base_Month", Text = "Month", DefaultText = "Month" }.ToString(),
                                                                                                            "Month" ),
                                                                                                        new ReportParameterValue(
                                                                                                            new LocString { Key = "Base_Year", Text = "Year", DefaultText = "Year" }.ToString(),
                                                                                                            "Year" )
                                                                                                    };
                                report.ReportParameters["Interval"].AvailableValues.ValueMember = "Value";
                                report.ReportParameters["Interval"].AvailableValues.DisplayMember = "DisplayText";
                                // The report opens grouped by day.
                                report.ReportParameters["Interval"].Value = "Day";

                                reportSource.ReportDocument = report;

                                var window = new ReportWindow
                                                 {
                                                     ReportSource =
                                                         reportSource
                                                 };

                                window.Show();
                                break;
                            }
                            case "CallLogClearingReport":
                            {
                                // A modal contact picker comes first. The report is built only
                                // after a contact was chosen and confirmed.
                                var view = new SelectContactWindow();
                                var dialogResult = view.ShowDialog();

                                // Both false (cancelled) and null (closed without a result) end
                                // the request, so no empty report window appears.
                                if( dialogResult == false || dialogResult == null )
                                {
                                    return;
                                }

                                // All three clearing variants use this same data object and
                                // parameter set. Each one fills only its own selector (ContactId,
                                // CompanyName or Number), and the others keep the report's own
                                // defaults.
                                var dataSource = new ObjectDataSource();
                                dataSource.DataSource = new CallLogClearingReportData();
                                dataSource.DataMember = "CallLog";

                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateStartValue", typeof( DateTime ), "=Parameters.DateStartValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateEndValue", typeof( DateTime ), "=Parameters.DateEndValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "ContactId", typeof( string ), "=Parameters.ContactId.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "Number", typeof( string ), "=Parameters.Number.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "CompanyName", typeof( string ), "=Parameters.CompanyName.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "State", typeof( string ), "=Parameters.State.Value" ) );

                                var report = new CallLogClearingReport();
                                report.DataSource = dataSource;

                                // The default range is the whole previous month: during any day of
                                // month M the start is the 1st of M-1 and the end the 1st of M. In
                                // January, AddMonths(-1) rolls back to the 1st of December of the
                                // year before.
                                report.ReportParameters["DateStartValue"].Value = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 1 ).AddMonths( -1 );
                                report.ReportParameters["DateEndValue"].Value = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 1 );
                                // The contact is passed by its Id as text. Its display name goes
                                // into "Recipient", which has no data-source parameter and is used
                                // only inside the report.
                                report.ReportParameters["ContactId"].Value = view.SelectedContact.Id.ToString();
                                report.ReportParameters["Recipient"].Value = view.SelectedContact.DisplayName;

                                // State offers All, Open and Cleared. The stored values are fixed
                                // strings, and only the shown text comes from the string table.
                                report.ReportParameters["State"].AvailableValues.DataSource = new[]
                                                                                                 {
                                                                                                     new ReportParameterValue(
                                                                                                         new LocString { Key = "Reports_CallLogClearingReport_State_All", Text = "All", DefaultText = "All" }.ToString(),
                                                                                                         "All" ),
                                                                                                     new ReportParameterValue(
                                                                                                         new LocString { Key = "Reports_CallLogClearingReport_State_Open", Text = "Open", DefaultText = "Open" }.ToString(),
                                                                                                         "Open" ),
                                                                                                     new ReportParameterValue(
                                                                                                         new LocString { Key = "Reports_CallLogClearingReport_State_Cleared", Text = "Cleared", DefaultText = "Cleared calls" }.ToString(),
                                                                                                         "Cleared" )
                                                                                                 };
                                report.ReportParameters["State"].AvailableValues.ValueMember = "Value";
                                report.ReportParameters["State"].AvailableValues.DisplayMember = "DisplayText";
                                // The report starts with all states, open and cleared, included.
                                report.ReportParameters["State"].Value = "All";

                                reportSource.ReportDocument = report;

                                var window = new ReportWindow
                                                 {
                                                     ReportSource =
                                                         reportSource
                                                 };

                                window.Show();
                                break;
                            }
                            case "CallLogClearingReportByCompanyName":
                            {
                                // Same flow as the contact variant, but the user picks a company
                                // name, which becomes both the filter and the recipient text.
                                var view = new SelectCompanyNameWindow();
                                var dialogResult = view.ShowDialog();

                                if( dialogResult == false || dialogResult == null )
                                {
                                    return;
                                }

                                var dataSource = new ObjectDataSource();
                                dataSource.DataSource = new CallLogClearingReportData();
                                dataSource.DataMember = "CallLog";

                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateStartValue", typeof( DateTime ), "=Parameters.DateStartValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateEndValue", typeof( DateTime ), "=Parameters.DateEndValue.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "ContactId", typeof( string ), "=Parameters.ContactId.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "Number", typeof( string ), "=Parameters.Number.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "CompanyName", typeof( string ), "=Parameters.CompanyName.Value" ) );
                                dataSource.Parameters.Add( new ObjectDataSourceParameter( "State", typeof( string ), "=Parameters.State.Value" ) );

                                var report = new CallLogClearingReport();
                                report.DataSource = dataSource;

                                report.ReportParameters["DateStartValue"].Value = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 1 ).AddMonths( -1 );
                                report.ReportParameters["DateEndValue"].Value = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 1 );
                                // The name is used as it was picked, for both the filter value and
                                // the shown recipient.
                                report.ReportParameters["CompanyName"].Value = view.SelectedCompanyName;
                                report.ReportParameters["Recipient"].Value = view.SelectedCompanyName;

                                report.ReportParameters["State"].AvailableValues.DataSource = new[]
                                                                                                 {
                                                                                                     new ReportParameterValue(
                                                                                                         new LocString { Key = "Reports_CallLogClearingReport_State_All", Text = "All", DefaultText = "All" }.ToString(),
                                                                                                         "All" ),
                                                                                                     new ReportParameterValue(
                                                                                                         new LocString { Key = "Reports_CallLogClearingReport_State_Open", Text = "Open", DefaultText = "Open" }.ToString(),
                                                                                                         "Open" ),
                                                                                                     new ReportParameterValue(
                                                                                                         new LocString { Key = "Reports_CallLogClearingReport_State_Cleared", Text = "Cleared", DefaultText = "Cleared calls" }.ToString(),
                                                                                                         "Cleared" )
                                                                                                 };
                                report.ReportParameters["State"].AvailableValues.ValueMember = "Value";
                                report.ReportParameters["State"].AvailableValues.DisplayMember = "DisplayText";
                                report.ReportParameters["State"].Value = "All";

                                reportSource.ReportDocument = report;

                                var window = new ReportWindow
                                                 {
                                                     ReportSource =
                                                         reportSource
                                                 };

                                window.Show();
                                break;
                            }
                            case "CallLogClearingReportByNumber":
                            {
                                // Asks for a phone number through a prompt. The report is built in
                                // the Closed callback, so it runs only after the prompt has been
                                // closed.
                                var parameters = new DialogParameters();
                                parameters.Header = new LocString { Key = "Reports_CallLogClearingReportByNumber_Header", Text = "Clearing report by number", DefaultText = "Clearing report by number" };
                                parameters.Content = new LocString { Key = "Reports_CallLogClearingReportByNumber_Content", Text = "Phone number:", DefaultText = "Phone number:" };
                                // Everything that follows is inside the callback. The break after
                                // Prompt only ends the switch, and the report appears later, after
                                // the user answers.
                                parameters.Closed = ( sender, e ) =>
                                    {
                                        // A cancelled prompt or an empty answer ends the request
                                        // without a report. Any non-empty text, digits or not, is
                                        // accepted as the number.
                                        if( e.DialogResult != true || string.IsNullOrEmpty( e.PromptResult ) )
                                        {
                                            return;
                                        }

                                        var dataSource = new ObjectDataSource();
                                        dataSource.DataSource = new CallLogClearingReportData();
                                        dataSource.DataMember = "CallLog";

                                        dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateStartValue", typeof( DateTime ), "=Parameters.DateStartValue.Value" ) );
                                        dataSource.Parameters.Add( new ObjectDataSourceParameter( "DateEndValue", typeof( DateTime ), "=Parameters.DateEndValue.Value" ) );
                                        dataSource.Parameters.Add( new ObjectDataSourceParameter( "ContactId", typeof( string ), "=Parameters.ContactId.Value" ) );
                                        dataSource.Parameters.Add( new ObjectDataSourceParameter( "Number", typeof( string ), "=Parameters.Number.Value" ) );
                                        dataSource.Parameters.Add( new ObjectDataSourceParameter( "CompanyName", typeof( string ), "=Parameters.CompanyName.Value" ) );
                                        dataSource.Parameters.Add( new ObjectDataSourceParameter( "State", typeof( string ), "=Parameters.State.Value" ) );

                                        var report = new CallLogClearingReport();
                                        report.DataSource = dataSource;

                                        report.ReportParameters["DateStartValue"].Value = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 1 ).AddMonths( -1 );
                                        report.ReportParameters["DateEndValue"].Value = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 1 );
                                        // The typed text is both the Number filter and the
                                        // recipient line, unchanged; no trimming or formatting is
                                        // applied.
                                        report.ReportParameters["Number"].Value = e.PromptResult;
                                        report.ReportParameters["Recipient"].Value = e.PromptResult;

                                        report.ReportParameters["State"].AvailableValues.DataSource = new[]
                                                                                                         {
                                                                                                             new ReportParameterValue(
                                                                                                                 new LocString { Key = "Reports_CallLogClearingReport_State_All", Text = "All", DefaultText = "All" }.ToString(),
                                                                                                                 "All" ),
                                                                                                             new ReportParameterValue(
                                                                                                                 new LocString { Key = "Reports_CallLogClearingReport_State_Open", Text = "Open", DefaultText = "Open" }.ToString(),
                                                                                                                 "Open" ),
                                                                                                             new ReportParameterValue(
                                                                                                                 new LocString { Key = "Reports_CallLogClearingReport_State_Cleared", Text = "Cleared", DefaultText = "Cleared calls" }.ToString(),
                                                                                                                 "Cleared" )
                                                                                                         };
                                        report.ReportParameters["State"].AvailableValues.ValueMember = "Value";
                                        report.ReportParameters["State"].AvailableValues.DisplayMember = "DisplayText";
                                        report.ReportParameters["State"].Value = "All";

                                        reportSource.ReportDocument = report;

                                        var window = new ReportWindow
                                                         {
                                                             ReportSource =
                                                                 reportSource
                                                         };

                                        window.Show();
                                    };

                                // Opens the prompt described by the parameters. Its result arrives
                                // only through the Closed handler set above.
                                ZalnomexWindow.Prompt( parameters );
                                break;
                            }
                        }
                    } ), DispatcherPriority.Background );
        }

        public void OpenSettingsView()
        {
            var view = new SettingsView();
            view.ShowDialog();
        }

        /// <summary>
        /// The restart question depends only on HasConnectionChanged, not on how the dialog was
        /// closed. A changed connection asks for a restart even if the result is ignored.
        /// </summary>
        public void OpenChangeDeviceConnectionView()
        {
            var view = new ChangeDeviceConnectionView();
            var result = view.ShowDialog();

            if( view.HasConnectionChanged )
            {
                var caption = new LocString { Key = "MB_IsRestartNeeded", Text = "A restart is needed.", DefaultText = "A restart is needed." };

                // LocString is turned into text before it is passed as the message box caption.
                var capiton = caption.ToString();
                var text = new LocString { Key = "MB_IsRestartNeeded_Message", Text = "Restart the application", DefaultText = "Restart the application" };

                // A No only closes the box. The new connection then takes effect only after a
                // later restart.
                var result2 = MessageBox.Show( text.ToString(), capiton, MessageBoxButton.YesNo, MessageBoxImage.Question );

                // On Yes the application restarts with the /ignorelock argument.
                if( result2 == MessageBoxResult.Yes )
                {
                    // RestartApplication gets the argument string with a leading space, so it can
                    // be added straight after other text on the command line.
                    ApplicationManager.Current.RestartApplication( " /ignorelock" );
                }
            }
        }

        /// <summary>
        /// Shown modally like the other dialogs. The speed-call dialog's result is read but not
        /// used.
        /// </summary>
        public void OpenSpeedCallManagerView()
        {
            var view = new SpeedCallManagerView();
            var result = view.ShowDialog();
        }

        public void OpenWebsite()
        {
            // Opens the product web page from the Constants value in the default browser.
            Process.Start( Constants.Url_CallIt.ToString() );
        }

        /// <summary>
        /// Shows an activity while the phone manager resets. The reset runs as a Task, and this
        /// method returns without waiting for it.
        /// </summary>
        public void ResetPhoneManager()
        {
            var caption = new LocString { Key = "MB_ResetPhoneManager", Text = "Resetting the phone connection...", DefaultText = "Resetting the phone connection..." };

            var activity = new Activity( "ResetPhoneManager", caption.ToString() );

            // Reset returns a task that is already running. The continuation removes the activity
            // on the dispatcher once the task ends.
            var task = _phoneManager.Reset();
            task.ContinueWithDispatcher( () => activity.Remove() );
        }

        /// <summary>
        /// Reads the backup file the user picks back into the store and the configuration, after a
        /// Yes to the warning; any other answer leaves the current data untouched.
        /// </summary>
        public void RestoreBackup()
        {
            // The same string-table filter and extension as CreateBackup, so the open dialog lists
            // the files that backup writes.
            var dialog = new OpenFileDialog();
            dialog.Filter = new LocString { Key = "CallIt_Backup_FileType", DefaultText = string.Empty }.ToString();
            dialog.DefaultExt = new LocString { Key = "CallIt_Backup_FileExtension", DefaultText = string.Empty }.ToString();
            var result = dialog.ShowDialog();
            // As with saving, only an explicit true from the dialog goes on to the warning.
            if( result.HasValue && result.Value )
            {
                var answer = MessageBox.Show(
                    new LocString { Key = "Backup_StartRestoreOperation_Description", Text = "The current data will be replaced by the backup. Continue?", DefaultText = "The current data will be replaced by the backup. Continue?" }.ToString(),
                    new LocString { Key = "Backup_StartRestoreOperation_Title", Text = "Restore backup", DefaultText = "Restore backup" }.ToString(),
                    MessageBoxButton.YesNo, MessageBoxImage.Warning );
                // Anything other than Yes leaves before the activity or the operation is created,
                // so nothing is read or replaced.
                if( answer != MessageBoxResult.Yes )
                {
                    return;
                }

                var activity = new Activity( "RestoreBackup", new LocString { Key = "Backup_RestoreBackupOperation_Title", Text = "Restoring backup...", DefaultText = "Restoring backup..." }.ToString() );
                // The restore runs as an AsyncOperation and reads the captured dialog's FileName.
                // The activity below is removed on the dispatcher when the operation ends.
                var operation = new AsyncOperation( o => BackupManager.Current.RestoreBackupFile( dialog.FileName ) );
                operation.ContinueWithDispatcher( () => activity.Remove() );
            }
        }

        /// <summary>
        /// Modal About dialog. Its result is not used.
        /// </summary>
        public void ShowAboutView()
        {
            var view = new AboutView();
            var result = view.ShowDialog();
        }

        /// <summary>
        /// Switches to the call view, then moves focus into the call view model, and only then asks
        /// the view to take focus.
        /// </summary>
        public void ShowCall()
        {
            SelectedView = View.Call;
            _callViewModel.Focus();
            NotifyView( "Focus" );
        }

        public void ShowContacts()
        {
            // Unlike ShowCall, this only switches the view and asks for focus. The contacts view
            // model is not told to focus.
            SelectedView = View.Contacts;
            NotifyView( "Focus" );
        }

        /// <summary>
        /// The incoming-calls view is taken from the DependencyResolver, not created here, so
        /// repeated calls reach whatever instance the resolver returns.
        /// </summary>
        public void ShowIncommingCallsView()
        {
            DependencyResolver.Resolve<IncommingCallsView>().ShowView( true );
        }

        /// <summary>
        /// Puts the number into the call view and shows it. It dials only when asked to
        /// (forceDirectCall) or when the dial settings say to dial directly, and even then only if
        /// CanCall agrees.
        /// </summary>
        public void StartCall( string number, bool forceDirectCall = false )
        {
            SelectedView = View.Call;
            // The number is set before the dial check, so it is shown in the call view even when
            // no call is placed.
            _callViewModel.Number = number;
            NotifyView( "Focus" );

            // Reads _dialSettings, which Initialize sets, so Initialize must have run before
            // StartCall.
            if( forceDirectCall || _dialSettings.DialingDirectly )
            {
                // CanCall is checked first. A number the call view model rejects is left in the
                // field without dialing.
                if( _callViewModel.CanCall() )
                {
                    _callViewModel.Call();
                }
            }
        }

        /// <summary>
        /// Starts the paging call and returns at once. The returned task is stored in a local and
        /// not awaited.
        /// </summary>
        public void StartPagingCall()
        {
            var task = _phoneManager.StartPagingCall();
        }

        /// <summary>
        /// A factory reset needs three separate Yes answers. A No or a closed box at any step
        /// returns before anything is changed.
        /// </summary>
        public void ResetToFactoryDefaults()
        {
            // These two warnings are written when the method is entered, before the first question
            // is asked.
            if( _log.IsWarnEnabled )
            {
                _log.Warn( "Deleting Log Folder" );
            }

            if( _log.IsWarnEnabled )
            {
                _log.Warn( "Deleting Backup Folder" );
            }

            //Warning with validtion 
            var dialogResult =
                MessageBox.Show(
                    new LocString { Key = "ResetToFactoryDefaults_Question", Text = "Reset to factory defaults?", DefaultText = "Reset to factory defaults?" }.ToString(),
                    new LocString { Key = "ResetToFactoryDefaults", Text = "Reset to factory defaults", DefaultText = "Reset to factory defaults" }.ToString(),
                    MessageBoxButton.YesNo, MessageBoxImage.Information );

            // First question. Anything other than Yes, including No, leaves here before the second
            // question.
            if( dialogResult != MessageBoxResult.Yes )
            {
                //Normaly Closen
                if( _log.IsTraceEnabled )
                {
                    _log.Trace( "" );
                }
                return;
            }


            if( _log.IsWarnEnabled )
            {
                _log.Warn( "" );
            }

            if( _log.IsWarnEnabled )
            {
                _log.Warn( "" );
            }

            //Warning Second Time
            var dialogResult2 =
                MessageBox.Show(
                    new LocString { Key = "ResetToFactoryDefaults_Description", Text = "All settings will be lost. Continue?", DefaultText = "All settings will be lost. Continue?" }.ToString(),
                    new LocString { Key = "Base_Information", Text = "Information", DefaultText = "Information" }.ToString(),
                    MessageBoxButton.YesNo, MessageBoxImage.Information );

            //if answer no --> Cancel .. setting agian to normal 
            if( dialogResult2 != MessageBoxResult.Yes )
            {
                //Normaly Closen
                if( _log.IsTraceEnabled )
                {
                    _log.Trace( "" );
                }
                return;
            }

            if( _log.IsWarnEnabled )
            {
                _log.Warn( "" );
            }

            if( _log.IsWarnEnabled )
            {
                _log.Warn( "" );
            }

            //else activete ResetToFactoryDefaults , Restart the app!
            var caption = new LocString { Key = "ResetToFactoryDefaults_Restart", Text = "Restart", DefaultText = "Restart" };
            var text = new LocString { Key = "ResetToFactoryDefaults_RestartMessage", Text = "The application will be restarted.", DefaultText = "The application will be restarted." };

            // Third question. A No here only skips the restart: no return is needed, because this
            // method changes nothing itself.
            var result2 = MessageBox.Show( text.ToString(), caption.ToString(),
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            // On Yes the restart passes /reset (Constants.RESET_ARG, which Program checks) along with
            // /ignorelock. The application is restarted with these arguments to perform the reset.
            if( result2 == MessageBoxResult.Yes )
            {
                ApplicationManager.Current.RestartApplication( " /ignorelock /reset" );
            }
        }

        #endregion
    }

    #endregion
}
