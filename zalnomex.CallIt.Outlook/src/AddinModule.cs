/*
 * Adds "call" menus to Outlook that list the phone numbers of a contact. The menus appear in the
 * Explorer, as a ribbon menu or a legacy command bar popup, and in the ribbon of the contact
 * Inspector. Clicking an entry passes its number to FrontendAdapter.StartCall. At startup the
 * host's major version decides which Explorer UI is used and stores it in
 * ExplorerUserInterfaceType. The selection-change handler reads that value and either rebuilds the
 * popup's buttons or only enables the ribbon menu; the ribbon menus fill themselves in their
 * OnCreate handlers. Numbers come from ContactHelper.GetPhoneNumbers, COM objects fetched on the
 * way are released explicitly in finally blocks, and exceptions go to ExceptionHelper instead of
 * reaching Outlook.
 */
namespace zalnomex.CallIt.Outlook {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using AddinExpress.MSO;
    using NLog;
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// The Guid and ProgId give the module its COM identity, which AddinRegister and
    /// AddinUnregister use when the add-in is registered in or removed from Office.
    /// </summary>
    [Guid("D71EB44C-F41A-4435-8ED2-2262EFE6FF06")]
    [ProgId("zalnomex.CallIt.Outlook.AddinModule")]
    public class AddinModule : ADXAddinModule {
        private static readonly Logger logger = LogManager.GetLogger("AddinModule");

        private AddinExpress.MSO.ADXRibbonGroup ContactInspectorCallItRibbonGroup;
        private AddinExpress.MSO.ADXRibbonMenu ContactInspectorCallRibbonMenu;
        private AddinExpress.MSO.ADXRibbonTab ContactInspectorRibbonTab;
        /// <summary>
        /// Its child buttons are thrown away and rebuilt on every Explorer selection change, but
        /// only while the command bar UI is active.
        /// </summary>
        private AddinExpress.MSO.ADXCommandBarPopup ExplorerCallCommandBarPopup;
        /// <summary>
        /// Shown only for contact folders (olExplorerItemContact); on Outlook 2010 and later it is
        /// hidden at startup so that only the ribbon group is visible.
        /// </summary>
        private AddinExpress.MSO.ADXOlExplorerCommandBar ExplorerCommandBar;
        private AddinExpress.MSO.ADXRibbonMenu ExplorerRibbonCallMenu;
        private AddinExpress.MSO.ADXRibbonGroup ExplorerRibbonGroup;
        private AddinExpress.MSO.ADXRibbonTab ExplorerRibbonTab;
        /// <summary>
        /// Its ExplorerSelectionChange event is the only trigger that keeps the Explorer menus in
        /// step with the current selection.
        /// </summary>
        private AddinExpress.MSO.ADXOutlookAppEvents OutlookEvents;
        /// <summary>
        /// Holds one image (index 0, key "phone.png"), which is the icon of every command bar
        /// button created in UpdateExplorerCallCommandBarPopup.
        /// </summary>
        private System.Windows.Forms.ImageList ImageList;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Both ribbon menus are marked Dynamic and get no static items here; their buttons are
        /// built at run time by the OnCreate handlers wired below.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.ExplorerRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.ExplorerRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ExplorerRibbonCallMenu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.OutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.ExplorerCommandBar = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
            this.ExplorerCallCommandBarPopup = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.ContactInspectorRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.ContactInspectorCallItRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ContactInspectorCallRibbonMenu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            // 
            // ExplorerRibbonTab
            // 
            this.ExplorerRibbonTab.Caption = "TabContacts";
            this.ExplorerRibbonTab.Controls.Add(this.ExplorerRibbonGroup);
            this.ExplorerRibbonTab.Id = "adxRibbonTab_3a02e140cd1940eeae10494dde2fa577";
            this.ExplorerRibbonTab.IdMso = "TabContacts";
            this.ExplorerRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.ADXRibbon_Explorer;
            // 
            // ExplorerRibbonGroup
            // 
            this.ExplorerRibbonGroup.Caption = "Call It";
            this.ExplorerRibbonGroup.Controls.Add(this.ExplorerRibbonCallMenu);
            this.ExplorerRibbonGroup.Id = "adxRibbonGroup_41a2babc732449dc8b68711b8bad5cca";
            this.ExplorerRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ExplorerRibbonGroup.InsertAfterIdMso = "GroupCommunicate";
            this.ExplorerRibbonGroup.Ribbons = AddinExpress.MSO.ADXRibbons.ADXRibbon_Explorer;
            // 
            // ExplorerRibbonCallMenu
            // 
            this.ExplorerRibbonCallMenu.Caption = "Anrufen";
            this.ExplorerRibbonCallMenu.Dynamic = true;
            this.ExplorerRibbonCallMenu.Id = "adxRibbonMenu_8537d4dd65f84bc5919063ea2d14e8b5";
            this.ExplorerRibbonCallMenu.ImageMso = "AutoDial";
            this.ExplorerRibbonCallMenu.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ExplorerRibbonCallMenu.Ribbons = AddinExpress.MSO.ADXRibbons.ADXRibbon_Explorer;
            this.ExplorerRibbonCallMenu.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ExplorerRibbonCallMenu.SuperTip = "Kontakt über Call It anrufen...";
            this.ExplorerRibbonCallMenu.OnCreate += new AddinExpress.MSO.ADXRibbonCreateMenu_EventHandler(this.ExplorerRibbonCallMenu_OnCreate);
            // 
            // OutlookEvents
            // 
            this.OutlookEvents.ExplorerSelectionChange += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.OutlookEvents_ExplorerSelectionChange);
            // 
            // ExplorerCommandBar
            // 
            this.ExplorerCommandBar.CommandBarName = "Call It";
            this.ExplorerCommandBar.CommandBarTag = "96d2e8a7-3aeb-4cf8-be92-1249ab36fdf3";
            this.ExplorerCommandBar.Controls.Add(this.ExplorerCallCommandBarPopup);
            this.ExplorerCommandBar.ItemTypes = AddinExpress.MSO.ADXOlExplorerItemTypes.olExplorerItemContact;
            this.ExplorerCommandBar.Temporary = true;
            this.ExplorerCommandBar.UpdateCounter = 7;
            // 
            // ExplorerCallCommandBarPopup
            // 
            this.ExplorerCallCommandBarPopup.Caption = "Anrufen";
            this.ExplorerCallCommandBarPopup.ControlTag = "61fbd752-3c5c-441c-8485-6b99b4eda4cf";
            this.ExplorerCallCommandBarPopup.OlExplorerItemTypes = AddinExpress.MSO.ADXOlExplorerItemTypes.olExplorerItemContact;
            this.ExplorerCallCommandBarPopup.OlInspectorItemTypes = AddinExpress.MSO.ADXOlInspectorItemTypes.olInspectorItemNone;
            this.ExplorerCallCommandBarPopup.Temporary = true;
            this.ExplorerCallCommandBarPopup.TooltipText = "Kontakt über Call It anrufen...";
            this.ExplorerCallCommandBarPopup.UpdateCounter = 5;
            // 
            // ContactInspectorRibbonTab
            // 
            this.ContactInspectorRibbonTab.Caption = "TabContact";
            this.ContactInspectorRibbonTab.Controls.Add(this.ContactInspectorCallItRibbonGroup);
            this.ContactInspectorRibbonTab.Id = "adxRibbonTab_3a86aee4e804497f9355eae632467836";
            this.ContactInspectorRibbonTab.IdMso = "TabContact";
            this.ContactInspectorRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.ADXRibbon_Inspector;
            // 
            // ContactInspectorCallItRibbonGroup
            // 
            this.ContactInspectorCallItRibbonGroup.Caption = "Call It";
            this.ContactInspectorCallItRibbonGroup.Controls.Add(this.ContactInspectorCallRibbonMenu);
            this.ContactInspectorCallItRibbonGroup.Id = "adxRibbonGroup_f6e5cb902858480199e50575606ad0b4";
            this.ContactInspectorCallItRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ContactInspectorCallItRibbonGroup.InsertAfterIdMso = "GroupCommunicate";
            this.ContactInspectorCallItRibbonGroup.Ribbons = AddinExpress.MSO.ADXRibbons.ADXRibbon_Inspector;
            // 
            // ContactInspectorCallRibbonMenu
            // 
            this.ContactInspectorCallRibbonMenu.Caption = "Anrufen";
            this.ContactInspectorCallRibbonMenu.Dynamic = true;
            this.ContactInspectorCallRibbonMenu.Id = "adxRibbonMenu_f9ce14c949c24078892cb6a6e08e9adb";
            this.ContactInspectorCallRibbonMenu.ImageMso = "AutoDial";
            this.ContactInspectorCallRibbonMenu.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ContactInspectorCallRibbonMenu.Ribbons = AddinExpress.MSO.ADXRibbons.ADXRibbon_Inspector;
            this.ContactInspectorCallRibbonMenu.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ContactInspectorCallRibbonMenu.OnCreate += new AddinExpress.MSO.ADXRibbonCreateMenu_EventHandler(this.ContactInspectorCallRibbonMenu_OnCreate);
            // 
            // ImageList
            // 
            this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
            this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList.Images.SetKeyName(0, "phone.png");
            // 
            // AddinModule
            // 
            this.AddinName = "Call It Outlook Addin";
            this.Description = "nortadex Call It Outlook Addin";
            this.RegisterForAllUsers = true;
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.OnError += new AddinExpress.MSO.ADXError_EventHandler(this.AddinModule_OnError);
        }
        #region Add-in Express automatic code

        // Required by Add-in Express - do not modify
        // the methods within this region

        [ComRegisterFunction]
        public static void AddinRegister(Type t) {
            ADXAddinModule.ADXRegister(t);
        }

        [ComUnregisterFunction]
        public static void AddinUnregister(Type t) {
            ADXAddinModule.ADXUnregister(t);
        }

        /// <summary>
        /// Creates the container on demand, so callers never get null even if InitializeComponent
        /// has not run yet.
        /// </summary>
        public override IContainer GetContainer() {
            if (components == null)
                components = new Container();
            return components;
        }

        public override void UninstallControls() {
            base.UninstallControls();
        }
        #endregion

        public AddinModule() {
            // Visual styles are switched on before any control is created, so the WinForms parts
            // get the themed look.
            Application.EnableVisualStyles();
            InitializeComponent();
        }


        public static AddinModule CurrentInstance {
            // The "as" cast yields null when no module is current or when the current module is of
            // another type.
            get { return ADXAddinModule.CurrentInstance as AddinModule; }
        }

        /// <summary>
        /// Written once in AddinModule_AddinStartupComplete; until then it keeps its default value,
        /// and OutlookEvents_ExplorerSelectionChange branches on it.
        /// </summary>
        public ExplorerUserInterfaceType ExplorerUserInterfaceType { get; set; }

        public Outlook._Application OutlookApp {
            // Null when the host application is not an Outlook _Application, for example before
            // the host is attached.
            get { return HostApplication as Outlook._Application; }
        }

        private void AddinModule_AddinStartupComplete(object sender, EventArgs e) {
            // These two calls run outside the try, so a failure in them is not passed to
            // ExceptionHelper.HandleException below.
            ThreadDispatcher.Initialize();
            ExceptionHelper.Initialize();

            try {
                if (logger.IsEnabled(LogLevel.Debug)) {
                    logger.Log(LogLevel.Debug, "Call It Addin for Outlook is starting...");
                    logger.Log(LogLevel.Debug, BuildInfo.GetBuildFullName(typeof(AddinModule).Assembly));
                }

                // Selects the UI by version: a major version of 12 gives the CommandBar path,
                // while 14 or 16 hides the legacy bar and gives the Ribbon path.
                var version = ADXAddinModule.CurrentInstance.HostMajorVersion;

                if (version < 14) {
                    // Outlook before 2010
                    ExplorerUserInterfaceType = ExplorerUserInterfaceType.CommandBar;
                } else {
                    // mind. Outlook 14
                    ExplorerCommandBar.UseForRibbon = false;
                    ExplorerCommandBar.Visible = false;
                    ExplorerUserInterfaceType = ExplorerUserInterfaceType.Ribbon;
                }
            } catch (Exception ex) {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void AddinModule_OnError(ADXErrorEventArgs e) {
            // Add-in Express errors take the same path as exceptions caught in the handlers.
            ExceptionHelper.HandleException(e.ADXError);
        }

        #region Context Menu on Inspector

        /// <summary>
        /// Rebuilds the Inspector menu each time it is created. It clears the old items and
        /// disables the menu, then enables it again only if the active Inspector holds a
        /// ContactItem with at least one number. It adds one button per number, with the caption
        /// "TypeDisplayName (Number)".
        /// </summary>
        private void ContactInspectorCallRibbonMenu_OnCreate(object sender, ADXRibbonCreateMenuEventArgs e) {
            try {
                e.Clear();

                // disable call menu 
                ContactInspectorCallRibbonMenu.Enabled = false;

                // iterate over contact phonenumbers and create an menu item for each number
                Outlook._Inspector activeInspector = null;
                // Typed as object so the finally block can release it whether or not it turns out
                // to be a contact.
                object contactItem = null;

                try {
                    activeInspector = OutlookApp.ActiveInspector();
                    contactItem = ((Outlook.Inspector) activeInspector).CurrentItem;

                    var item = contactItem as Outlook.ContactItem;

                    if (item != null) {
                        var contactPhoneNumbers = ContactHelper.GetPhoneNumbers(item);

                        if (contactPhoneNumbers.Any()) {
                            ContactInspectorCallRibbonMenu.Enabled = true;
                            foreach (var number in contactPhoneNumbers) {
                                var callButton = new ADXRibbonButton();
                                callButton.Ribbons = ADXRibbons.ADXRibbon_Inspector;
                                callButton.Caption = number.TypeDisplayName + " (" + number.Number + ")";
                                // Each dynamic button gets a new unique Id, because buttons from
                                // an earlier build of the menu must not clash with the new ones.
                                callButton.Id = CreateControlId();
                                callButton.ImageTransparentColor = Color.Transparent;
                                callButton.ShowCaption = true;
                                callButton.ImageMso = "AutoDial";

                                // The copy makes each click handler capture its own number rather
                                // than the shared loop variable.
                                var localPhoneNumber = number;
                                callButton.OnClick += (o, control, pressed) => { FrontendAdapter.StartCall(localPhoneNumber.Number); };
                                e.AddControl(callButton);
                            }
                        }
                    }
                }
                finally {
                    // Releases the item before the Inspector it was fetched from, the reverse of
                    // the order in which they were obtained.
                    if (contactItem != null && Marshal.IsComObject(contactItem)) {
                        Marshal.ReleaseComObject(contactItem);
                    }

                    if (activeInspector != null && Marshal.IsComObject(activeInspector)) {
                        Marshal.ReleaseComObject(activeInspector);
                    }
                }
            }
            catch (Exception ex) {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds an id such as "ribbonControl_" followed by the 32 hex digits of a new GUID with
        /// the dashes removed.
        /// </summary>
        private string CreateControlId() {
            return "ribbonControl_" + Guid.NewGuid().ToString().Replace("-", "");
        }

        #endregion

        #region Context Menu on Explorer

        /// <summary>
        /// Fills the Explorer ribbon menu when it opens. It leaves the menu empty unless exactly
        /// one contact is selected; the selection is read twice, once for the check and once for
        /// the numbers.
        /// </summary>
        private void ExplorerRibbonCallMenu_OnCreate(object sender, ADXRibbonCreateMenuEventArgs e) {
            try {
                e.Clear();

                // A COMException thrown here is not caught by IsContactItemSelectedInExplorer and
                // ends in the outer catch.
                if (!this.IsContactItemSelectedInExplorer()) {
                    return;
                }

                var selectedContactItemPhoneNumbers = GetSelectedContactItemPhoneNumbers();

                foreach (var number in selectedContactItemPhoneNumbers) {
                    var phoneButton = new ADXRibbonButton();
                    phoneButton.Ribbons = ADXRibbons.ADXRibbon_Explorer;
                    phoneButton.Caption = number.TypeDisplayName + " (" + number.Number + ")";
                    phoneButton.Id = CreateControlId();
                    phoneButton.ImageTransparentColor = Color.Transparent;
                    phoneButton.ShowCaption = true;
                    phoneButton.ImageMso = "AutoDial";
                    var localPhoneNumber = number;
                    phoneButton.OnClick += (o, control, pressed) => { FrontendAdapter.StartCall(localPhoneNumber.Number); };
                    e.AddControl(phoneButton);
                }
            }
            catch (Exception ex) {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns an empty list unless an Explorer exists, exactly one item is selected and that
        /// item is a ContactItem. A COMException is only logged. Because AddRange is the last step,
        /// the list stays empty after such a failure instead of holding part of the numbers.
        /// </summary>
        private List<PhoneNumber> GetSelectedContactItemPhoneNumbers() {
            var phoneNumbers = new List<PhoneNumber>();
            Outlook.Explorer explorer = null;
            Outlook.Selection selection = null;
            object selectedItem = null;

            try {
                if (OutlookApp != null) {
                    explorer = OutlookApp.ActiveExplorer();
                    if (explorer != null) {
                        selection = ((Outlook.Explorer) explorer).Selection;
                        // COM collections are indexed from 1, so selection[1] is the single
                        // selected item; two or more selected items give no numbers.
                        if (selection != null && selection.Class == Outlook.OlObjectClass.olSelection && selection.Count == 1) {
                            selectedItem = selection[1];
                            var contactItem = selectedItem as Outlook.ContactItem;

                            if (contactItem != null) {
                                var numbers = ContactHelper.GetPhoneNumbers(contactItem);
                                phoneNumbers.AddRange(numbers);
                            }
                        }
                    }
                }
            }
            catch (COMException ex) {
                ExceptionHelper.LogException(ex);
            }
            finally {
                // Releases in the reverse order of acquisition: item, then selection, then
                // explorer.
                if (selectedItem != null && Marshal.IsComObject(selectedItem)) {
                    Marshal.ReleaseComObject(selectedItem);
                }

                if (selection != null && Marshal.IsComObject(selection)) {
                    Marshal.ReleaseComObject(selection);
                }

                if (explorer != null && Marshal.IsComObject(explorer)) {
                    Marshal.ReleaseComObject(explorer);
                }
            }

            return phoneNumbers;
        }

        /// <summary>
        /// Unlike GetSelectedContactItemPhoneNumbers, this method has no null checks and no catch,
        /// so its exceptions reach the caller. The finally block still runs after the early return
        /// true.
        /// </summary>
        private bool IsContactItemSelectedInExplorer() {
            Outlook.Explorer explorer = null;
            Outlook.Selection selection = null;
            object selectedItem = null;

            try {
                explorer = OutlookApp.ActiveExplorer();
                selection = ((Outlook.Explorer) explorer).Selection;

                if (selection.Class == Outlook.OlObjectClass.olSelection && selection.Count == 1) {
                    selectedItem = selection[1];
                    var contactItem = selectedItem as Outlook.ContactItem;
                    if (contactItem != null) {
                        return true;
                    }
                }
            }
            finally {
                if (selectedItem != null && Marshal.IsComObject(selectedItem)) {
                    Marshal.ReleaseComObject(selectedItem);
                }

                if (selection != null && Marshal.IsComObject(selection)) {
                    Marshal.ReleaseComObject(selection);
                }

                if (explorer != null && Marshal.IsComObject(explorer)) {
                    Marshal.ReleaseComObject(explorer);
                }
            }

            return false;
        }

        /// <summary>
        /// On the CommandBar path the popup buttons are rebuilt at once; on the Ribbon path only
        /// Enabled is toggled, and the items are built later in ExplorerRibbonCallMenu_OnCreate.
        /// </summary>
        private void OutlookEvents_ExplorerSelectionChange(object sender, object explorer) {
            try {
                var selectedContactPhoneNumbers = GetSelectedContactItemPhoneNumbers();

                switch (ExplorerUserInterfaceType) {
                    // If ExplorerUserInterfaceType holds neither value, the switch does nothing
                    // and both menus keep their state.
                    case ExplorerUserInterfaceType.CommandBar:
                        UpdateExplorerCallCommandBarPopup(selectedContactPhoneNumbers);
                        break;
                    case ExplorerUserInterfaceType.Ribbon:
                        ExplorerRibbonCallMenu.Enabled = selectedContactPhoneNumbers.Any();
                        break;
                }
            }
            catch (Exception ex) {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void UpdateExplorerCallCommandBarPopup(List<PhoneNumber> selectedContactPhoneNumbers) {
            // Clears first, so numbers from the previous selection never remain in the popup.
            ExplorerCallCommandBarPopup.Controls.Clear();

            if (selectedContactPhoneNumbers.Any()) {
                ExplorerCallCommandBarPopup.Enabled = true;

                foreach (var number in selectedContactPhoneNumbers) {
                    var phoneButton =
                        (ADXCommandBarButton) ExplorerCallCommandBarPopup.Controls.Add(typeof(ADXCommandBarButton),
                            CreateControlId()
                            , 1, 0, true);
                    phoneButton.Caption = number.TypeDisplayName + " (" + number.Number + ")";
                    phoneButton.ControlTag = CreateControlId();
                    phoneButton.ImageTransparentColor = Color.White;
                    phoneButton.ImageList = ImageList;
                    // Index 0 is the only image in ImageList.
                    phoneButton.Image = 0;
                    phoneButton.Style = ADXMsoButtonStyle.msoButtonIconAndCaption;
                    phoneButton.Temporary = true;
                    phoneButton.Visible = true;

                    // The local copy gives each Click delegate its own number.
                    var localPhoneNumber = number;
                    phoneButton.Click += delegate { FrontendAdapter.StartCall(localPhoneNumber.Number); };
                }
            } else {
                ExplorerCallCommandBarPopup.Enabled = false;
            }
        }
        #endregion
    }
}
