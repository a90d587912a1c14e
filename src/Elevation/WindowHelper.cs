/*
 * Shrinks and centres a WPF window so it fits the working area of the monitor it is on.
 * KeepWithinScreen only attaches FitToScreen to SourceInitialized and Loaded, so the fit runs once
 * a handle exists and again after layout has produced an actual size.
 */
using System;
using System.Windows;

namespace Elevation
{
    internal static class WindowHelper
    {
        public static void KeepWithinScreen(Window window, double margin = 0)
        {
            window.SourceInitialized += (s, e) => FitToScreen(window, margin);
            window.Loaded += (s, e) => FitToScreen(window, margin);
        }

        private static void FitToScreen(Window window, double margin)
        {
            if (window.WindowState != WindowState.Normal) return;
            var handle = new System.Windows.Interop.WindowInteropHelper(window).Handle;
            var screen = handle == IntPtr.Zero ? System.Windows.Forms.Screen.PrimaryScreen : System.Windows.Forms.Screen.FromHandle(handle);
            // WorkingArea is in device pixels; TransformFromDevice converts to WPF units, e.g.
            // 1920 px at 150% scaling times M11 0.667 gives 1280, and identity is used when no
            // presentation source exists yet.
            var transform = PresentationSource.FromVisual(window)?.CompositionTarget?.TransformFromDevice ?? System.Windows.Media.Matrix.Identity;
            double workWidth = screen.WorkingArea.Width * transform.M11; double workHeight = screen.WorkingArea.Height * transform.M22;
            double workLeft = screen.WorkingArea.Left * transform.M11; double workTop = screen.WorkingArea.Top * transform.M22;
            double maxWidth = Math.Max(320, workWidth - margin); double maxHeight = Math.Max(240, workHeight - margin);
            window.MaxWidth = maxWidth; window.MaxHeight = maxHeight;
            window.MinWidth = Math.Min(window.MinWidth, maxWidth); window.MinHeight = Math.Min(window.MinHeight, maxHeight);
            double width = double.IsNaN(window.Width) ? window.ActualWidth : window.Width;
            double height = double.IsNaN(window.Height) ? window.ActualHeight : window.Height;
            width = Math.Max(window.MinWidth, width); height = Math.Max(window.MinHeight, height);
            // Scale never exceeds 1 and keeps the aspect ratio: a 1600x1000 window in a 1280x720
            // area gives min(0.8, 0.72) = 0.72, so 1152x720.
            double scale = Math.Min(1, Math.Min(maxWidth / width, maxHeight / height)); window.Width = Math.Max(window.MinWidth, width * scale); window.Height = Math.Max(window.MinHeight, height * scale);
            window.Left = workLeft + Math.Max(0, (maxWidth - window.Width) / 2); window.Top = workTop + Math.Max(0, (maxHeight - window.Height) / 2);
        }
    }
}
