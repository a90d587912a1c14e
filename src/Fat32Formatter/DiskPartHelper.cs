/*
 * Builds diskpart scripts and runs them, in two passes around one partition. The create script
 * frees drive letters, optionally wipes the disk, creates a primary partition, optionally marks it
 * active, and ends with list partition. RunDiskPartScriptGetOutput returns that output, and
 * ParseMaxPartitionNumber reads the partition number from it. The finish script then selects that
 * partition, quick-formats it as FAT32 and may assign a letter. Each run writes the script to a
 * temporary file, runs diskpart /s on it, streams every output line to the callback and throws on
 * a nonzero exit code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Fat32Formatter
{
    /// <summary>Builds diskpart scripts and runs them with diskpart.exe /s.</summary>
    public static class DiskPartHelper
    {
        // Rows of "list partition": "Partition 2 ..." in English, "Раздел 2 ..." on a Russian Windows;
        // the selected one starts with "*".
        private static readonly Regex PartitionRow = new(@"^[\s*]*(?:Partition|Раздел)\s+(\d+)", RegexOptions.Multiline);

        public static string BuildCreatePartitionOnlyScript(int diskNumber, bool isActive, bool clean, IEnumerable<char> mountedLetters)
        {
            var script = new StringBuilder();
            // These letters are removed before the disk is selected, so they come first in the
            // script; noerr lets diskpart carry on if one removal fails.
            foreach (var letter in mountedLetters)
            {
                script.AppendLine($"select volume {letter}");
                script.AppendLine($"remove letter={letter} noerr");
            }

            script.AppendLine($"select disk {diskNumber}");
            // Clean removes every partition on the selected disk, so the partition created next is
            // the only one listed afterwards.
            if (clean)
                script.AppendLine("clean");
            script.AppendLine("create partition primary");
            if (isActive)
                script.AppendLine("active");
            // The listing is the last command, so the script's output ends with the partition
            // table that ParseMaxPartitionNumber reads.
            script.AppendLine("list partition");
            return script.ToString();
        }

        public static int ParseMaxPartitionNumber(string output)
        {
            // The regex needs digits after the word, so the header "Partition ###" never matches,
            // while a leading "*" on the selected row is allowed; rows 1, *3 and 2 give the list
            // [1, 3, 2].
            var numbers = PartitionRow.Matches(output).Select(m => int.Parse(m.Groups[1].Value)).ToList();
            if (numbers.Count == 0)
                throw new InvalidOperationException("DiskPart не вывел список разделов.");
            // Takes the highest number, not the last row: for [1, 3, 2] the result is 3.
            return numbers.Max();
        }

        public static string BuildSelectPartitionAndFinishScript(int diskNumber, int partitionNumber, char letter, bool assignDriveLetter)
        {
            var script = new StringBuilder();
            script.AppendLine($"select disk {diskNumber}");
            script.AppendLine($"select partition {partitionNumber}");
            script.AppendLine("format fs=fat32 quick");
            if (assignDriveLetter)
                script.AppendLine($"assign letter={letter}");
            return script.ToString();
        }

        public static string RunDiskPartScriptGetOutput(string script, Action<string> onLine)
        {
            // GetTempFileName creates the file on disk, and the finally block deletes it even when
            // diskpart fails or throws.
            var scriptPath = Path.GetTempFileName();
            try
            {
                File.WriteAllText(scriptPath, script);
                using var process = Process.Start(new ProcessStartInfo
                {
                    FileName = "diskpart.exe",
                    Arguments = $"/s \"{scriptPath}\"",
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                })!;

                var output = new StringBuilder();
                // Reading standard output until it ends (ReadLine returns null) before WaitForExit
                // keeps a full output pipe from blocking diskpart.
                while (process.StandardOutput.ReadLine() is { } line)
                {
                    output.AppendLine(line);
                    onLine(line);
                }

                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"DiskPart завершился с кодом {process.ExitCode}.{Environment.NewLine}{output}");
                return output.ToString();
            }
            finally
            {
                File.Delete(scriptPath);
            }
        }

        /// <summary>
        /// Same run with the same exit-code check; the collected output is discarded.
        /// </summary>
        public static void RunDiskPartScript(string script, Action<string> onLine) => RunDiskPartScriptGetOutput(script, onLine);
    }
}
