/*
 * Lists disks from StorageDiskEnumerator in a grid and offers the drive letters D–Z that no
 * mounted drive uses. After an admin check, a selection check and a confirmation, it runs two
 * DiskPart scripts on a background thread: the first creates a partition, and its output gives the
 * partition number that the second script uses to finish the partition and assign the chosen
 * letter. DiskPart output lines reach the window's log box through the Dispatcher, while the main
 * window's logger gets only the final success or error line. After each attempt, successful or
 * failed, the disk list and free letters are reloaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Fat32Formatter
{
    public partial class NotVisibleDisksWindow : Window
    {
        /// <summary>
        /// Supplied by the caller, so this window does no privilege check of its own; it is called
        /// at the moment Convert is pressed, not cached.
        /// </summary>
        private readonly Func<bool> _isAdmin;
        private readonly Action<string> _logToMain;

        public NotVisibleDisksWindow(Action<string> logToMain, Func<bool> isAdmin)
        {
            InitializeComponent();
            Opacity = 0;
            _logToMain = logToMain;
            _isAdmin = isAdmin;
            RefreshDriveLetters();
            // The task is discarded because LoadDisksAsync catches and logs its own enumeration
            // errors.
            _ = LoadDisksAsync();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Runs here rather than in the constructor because the window handle exists once the
            // source is initialized.
            TitleBarThemeHelper.Apply(this);
        }

        private void Log(string line)
        {
            LogTextBox.AppendText(line + Environment.NewLine);
            LogTextBox.ScrollToEnd();
        }

        private void Close_Click(object sender, RoutedEventArgs e) => Close();

        private async void Refresh_Click(object sender, RoutedEventArgs e)
        {
            await LoadDisksAsync();
        }

        /// <summary>
        /// Checks run in this order: admin rights, a selected disk, a letter, then confirmation;
        /// any failure returns before the disk is touched.
        /// </summary>
        private async void Convert_Click(object sender, RoutedEventArgs e)
        {
            if (!_isAdmin())
            {
                MessageBox.Show("Запустите от имени администратора.", "Нужны права");
                return;
            }

            var row = DisksGrid.SelectedItem as DiskRow;
            if (row == null)
            {
                MessageBox.Show("Выберите диск в списке.", "Диск");
                return;
            }

            // Items look like "E:", so the first character is the letter; SelectedItem is null
            // when every letter from D to Z is taken.
            if (DriveLetterComboBox.SelectedItem is not string letterStr || letterStr.Length < 2)
            {
                MessageBox.Show("Выберите букву раздела (D–Z).", "Буква");
                return;
            }

            var letter = letterStr[0];
            var isActive = true;
            var assignDriveLetter = true;
            // Read before the scripts run and passed into the first script, while the disk still
            // has its current layout.
            var mounted = StorageDiskEnumerator.GetMountedLettersForDisk(row.Number);

            if (isActive)
            {
                var w = $"Операция удалит все разделы на диске:\n\nДиск {row.Number} — {row.FriendlyName}\n\nВсе данные будут потеряны. Продолжить?";
                if (MessageBox.Show(w, "Очистка диска", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    return;
            }

            Log($"Создание раздела на диске {row.Number}, буква {letter}:...");
            try
            {
                // DiskPart runs off the UI thread to keep the window responsive; log lines go
                // through Dispatcher.Invoke because LogTextBox belongs to the UI thread.
                await Task.Run(() =>
                {
                    var clean = true;
                    var output = DiskPartHelper.RunDiskPartScriptGetOutput(
                        DiskPartHelper.BuildCreatePartitionOnlyScript((int)row.Number, isActive, clean, mounted),
                        line => Dispatcher.Invoke(() => Log(line)));
                    // The second script depends on this number, so the two scripts must run in
                    // this order and cannot be merged without parsing.
                    var partitionNumber = DiskPartHelper.ParseMaxPartitionNumber(output);
                    Dispatcher.Invoke(() => Log($"Номер созданного раздела: {partitionNumber}"));
                    DiskPartHelper.RunDiskPartScript(
                        DiskPartHelper.BuildSelectPartitionAndFinishScript((int)row.Number, partitionNumber, letter, assignDriveLetter),
                        line => Dispatcher.Invoke(() => Log(line)));
                });

                Log($"Готово: раздел создан, буква {letter}: назначена.");
                _logToMain?.Invoke($"Не видимый диск: диск {row.Number}, буква {letter}: — форматирование выполнено.");
            }
            catch (Exception ex)
            {
                Log("Ошибка: " + ex.Message);
                _logToMain?.Invoke("Ошибка (не видимые диски): " + ex.Message);
                Log("Диск мог остаться с измененной разметкой. Запустите диагностику: PowerShell → Get-Disk, Get-Partition.");
            }

            // Also runs after a failure, so the grid shows whatever layout the disk was left with.
            await LoadDisksAsync();
            RefreshDriveLetters();
        }

        /// <summary>Свободные буквы D–Z.</summary>
        private void RefreshDriveLetters()
        {
            DriveLetterComboBox.Items.Clear();
            // Drive names look like "C:\"; the upper-cased first character marks a letter as used.
            // If C, D and E are mounted, the list starts at F: and F: is preselected.
            var taken = DriveInfo.GetDrives()
                .Select(d => char.ToUpperInvariant(d.Name[0]))
                .ToHashSet();
            for (var c = 'D'; c <= 'Z'; c++)
            {
                if (!taken.Contains(c))
                    DriveLetterComboBox.Items.Add($"{c}:");
            }

            if (DriveLetterComboBox.Items.Count > 0)
                DriveLetterComboBox.SelectedIndex = 0;
        }

        private async Task LoadDisksAsync()
        {
            try
            {
                Log("Поиск дисков с логического сектора 512 Е (без только-USB-типов; внешние и встроенные).");
                // Removable, built-in and external disks are all listed; BusHint tells them apart.
                var list = await Task.Run(() => StorageDiskEnumerator.GetDisks()
                    .Select(d => new DiskRow(d))
                    .ToList());
                // After the await, execution is back on the UI thread, so the grid can be assigned
                // directly.
                DisksGrid.ItemsSource = list;
                if (list.Count == 0)
                    Log("Подходящие под фильтр диски не найдены. Проверьте swap-ключ и права администратора.");
                else
                    Log($"Найдено подходящих дисков: {list.Count}.");
            }
            catch (Exception ex)
            {
                Log("Ошибка перечисления: " + ex.Message);
            }
        }

        /// <summary>Строка таблицы дисков.</summary>
        public class DiskRow
        {
            public DiskRow(DiskCandidate d)
            {
                Number = d.Number;
                // Falls back to a generated name when the enumerator gives none.
                FriendlyName = d.FriendlyName ?? $"Диск {d.Number}";
                SizeBytes = d.Size;
                LargestFreeBytes = d.LargestFreeExtent;
                IsRemovable = d.IsRemovable;
                HasDriveLetter = d.HasDriveLetter;
            }

            public uint Number { get; }
            public string FriendlyName { get; }
            public ulong SizeBytes { get; }
            public ulong LargestFreeBytes { get; }
            public bool IsRemovable { get; }
            public bool HasDriveLetter { get; }

            /// <summary>
            /// A zero free extent is shown as text rather than "0 Б".
            /// </summary>
            public string SizeHuman => Human(SizeBytes);
            /// <summary>Крупнейший свободный фрагмент диска.</summary>
            public string LargestFreeHuman => LargestFreeBytes == 0 ? "нет (без UBPA)" : Human(LargestFreeBytes);

            /// <summary>
            /// Based only on IsRemovable, so every non-removable disk gets the same hint.
            /// </summary>
            public string BusHint => IsRemovable ? "FLASH/USB" : "встроенный (внешний разъем/NVMe)";

            /// <summary>
            /// Divides by 1024 until the value is below 1024 or the unit reaches ТБ, then prints at
            /// most one decimal. For example, 1536 gives "1.5 КБ" and 1,000,000 gives "976.6 КБ".
            /// </summary>
            private static string Human(ulong bytes)
            {
                string[] u = { "Б", "КБ", "МБ", "ГБ", "ТБ" };
                double v = bytes;
                var i = 0;
                for (; v >= 1024 && i < u.Length - 1; v /= 1024, i++) { }

                return $"{v:0.#} {u[i]}";
            }
        }
    }
}
