using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Ebook.Utils
{
    /// <summary>
    /// Hashes for resource ids and download checks, and the one symmetric scheme (AES) the media
    /// cache is stored in: EncryptBytes on the way in, DecryptBytes and GetAudioSource on the way out.
    /// </summary>
    public static class EncryptHelper
    {
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Ebook.Utils.EncryptHelper"));
        private static readonly byte[] IV = MD5.Create().ComputeHash(Key);

        /// <summary>
        /// 32 lowercase hex digits of the MD5 of the UTF-8 text.
        /// </summary>
        public static string GetMd5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }

        public static string GetFileMd5(string path)
        {
            using (var md5 = MD5.Create())
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return ToHex(md5.ComputeHash(file));
            }
        }

        public static byte[] EncryptBytes(byte[] data)
        {
            return Transform(data, true);
        }

        public static byte[] DecryptBytes(byte[] data)
        {
            return Transform(data, false);
        }

        /// <summary>
        /// Reads a cached (encrypted) file and returns its plain bytes as a seekable stream.
        /// </summary>
        public static Stream GetAudioSource(string path)
        {
            return new MemoryStream(DecryptBytes(File.ReadAllBytes(path)));
        }

        private static byte[] Transform(byte[] data, bool encrypt)
        {
            using (var aes = Aes.Create())
            using (var transform = encrypt ? aes.CreateEncryptor(Key, IV) : aes.CreateDecryptor(Key, IV))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }
    }
}
