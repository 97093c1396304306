namespace Obdalio.Message.NNG.Protocols
{
    public static class NngFunction
    {
        /// <summary>
        /// Throws on a non-zero NNG return code, with NNG's text for it.
        /// </summary>
        public static void Check(int code)
        {
            if (code != 0)
                throw new IOException($"NNG error {code}: {Nng.StrError(code)}");
        }
    }
}
