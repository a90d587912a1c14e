/*
 * Checks SiteUrls.GetCandidates. A URL on the primary host yields itself and then the same path on
 * the mirror, and a URL on another host yields only itself. A relative path is joined to the
 * primary host and then to the mirror, and blank input yields nothing.
 */
using Elevation;

namespace Fat32Formatter.Tests;

public class SiteUrlsTests
{
    [Fact]
    public void PrimaryServerUrlGivesItselfThenTheMirror()
    {
        var candidates = SiteUrls.GetCandidates("https://updates-primary.example/versions/latest.json");

        Assert.Equal(new[] { "https://updates-primary.example/versions/latest.json", "https://updates-mirror.example/versions/latest.json" },
            candidates.Select(u => u.ToString()));
    }

    [Fact]
    public void UrlOfAnotherHostGivesItselfAlone()
    {
        var candidates = SiteUrls.GetCandidates("https://downloads.example/app.exe");

        Assert.Equal(new[] { "https://downloads.example/app.exe" }, candidates.Select(u => u.ToString()));
    }

    [Fact]
    public void RelativePathGivesPrimaryThenMirror()
    {
        // The relative path keeps its segments unchanged under each host's root.
        var candidates = SiteUrls.GetCandidates("files/app.exe");

        Assert.Equal(new[] { "https://updates-primary.example/files/app.exe", "https://updates-mirror.example/files/app.exe" },
            candidates.Select(u => u.ToString()));
    }

    [Fact]
    public void BlankUrlGivesNone()
    {
        // Input of only whitespace counts as blank, not as a relative path.
        Assert.Empty(SiteUrls.GetCandidates(" "));
    }
}
