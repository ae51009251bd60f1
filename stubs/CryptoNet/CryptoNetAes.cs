// A stand-in for the CryptoNet package's AES class (not the real thing): encrypts and decrypts
// with System.Security.Cryptography's AES using the key and IV the caller passes.
using System.Security.Cryptography;
using System.Text;

namespace CryptoNet
{
    public interface ICryptoNet
    {
        byte[] EncryptFromString(string content);

        string DecryptToString(byte[] bytes);
    }

    public class CryptoNetAes : ICryptoNet
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;

        public CryptoNetAes(byte[] key, byte[] iv)
        {
            _key = key;
            _iv = iv;
        }

        public byte[] EncryptFromString(string content)
        {
            using var aes = CreateAes();
            return aes.EncryptCbc(Encoding.UTF8.GetBytes(content), _iv);
        }

        public string DecryptToString(byte[] bytes)
        {
            using var aes = CreateAes();
            return Encoding.UTF8.GetString(aes.DecryptCbc(bytes, _iv));
        }

        private Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Key = _key;
            return aes;
        }
    }
}
