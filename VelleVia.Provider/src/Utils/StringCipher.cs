/*
 * Encrypts and decrypts strings with AES through CryptoNet. The key comes from the pass phrase and
 * the IV from a fixed static string, both turned into bytes by CryptoNetUtils.StringToBytes.
 * Encrypt returns the ciphertext as Base64, and Decrypt reverses both steps.
 */
using CryptoNet;
using CryptoNet.Utils;

namespace VelleVia.Provider.Utils
{
    public static class StringCipher
    {
        private static string _iv = "REPLACE_WITH_IV_";

        /// <summary>
        /// Builds a new CryptoNetAes for each call, so no cipher state is shared between calls.
        /// </summary>
        public static string Encrypt(string plainText, string passPhrase)
        {
            var key = CryptoNetUtils.StringToBytes(passPhrase);
            var iv = CryptoNetUtils.StringToBytes(_iv);
            ICryptoNet crypt = new CryptoNetAes(key, iv);

            var cipherData = crypt.EncryptFromString(plainText);
            var cipherString = CryptoNetUtils.Base64BytesToString(cipherData);

            return cipherString;
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            var key = CryptoNetUtils.StringToBytes(passPhrase);
            var iv = CryptoNetUtils.StringToBytes(_iv);
            ICryptoNet crypt = new CryptoNetAes(key, iv);

            // Expects the Base64 text that Encrypt produces. Recovering the plain text needs the
            // same pass phrase that was used to encrypt.
            var cipherData = CryptoNetUtils.Base64StringToBytes(cipherText);
            var extractedString = crypt.DecryptToString(cipherData);

            return extractedString;
        }
    }
}
