/*
 * Reads disks from the Windows storage WMI namespace and maps them to DiskCandidate objects.
 * Removability is derived from the bus type. The drive-letter flag and the letter list both come
 * from a second query over every MSFT_Partition, filtered by disk number.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Fat32Formatter
{
    /// <summary>Reads disks and their partitions from the Windows storage WMI namespace.</summary>
    public static class StorageDiskEnumerator
    {
        private const string StorageScope = @"root\Microsoft\Windows\Storage";

        public static List<DiskCandidate> GetDisks()
        {
            var disks = new List<DiskCandidate>();
            // Only the listed properties are fetched, and each disk row is converted with Convert,
            // so a missing value fails here rather than later.
            using var searcher = new ManagementObjectSearcher(StorageScope, "SELECT Number, FriendlyName, Size, LargestFreeExtent, BusType FROM MSFT_Disk");
            foreach (ManagementBaseObject disk in searcher.Get())
            {
                var number = Convert.ToUInt32(disk["Number"]);
                disks.Add(new DiskCandidate
                {
                    Number = number,
                    FriendlyName = disk["FriendlyName"] as string,
                    Size = Convert.ToUInt64(disk["Size"]),
                    LargestFreeExtent = Convert.ToUInt64(disk["LargestFreeExtent"]),
                    // MSFT_Disk.BusType: USB (7), SD (12), MMC (13).
                    IsRemovable = Convert.ToUInt16(disk["BusType"]) is 7 or 12 or 13,
                    HasDriveLetter = GetMountedLettersForDisk(number).Count > 0
                });
            }

            return disks;
        }

        public static List<char> GetMountedLettersForDisk(uint diskNumber)
        {
            var letters = new List<char>();
            using var searcher = new ManagementObjectSearcher(StorageScope, "SELECT DiskNumber, DriveLetter FROM MSFT_Partition");
            foreach (ManagementBaseObject partition in searcher.Get())
            {
                // A partition without a letter reports '\0', which is skipped. A disk with
                // partitions lettered E and none gives ['E'].
                var letter = Convert.ToChar(partition["DriveLetter"]);
                // The query returns partitions of all disks, so the disk number is filtered here
                // in code.
                if (Convert.ToUInt32(partition["DiskNumber"]) == diskNumber && letter != '\0')
                    letters.Add(letter);
            }

            return letters;
        }
    }
}
