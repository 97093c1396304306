using System.Runtime.InteropServices;

namespace Obdalio.Message.NNG
{
    /// <summary>
    /// P/Invoke into the native NNG library ("nng": nng.dll on Windows; Obdalio.dll.config maps it to libnng.so.1 under Mono).
    /// </summary>
    internal static class Nng
    {
        private const string Lib = "nng";
        private const int NNG_FLAG_ALLOC = 1;
        internal const int NNG_ECLOSED = 7;

        [StructLayout(LayoutKind.Sequential)]
        internal struct Socket { public uint Id; }

        [DllImport(Lib)] internal static extern int nng_req0_open(out Socket s);
        [DllImport(Lib)] internal static extern int nng_rep0_open(out Socket s);
        [DllImport(Lib)] internal static extern int nng_pub0_open(out Socket s);
        [DllImport(Lib)] internal static extern int nng_sub0_open(out Socket s);
        [DllImport(Lib)] internal static extern int nng_listen(Socket s, string url, IntPtr listener, int flags);
        [DllImport(Lib)] internal static extern int nng_close(Socket s);
        [DllImport(Lib)] internal static extern int nng_dial(Socket s, string url, IntPtr dialer, int flags);
        [DllImport(Lib)] internal static extern int nng_socket_set_ms(Socket s, string name, int ms);
        [DllImport(Lib)] internal static extern int nng_socket_set(Socket s, string name, byte[] value, UIntPtr size);
        [DllImport(Lib)] private static extern int nng_send(Socket s, byte[] data, UIntPtr size, int flags);
        [DllImport(Lib)] private static extern int nng_recv(Socket s, out IntPtr data, out UIntPtr size, int flags);
        [DllImport(Lib)] private static extern void nng_free(IntPtr data, UIntPtr size);
        [DllImport(Lib)] private static extern IntPtr nng_strerror(int code);

        /// <summary>
        /// Dials synchronously (flags 0): returns 0 only once connected, e.g. ECONNREFUSED while nothing listens.
        /// </summary>
        internal static int Dial(Socket s, string url) => nng_dial(s, url, IntPtr.Zero, 0);

        internal static int Listen(Socket s, string url) => nng_listen(s, url, IntPtr.Zero, 0);

        internal static int Send(Socket s, byte[] data) => nng_send(s, data, (UIntPtr)data.Length, 0);

        internal static int Recv(Socket s, out byte[] data)
        {
            data = null;
            int rv = nng_recv(s, out IntPtr p, out UIntPtr size, NNG_FLAG_ALLOC);
            if (rv != 0)
                return rv;
            data = new byte[(int)size];
            Marshal.Copy(p, data, 0, data.Length);
            nng_free(p, size);
            return 0;
        }

        internal static string StrError(int code) => Marshal.PtrToStringAnsi(nng_strerror(code));
    }
}
