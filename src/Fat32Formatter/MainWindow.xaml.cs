/*
 * Handles the main window: it starts an update check when constructed, appends log lines to a text
 * box that scrolls to the end, and opens tool windows without blocking. The not-visible-disks
 * window gets Log as its output sink, together with the administrator check.
 */
using System;
using System.Windows;
using Elevation;

namespace Fat32Formatter
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            new Updater().checkForUpdates();
        }

        private void Log(string line)
        {
            LogTextBox.AppendText(line + Environment.NewLine);
            LogTextBox.ScrollToEnd();
        }

        private void FastCopyMove_Click(object sender, RoutedEventArgs e) => new FastCopyMoveWindow { Owner = this }.Show();

        private void OtherFormats_Click(object sender, RoutedEventArgs e) => new OtherFormatsWindow { Owner = this }.Show();

        private void NotVisibleDisks_Click(object sender, RoutedEventArgs e)
        {
            // Owner keeps the tool window above the main window, and it minimizes along with it.
            var window = new NotVisibleDisksWindow(Log, ElevationChecker.IsRunningAsAdministrator) { Owner = this };
            // The window starts with Opacity 0 and shows itself only once it has loaded.
            window.Loaded += (_, _) => window.Opacity = 1;
            window.Show();
        }
    }
}
