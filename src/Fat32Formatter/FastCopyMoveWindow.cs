/*
 * A WPF window that copies or moves a hand-picked list of files, or a whole folder tree, into a
 * destination folder, or hands the folder to an external process. StartButton_Click reads the
 * options, creates a cancellation source, disables the run button and picks one of three paths.
 * The file paths copy concurrently, with a semaphore setting the limit, and call ReportProgress
 * once per finished file. That method counts completedCount up against totalCount, which is set
 * before the work starts. Log lines go into a concurrent queue so background readers can add to
 * it, and a dispatcher timer moves them into the text box in batches.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Collections;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using App.Strings;
using Elevation;
using FileAttributesEnum = System.IO.FileAttributes;
using WpfColor = System.Windows.Media.Color;
using WpfColorConverter = System.Windows.Media.ColorConverter;
using WpfPoint = System.Windows.Point;
using WpfSize = System.Windows.Size;
using WpfVector = System.Windows.Vector;
using WpfMouse = System.Windows.Input.Mouse;
using WpfKeyboard = System.Windows.Input.Keyboard;
using WpfApplication = System.Windows.Application;
using WpfWindow = System.Windows.Window;
using WpfMessageBoxButton = System.Windows.MessageBoxButton;
using WpfMessageBoxImage = System.Windows.MessageBoxImage;
using WpfMessageBoxResult = System.Windows.MessageBoxResult;
using WpfMessageBox = System.Windows.MessageBox;
using WinFormsColorDialog = System.Windows.Forms.ColorDialog;
using WinFormsDialogResult = System.Windows.Forms.DialogResult;

namespace Fat32Formatter
{
    public partial class FastCopyMoveWindow : System.Windows.Window {

        /// <summary>
        /// Created in OnSourceInitialized. It is the only reader of logQueue: each 90 ms tick moves
        /// up to 200 queued lines into logBox.
        /// </summary>
        private DispatcherTimer? logTimer;


        /// <summary>
        /// Exists only while a run is in progress. StartButton_Click creates and disposes it, and
        /// StopButton_Click cancels it. It is null between runs, so Stop then only logs a message.
        /// </summary>
        private CancellationTokenSource? cancellationSource;


        /// <summary>
        /// The divisor for the progress percentage, set before each file-copy path. The
        /// external-process path neither sets it nor reports progress, and a value of zero or less
        /// makes ReportProgress return early.
        /// </summary>
        private int totalCount;


        /// <summary>
        /// Incremented with Interlocked by ReportProgress and reset to zero at the start of each
        /// file-copy run.
        /// </summary>
        private int completedCount;

        /// <summary>
        /// When this list is non-empty, StartButton_Click copies these files and ignores the source
        /// folder box. Browsing for a folder clears it.
        /// </summary>
        private readonly List<string> selectedFiles = new();
        /// <summary>
        /// A ConcurrentQueue lets worker tasks and process-output threads enqueue lines. Only
        /// FlushLog, on the dispatcher thread, touches the text box.
        /// </summary>
        private readonly ConcurrentQueue<string> logQueue = new();

        public FastCopyMoveWindow()
        {
            InitializeComponent();
            WindowHelper.KeepWithinScreen(this, 0d);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // A failure to theme the title bar is ignored, and the window works without it.
            try
            {
                TitleBarThemeHelper.Apply(this);
            }
            catch
            {
            }

            // At 90 ms per tick and 200 lines per tick, at most about 11 × 200 = 2,200 lines per
            // second reach the box. Any excess stays queued for later ticks.
            logTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(90) };
            logTimer.Tick += (_, _) => FlushLog(200);
            logTimer.Start();

            RefreshFileList();
        }

        private void BrowseFilesButton_Click(object sender, RoutedEventArgs e)

        {
            var dialog = new OpenFileDialog
            {
                Title = StringTable.Text123(),
                Filter = StringTable.Text124(),
                Multiselect = true
            };

            // ShowDialog returns bool?, and only true is accepted. Cancelling keeps the previous
            // selection.
            if (dialog.ShowDialog() == true)
            {
                // A new pick replaces the earlier list instead of adding to it.
                selectedFiles.Clear();
                selectedFiles.AddRange(dialog.FileNames);
                // The source box only shows the first file for display. The copy uses
                // selectedFiles.
                sourcePathBox.Text = selectedFiles.FirstOrDefault() ?? StringTable.Text14();
                RefreshFileList();
            }
        }

        private void BrowseSourceFolderButton_Click(object sender, RoutedEventArgs e)
        {
            using var dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = StringTable.Text125(),
                UseDescriptionForTitle = true,
                ShowNewFolderButton = false
            };

            // Clearing selectedFiles switches StartButton_Click to folder mode, which reads this
            // path back from sourcePathBox.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && Directory.Exists(dialog.SelectedPath))
            {
                selectedFiles.Clear();
                sourcePathBox.Text = dialog.SelectedPath;
                RefreshFileList();
            }
        }

        private void BrowseDestinationButton_Click(object sender, RoutedEventArgs e)
        {

            using var dialog = new System.Windows.Forms.FolderBrowserDialog

            {

                Description = StringTable.Text126(),

                UseDescriptionForTitle = true,

                ShowNewFolderButton = true

            };



            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && Directory.Exists(dialog.SelectedPath))

            {

                // StartButton_Click checks that this path exists again, because the box can also
                // be edited by hand.
                destinationPathBox.Text = dialog.SelectedPath;

            }

        }



        private void RefreshFileList()

        {

            // ItemsSource is set to null first so that assigning the same List instance again
            // makes the control re-read it. A plain List raises no change notifications.
            fileList.ItemsSource = null;

            if (selectedFiles.Count > 0)

            {

                fileList.ItemsSource = selectedFiles;

                countLabel.Text = selectedFiles.Count.ToString();

            }

            else

            {

                countLabel.Text = StringTable.Text127();

            }

        }



        private void AppendLog(string message)

        {
            // Blank or whitespace-only messages are dropped, so the log never gets empty lines
            // from this method.
            if (string.IsNullOrWhiteSpace(message))

            {

                return;

            }



            logQueue.Enqueue(message);

        }



        /// <summary>
        /// maxLines limits the work done in each timer tick, so a burst of queued lines cannot
        /// stall the UI thread for long.
        /// </summary>
        private void FlushLog(int maxLines)

        {
            int flushed = 0;

            while (flushed < maxLines && logQueue.TryDequeue(out var line))

            {

                logBox.AppendText(line + Environment.NewLine);

                logBox.ScrollToEnd();

                flushed++;

            }



            if (flushed > 0)

            {

                logBox.ScrollToEnd();

            }

        }



        /// <summary>
        /// Reads the selected item of a combo box found by a name from StringTable. Its content
        /// must parse as a positive integer. A missing control, a missing selection, text that does
        /// not parse or any exception falls back to the processor-based default.
        /// </summary>
        private int GetThreadCount()
        {
            try
            {
                if (FindName(StringTable.Text128()) is ComboBox combo && combo.SelectedItem is ComboBoxItem item)
                {
                    var text = item.Content?.ToString();
                    if (int.TryParse(text, out var value) && value > 0)
                    {
                        return value;
                    }
                }
            }
            catch

            {

            }



            // Examples: 6 processors give 12; 1 processor gives 2, which is raised to 4; 24
            // processors give 48, which is capped at 32.
            return Math.Clamp(Environment.ProcessorCount * 2, 4, 32);

        }



        /// <summary>
        /// Called once per completed file, possibly from concurrent copy tasks. Missing controls
        /// and any exception are ignored.
        /// </summary>
        private void ReportProgress()

        {

            try

            {

                // This guard avoids dividing by zero when no count was set.
                if (totalCount <= 0)

                {

                    return;

                }



                // The increment is atomic because several copy tasks can finish at once. Example:
                // totalCount 8, third call gives completed 3 and 37.5 percent.
                var completed = Interlocked.Increment(ref completedCount);

                var percentage = 100d * completed / totalCount;

                if (FindName(StringTable.Text129()) is ProgressBar progress)

                {

                    progress.Value = percentage;

                }



                if (FindName(StringTable.Text130()) is TextBlock text)

                {

                    text.Text = percentage.ToString(StringTable.Text127()) + StringTable.Text131();

                }

            }

            catch

            {

            }

        }

        private async void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // The destination is checked before any button is disabled, so this early return
            // leaves the UI unchanged.
            var destination = destinationPathBox.Text.Trim();
            if (string.IsNullOrWhiteSpace(destination) || !Directory.Exists(destination))

            {

                WpfMessageBox.Show(StringTable.Text263());

                return;

            }



            var isMove = flattenRadio.IsChecked == true;

            var overwrite = overwriteCheck.IsChecked == true;

            var useFastCopy = fastCopyCheck.IsChecked == true;

            var threads = GetThreadCount();





            // Any earlier source is disposed before a new one is created, so only the current
            // run's token can be cancelled.
            cancellationSource?.Dispose();

            cancellationSource = new CancellationTokenSource();

            // Both buttons are found by name, and a missing one is skipped.
            if (FindName(StringTable.Text264()) is System.Windows.Controls.Button runButton)

            {

                runButton.IsEnabled = false;

            }



            if (FindName(StringTable.Text133()) is System.Windows.Controls.Button cancelButton)

            {

                cancelButton.IsEnabled = true;

            }



            logBox.Clear();

            ResetProgress();

            try

            {

                // Selected files take precedence. The counters are set here because CopyFilesAsync
                // does not set them.
                if (selectedFiles.Count > 0)

                {

                    totalCount = selectedFiles.Count;

                    completedCount = 0;

                    await CopyFilesAsync(selectedFiles, destination, isMove, overwrite, threads, cancellationSource.Token);

                }

                else

                {

                    var directory = sourcePathBox.Text.Trim();

                    if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory))

                    {

                        WpfMessageBox.Show(StringTable.Text265());

                        // This return happens inside the try, so the finally block still
                        // re-enables the run button and disposes the cancellation source.
                        return;

                    }



                    // The external-process path applies only in folder mode, and the overwrite
                    // option is not passed to it.
                    if (useFastCopy)

                    {

                        await RunFastCopyAsync(directory, destination, isMove, threads, cancellationSource.Token);

                    }

                    else

                    {

                        // The tree is listed here only to get the file count. CopyDirectoryAsync
                        // lists it again to do the copy.
                        var files = Directory.GetFiles(directory, StringTable.Text254(), SearchOption.AllDirectories);

                        totalCount = files.Length;

                        completedCount = 0;

                        await CopyDirectoryAsync(directory, destination, isMove, overwrite, threads, cancellationSource.Token);

                    }

                }



                // A run can finish without throwing after a cancel, for example when the external
                // process is killed. The cancelled text is then chosen from the token state.
                WpfMessageBox.Show(cancellationSource.IsCancellationRequested ? StringTable.Text267() : StringTable.Text266());

            }

            catch (OperationCanceledException)

            {

                // Reached when a token check throws, for example in WaitAsync, ReadAsync or
                // ThrowIfCancellationRequested. TaskCanceledException derives from
                // OperationCanceledException and lands here too.
                WpfMessageBox.Show(StringTable.Text268());

            }

            catch (Exception ex)

            {

                // Awaiting Task.WhenAll rethrows only the first failure, so just one message is
                // shown even if several files failed.
                WpfMessageBox.Show(StringTable.Text269() + ex.Message);

            }

            finally

            {

                if (FindName(StringTable.Text264()) is System.Windows.Controls.Button move)

                {

                    move.IsEnabled = true;

                }



                if (FindName(StringTable.Text133()) is System.Windows.Controls.Button stop)

                {

                    stop.IsEnabled = false;

                }



                // The source is disposed and nulled, so a later StopButton_Click finds nothing to
                // cancel.
                cancellationSource?.Dispose();

                cancellationSource = null;

            }

        }



        /// <summary>
        /// Puts the bar back at zero and sets the placeholder percentage text. Errors are ignored,
        /// as in ReportProgress.
        /// </summary>
        private void ResetProgress()

        {

            try

            {

                if (FindName(StringTable.Text129()) is ProgressBar progress)

                {

                    progress.Value = 0;

                }



                if (FindName(StringTable.Text130()) is TextBlock text)

                {

                    text.Text = StringTable.Text132();

                }

            }

            catch

            {

            }

        }



        /// <summary>
        /// Stop is disabled at once so it cannot be pressed again. Cancel only signals the token,
        /// and work stops at its next check.
        /// </summary>
        public void StopButton_Click(object sender, RoutedEventArgs e)

        {

            if (FindName(StringTable.Text133()) is System.Windows.Controls.Button stop)

            {

                stop.IsEnabled = false;

            }



            cancellationSource?.Cancel();

            AppendLog(StringTable.Text134());

        }



        /// <summary>
        /// Puts every source directly into the destination under its own file name. Two sources
        /// with the same name collide: with overwrite the later one wins, and without it CreateNew
        /// throws an IOException.
        /// </summary>
        private async Task CopyFilesAsync(IEnumerable<string> sources, string destination, bool isMove, bool overwrite, int maxDegree, CancellationToken token)

        {
            Directory.CreateDirectory(destination);

            // Example: C:\a\x.txt and destination C:\out both have the root C:\, so File.Move
            // renames them without copying data. If any source has a different root, every file
            // goes through copy and delete instead.
            var useMove = isMove && sources.All(f => string.Equals(Path.GetPathRoot(f), Path.GetPathRoot(destination), StringComparison.OrdinalIgnoreCase));



            if (useMove)

            {

                // Moves on one drive run one after another, with no semaphore, and cancellation is
                // checked between files.
                foreach (var source in sources)

                {

                    token.ThrowIfCancellationRequested();

                    var file = Path.Combine(destination, Path.GetFileName(source));

                    if (overwrite && File.Exists(file))

                    {

                        File.Delete(file);

                    }

                    File.Move(source, file, overwrite);

                    AppendLog(string.Concat(StringTable.Text255(), source, StringTable.Text256(), file));

                    ReportProgress();

                }

                return;

            }



            // Every task is created at once, but only maxDegree of them pass WaitAsync at a time.
            var semaphore = new SemaphoreSlim(maxDegree);

            await Task.WhenAll(sources.Select(async source =>

            {

                // WaitAsync is outside the try, so Release runs only when a slot was taken. A
                // cancelled wait throws without releasing.
                await semaphore.WaitAsync(token);

                try

                {

                    var file = Path.Combine(destination, Path.GetFileName(source));

                    if (isMove)

                    {

                        await CopyFileAsync(source, file, overwrite, token);

                        // The source is deleted only after CopyFileAsync has finished without an
                        // exception.
                        File.Delete(source);

                        AppendLog(string.Concat(StringTable.Text255(), source, StringTable.Text256(), file));

                    }

                    else

                    {

                        await CopyFileAsync(source, file, overwrite, token);

                        AppendLog(string.Concat(StringTable.Text366(), source, StringTable.Text256(), file));

                    }



                    ReportProgress();

                }

                finally

                {

                    semaphore.Release();

                }

            }).ToArray());

        }



        /// <summary>
        /// Mirrors the folder tree. Every subdirectory is created first so empty ones also appear,
        /// and then the files are copied to the same relative paths.
        /// </summary>
        private async Task CopyDirectoryAsync(string sourceDirectory, string destinationDirectory, bool isMove, bool overwrite, int maxDegree, CancellationToken token)

        {

            foreach (var directory in Directory.EnumerateDirectories(sourceDirectory, StringTable.Text254(), SearchOption.AllDirectories))

            {

                // Example: with source D:\src, the folder D:\src\a\b gives the relative path a\b
                // and is created as destinationDirectory\a\b.
                Directory.CreateDirectory(Path.Combine(destinationDirectory, Path.GetRelativePath(sourceDirectory, directory)));

            }

            var files = Directory.GetFiles(sourceDirectory, StringTable.Text254(), SearchOption.AllDirectories);

            var semaphore = new SemaphoreSlim(maxDegree);

            await Task.WhenAll(files.Select(async source =>

            {

                await semaphore.WaitAsync(token);

                try

                {

                    var relativePath = Path.GetRelativePath(sourceDirectory, source);

                    var destination = Path.Combine(destinationDirectory, relativePath);

                    // The target always lies under destinationDirectory, so it has a parent
                    // directory and the null-forgiving operator holds.
                    Directory.CreateDirectory(Path.GetDirectoryName(destination)!);



                    if (isMove)

                    {

                        await CopyFileAsync(source, destination, overwrite, token);

                        File.Delete(source);

                        AppendLog(string.Concat(StringTable.Text255(), source, StringTable.Text256(), destination));

                    }

                    else

                    {

                        await CopyFileAsync(source, destination, overwrite, token);

                        AppendLog(string.Concat(StringTable.Text366(), source, StringTable.Text256(), destination));

                    }



                    ReportProgress();

                }

                finally

                {

                    semaphore.Release();

                }

            }).ToArray());



            // This runs only when every file task succeeded, because a failure makes the await
            // above throw first.
            if (isMove)

            {

                DeleteEmptyDirectories(sourceDirectory);

            }

        }



        /// <summary>
        /// Works in post-order: children are handled before their parent, so a parent left empty by
        /// removing its children is removed in the same pass. The root itself is included. An error
        /// is swallowed in that call, and the parent's call continues.
        /// </summary>
        private void DeleteEmptyDirectories(string directory)

        {

            try

            {

                foreach (var child in Directory.EnumerateDirectories(directory))

                {

                    DeleteEmptyDirectories(child);

                }



                if (!Directory.EnumerateFileSystemEntries(directory).Any())

                {

                    Directory.Delete(directory);

                }

            }

            catch

            {

            }

        }



        /// <summary>
        /// Copies in 8 MiB chunks through a pooled buffer. Rent may return a larger array, so only
        /// the first copyBufferSize bytes are used.
        /// </summary>
        private async Task CopyFileAsync(string source, string destination, bool overwrite, CancellationToken token)

        {
            const int copyBufferSize = 8 * 1024 * 1024;

            const long reportStep = 64 * 1024 * 1024;

            var pool = ArrayPool<byte>.Shared;

            var buffer = pool.Rent(copyBufferSize);

            try
            {
                // With CreateNew, an existing destination throws when the stream opens, before the
                // inner try. The existing file is therefore not deleted.
                var mode = overwrite ? FileMode.Create : FileMode.CreateNew;

                await using var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, copyBufferSize, FileOptions.SequentialScan | FileOptions.Asynchronous);

                await using var output = new FileStream(destination, mode, FileAccess.Write, FileShare.None, copyBufferSize, FileOptions.Asynchronous);

                long copied = 0;
                // Progress is logged each time the total passes the next 64 MiB mark. Example: a
                // 200 MiB file read in 8 MiB chunks logs at 64, 128 and 192, with MiB values from
                // integer division.
                long nextMark = reportStep;
                int bytes;
                try
                {
                    while ((bytes = await input.ReadAsync(buffer.AsMemory(0, copyBufferSize), token)) > 0)
                    {
                        await output.WriteAsync(buffer.AsMemory(0, bytes), token);
                        copied += bytes;
                        if (copied >= nextMark)
                        {
                            AppendLog($"{StringTable.Text252()}{Path.GetFileName(source)}{StringTable.Text116()}{copied / (1024 * 1024)}{StringTable.Text253()}");
                            nextMark += reportStep;
                        }
                    }
                }
                catch
                {
                    // A stopped or failed copy leaves no truncated file that looks complete.
                    await output.DisposeAsync();
                    // The output stream is disposed first because FileShare.None keeps its handle
                    // locked until then. The delete would fail without it.
                    File.Delete(destination);
                    throw;
                }
            }
            finally
            {
                // The buffer is returned on success and on failure alike. It is not cleared.
                pool.Return(buffer);
            }
        }



        /// <summary>
        /// Builds one argument string from StringTable pieces, the source and destination paths, a
        /// copy or move command, and maxDegree. The paths are inserted as they are. Everything runs
        /// inside Task.Run so the blocking waits below stay off the UI thread.
        /// </summary>
        private async Task RunFastCopyAsync(string source, string destination, bool isMove, int maxDegree, CancellationToken token)

        {
            var command = isMove ? StringTable.Text258() : StringTable.Text257();

            var arguments = $"{StringTable.Text52()}{source}{StringTable.Text259()}{destination}{StringTable.Text260()}{command}{StringTable.Text261()}{maxDegree}{StringTable.Text262()}";

            await Task.Run(() =>
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = StringTable.Text248(),
                    Arguments = arguments,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };

                using var process = Process.Start(startInfo) ?? throw new InvalidOperationException(StringTable.Text249());
                // Both output streams are read at the same time so neither redirected pipe fills
                // up and blocks the child process.
                Task readStdOut = Task.Run(async () =>
                {
                    while (await process.StandardOutput.ReadLineAsync() is { } line)
                    {
                        // Only lines that contain a percent sign or a StringTable marker are
                        // logged, which keeps per-file output out of the log.
                        if (line.IndexOf('%') >= 0 || line.Contains(StringTable.Text367()))
                        {
                            AppendLog(line);
                        }

                        if (token.IsCancellationRequested)
                        {
                            break;
                        }
                    }
                });

                Task readStdErr = Task.Run(async () =>
                {
                    while (await process.StandardError.ReadLineAsync() is { } line)
                    {
                        AppendLog(string.Concat(StringTable.Text247(), line));
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }
                    }
                });

                // Checks the process every 100 ms. On cancel, Kill(true) ends the whole process
                // tree, and a failed kill still leaves the loop.
                while (!process.HasExited)
                {
                    if (token.IsCancellationRequested)
                    {
                        try
                        {
                            process.Kill(true);
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }

                    Thread.Sleep(100);
                }

                // The readers get up to one second to drain the remaining output before the
                // process object is disposed.
                Task.WaitAll([readStdOut, readStdErr], 1000);
                // An exit code of 8 or more counts as failure unless the run was cancelled.
                // Passing the token to Task.Run only stops the work from starting if it is already
                // cancelled.
                if (!token.IsCancellationRequested && process.ExitCode >= 8)
                {
                    throw new Exception(string.Concat(StringTable.Text250(), process.ExitCode, StringTable.Text251()));
                }
            }, token);
        }



        /// <summary>
        /// A synchronous variant with 1 MiB buffers and WriteThrough. On failure it deletes the
        /// partial output in the same way as CopyFileAsync.
        /// </summary>
        private void CopyFile(string source, string destination, bool overwrite)

        {

            using var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, 1024 * 1024, FileOptions.SequentialScan);

            using var output = new FileStream(destination, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.None, 1024 * 1024, FileOptions.WriteThrough);

            try
            {
                input.CopyTo(output, 1024 * 1024);
            }
            catch
            {
                // A failed copy leaves no truncated file that looks complete.
                output.Dispose();
                File.Delete(destination);
                throw;
            }

        }



        /// <summary>
        /// Uses the thread count from the UI and runs with no cancellation.
        /// </summary>
        private async Task CopyFilesAsync(IEnumerable<string> sources, string destination, bool isMove, bool overwrite)

        {

            await CopyFilesAsync(sources, destination, isMove, overwrite, GetThreadCount(), CancellationToken.None);

        }



        /// <summary>
        /// Uses the thread count from the UI and runs with no cancellation.
        /// </summary>
        private async Task CopyDirectoryAsync(string sourceDirectory, string destinationDirectory, bool isMove, bool overwrite)

        {

            await CopyDirectoryAsync(sourceDirectory, destinationDirectory, isMove, overwrite, GetThreadCount(), CancellationToken.None);

        }



        /// <summary>
        /// Uses the thread count from the UI, and the external process runs until it exits by
        /// itself.
        /// </summary>
        private async Task RunFastCopyAsync(string source, string destination, bool isMove)

        {

            await RunFastCopyAsync(source, destination, isMove, GetThreadCount(), CancellationToken.None);

        }

    }

}
