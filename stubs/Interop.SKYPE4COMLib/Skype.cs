// Stands in for Skype4COM (SKYPE4COMLib): the COM interface and status values the client names; the client creates the Skype object by its COM class id.
namespace SKYPE4COMLib
{
    public enum TUserStatus
    {
        cusOfflineButVmAvailable = 8
    }

    public interface Skype
    {
        TUserStatus CurrentUserStatus { get; set; }
        bool Mute { get; set; }
        void ChangeUserStatus(TUserStatus newVal);
        void CreateApplication(string name);
    }
}
