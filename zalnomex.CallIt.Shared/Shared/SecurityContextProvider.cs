// What this installation of the client is allowed to show.
namespace zalnomex.CallIt.Shared
{
    public class SecurityContextProvider
    {
        private static readonly SecurityContextProvider instance = new SecurityContextProvider();

        public static SecurityContextProvider Instance()
        {
            return instance;
        }

        /// <summary>Whether this client runs as the information centre (it alone shows the call-log permissions).</summary>
        public bool IsInformationCenter { get; set; }
    }
}
