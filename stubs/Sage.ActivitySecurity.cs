// Stand-in for the activity security constants (Sage.ActivitySecurity.STO), which can't be had here.
namespace Sage.ActivitySecurity.STO
{
    public static class SecurityConstants
    {
        public const string ApplicationAdministratorRole = "Application Administrators";
        public const string SecurityAdministratorRole = "Security Administrators";
    }
}
