/*
 * Stand-in for the outside MWIPWD helper, which no registry serves: encrypts text with AES under a
 * key derived from Guidkey and gives it as Base64, and decrypts it back for the same Guidkey.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MWIPWD
{
    public class clsMWIPWD
    {
        static readonly byte[] Salt = Encoding.UTF8.GetBytes("MWIPWD.clsMWIPWD");

        public string Guidkey { get; set; }

        public string EncryptData(string data)
        {
            using (Aes aes = CreateAes())
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(data ?? "");
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public string DecryptData(string data)
        {
            byte[] cipher = Convert.FromBase64String(data);
            using (Aes aes = CreateAes())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(cipher, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, iv.Length, cipher.Length - iv.Length));
                }
            }
        }

        Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Guidkey ?? "", Salt, 1000))
            {
                aes.Key = derive.GetBytes(32);
            }
            return aes;
        }
    }
}
