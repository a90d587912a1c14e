/*
 * Exposes the kernel32 SetVolumeLabel function so managed code can change a volume's label by its
 * root path.
 */
using System.Security.Principal;
using Microsoft.Win32;

using System.Runtime.InteropServices;
namespace Elevation
{
    internal static class VolumeLabelInterop
    {
        /// <summary>
        /// On a false return, SetLastError = true lets callers read the Win32 error code through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "SetVolumeLabel", SetLastError = true)]
        public static extern bool SetVolumeLabel(string rootPathName, string volumeName);
    }
}
