// The program's own texts are hidden: each text a person reads returns its own key.
// Only the values that an interface dictates (file filters, control names, robocopy arguments) are given.
namespace App.Strings;

/// <summary>
/// Each accessor returns a fixed string. Texts read by a person return their own method name, while
/// the literal values below are consumed by file dialogs, control lookups and robocopy command
/// lines.
/// </summary>
internal static class StringTable
{
    public static string Text14() => string.Empty;
    /// <summary>
    /// This piece, " " and "\" " can combine into a quoted pair of paths, such as "A" "B", followed
    /// by a space.
    /// </summary>
    public static string Text52() => "\"";
    public static string Text116() => nameof(Text116);
    public static string Text123() => nameof(Text123);
    /// <summary>
    /// File dialog filter syntax: the display text, then "|", then the pattern, where "*.*" matches
    /// every file.
    /// </summary>
    public static string Text124() => "*.*|*.*";
    public static string Text125() => nameof(Text125);
    public static string Text126() => nameof(Text126);
    public static string Text127() => "0";
    /// <summary>
    /// The control names here and below must match the controls' names exactly for lookups by name
    /// to find them.
    /// </summary>
    public static string Text128() => "threadCombo";
    public static string Text129() => "progressBar";
    public static string Text130() => "statusLabel";
    public static string Text131() => "%";
    public static string Text132() => "0%";
    public static string Text133() => "stopButton";
    public static string Text134() => nameof(Text134);
    public static string Text247() => nameof(Text247);
    public static string Text248() => "robocopy.exe";
    public static string Text249() => nameof(Text249);
    public static string Text250() => nameof(Text250);
    public static string Text251() => nameof(Text251);
    public static string Text252() => nameof(Text252);
    public static string Text253() => nameof(Text253);
    public static string Text254() => "*";
    public static string Text255() => nameof(Text255);
    public static string Text256() => nameof(Text256);
    /// <summary>
    /// For robocopy, /E copies subdirectories, including empty ones.
    /// </summary>
    public static string Text257() => "/E";
    /// <summary>
    /// With /MOVE added, robocopy deletes files and directories from the source after copying them.
    /// </summary>
    public static string Text258() => "/E /MOVE";
    public static string Text259() => "\" \"";
    public static string Text260() => "\" ";
    /// <summary>
    /// The thread count follows the colon directly, for example " /MT:8".
    /// </summary>
    public static string Text261() => " /MT:";
    public static string Text262() => "";
    public static string Text263() => nameof(Text263);
    public static string Text264() => "startButton";
    public static string Text265() => nameof(Text265);
    public static string Text266() => nameof(Text266);
    public static string Text267() => nameof(Text267);
    public static string Text268() => nameof(Text268);
    public static string Text269() => nameof(Text269);
    public static string Text366() => nameof(Text366);
    public static string Text367() => "ERROR";
}
