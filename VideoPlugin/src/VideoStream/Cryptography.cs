using System.Security.Cryptography;

namespace VideoPlugin.VideoStream
{
    /// <summary>
    /// AES in ECB mode with PKCS7 padding: each datagram is encrypted or decrypted on its own,
    /// with no IV.
    /// </summary>
    public class Cryptography
    {
        Aes aes;

        public void Initialize(byte[] key, int keySize, int blockSize)
        {
            aes = Aes.Create();
            aes.KeySize = keySize;
            aes.BlockSize = blockSize;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key;
        }

        public byte[] AesEncrypt(byte[] data)
        {
            using (var encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] AesDecrypt(byte[] data)
        {
            using (var decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
