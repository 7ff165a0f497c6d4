using System;
using System.Security.Cryptography;
using System.Text;

namespace BririLor
{
    /// <summary>
    /// String encryption for the data store. AES is keyed from the two key strings, and each
    /// encrypted string carries a MAC, so a string not made under the same key is told apart.
    /// The output is Base64, which survives the store's code page 1252.
    /// </summary>
    public class Cipher
    {
        private const int MAC_SIZE = 8;                                 // bytes of the MAC kept in front
        private string sKey;
        private string sVec;
        private string sErr = string.Empty;
        private bool bValid;
        private Aes aes;
        private HMACSHA256 mac;

        /// <summary>
        /// true if the last Extract succeeded
        /// </summary>
        public bool Valid
        {
            get { return bValid; }
        }

        public string Error
        {
            get { return sErr; }
        }

        public void Initialize(string key, string vec)
        {
            sKey = key;
            sVec = vec;
        }

        /// <summary>
        /// Makes the key material ready. Both directions stay open whatever encrypt says, since the
        /// store's NS2ES and ES2NS share one instance.
        /// </summary>
        /// <returns>false, with Error set, when the key material cannot be used</returns>
        public bool Use(bool encrypt)
        {
            sErr = string.Empty;
            if (string.IsNullOrEmpty(sKey) || string.IsNullOrEmpty(sVec))
            {
                sErr = "the cipher key and vector must not be empty";
                return false;
            }
            using (SHA256 sha = SHA256.Create())
            {
                byte[] key = sha.ComputeHash(Encoding.UTF8.GetBytes(sKey));
                byte[] vec = sha.ComputeHash(Encoding.UTF8.GetBytes(sVec));
                aes = Aes.Create();
                aes.Key = key;
                byte[] iv = new byte[16];
                Array.Copy(vec, iv, iv.Length);
                aes.IV = iv;
                mac = new HMACSHA256(sha.ComputeHash(Encoding.UTF8.GetBytes(sKey + "\u0001" + sVec)));
            }
            return true;
        }

        public string Encrypt(string data)
        {
            byte[] plain = Encoding.UTF8.GetBytes(data);
            byte[] sealedData;
            using (ICryptoTransform tr = aes.CreateEncryptor())
            {
                sealedData = tr.TransformFinalBlock(plain, 0, plain.Length);
            }
            byte[] res = new byte[MAC_SIZE + sealedData.Length];
            Array.Copy(mac.ComputeHash(sealedData), res, MAC_SIZE);
            Array.Copy(sealedData, 0, res, MAC_SIZE, sealedData.Length);
            return Convert.ToBase64String(res);
        }

        /// <summary>
        /// Decrypts a string made by Encrypt under the same key; anything else gives an empty
        /// string with Valid false.
        /// </summary>
        public string Extract(string data)
        {
            bValid = false;
            try
            {
                byte[] raw = Convert.FromBase64String(data);
                if (raw.Length <= MAC_SIZE) return string.Empty;
                byte[] sealedData = new byte[raw.Length - MAC_SIZE];
                Array.Copy(raw, MAC_SIZE, sealedData, 0, sealedData.Length);
                byte[] check = mac.ComputeHash(sealedData);
                for (int n = 0; n < MAC_SIZE; ++n)
                {
                    if (check[n] != raw[n]) return string.Empty;
                }
                using (ICryptoTransform tr = aes.CreateDecryptor())
                {
                    string res = Encoding.UTF8.GetString(tr.TransformFinalBlock(sealedData, 0, sealedData.Length));
                    bValid = true;
                    return res;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        public void DeInitialize()
        {
            if (aes != null) aes.Dispose();
            if (mac != null) mac.Dispose();
            aes = null;
            mac = null;
        }
    }
}
