// Stands in for Skype4COM (SKYPE4COMLib): a Skype client host kept in memory; every Skype object talks to the same client, as COM objects do.
namespace SKYPE4COMLib
{
    public enum TUserStatus
    {
        cusUnknown = -1,
        cusOffline = 0,
        cusOnline = 1,
        cusAway = 2,
        cusNotAvailable = 3,
        cusDoNotDisturb = 4,
        cusInvisible = 5,
        cusLoggedOut = 6,
        cusSkypeMe = 7,
        cusOfflineButVmAvailable = 8
    }

    public interface Skype
    {
        TUserStatus CurrentUserStatus { get; set; }
        bool Mute { get; set; }
        void ChangeUserStatus(TUserStatus newVal);
        void CreateApplication(string name);
    }

    public class SkypeClass : Skype
    {
        private static readonly object Sync = new object();
        private static TUserStatus _status = TUserStatus.cusOnline;
        private static bool _mute;
        private static readonly System.Collections.Generic.HashSet<string> Applications = new System.Collections.Generic.HashSet<string>();

        public TUserStatus CurrentUserStatus
        {
            get { lock (Sync) return _status; }
            set { lock (Sync) _status = value; }
        }

        public bool Mute
        {
            get { lock (Sync) return _mute; }
            set { lock (Sync) _mute = value; }
        }

        public void ChangeUserStatus(TUserStatus newVal)
        {
            CurrentUserStatus = newVal;
        }

        public void CreateApplication(string name)
        {
            lock (Sync) Applications.Add(name);
        }
    }
}
