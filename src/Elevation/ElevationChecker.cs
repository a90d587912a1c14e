/*
 * Reports whether the current Windows user holds the built-in Administrator role, and returns
 * false rather than throwing if the identity or role lookup fails.
 */
using System.Security.Principal;
namespace Elevation;

internal static class ElevationChecker
{
    public static bool IsRunningAsAdministrator()
    {
        try
        {
            using var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch
        {
            return false;
        }
    }
}
