// The company the installed product is branded for; none unless set.
namespace zalnomex.CallIt.Shared
{
    public static class UserInformation
    {
        public static int CompanyID { get; set; }
    }
}
