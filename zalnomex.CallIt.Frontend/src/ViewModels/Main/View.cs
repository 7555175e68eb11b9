namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    public enum View
    {
        Contacts,
        Call,
        CallLog,
        CallBack
    }
}
