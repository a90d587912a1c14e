/*
 * Builds the ordered list of addresses to try for an update file: the primary site first, then the
 * same path on the mirror. Relative paths get both bases, absolute URLs on the primary scheme and
 * host get themselves plus their mirror equivalent, any other absolute URL is returned alone, and
 * blank input yields an empty list.
 */
using System;

namespace Elevation
{
    internal static class SiteUrls
    {
        public const string PrimaryBaseUrl = "https://updates-primary.example/";
        public const string FallbackBaseUrl = "https://updates-mirror.example/";
        private static readonly Uri PrimaryBaseUri = new Uri(PrimaryBaseUrl);
        private static readonly Uri FallbackBaseUri = new Uri(FallbackBaseUrl);

        public static Uri[] BuildCandidates(string relativePath) => new[]
        {
            new Uri(PrimaryBaseUri, relativePath.TrimStart('/')),
            new Uri(FallbackBaseUri, relativePath.TrimStart('/'))
        };

        public static Uri[] GetCandidates(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return Array.Empty<Uri>();

            if (!Uri.TryCreate(url, UriKind.Absolute, out var absoluteUri))
                return BuildCandidates(url);

            if (!IsPrimaryHost(absoluteUri))
                return new[] { absoluteUri };

            string relative = PrimaryBaseUri.MakeRelativeUri(absoluteUri).ToString();

            return new[]
            {
                absoluteUri,
                new Uri(FallbackBaseUri, relative)
            };
        }

        private static bool IsPrimaryHost(Uri uri)
            => Uri.Compare(
                uri,
                PrimaryBaseUri,
                UriComponents.SchemeAndServer,
                UriFormat.Unescaped,
                StringComparison.OrdinalIgnoreCase) == 0;
    }
}
