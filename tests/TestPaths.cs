using System.Runtime.CompilerServices;

namespace IXVOTRA.Tests
{
    /// <summary>Where the checkout and the test binaries lie, whatever the build's output folder.</summary>
    public static class TestPaths
    {
        public static string RepoRoot => Path.GetDirectoryName(Path.GetDirectoryName(ThisFile()));

        public static string BinDir => AppDomain.CurrentDomain.BaseDirectory;

        private static string ThisFile([CallerFilePath] string path = "") => path;
    }
}
