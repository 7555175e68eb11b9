/*
 * Gathers the eleven module view-models of the settings screen into one page. The constructor
 * creates all of them, Initialize loads each in a fixed order, and Save has each one write its
 * values back before AppContext.Settings.Save runs and the page navigates home. When
 * ShowNoticeOnSave is set, Save first hands a notice to NoticeTracker.Instance. Cancel navigates
 * home and calls Cancel only on the user-interface module. The module properties must be non-null
 * when Initialize or Save runs, since every module is called directly without a check.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    using System;
    using zalnomex.CallIt.Frontend.Components.Mvvm;
    using zalnomex.CallIt.Frontend.Components.Notices;
    using zalnomex.CallIt.Frontend.ViewModels.Settings.Modules;
    using NLog;

    public class SettingsViewModel : ViewModelBase
    {
        #region Fields

        private CallSettingsViewModel callSettingsViewModel;

        private ContactsSettingsViewModel contactsSettingsViewModel;

        private UserInterfaceSettingsViewModel userInterfaceSettingsViewModel;

        private HotKeySettingsViewModel hotKeySettingsViewModel;

        /// <summary>
        /// Backs the OutlookJournalSettingsViewModel property despite its different name.
        /// </summary>
        private OutlookJournalSettingsViewModel outlookLogSettingsViewModel;

        private SendMailSettingsViewModel sendMailSettingsViewModel;

        private StartProgramSettingsViewModel startProgramSettingsViewModel;

        private ContactCrawlerSettingsViewModel contactCrawlerSettingsViewModel;

        private QuickCallForwardSettingsViewModel quickCallForwardSettingViewModel;

        private AutomaticCallRejectionSettingsViewModel automaticCallRejectionSettingViewModel;

        private GeneralSettingsViewModel generalSettingsViewModel;

        /// <summary>
        /// Set to true by the constructor; when false, Save skips the notice but still saves and
        /// navigates home.
        /// </summary>
        private bool showNoticeOnSave;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Creates every module up front so the properties are non-null before Initialize; the
        /// StartProgramSettingsViewModel constructor is empty and reads its settings only in
        /// Initialize.
        /// </summary>
        public SettingsViewModel()
        {
            this.ShowNoticeOnSave = true;

            this.CallSettingsViewModel = new CallSettingsViewModel();

            this.ContactsSettingsViewModel = new ContactsSettingsViewModel();

            this.UserInterfaceSettingsViewModel = new UserInterfaceSettingsViewModel();
            
            this.HotKeySettingsViewModel = new HotKeySettingsViewModel();

            this.OutlookJournalSettingsViewModel = new OutlookJournalSettingsViewModel();

            this.SendMailSettingsViewModel = new SendMailSettingsViewModel();

            this.StartProgramSettingsViewModel = new StartProgramSettingsViewModel();

            this.ContactCrawlerSettingsViewModel = new ContactCrawlerSettingsViewModel();

            this.QuickCallForwardSettingsViewModel = new QuickCallForwardSettingsViewModel();

            this.AutomaticCallRejectionSettingsViewModel = new AutomaticCallRejectionSettingsViewModel();

            this.GeneralSettingsViewModel = new GeneralSettingsViewModel();
        }

        #endregion

        /// <summary>
        /// The module properties store the reference and raise no change notification, unlike the
        /// editable properties inside the modules.
        /// </summary>
        public OutlookJournalSettingsViewModel OutlookJournalSettingsViewModel
        {
            get
            {
                return outlookLogSettingsViewModel;
            }
            set
            {
                outlookLogSettingsViewModel = value;
            }
        }

        public SendMailSettingsViewModel SendMailSettingsViewModel
        {
            get
            {
                return sendMailSettingsViewModel;
            }
            set
            {
                sendMailSettingsViewModel = value;
            }
        }

        public StartProgramSettingsViewModel StartProgramSettingsViewModel
        {
            get
            {
                return startProgramSettingsViewModel;
            }
            set
            {
                startProgramSettingsViewModel = value;
            }
        }

        #region Public Properties

        public CallSettingsViewModel CallSettingsViewModel
        {
            get
            {
                return this.callSettingsViewModel;
            }

            set
            {
                this.callSettingsViewModel = value;
            }
        }
        
        public ContactsSettingsViewModel ContactsSettingsViewModel
        {
            get
            {
                return this.contactsSettingsViewModel;
            }

            set
            {
                this.contactsSettingsViewModel = value;
            }
        }

        public UserInterfaceSettingsViewModel UserInterfaceSettingsViewModel
        {
            get
            {
                return this.userInterfaceSettingsViewModel;
            }

            set
            {
                this.userInterfaceSettingsViewModel = value;
            }
        }

        public HotKeySettingsViewModel HotKeySettingsViewModel
        {
            get
            {
                return this.hotKeySettingsViewModel;
            }

            set
            {
                this.hotKeySettingsViewModel = value;
            }
        }
        
        public ContactCrawlerSettingsViewModel ContactCrawlerSettingsViewModel
        {
            get
            {
                return this.contactCrawlerSettingsViewModel;
            }

            set
            {
                this.contactCrawlerSettingsViewModel = value;
            }
        }

        public QuickCallForwardSettingsViewModel QuickCallForwardSettingsViewModel
        {
            get
            {
                return this.quickCallForwardSettingViewModel;
            }

            set
            {
                this.quickCallForwardSettingViewModel = value;
            }
        }

        public AutomaticCallRejectionSettingsViewModel AutomaticCallRejectionSettingsViewModel
        {
            get
            {
                return this.automaticCallRejectionSettingViewModel;
            }

            set
            {
                this.automaticCallRejectionSettingViewModel = value;
            }
        }

        public GeneralSettingsViewModel GeneralSettingsViewModel
        {
            get
            {
                return generalSettingsViewModel;
            }

            set
            {
                generalSettingsViewModel = value;
            }
        }

        /// <summary>
        /// Plain flag with no change notification; it is read only at the start of Save.
        /// </summary>
        public bool ShowNoticeOnSave
        {
            get
            {
                return this.showNoticeOnSave;
            }

            set
            {
                this.showNoticeOnSave = value;
            }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Forwards to each module in declaration order; for StartProgramSettingsViewModel this
        /// reads the stored values again, which replaces any unsaved edits.
        /// </summary>
        public override void Initialize()
        {
            this.CallSettingsViewModel.Initialize();
            this.ContactsSettingsViewModel.Initialize();
            this.UserInterfaceSettingsViewModel.Initialize();
            this.HotKeySettingsViewModel.Initialize();
            this.OutlookJournalSettingsViewModel.Initialize();
            this.SendMailSettingsViewModel.Initialize();
            this.StartProgramSettingsViewModel.Initialize();
            this.ContactCrawlerSettingsViewModel.Initialize();
            this.QuickCallForwardSettingsViewModel.Initialize();
            this.AutomaticCallRejectionSettingsViewModel.Initialize();
            this.GeneralSettingsViewModel.Initialize();
        }

        /// <summary>
        /// Order of steps: the notice is handed over first, then every module copies its values
        /// onto its settings object, and only after all eleven does AppContext.Settings.Save run;
        /// navigation comes last.
        /// </summary>
        public void Save()
        {
            if (this.ShowNoticeOnSave)
            {
                var noticeTracker = NoticeTracker.Instance;
                // The notice uses the key SettingsUpdated; its title is stored as the string
                // returned by the LocString's ToString, while the description receives the
                // LocString object itself.
                var notice = new Notice();
                notice.Key = "SettingsUpdated";
                var titleText = new Shared.Localization.LocString();
                titleText.Text = "Einstellungen aktualisiert";
                titleText.Color = "#ffffff";
                titleText.DarkThemeColor = "#ffffff";
                notice.Title = titleText.ToString();
                var noticeText = new Shared.Localization.LocString();
                noticeText.Text = "Die Einstellungen wurden erfolgreich aktualisiert";
                noticeText.Color = "#3fdd3f";
                noticeText.DarkThemeColor = "#3fdd3f";
                notice.Description = noticeText;
                // Hands the notice to the shared tracker instance before any module is saved.
                noticeTracker.CurrentNotice = notice;
            }

            this.CallSettingsViewModel.Save();
            this.ContactsSettingsViewModel.Save();
            this.UserInterfaceSettingsViewModel.Save();
            this.HotKeySettingsViewModel.Save();
            this.OutlookJournalSettingsViewModel.Save();
            this.SendMailSettingsViewModel.Save();
            this.StartProgramSettingsViewModel.Save();
            this.ContactCrawlerSettingsViewModel.Save();
            this.QuickCallForwardSettingsViewModel.Save();
            this.AutomaticCallRejectionSettingsViewModel.Save();
            this.GeneralSettingsViewModel.Save();
            // Called once, after every module's Save has finished.
            AppContext.Settings.Save();
            this.NavigateTo("Home");
        }

        /// <summary>
        /// Navigates home before calling Cancel on the user-interface module; the other ten modules
        /// get no call here and keep their edited values.
        /// </summary>
        public void Cancel()
        {
            this.NavigateTo("Home");
            this.UserInterfaceSettingsViewModel.Cancel();
        }

        #endregion


    }
}
