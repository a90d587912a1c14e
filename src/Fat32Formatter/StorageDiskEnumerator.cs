using System;
using System.Collections.Generic;
using System.Management;

namespace Fat32Formatter
{
    /// <summary>Reads disks and their partitions from the Windows storage WMI namespace.</summary>
    public static class StorageDiskEnumerator
    {
        private const string StorageScope = @"root\Microsoft\Windows\Storage";

        // MSFT_Disk.BusType values: USB, SD, MMC.
        private static readonly HashSet<ushort> RemovableBusTypes = new() { 7, 12, 13 };

        public static List<DiskCandidate> GetDisks()
        {
            var disks = new List<DiskCandidate>();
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
                    IsRemovable = RemovableBusTypes.Contains(Convert.ToUInt16(disk["BusType"])),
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
                var letter = Convert.ToChar(partition["DriveLetter"]);
                if (Convert.ToUInt32(partition["DiskNumber"]) == diskNumber && letter != '\0')
                    letters.Add(letter);
            }

            return letters;
        }
    }
}
