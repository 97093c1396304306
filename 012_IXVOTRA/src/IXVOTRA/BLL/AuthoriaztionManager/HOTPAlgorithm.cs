/*
 * Produces numeric one-time codes: the input is hashed with HMAC-SHA1 under a UTF-8 key, the
 * digest is Base64-encoded, and four bytes of that text's UTF-8 encoding are reduced modulo 10 to
 * the power of the digit count.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace IXVOTRA.BLL.AuthoriaztionManager
{
    /// <summary>
    /// HOTP算法
    /// </summary>
    public class HOTPAlgorithm
    {
        /// <summary>
        /// 加密文本
        /// </summary>
        /// <param name="encryptText"></param>
        /// <param name="encryptKey"></param>
        /// <returns></returns>
        private static string HashWithHMACSHA1(string encryptText, string encryptKey)
        {
            byte[] encryptBytes = Encoding.UTF8.GetBytes(encryptText);
            return HashWithHMACSHA1(encryptBytes, encryptKey);
        }

        private static string HashWithHMACSHA1(byte[] encryptBytes, string encryptKey)
        {
            // The Base64 text of the 20-byte digest is 28 characters, so the bytes truncated later
            // are character codes, not the digest itself.
            HMACSHA1 algorithm = new HMACSHA1();
            algorithm.Key = Encoding.UTF8.GetBytes(encryptKey);
            byte[] rs = algorithm.ComputeHash(encryptBytes);
            return Convert.ToBase64String(rs);
        }

        /// <summary>
        /// 从哈希字节截取动态密码
        /// </summary>
        /// <param name="hashBytes"></param>
        /// <param name="passwordDigits"></param>
        /// <returns></returns>
        private static int GenerateOTPCodeFromHashedBytes(byte[] hashBytes, int passwordDigits)
        {
            // Input shorter than 20 bytes, or a digit count outside 6 to 8, yields 0.
            if (hashBytes == null || hashBytes.Length < 20 || passwordDigits < 6 || passwordDigits > 8)
                return 0;
            // The low four bits of byte 19 give an offset of 0 to 15, so the four bytes read end
            // by index 18, inside the checked length.
            int offset = hashBytes[19] & 0xf;
            // Masking the top byte with 0x7f clears the sign bit, keeping bin_code non-negative
            // before the modulo.
            int bin_code = (hashBytes[offset] & 0x7f) << 24
                    | (hashBytes[offset + 1] & 0xff) << 16
                    | (hashBytes[offset + 2] & 0xff) << 8
                    | (hashBytes[offset + 3] & 0xff);
            int passwordDigitsValue = (int)Math.Pow(10, passwordDigits);
            int password = bin_code % passwordDigitsValue;
            return password;
        }

        public static string GenerateOTPCodeText(byte[] encrypBytes, string encryptKey, int passwordDigits)
        {
            // Pads to the digit count, so 4321 with 6 digits reads 004321.
            return GenerateOTPCode(encrypBytes, encryptKey, passwordDigits).ToString().ToString().PadLeft(passwordDigits, '0');
        }
        public static int GenerateOTPCode(byte[] encrypBytes, string encryptKey, int passwordDigits)
        {
            string cryptoExtract = HashWithHMACSHA1(encrypBytes, encryptKey);
            return GenerateOTPCodeFromHashedBytes(Encoding.UTF8.GetBytes(cryptoExtract), passwordDigits);
        }
        public static int GenerateOTPCode(string encryptText, string encryptKey, int passwordDigits)
        {
            string cryptoExtract = HashWithHMACSHA1(encryptText, encryptKey);
            return GenerateOTPCodeFromHashedBytes(Encoding.UTF8.GetBytes(cryptoExtract), passwordDigits);
        }
    }
}
