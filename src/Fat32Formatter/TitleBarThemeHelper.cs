/*
 * Asks the Desktop Window Manager to draw a window's title bar in dark mode. OtherFormatsWindow
 * calls Apply from OnSourceInitialized, the first point where a handle exists; before that the
 * handle is zero and Apply returns without doing anything.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Fat32Formatter
{
    public static class TitleBarThemeHelper
    {
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE_LEGACY = 19;
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(
            IntPtr hwnd,
            int attr,
            ref int attrValue,
            int attrSize);

        public static void Apply(Window window)
        {
            if (window == null)
            {
                throw new ArgumentNullException(nameof(window));
            }

            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
            {
                return;
            }

            int useDarkMode = 1;
            // Builds from 18985 use attribute 20, earlier builds use 19; the result of the call is
            // ignored, so a failure is not reported.
            int attribute = Environment.OSVersion.Version.Build >= 18985
                ? DWMWA_USE_IMMERSIVE_DARK_MODE
                : DWMWA_USE_IMMERSIVE_DARK_MODE_LEGACY;

            DwmSetWindowAttribute(
                hwnd,
                attribute,
                ref useDarkMode,
                Marshal.SizeOf<int>());
        }
    }
}
