/*
 * Keeps an in-memory, per-device working copy of phone book entries for contact transfer and
 * writes pending edits back to the devices through the device phone manager. Reset creates a fresh
 * instance, which Current then returns; before any Reset, Current is null. The device list and
 * each device's entries load lazily on first request and are cached. Every loaded or added entry
 * carries an ItemState, and any property change on it raises PhoneBookEntryChanged. SaveChanges
 * processes devices one by one, writes each device's pending entries, then clears their states and
 * raises PhoneBookEntriesChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using System.Windows;
using zalnomex.CallIt.Frontend.Extensions;
using DevicePhoneBookEntry = zalnomex.CallIt.Device.Controller.PhoneBookEntry;
using DevicePhoneManager = zalnomex.CallIt.Device.Manager.PhoneManager;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class DeviceTransferContext
    {
        #region Private class fields

        private static readonly Logger Logger;

        #endregion
        
        #region Private fields

        private static DeviceTransferContext _instance;

        /// <summary>
        /// A key being present means that device's entries were loaded, even when its list is
        /// empty.
        /// </summary>
        private readonly Dictionary<DeviceInfo, ThreadSafeList<PhoneBookEntry>> _phoneBookEntriesPerDevice;

        /// <summary>
        /// Stays null until the first GetPhoneBookDevices call, and EnsurePhoneBookEntryDevices
        /// treats null as "not loaded yet".
        /// </summary>
        private ThreadSafeList<DeviceInfo> _phoneBookDevices;

        #endregion

        #region Construction

        static DeviceTransferContext()
        {
            Logger = LogManager.GetLogger("Frontend");
        }

        private DeviceTransferContext()
        {
            _phoneBookEntriesPerDevice = new Dictionary<DeviceInfo, ThreadSafeList<PhoneBookEntry>>();
        }

        #endregion

        #region Properties

        public static DeviceTransferContext Current
        {
            get { return _instance; }
        }

        public bool HasChanges
        {
            // True when any entry on any loaded device is Added, Modified or Removed. Devices
            // whose entries were never requested do not count.
            get { return _phoneBookEntriesPerDevice.Any(d => d.Value.Any(e => e.ItemState != ItemState.Unchanged)); }
        }

        #endregion

        #region Events

        public event EventHandler PhoneBookEntriesChanged;

        public event EventHandler PhoneBookEntryChanged;

        #endregion

        #region Methods

        public static void Reset()
        {
            // Replaces every cache at once. The new instance has no event subscribers, so
            // listeners must subscribe again through Current.
            _instance = new DeviceTransferContext();
        }

        public void AddPhoneBookEntry(PhoneBookEntry entry, DeviceInfo device)
        {
            // Throws KeyNotFoundException unless GetPhoneBookEntries already loaded this device.
            _phoneBookEntriesPerDevice[device].Add(entry);
            entry.ItemState = ItemState.Added;

            // The handler is attached after ItemState is set, so that assignment does not reach
            // PhoneBookEntryChanged.
            entry.PropertyChanged += UpdateBackEndPhoneBookEntryState;

            OnPhoneBookEntriesChanged();
        }

        public IEnumerable<DeviceInfo> GetPhoneBookDevices()
        {
            EnsurePhoneBookEntryDevices();

            return _phoneBookDevices;
        }

        public IEnumerable<PhoneBookEntry> GetPhoneBookEntries(DeviceInfo device)
        {
            EnsurePhoneBookEntries(device);

            ThreadSafeList<PhoneBookEntry> entries;
            // EnsurePhoneBookEntries passes load failures to HandleException without adding a key,
            // so a failed load yields an empty sequence.
            if (!_phoneBookEntriesPerDevice.TryGetValue(device, out entries))
                return Enumerable.Empty<PhoneBookEntry>();

            return entries;
        }

        public void SaveChanges()
        {
            try
            {
                var phoneManager = DependencyResolver.Resolve<DevicePhoneManager>();

                // Takes a snapshot of the dictionary before looping over it.
                foreach (var drivePbEntriesPair in _phoneBookEntriesPerDevice.ToList())
                {
                    var device = drivePbEntriesPair.Key;

                    Logger.Trace("Get entries for drive '{0}'", device);
                    var pbEntries = drivePbEntriesPair.Value;

                    // Only newly added entries are checked for duplicates. Names are compared
                    // after ToLower, so "Anna" and "anna" form a group of two, while clashes with
                    // existing entries go undetected.
                    var newPbEntries = pbEntries.Where(e => e.ItemState == ItemState.Added).ToList();

                    // Check for duplicate entries and warn the user about them
                    var duplicateEntries = newPbEntries.GroupBy(e => e.Name.ToLower()).Where(g => g.Count() > 1).ToList();
                    if (duplicateEntries.Any())
                    {
                        var dupEntriesNames = string.Join(Environment.NewLine, duplicateEntries.SelectMany(g => g).Select(e => e.Number + ": " + e.Name).ToArray());
                        var question = Shared.Localization.Localization.Format("Frontend.ContactTransfer.Messages.DuplicateEntries", device.Name, dupEntriesNames);
                        var title = Shared.Localization.Localization.Format("Common.Warning");

                        var result = MessageBox.Show(question, title, MessageBoxButton.OK, MessageBoxImage.Warning);

                        // Leaves the whole method. Devices processed earlier are already written
                        // and reset, while this device and all later ones keep their pending
                        // states.
                        return;
                    }

                    // A modification or removal rewrites the whole phone book without the Removed
                    // entries. For example, 3 Unchanged, 1 Removed and 1 Added entries write 4
                    // entries.
                    if (pbEntries.Any(e => e.ItemState == ItemState.Modified || e.ItemState == ItemState.Removed))
                    {
                        Logger.Trace("Save complete phone book");
                        var phoneBookPbEntries = pbEntries.Where(e => e.ItemState == ItemState.Unchanged || e.ItemState == ItemState.Added || e.ItemState == ItemState.Modified).ToList();

                        Logger.Trace(string.Concat("Entries:", Environment.NewLine, string.Join(Environment.NewLine, phoneBookPbEntries.Select(e => e.ToString()))));

                        phoneManager.WritePhoneBookEntries(phoneBookPbEntries.Select(e => new DevicePhoneBookEntry(e.Number, e.Name)).ToList(), device.Id);
                    }
                    else if (pbEntries.Any(e => e.ItemState == ItemState.Added))
                    {
                        // With only additions pending, the device receives just the Added entries.
                        Logger.Trace("Save new entries");
                        var addedPbEntries = pbEntries.Where(e => e.ItemState == ItemState.Added).ToList();

                        Logger.Trace(string.Concat("Entries:", Environment.NewLine, string.Join(Environment.NewLine, addedPbEntries.Select(e => e.ToString()))));

                        phoneManager.AddPhoneBookEntries(addedPbEntries.Select(e => new DevicePhoneBookEntry(e.Number, e.Name)).ToList(), device.Id);
                    }

                    // Iterates over a copy because Removed entries are deleted from pbEntries
                    // inside the loop.
                    foreach (var pbe in pbEntries.ToList())
                    {
                        switch (pbe.ItemState)
                        {
                            case ItemState.Added:
                                pbe.ItemState = ItemState.Unchanged;
                                break;
                            case ItemState.Modified:
                                pbe.ItemState = ItemState.Unchanged;
                                break;
                            case ItemState.Removed:
                                // Detaches the handler so the discarded entry no longer raises
                                // events here.
                                pbe.PropertyChanged -= UpdateBackEndPhoneBookEntryState;
                                pbEntries.Remove(pbe);
                                break;
                        }
                    }

                    // Raised once for each device processed, even when that device had nothing to
                    // save.
                    OnPhoneBookEntriesChanged();
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the remaining devices. States are reset only after the write
                // call returns, so the failing device keeps its pending entries for a retry.
                PhoneManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Any property change on a tracked entry, including its ItemState, is forwarded as
        /// PhoneBookEntryChanged.
        /// </summary>
        private void UpdateBackEndPhoneBookEntryState(object sender, PropertyChangedEventArgs e)
        {
            OnPhoneBookEntryChanged();
        }

        #endregion

        #region Private methods

        private void EnsurePhoneBookEntryDevices()
        {
            // The device list is built only once per instance.
            if (_phoneBookDevices != null)
                return;

            _phoneBookDevices = new ThreadSafeList<DeviceInfo>();

            var name = Shared.Localization.Localization.Format("Common.Display");
            var description = new LocString();
            description.AddString("Common.Name");
            description.AddString(": ");
            description.AddString("Common.Device");

            var activity = new Activity(name, description.ToString());
  
            // Only configured devices flagged WriteToPhoneBook are added after the activity
            // starts.
            ConfigurationPool.DebugInfoHandle();
            activity.Start();
            // ReSharper disable once PossibleNullReferenceException
            _phoneBookDevices.AddRange(ConfigurationPool.Configuration.PhoneBookDevices.Where(d=> d.WriteToPhoneBook), true);
        }

        private void EnsurePhoneBookEntries(DeviceInfo device)
        {
            // Entries load once per device. A failed load adds no key, so the next call tries
            // again.
            if (_phoneBookEntriesPerDevice.ContainsKey(device))
                return;

            try
            {
                var backEndEntries = DependencyResolver.Resolve<DevicePhoneManager>().GetPhoneBookEntries(device.Id);
                // Loaded entries start as Unchanged, so only later edits count toward HasChanges.
                var pbEntries = backEndEntries.Select(d => new PhoneBookEntry {Name = d.Name, Number = d.Number, ItemState = ItemState.Unchanged }).ToList();

                foreach (var pbe in pbEntries)
                    pbe.PropertyChanged += UpdateBackEndPhoneBookEntryState;

                // Added only after every handler is attached, so a failure earlier in the block
                // leaves the cache untouched.
                _phoneBookEntriesPerDevice.Add(device, pbEntries.ToThreadSafeList());
            }
            catch (Exception ex)
            {
                PhoneManager.HandleException(ex);
            }
        }

        private void OnPhoneBookEntriesChanged()
        {
            // Copying the handler to a local keeps it from becoming null between the check and the
            // call if the last subscriber leaves.
            var handler = PhoneBookEntriesChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void OnPhoneBookEntryChanged()
        {
            // Same local-copy pattern as OnPhoneBookEntriesChanged, for single-entry edits.
            var handler = PhoneBookEntryChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
