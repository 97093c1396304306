/*
 * Sums the ASCII bytes of a string and returns the total modulo 100; for example, "AB" gives
 * 65+66=131, so 31.
 */
using System.Text;

namespace IXVOTRA.Remote.Instruction.DPI
{
    public static class Helper
    {
        public static int CheckSum(string str)
        {
            var result = 0;
            var buffer = Encoding.ASCII.GetBytes(str);
            foreach (var b in buffer)
            {
                unchecked
                {
                    result += b;
                }
            }

            return result % 100;
        }
    }
}
