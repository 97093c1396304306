// Stands in for .NET 6's System.IO.FileStreamOptions and File.Open(string, FileStreamOptions),
// which net48 lacks (the Polyfill package does not carry them).
namespace System.IO
{
    public sealed class FileStreamOptions
    {
        public FileMode Mode { get; set; } = FileMode.Open;
        public FileAccess Access { get; set; } = FileAccess.Read;
        public FileShare Share { get; set; } = FileShare.Read;
        public FileOptions Options { get; set; } = FileOptions.None;
        public int BufferSize { get; set; } = 4096;
    }

    static class FileStreamOptionsPolyfill
    {
        extension(File)
        {
            public static FileStream Open(string path, FileStreamOptions options) =>
                new FileStream(path, options.Mode, options.Access, options.Share, options.BufferSize, options.Options);
        }
    }
}
