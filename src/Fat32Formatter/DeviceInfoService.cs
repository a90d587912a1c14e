/*
 * Plain data classes for one snapshot of a machine and the running app: hardware, OS, user,
 * license and network details, with each disk holding its volumes and a separate list of network
 * adapters. They hold no logic of their own; other code fills the properties and reads them back.
 * Every string property starts from StringTable.Text14, and every list or array starts empty, so a
 * new instance has no null collections.
 */
using App.Strings;

namespace Fat32Formatter;

public sealed class DeviceInfoPayload
{
    /// <summary>
    /// This has no initializer, so it stays default(DateTimeOffset) until it is set.
    /// </summary>
    public DateTimeOffset CollectedAtUtc { get; set; }
    public string AppBuild { get; set; } = StringTable.Text14();
    public string AppExePath { get; set; } = StringTable.Text14();
    public string AppName { get; set; } = StringTable.Text14();
    public string AppVersion { get; set; } = StringTable.Text14();
    public string BaseboardSerialNumber { get; set; } = StringTable.Text14();
    public string BiosSerialNumber { get; set; } = StringTable.Text14();
    public int CpuLogicalCores { get; set; }
    public string CpuName { get; set; } = StringTable.Text14();
    public int CpuPhysicalCores { get; set; }
    public string Culture { get; set; } = StringTable.Text14();
    /// <summary>
    /// Only holds the SHA-256 digest text; nothing in these classes computes it or checks it
    /// against the other fields.
    /// </summary>
    public string DeviceFingerprintSha256 { get; set; } = StringTable.Text14();
    public List<DiskInfo> Disks { get; set; } = [];
    public bool Is64BitOs { get; set; }
    public bool IsDomainJoined { get; set; }
    public bool IsElevated { get; set; }
    /// <summary>
    /// The full key and its masked form are separate properties, and nothing here keeps them
    /// consistent.
    /// </summary>
    public string LicenseKey { get; set; } = StringTable.Text14();
    public string LicenseKeyMasked { get; set; } = StringTable.Text14();
    public string MachineName { get; set; } = StringTable.Text14();
    public string Manufacturer { get; set; } = StringTable.Text14();
    public string Model { get; set; } = StringTable.Text14();
    public List<NetworkAdapterInfo> NetworkAdapters { get; set; } = [];
    public string OsBuildNumber { get; set; } = StringTable.Text14();
    public string OsDescription { get; set; } = StringTable.Text14();
    public string OsVersion { get; set; } = StringTable.Text14();
    public string SystemSku { get; set; } = StringTable.Text14();
    public string TimeZoneId { get; set; } = StringTable.Text14();
    /// <summary>
    /// This is ulong, while the volume sizes are long, so moving values between them needs a cast.
    /// </summary>
    public ulong TotalPhysicalMemoryBytes { get; set; }
    public string UiCulture { get; set; } = StringTable.Text14();
    public string UserDomain { get; set; } = StringTable.Text14();
    public string UserName { get; set; } = StringTable.Text14();
    public string WindowsDisplayVersion { get; set; } = StringTable.Text14();
    public string WindowsEditionId { get; set; } = StringTable.Text14();
    public string WindowsInstallationType { get; set; } = StringTable.Text14();
    public string WindowsProductName { get; set; } = StringTable.Text14();
    public string WindowsReleaseId { get; set; } = StringTable.Text14();
}

public sealed class DiskInfo
{
    public string InterfaceType { get; set; } = StringTable.Text14();
    public string MediaType { get; set; } = StringTable.Text14();
    public string Model { get; set; } = StringTable.Text14();
    public string SerialNumber { get; set; } = StringTable.Text14();
    public ulong SizeBytes { get; set; }
    /// <summary>
    /// Nests the volumes under their disk, giving a payload, then disks, then volumes tree.
    /// </summary>
    public List<VolumeInfo> Volumes { get; set; } = [];
}

public sealed class VolumeInfo
{
    public string FileSystem { get; set; } = StringTable.Text14();
    /// <summary>
    /// Signed, unlike DiskInfo.SizeBytes; comparing it to a disk size needs a conversion.
    /// </summary>
    public long FreeBytes { get; set; }
    public string Label { get; set; } = StringTable.Text14();
    public string Name { get; set; } = StringTable.Text14();
    public long TotalSizeBytes { get; set; }
}

public sealed class NetworkAdapterInfo
{
    public string Description { get; set; } = StringTable.Text14();
    /// <summary>
    /// These are arrays, not lists, so an adapter with no addresses keeps a zero-length array.
    /// </summary>
    public string[] DnsServers { get; set; } = [];
    public string[] Gateways { get; set; } = [];
    public string[] IpAddresses { get; set; } = [];
    /// <summary>
    /// Stays false until set, so an unfilled adapter reads as down.
    /// </summary>
    public bool IsUp { get; set; }
    public string MacAddress { get; set; } = StringTable.Text14();
    public string Name { get; set; } = StringTable.Text14();
}
