/*
 * Lets the user format a removable drive or a non-system fixed drive with a chosen file system by
 * running format.com. The constructor fills the drive list; the start handler checks the
 * selections, asks for confirmation, then runs FormatDrive on a worker thread so the window stays
 * responsive. Success or the thrown error is shown in a message box.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Management;
using System.Linq;
using System.Threading.Tasks;

namespace Fat32Formatter
{
    public partial class OtherFormatsWindow : Window
    {
        public OtherFormatsWindow()
        {
            InitializeComponent();
            // Only registers handlers; the actual fitting happens later when the window gets its
            // handle and loads.
            global::Elevation.WindowHelper.KeepWithinScreen(this);
            LoadDrives();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            TitleBarThemeHelper.Apply(this);
        }

        private void LoadDrives()
        {
            // Root of the system folder, e.g. "C:\", in the same form as DriveInfo.Name, so the
            // comparison below hides the system drive.
            string systemDrive = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));

            var drives = DriveInfo.GetDrives()
                .Where(d =>
                    d.IsReady &&
                    (
                        d.DriveType == DriveType.Removable ||
                        (d.DriveType == DriveType.Fixed &&
                         !string.Equals(d.Name, systemDrive, StringComparison.OrdinalIgnoreCase))
                    ))
                .Select(d => d.Name)
                .ToList();

            DriveComboBox.ItemsSource = drives;

            if (drives.Count > 0)
            {
                DriveComboBox.SelectedIndex = 0;
            }
        }

        private async void btnStartButton_Click(object sender, RoutedEventArgs e)
        {
            if (DriveComboBox.SelectedItem == null ||
                FileSystemComboBox.SelectedItem == null)
            {
                MessageBox.Show("Por favor, selecione a unidade e o sistema de arquivos.");
                return;
            }

            string drive = DriveComboBox.SelectedItem.ToString();
            string volumeLabel = VolumeLabelTextBox.Text.Trim();
            // The value passed to /fs: comes from the item's Tag, not its displayed text, so each
            // ComboBoxItem needs a Tag holding a file-system name.
            string mode = ((ComboBoxItem)FileSystemComboBox.SelectedItem).Tag.ToString();
            bool quickFormat = QuickFormatCheckBox.IsChecked == true;

            var result = MessageBox.Show(
                $"ATENÇÃO!\r\n\r\nTodos os dados no drive {drive} serão apagados.\r\nFormatar como {mode}?",
                "Confirmar Formatação",
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning
            );

            if (result != MessageBoxResult.Yes)
                return;

            try
            {
                // Task.Run keeps the blocking wait for format.com off the UI thread; an exception
                // from FormatDrive, including a non-zero exit code, surfaces at this await and
                // reaches the catch.
                await Task.Run(() => FormatDrive(drive, mode, volumeLabel, quickFormat));
                MessageBox.Show($"Formatação como {mode} concluída com sucesso.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro durante a formatação: " + ex.Message);
            }
        }

        private void FormatDrive(string driveLetter, string fileSystem, string volumeLabel, bool quickFormat)
        {
            // Turns "E:\" from the drive list into "E:", adding the colon if it is absent.
            string trimmedLetter = driveLetter.TrimEnd('\\');
            if (!trimmedLetter.EndsWith(":"))
                trimmedLetter += ":";

            string quickParam = quickFormat ? " /q" : "";
            string labelParam = !string.IsNullOrWhiteSpace(volumeLabel) ? " /v:\"" + volumeLabel.Replace("\"", "") + "\"" : "";

            // For "E:", NTFS, label "Data" and quick format this gives E: /fs:NTFS /v:"Data" /q
            // /y, where /y answers the confirmation prompt because no input is supplied.
            string arguments = $"{trimmedLetter} /fs:{fileSystem}{labelParam}{quickParam} /y";

            using var process = Process.Start(new ProcessStartInfo
            {
                FileName = "format.com",
                Arguments = arguments,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });

            // Both streams are read fully before WaitForExit so their text can be included in the
            // failure message.
            string output = process.StandardOutput.ReadToEnd();
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                throw new Exception($"Formatação falhou com código {process.ExitCode}.\r\nSaída: {output}\r\nErro: {error}");
            }
        }
    }
}
