/*
 * Hashes a string with MD5: the text is encoded as UTF-8 bytes and hashed, and the 16-byte digest
 * comes back as a 32-character hex string, so equal strings always give equal hashes.
 */
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace VeldaVik.Common.Extensions
{
    public static class StringExtensions
    {
        public static string CalculateMd5Hash(this string str)
        {
            var alg = HashAlgorithmProvider.OpenAlgorithm("MD5");
            IBuffer buff = CryptographicBuffer.ConvertStringToBinary(str, BinaryStringEncoding.Utf8);
            var hashed = alg.CreateHash();
            hashed.Append(buff);
            return CryptographicBuffer.EncodeToHexString(hashed.GetValueAndReset());
        }
    }
}
