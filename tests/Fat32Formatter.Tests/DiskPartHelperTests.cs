/*
 * Checks DiskPartHelper's script builders line by line and its partition-number parser. Scripts
 * are compared as arrays of non-empty lines, so the exact command order is asserted, along with
 * which optional commands appear.
 */
namespace Fat32Formatter.Tests;

public class DiskPartHelperTests
{
    /// <summary>
    /// RemoveEmptyEntries drops the empty entry after the final AppendLine newline, so each array
    /// holds only the commands.
    /// </summary>
    private static string[] Lines(string script) => script.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

    [Fact]
    public void CreateScriptWipesCreatesMarksActiveAndListsLast()
    {
        // With both flags set and no letters, the expected order is select disk, clean, create
        // partition, active and list.
        var script = DiskPartHelper.BuildCreatePartitionOnlyScript(3, isActive: true, clean: true, Array.Empty<char>());

        Assert.Equal(new[] { "select disk 3", "clean", "create partition primary", "active", "list partition" }, Lines(script));
    }

    [Fact]
    public void CreateScriptLeavesOutCleanAndActiveWhenNotAsked()
    {
        var script = DiskPartHelper.BuildCreatePartitionOnlyScript(1, isActive: false, clean: false, Array.Empty<char>());

        Assert.Equal(new[] { "select disk 1", "create partition primary", "list partition" }, Lines(script));
    }

    [Fact]
    public void CreateScriptRemovesMountedLettersBeforeSelectingTheDisk()
    {
        // Letter removal for E and F must precede "select disk 2", and no "active" line appears
        // because isActive is false.
        var script = DiskPartHelper.BuildCreatePartitionOnlyScript(2, isActive: false, clean: true, new[] { 'E', 'F' });

        Assert.Equal(new[]
        {
            "select volume E", "remove letter=E noerr", "select volume F", "remove letter=F noerr",
            "select disk 2", "clean", "create partition primary", "list partition"
        }, Lines(script));
    }

    /// <summary>
    /// The same disk, partition and letter are used in both cases; only the trailing assign line
    /// depends on the flag.
    /// </summary>
    [Theory]
    [InlineData(true, new[] { "select disk 2", "select partition 1", "format fs=fat32 quick", "assign letter=G" })]
    [InlineData(false, new[] { "select disk 2", "select partition 1", "format fs=fat32 quick" })]
    public void FinishScriptFormatsAndAssignsTheLetterOnlyWhenAsked(bool assignDriveLetter, string[] expected)
    {
        Assert.Equal(expected, Lines(DiskPartHelper.BuildSelectPartitionAndFinishScript(2, 1, 'G', assignDriveLetter)));
    }

    [Fact]
    public void ParseMaxPartitionNumberTakesTheHighestListedPartition()
    {
        // The header row "Partition ###" has no digits and is not counted, and the rows are out of
        // order, so the maximum, 3, is expected even though the last row is 2.
        var output = string.Join(Environment.NewLine,
            "Disk 2 is now the selected disk.",
            "DiskPart succeeded in creating the specified partition.",
            "  Partition ###  Type              Size     Offset",
            "  -------------  ----------------  -------  -------",
            "  Partition 1    Primary            500 MB  1024 KB",
            "* Partition 3    Primary             14 GB   501 MB",
            "  Partition 2    Primary            100 MB    15 GB");

        Assert.Equal(3, DiskPartHelper.ParseMaxPartitionNumber(output));
    }

    [Fact]
    public void ParseMaxPartitionNumberThrowsWhenNoPartitionIsListed()
    {
        // No row starting with "Partition" and a number appears, so the parser has nothing to take
        // a maximum of and must throw.
        var output = "Disk 2 is now the selected disk." + Environment.NewLine + "There are no partitions on this disk to show.";

        Assert.Throws<InvalidOperationException>(() => DiskPartHelper.ParseMaxPartitionNumber(output));
    }
}
