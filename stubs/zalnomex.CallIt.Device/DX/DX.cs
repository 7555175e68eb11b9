// Stands in for the phone device layer: the handset's vCards exchanged over an OBEX session of the simulated device.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Device.DX.VCards;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Device.DX {
    public class DXObexSessionScope : IDisposable {
        internal static readonly List<VCard> Store = new List<VCard>();

        public List<VCard> GetVCards() { lock (Store) { return Store.Select(v => v.Clone()).ToList(); } }

        public void AddVCard(VCard card) {
            lock (Store) {
                var copy = card.Clone();
                copy.ContactId = Guid.NewGuid().ToString();
                card.ContactId = copy.ContactId;
                Store.Add(copy);
            }
        }

        public void UpdateVCard(VCard card) {
            lock (Store) {
                int i = Store.FindIndex(v => v.ContactId == card.ContactId);
                if (i >= 0) Store[i] = card.Clone(); else Store.Add(card.Clone());
            }
        }

        public void DeleteVCard(VCard card) { lock (Store) { Store.RemoveAll(v => v.ContactId == card.ContactId); } }

        public void Dispose() { }
    }
}

namespace zalnomex.CallIt.Device.DX.VCards {
    using zalnomex.CallIt.Shared.Database;

    public class VCard : INotifyPropertyChanged {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        private T Get<T>(string name) { object v; return values.TryGetValue(name, out v) ? (T)v : default(T); }

        private void Set<T>(string name, T value) {
            values[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public VCard Clone() {
            var copy = new VCard();
            foreach (var v in values) copy.values[v.Key] = v.Value;
            return copy;
        }

        public ItemState State { get { return Get<ItemState>("State"); } set { Set("State", value); } }
        public ItemState ItemState { get { return State; } set { State = value; } }
        public string ContactId { get { return Get<string>("ContactId"); } set { Set("ContactId", value); } }
        public string FirstName { get { return Get<string>("FirstName"); } set { Set("FirstName", value); } }
        public string LastName { get { return Get<string>("LastName"); } set { Set("LastName", value); } }
        public string Organization { get { return Get<string>("Organization"); } set { Set("Organization", value); } }
        public string Email { get { return Get<string>("Email"); } set { Set("Email", value); } }
        public DateTime? BirthDay { get { return Get<DateTime?>("BirthDay"); } set { Set("BirthDay", value); } }
        public string Number { get { return Get<string>("Number"); } set { Set("Number", value); } }
        public string MobileTelephoneNumber { get { return Get<string>("MobileTelephoneNumber"); } set { Set("MobileTelephoneNumber", value); } }
        public string BusinessTelephoneNumber { get { return Get<string>("BusinessTelephoneNumber"); } set { Set("BusinessTelephoneNumber", value); } }
        public string OtherTelephoneNumber { get { return Get<string>("OtherTelephoneNumber"); } set { Set("OtherTelephoneNumber", value); } }
    }

    public static class VCardState {
        public static ItemState GetState(VCard card) { return card.State; }
        public static void SetState(VCard card, ItemState state) { card.State = state; }
    }

    public interface ISupportWeakDevicesEvents {
        bool IsRegisteredForWeakDevicesEvents { get; }
        void RegisterForWeakDevicesEvents();
        void UnregisterForWeakDevicesEvents();
    }
}
