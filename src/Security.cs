/*
 * Encrypts and decrypts Base64 text with AES-CBC, taking the key and IV from PBKDF2 over a
 * passphrase and salt, and checks a licence against a server. TestLicense reads License, BotName
 * and Wallet, so they must be set before it is called. It leaves the details of its answer in
 * ErrorMessage and IsDemo.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace BasketTrader
{
    public static class Security
    {
        public static string License = "";
        public static string BotName = "";
        public static string Wallet = "";
        public static string ErrorMessage = "";
        public static bool IsDemo = false;

        public static string Encrypt(string plainText, string passPhrase, string saltValue, int passwordIterations, string hashAlgorithm, int keySize)
        {
            using (Aes aes = CreateAes(passPhrase, saltValue, passwordIterations, hashAlgorithm, keySize))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, string saltValue, int passwordIterations, string hashAlgorithm, int keySize)
        {
            // Empty cipher text returns empty without deriving a key, whereas Encrypt of empty
            // text still gives one padded block.
            if (cipherText == "")
                return "";
            using (Aes aes = CreateAes(passPhrase, saltValue, passwordIterations, hashAlgorithm, keySize))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes(string passPhrase, string saltValue, int passwordIterations, string hashAlgorithm, int keySize)
        {
            // The salt is turned into ASCII bytes, so each non-ASCII character becomes '?'.
            using (Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue), passwordIterations, new HashAlgorithmName(hashAlgorithm)))
            {
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.CBC;
                // keySize is in bits, so 256 gives a 32-byte key; sizes that AES rejects throw
                // here.
                aes.Key = password.GetBytes(keySize / 8);
                // The IV is the next 16 bytes of the same stream, so equal inputs always give the
                // same key and IV.
                aes.IV = password.GetBytes(16);
                return aes;
            }
        }

        /// <summary>
        /// Asks the licence server (appSettings LicenseUrl) whether the licence lets this bot trade for this wallet.
        /// </summary>
        public static async Task<bool> TestLicense()
        {
            // Each value is URL-escaped, so an & or = inside it cannot split the query.
            string url = ConfigurationManager.AppSettings["LicenseUrl"] + "?license=" + Uri.EscapeDataString(License) + "&bot=" + Uri.EscapeDataString(BotName) + "&wallet=" + Uri.EscapeDataString(Wallet);
            try
            {
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    // Any HTTP status is accepted as long as the body parses as JSON; any other
                    // body throws into the catch.
                    JObject answer = JObject.Parse(await response.Content.ReadAsStringAsync());
                    ErrorMessage = (string)answer["message"] ?? "";
                    IsDemo = (bool?)answer["demo"] ?? false;
                    // Absent fields mean no message, no demo and not valid.
                    return (bool?)answer["valid"] ?? false;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "No answer from the licence server: " + ex.Message;
                IsDemo = false;
                return false;
            }
        }
    }
}
