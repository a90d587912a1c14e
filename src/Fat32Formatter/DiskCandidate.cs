namespace Fat32Formatter
{
    /// <summary>One disk as the storage namespace reports it.</summary>
    public class DiskCandidate
    {
        public uint Number { get; init; }
        public string? FriendlyName { get; init; }
        public ulong Size { get; init; }
        public ulong LargestFreeExtent { get; init; }
        public bool IsRemovable { get; init; }
        public bool HasDriveLetter { get; init; }
    }
}
