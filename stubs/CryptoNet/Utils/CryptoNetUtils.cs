// A stand-in for the CryptoNet package's string and Base64 helpers (not the real thing).
using System;
using System.Text;

namespace CryptoNet.Utils
{
    public static class CryptoNetUtils
    {
        public static byte[] StringToBytes(string content) => Encoding.UTF8.GetBytes(content);

        public static string Base64BytesToString(byte[] bytes) => Convert.ToBase64String(bytes);

        public static byte[] Base64StringToBytes(string content) => Convert.FromBase64String(content);
    }
}
