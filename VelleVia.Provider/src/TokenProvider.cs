/*
 * Holds a process-wide bearer token in a static field. Setting Token also stores the value in
 * TokenStorage under a fixed key. The encrypted and decrypted forms go through StringCipher with a
 * constant pass phrase.
 */
using Cyvovio.Core;
using VelleVia.Provider.Utils;

namespace VelleVia.Provider
{
    public abstract class TokenProvider
    {
        private static string _token = string.Empty;
        private const string PassPhrase = "REPLACE_WITH_32_CHAR_PASSPHRASE_";

        public static string Token
        {
            get => _token;
            set
            {
                _token = value;
                TokenStorage.AddToken("DAQSAPI", value);
            }
        }

        /// <summary>
        /// Encrypts again on every read and is not cached.
        /// </summary>
        public static string GetEncryptedToken => StringCipher.Encrypt(Token, PassPhrase);

        public static string DecryptedToken(string token) => StringCipher.Decrypt(token, PassPhrase);
    }
}
