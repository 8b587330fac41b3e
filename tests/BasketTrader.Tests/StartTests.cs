/*
 * Checks that the form loads its API key, secret and license from url.ini and shows ten status
 * rows. Also checks that Security.Decrypt reverses Security.Encrypt only when given the same
 * passphrase. The ini values are written with the same Encrypt arguments the tests pass to
 * Decrypt.
 */
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Xunit;

namespace BasketTrader.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The passphrase and salt must match between Encrypt and Decrypt, as must the trailing
        /// arguments 2, "SHA1" and 256.
        /// </summary>
        const string Pass = "PASSPHRASE_PLACEHOLDER", Salt = "SALT_PLACEHOLDER";

        [Fact]
        public void LoadShowsTheSavedKeysAndTheTenStatusRows()
        {
            string ini = Application.StartupPath + "\\url.ini";
            // The ini file is deleted first so that entries left by other tests cannot change what
            // the form loads.
            File.Delete(ini);
            Win32.WritePrivateProfileString("Configuration", "Secret", Security.Encrypt("my-secret", Pass, Salt, 2, "SHA1", 256), ini);
            Win32.WritePrivateProfileString("Configuration", "Key", Security.Encrypt("my-key", Pass, Salt, 2, "SHA1", 256), ini);
            Win32.WritePrivateProfileString("Configuration", "License", "LIC-1", ini);

            using (var ui = new FormRunner())
            {
                Assert.Equal("my-secret", ui.On(() => ui.Get<TextBox>("ApiSecretBox").Text));
                Assert.Equal("my-key", ui.On(() => ui.Get<TextBox>("ApiKeyBox").Text));
                // The License value is shown in SymbolBox.
                Assert.Equal("LIC-1", ui.On(() => ui.Get<TextBox>("SymbolBox").Text));
                DataGridView rows = ui.Get<DataGridView>("TradesGrid");
                // The grid holds ten rows, starting with "First basket value" and ending with
                // "Updated".
                Assert.Equal(10, ui.On(() => rows.RowCount));
                Assert.Equal("First basket value", ui.On(() => rows.Rows[0].Cells[0].Value));
                Assert.Equal("Updated", ui.On(() => rows.Rows[9].Cells[0].Value));
            }
        }

        [Fact]
        public void DecryptGivesBackWhatEncryptMadeAndFailsWithAnotherPassphrase()
        {
            string cipher = Security.Encrypt("api secret", Pass, Salt, 2, "SHA1", 256);
            Assert.NotEqual("api secret", cipher);
            Assert.Equal("api secret", Security.Decrypt(cipher, Pass, Salt, 2, "SHA1", 256));
            string wrong;
            try { wrong = Security.Decrypt(cipher, "another passphrase", Salt, 2, "SHA1", 256); }
            catch (CryptographicException) { wrong = null; }
            Assert.NotEqual("api secret", wrong);
        }
    }
}
