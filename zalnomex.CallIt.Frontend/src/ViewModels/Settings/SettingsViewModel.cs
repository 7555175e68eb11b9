/*
 * Runs the settings dialog through one child view model per settings area. The constructor reads
 * whether a save notice should be shown and creates the children without loading them. Initialize
 * then lets every child load its values. Save optionally posts a notice, has each child write its
 * values back, persists the whole configuration in a single call and then tells the view to close.
 * Cancel calls no child's Save; it tells the view to close and lets the user-interface child
 * refresh the theme after any colour previews.
 */
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Components.Notices;
using zalnomex.CallIt.Frontend.ViewModels.Settings.Modules;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class SettingsViewModel : ViewModelBase
    {
        private CallSettingsViewModel callSettingsViewModel;
        private ContactsSettingsViewModel contactsSettingsViewModel;
        private UserInterfaceSettingsViewModel userInterfaceSettingsViewModel;
        private HotKeySettingsViewModel hotKeySettingsViewModel;
        private OutlookJournalSettingsViewModel outlookJournalSettingsViewModel;
        private SendMailSettingsViewModel sendMailSettingsViewModel;
        private StartProgramSettingsViewModel startProgramSettingsViewModel;
        private ContactCrawlerSettingsViewModel contactCrawlerSettingsViewModel;
        private QuickCallForwardSettingsViewModel quickCallForwardSettingsViewModel;
        private AutomaticCallRejectionSettingsViewModel automaticCallRejectionSettingsViewModel;
        private GeneralSettingsViewModel generalSettingsViewModel;
        private bool showNoticeOnSave;

        public SettingsViewModel()
        {
            // The legacy value is read as an integer and any nonzero value enables the notice, so
            // 1 gives true and 0 gives false. It is read only here, once per instance.
            ShowNoticeOnSave = LegacySettings.Current.Value<int>("SettingsShourNoticeOnSave") != 0;
            // The children are only constructed here. Initialize must be called before Save,
            // because a child such as StartProgramSettingsViewModel fetches the settings object it
            // writes into only in its own Initialize.
            CallSettingsViewModel = new CallSettingsViewModel();
            ContactsSettingsViewModel = new ContactsSettingsViewModel();
            UserInterfaceSettingsViewModel = new UserInterfaceSettingsViewModel();
            HotKeySettingsViewModel = new HotKeySettingsViewModel();
            OutlookJournalSettingsViewModel = new OutlookJournalSettingsViewModel();
            SendMailSettingsViewModel = new SendMailSettingsViewModel();
            StartProgramSettingsViewModel = new StartProgramSettingsViewModel();
            ContactCrawlerSettingsViewModel = new ContactCrawlerSettingsViewModel();
            QuickCallForwardSettingsViewModel = new QuickCallForwardSettingsViewModel();
            AutomaticCallRejectionSettingsViewModel = new AutomaticCallRejectionSettingsViewModel();
            GeneralSettingsViewModel = new GeneralSettingsViewModel();
        }

        /// <summary>
        /// These setters raise no change notification, so a view bound to a child property is not
        /// told if the child is replaced after binding.
        /// </summary>
        public CallSettingsViewModel CallSettingsViewModel
        {
            get { return callSettingsViewModel; }
            set { callSettingsViewModel = value; }
        }
        public ContactsSettingsViewModel ContactsSettingsViewModel
        {
            get { return contactsSettingsViewModel; }
            set { contactsSettingsViewModel = value; }
        }
        public UserInterfaceSettingsViewModel UserInterfaceSettingsViewModel
        {
            get { return userInterfaceSettingsViewModel; }
            set { userInterfaceSettingsViewModel = value; }
        }
        public HotKeySettingsViewModel HotKeySettingsViewModel
        {
            get { return hotKeySettingsViewModel; }
            set { hotKeySettingsViewModel = value; }
        }
        public OutlookJournalSettingsViewModel OutlookJournalSettingsViewModel
        {
            get { return outlookJournalSettingsViewModel; }
            set { outlookJournalSettingsViewModel = value; }
        }
        public SendMailSettingsViewModel SendMailSettingsViewModel
        {
            get { return sendMailSettingsViewModel; }
            set { sendMailSettingsViewModel = value; }
        }
        public StartProgramSettingsViewModel StartProgramSettingsViewModel
        {
            get { return startProgramSettingsViewModel; }
            set { startProgramSettingsViewModel = value; }
        }
        public ContactCrawlerSettingsViewModel ContactCrawlerSettingsViewModel
        {
            get { return contactCrawlerSettingsViewModel; }
            set { contactCrawlerSettingsViewModel = value; }
        }
        public QuickCallForwardSettingsViewModel QuickCallForwardSettingsViewModel
        {
            get { return quickCallForwardSettingsViewModel; }
            set { quickCallForwardSettingsViewModel = value; }
        }
        public AutomaticCallRejectionSettingsViewModel AutomaticCallRejectionSettingsViewModel
        {
            get { return automaticCallRejectionSettingsViewModel; }
            set { automaticCallRejectionSettingsViewModel = value; }
        }
        public GeneralSettingsViewModel GeneralSettingsViewModel
        {
            get { return generalSettingsViewModel; }
            set { generalSettingsViewModel = value; }
        }
        /// <summary>
        /// Changing this only affects the current instance, because nothing here writes the flag
        /// back to LegacySettings.
        /// </summary>
        public bool ShowNoticeOnSave
        {
            get { return showNoticeOnSave; }
            set { showNoticeOnSave = value; }
        }

        /// <summary>
        /// The UserInterfaceSettingsViewModel call ends with that child's OnInitialized, which is
        /// what turns on its live colour previews.
        /// </summary>
        public override void Initialize()
        {
            CallSettingsViewModel.Initialize();
            ContactsSettingsViewModel.Initialize();
            UserInterfaceSettingsViewModel.Initialize();
            HotKeySettingsViewModel.Initialize();
            OutlookJournalSettingsViewModel.Initialize();
            SendMailSettingsViewModel.Initialize();
            StartProgramSettingsViewModel.Initialize();
            ContactCrawlerSettingsViewModel.Initialize();
            QuickCallForwardSettingsViewModel.Initialize();
            AutomaticCallRejectionSettingsViewModel.Initialize();
            GeneralSettingsViewModel.Initialize();
        }
        public void Save()
        {
            // The notice is posted before any child saves, so it is already added even if a later
            // step throws.
            if (ShowNoticeOnSave)
            {
                NoticeTracker.Current.AddNotice(new Notice
                {
                    Scope = "Settings",
                    Title = Locs.SettingsGui_SaveNotice.ToString(),
                    Content = Locs.SettingsGui_SaveNoticeContent
                });
            }
            // The shown children's Save methods only assign values onto in-memory settings
            // objects. The single SaveConfiguration call below must therefore stay after the last
            // child's Save, or later values would not be included.
            CallSettingsViewModel.Save();
            ContactsSettingsViewModel.Save();
            UserInterfaceSettingsViewModel.Save();
            HotKeySettingsViewModel.Save();
            OutlookJournalSettingsViewModel.Save();
            SendMailSettingsViewModel.Save();
            StartProgramSettingsViewModel.Save();
            ContactCrawlerSettingsViewModel.Save();
            QuickCallForwardSettingsViewModel.Save();
            AutomaticCallRejectionSettingsViewModel.Save();
            GeneralSettingsViewModel.Save();
            ApplicationManager.Current.SaveConfiguration();
            // The view is told to close only after the configuration call returns, so a failure
            // while saving leaves the dialog open.
            NotifyView("settings/close");
        }
        public void Cancel()
        {
            // The close notice is sent before the theme refresh. The user-interface child's Cancel
            // calls ThemeManager.UpdateColors without colours, and nothing previewed is written to
            // applicationSettings.
            NotifyView("settings/close");
            UserInterfaceSettingsViewModel.Cancel();
        }
    }
}
