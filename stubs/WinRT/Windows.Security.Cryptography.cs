// Stand-in for Windows.Security.Cryptography: buffers and hashes by System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;
using Windows.Storage.Streams;

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding
    {
        Utf8
    }

    public static class CryptographicBuffer
    {
        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            return new ByteBuffer(Encoding.UTF8.GetBytes(value));
        }

        public static string EncodeToHexString(IBuffer buffer)
        {
            // Only buffers made by this stub are accepted. Any other IBuffer fails the cast,
            // whereas Windows accepts any buffer.
            return Convert.ToHexString(((ByteBuffer)buffer).Bytes).ToLowerInvariant();
        }
    }

    sealed class ByteBuffer : IBuffer
    {
        public byte[] Bytes { get; }

        public ByteBuffer(byte[] bytes)
        {
            Bytes = bytes;
        }
    }
}

namespace Windows.Security.Cryptography.Core
{
    public sealed class HashAlgorithmProvider
    {
        readonly HashAlgorithmName _name;

        HashAlgorithmProvider(string algorithm)
        {
            _name = new HashAlgorithmName(algorithm);
        }

        public static HashAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            return new HashAlgorithmProvider(algorithm);
        }

        public CryptographicHash CreateHash()
        {
            return new CryptographicHash(IncrementalHash.CreateHash(_name));
        }
    }

    public sealed class CryptographicHash
    {
        readonly IncrementalHash _hash;

        internal CryptographicHash(IncrementalHash hash)
        {
            _hash = hash;
        }

        public void Append(IBuffer data)
        {
            _hash.AppendData(((ByteBuffer)data).Bytes);
        }

        public IBuffer GetValueAndReset()
        {
            return new ByteBuffer(_hash.GetHashAndReset());
        }
    }
}
