using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace BasketTrader.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// Deleting url.ini first keeps settings saved by an earlier test from being loaded. The
        /// three boxes are filled in one call on the UI thread before the click. The SymbolBox text
        /// is the licence name that the first test looks for in Security.ErrorMessage.
        /// </summary>
        static FormRunner Connect(string secret)
        {
            File.Delete(Application.StartupPath + "\\url.ini");
            var ui = new FormRunner();
            ui.On(() =>
            {
                ui.Get<TextBox>("ApiSecretBox").Text = secret;
                ui.Get<TextBox>("ApiKeyBox").Text = TestExchange.Key;
                ui.Get<TextBox>("SymbolBox").Text = "LIC-42";
            });
            ui.Click("ConnectButton");
            return ui;
        }

        [Fact]
        public void ConnectSavesTheKeysReadsTheWalletAndStopsAtTheRefusedLicence()
        {
            Assert.NotNull(TestExchange.Instance);
            using (var ui = Connect(TestExchange.Secret))
            {
                // The refused licence is expected to show a message box, which is a second open
                // form.
                Form box = ui.WaitForMessageBox();
                Assert.True(Security.ErrorMessage.Contains("Licence 'LIC-42' is not registered"), Security.ErrorMessage);
                Assert.Contains("Wallet: 0x", ui.Log);
                Assert.Contains("The licence was refused", ui.Log);
                Assert.DoesNotContain("Loading the futures symbols", ui.Log);
                Assert.False(ui.On(() => ui.Get<GroupBox>("OrdersGroup").Enabled));

                // The Secret key is stored encrypted, so decrypting it with these parameters must
                // give back the typed secret. The buffer holds up to 255 characters.
                var saved = new StringBuilder(255);
                Win32.GetPrivateProfileString("Configuration", "Secret", "", saved, 255, Application.StartupPath + "\\url.ini");
                Assert.Equal(TestExchange.Secret, Security.Decrypt(saved.ToString(), "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", 2, "SHA1", 256));

                // Closing the box on its own thread should end the program. The loop polls up to
                // 100 times every 100 ms, about 10 seconds, for the form to be disposed.
                box.Invoke(new System.Action(box.Close));
                for (int i = 0; i < 100 && !ui.Form.IsDisposed; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.True(ui.Form.IsDisposed, "the program did not exit");
            }
        }

        [Fact]
        public void AWrongSecretEndsInTheExchangesSignatureError()
        {
            Assert.NotNull(TestExchange.Instance);
            using (var ui = Connect("not-the-secret"))
            {
                // A wrong secret makes the signed open-orders request fail with -1022, before any
                // wallet line is logged.
                ui.WaitFor(() => ui.Log.Contains("Could not read the open orders"));
                Assert.Contains("-1022", ui.Log);
                Assert.DoesNotContain("Wallet:", ui.Log);
            }
        }

        [Fact]
        public void BehindTheLicenceTheSymbolsAreLoadedAndTheSavedBasketsRestored()
        {
            Assert.NotNull(TestExchange.Instance);
            string ini = Application.StartupPath + "\\url.ini";
            File.Delete(ini);
            // Baskets are stored '#'-separated. The test expects SOLUSDT in row 0, an empty row 1
            // from the empty entry, and NOPEUSDT reported as not listed.
            Win32.WritePrivateProfileString("Trade", "Symbols", "SOLUSDT##NOPEUSDT#", ini);
            Win32.WritePrivateProfileString("Trade", "Symbols2", "#ETHUSDT#", ini);
            Win32.WritePrivateProfileString("Trade", "Short", "true", ini);
            Win32.WritePrivateProfileString("Trade", "Amount", "q1", ini);
            using (var ui = new FormRunner())
            {
                // The private method is invoked on the UI thread. SettingsGroup turning disabled
                // is taken as the sign that loading has finished.
                ui.On(() => (Task)ui.Call("LoadSymbolsBehindLicense"));
                ui.WaitFor(() => !ui.Get<GroupBox>("SettingsGroup").Enabled);

                var column = ui.On(() => (DataGridViewComboBoxColumn)ui.Get<DataGridView>("PositionsGrid").Columns[0]);
                Assert.Equal(new object[] { "ADAUSDT", "BNBUSDT", "BTCUSDT", "ETHUSDT", "SOLUSDT", "XRPUSDT" }, ui.On(() => new System.Collections.ArrayList(column.Items).ToArray()));
                Assert.True(ui.On(() => ui.Get<GroupBox>("OrdersGroup").Enabled && ui.Get<GroupBox>("TradesGroup").Enabled && ui.Get<GroupBox>("LogGroup").Enabled));
                DataGridView first = ui.Get<DataGridView>("OrdersGrid");
                Assert.Equal("SOLUSDT", ui.On(() => first[0, 0].Value));
                Assert.Equal("", ui.On(() => first[0, 1].Value));
                Assert.Contains("NOPEUSDT is not listed", ui.Log);
                Assert.Equal("ETHUSDT", ui.On(() => ui.Get<DataGridView>("PositionsGrid")[0, 0].Value));
                Assert.True(ui.On(() => ui.Get<CheckBox>("ShortCheck").Checked));
                Assert.Equal("q1", ui.On(() => ui.Get<TextBox>("AmountBox").Text));
            }
        }
    }
}
