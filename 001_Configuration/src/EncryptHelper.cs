/*
 * Computes a Base64 SHA-1 digest of text and runs a TripleDES encrypt/decrypt round trip over
 * strings or bytes. The string overloads turn text and key into bytes (UTF-8 unless an encoding is
 * passed), call the byte overloads, and carry the ciphertext as Base64. Both byte overloads build
 * the cipher key by hashing the given key with MakeMD5, so a key of any length works, but both
 * sides must use the same key and encoding.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Configuration
{
    public class EncryptHelper
    {
        static Encoding _defaultEncoding = Encoding.UTF8;

        /// <summary>
        /// SHA1算法,用于加密
        /// </summary>
        /// <param name="str">格式需统一（加密和验证时最好位数统一）</param>
        /// <returns></returns>
        public static string SHA1Encrypt(string str)
        {
            // Null or empty input returns an empty string instead of a digest.
            if (!string.IsNullOrEmpty(str))
            {
                var sha1 = new SHA1Managed();
                // Uses Encoding.Default rather than the class default, so the digest depends on
                // the platform's default encoding.
                byte[] data = sha1.ComputeHash(Encoding.Default.GetBytes(str));
                sha1.Clear();
                // A 20-byte SHA-1 digest always becomes a 28-character Base64 string.
                return Convert.ToBase64String(data);
            }
            else
                return string.Empty;
        }

        public static string Encrypt(string plaintext, string key)
        {
            return Encrypt(plaintext, key, _defaultEncoding);
        }

        public static string Encrypt(string plaintext, string key, Encoding encoding)
        {
            byte[] plaintextBytes = encoding.GetBytes(plaintext);
            byte[] keyBytes = encoding.GetBytes(key);
            return Convert.ToBase64String(Encrypt(plaintextBytes, keyBytes));
        }

        /// <summary>
        /// TripleDES数据加密
        /// </summary>
        /// <param name="plaintext">原始数据</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] plaintext, byte[] key)
        {
            //加密使用TripleDES加密算法
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            // The 16-byte MD5 hash is a valid two-key TripleDES key length.
            des.Key = MakeMD5(key);
            //加密模式为ECB
            des.Mode = CipherMode.ECB;

            // Default PKCS7 padding fills the last 8-byte block, so 10 plaintext bytes give 16
            // ciphertext bytes.
            return des.CreateEncryptor().TransformFinalBlock(plaintext, 0, plaintext.Length);

        }

        public static string Decrypt(string cipherText, string key)
        {
            return Decrypt(cipherText, key, _defaultEncoding);
        }

        public static string Decrypt(string cipherText, string key, Encoding encoding)
        {
            try
            {
                // Bad Base64, a wrong key or bad padding throws here or below and ends up as a
                // null result.
                var cipherTextBytes = System.Convert.FromBase64String(cipherText);
                byte[] keyBytes = encoding.GetBytes(key);
                return encoding.GetString(Decrypt(cipherTextBytes, keyBytes));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// TripleDES数据解密
        /// </summary>
        /// <param name="cipherText">加密的数据</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] cipherText, byte[] key)
        {
            //解密使用TripleDES算法
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            // The key derivation and mode must match Encrypt, or the padding check fails.
            des.Key = MakeMD5(key);
            //解密模式为ECB
            des.Mode = CipherMode.ECB;

            return des.CreateDecryptor().TransformFinalBlock(cipherText, 0, cipherText.Length);

        }

        /// <summary>
        /// 加密密钥补齐至MD5格式
        /// </summary>
        /// <param name="original">密钥</param>
        /// <returns>MD5格式的密钥</returns>
        public static byte[] MakeMD5(byte[] original)
        {
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            byte[] keyhash = hashmd5.ComputeHash(original);
            hashmd5 = null;
            return keyhash;
        }
    }
}
