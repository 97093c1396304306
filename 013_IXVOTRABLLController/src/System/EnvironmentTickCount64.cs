// Stands in for .NET Core 3.0's Environment.TickCount64, which net48 lacks (the Polyfill package
// does not carry it); 003 and 031 compile this file too (linked from their csproj).
using System.Diagnostics;

namespace System
{
    static class EnvironmentTickCount64Polyfill
    {
        extension(Environment)
        {
            /// <summary>Milliseconds since the system started, without the 24.9-day wrap of TickCount.</summary>
            public static long TickCount64 => Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000);
        }
    }
}
