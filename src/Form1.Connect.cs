/*
 * Handles the Connect button by saving the encrypted key and secret and the symbol box text to the
 * INI file, then setting up the Binance client and running a chain of checks: open orders, wallet
 * address and licence. Each failed check logs and returns; a rejected licence also shows a message
 * box and exits the application. Once the chain passes, LoadSymbolsBehindLicense fills both grids'
 * symbol drop-downs from the futures list, enables the trading groups, restores saved options and
 * basket rows from the same INI file and disables the settings group. Each stage runs only after
 * the one before it has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BasketTrader
{
    public partial class Form1 : Form
    {
        #region Form1 Events
        private async void OnConnectClick(object sender, EventArgs e)
        {
            // Key and secret are encrypted with the same resolved parameters plus 2 and 256 before
            // storage, while the symbol box text is stored unencrypted; Binance.Init below still
            // receives the raw box values.
            Win32.WritePrivateProfileString(StringTable.StringResolver.Get(626), StringTable.StringResolver.Get(646), Security.Encrypt(ApiSecretBox.Text, StringTable.StringResolver.Get(662), StringTable.StringResolver.Get(682), 2, StringTable.StringResolver.Get(694), 256), IniFilePath);
            Win32.WritePrivateProfileString(StringTable.StringResolver.Get(626), StringTable.StringResolver.Get(730), Security.Encrypt(ApiKeyBox.Text, StringTable.StringResolver.Get(662), StringTable.StringResolver.Get(682), 2, StringTable.StringResolver.Get(694), 256), IniFilePath);
            Win32.WritePrivateProfileString(StringTable.StringResolver.Get(626), StringTable.StringResolver.Get(746), SymbolBox.Text, IniFilePath);
            Binance.Init(ApiKeyBox.Text, ApiSecretBox.Text);

            // The returned list is stored, but success is judged from Binance.buyCount: a negative
            // value counts as failure, and the logged reason comes from Binance.ErrorString.
            OpenOrderList = await Binance.OpenOrdersAsync();
            if (Binance.buyCount < 0)
            {
                Savelog(StringTable.StringResolver.Get(8234) + Binance.ErrorString + StringTable.StringResolver.Get(1238), Color.Red);
                return;
            }

            Savelog(StringTable.StringResolver.Get(8280), Color.Green);
            Binance.Wallet wallet = await Binance.GetAddress();
            // A null wallet, a null address or an address shorter than two characters all count as
            // failure.
            if (wallet == null || wallet.Address == null || wallet.Address.Length < 2)
            {
                Savelog(StringTable.StringResolver.Get(8314) + Binance.ErrorString + StringTable.StringResolver.Get(1238), Color.Red);
                return;
            }

            Savelog(StringTable.StringResolver.Get(8362) + wallet.Address + StringTable.StringResolver.Get(1238), Color.Green);
            // TestLicense reads its inputs from the static Security fields, so License, BotName
            // and Wallet must be set first; the symbol box text serves as the licence value.
            Security.License = SymbolBox.Text;
            Security.BotName = StringTable.StringResolver.Get(8386);
            Security.Wallet = wallet.Address;
            bool licensed = await Security.TestLicense();
            if (!licensed)
            {
                Savelog(StringTable.StringResolver.Get(8398), Color.Red);
                MessageBox.Show(StringTable.StringResolver.Get(8454) + Security.ErrorMessage + StringTable.StringResolver.Get(1238));
                // The return after Application.Exit keeps the handler from running further steps
                // once exit has been requested.
                Application.Exit();
                return;
            }

            IsBusy = Security.IsDemo;
            if (!IsBusy)
            {
                Savelog(StringTable.StringResolver.Get(8492), Color.Red);
                Thread.Sleep(2500);
                return;
            }

            await LoadSymbolsBehindLicense();
        }

        /// <summary>
        /// What Connect does once the licence is accepted: loads the futures symbols and restores the baskets.
        /// </summary>
        private async Task LoadSymbolsBehindLicense()
        {
            Savelog(StringTable.StringResolver.Get(8534), Color.Blue);
            // There are two failure paths: GetSymbolFuturesFull returning false, or returning true
            // while leaving Futures null or empty.
            bool loaded = await Binance.GetSymbolFuturesFull();
            if (!loaded)
            {
                Savelog(StringTable.StringResolver.Get(8594), Color.Red);
                return;
            }

            if (Binance.Futures == null || Binance.Futures.Count <= 0)
            {
                Savelog(StringTable.StringResolver.Get(8694) + Binance.ErrorString + StringTable.StringResolver.Get(1238), Color.DarkRed);
                return;
            }

            for (int i = 0; i < Binance.Futures.Count; i++)
            {
                // Symbols are appended to SymbolList rather than replacing its contents, so any
                // entries already there remain.
                SymbolList.Add(Binance.Futures[i]);
            }
            if (SymbolList.Count <= 0)
            {
                Savelog(StringTable.StringResolver.Get(8782) + Binance.ErrorString + StringTable.StringResolver.Get(1238), Color.DarkRed);
                return;
            }

            // After sorting, both grids' first columns receive the same items in the same order,
            // and count ends equal to SymbolList.Count.
            SymbolList.Sort();
            DataGridViewComboBoxColumn symbolColumn = OrdersGrid.Columns[0] as DataGridViewComboBoxColumn;
            DataGridViewComboBoxColumn positionColumn = PositionsGrid.Columns[0] as DataGridViewComboBoxColumn;
            int count = 0;
            foreach (string symbol in SymbolList)
            {
                symbolColumn.Items.Add(symbol);
                positionColumn.Items.Add(symbol);
                count++;
            }
            if (count <= 0)
            {
                Savelog(StringTable.StringResolver.Get(8848), Color.DarkRed);
                return;
            }

            // These groups are enabled only after at least one symbol has reached the drop-downs.
            OrdersGroup.Enabled = true;
            BookGroup.Enabled = true;
            LogGroup.Enabled = true;
            ControlGroup.Enabled = true;
            TradesGroup.Enabled = true;

            StringBuilder text = new StringBuilder(255);
            // The same 255-character buffer is reused for every read, and each call overwrites it;
            // a missing key yields the "" default. A checkbox is checked only when the stored text
            // equals one resolved string, so any other value, including a missing one, unchecks
            // it.
            Win32.GetPrivateProfileString(StringTable.StringResolver.Get(8918), StringTable.StringResolver.Get(8932), "", text, 255, IniFilePath);
            if (text.ToString() == StringTable.StringResolver.Get(4142))
            {
                ShortCheck.Checked = true;
            }
            else
            {
                ShortCheck.Checked = false;
            }

            Win32.GetPrivateProfileString(StringTable.StringResolver.Get(8918), StringTable.StringResolver.Get(8956), "", text, 255, IniFilePath);
            if (text.ToString() == StringTable.StringResolver.Get(4142))
            {
                AutoCheck.Checked = true;
            }
            else
            {
                AutoCheck.Checked = false;
            }

            Win32.GetPrivateProfileString(StringTable.StringResolver.Get(8918), StringTable.StringResolver.Get(8972), "", text, 255, IniFilePath);
            AmountBox.Text = text.ToString();

            Win32.GetPrivateProfileString(StringTable.StringResolver.Get(8918), StringTable.StringResolver.Get(8988), "", text, 255, IniFilePath);
            // Basket symbols are stored as one '#'-separated value, e.g. "X#Y#" splits into "X",
            // "Y" and a trailing "", and the empty piece is skipped.
            string[] symbols = text.ToString().Split(new char[] { '#' });
            if (symbols.Length != 0)
            {
                for (int i = 0; i < symbols.Length; i++)
                {
                    if (symbols[i] != "")
                    {
                        // A symbol absent from the drop-down is logged and blanked, but a row is
                        // still added with an empty cell, so each non-empty stored entry produces
                        // one row.
                        if (!symbolColumn.Items.Contains(symbols[i]))
                        {
                            Savelog(StringTable.StringResolver.Get(9006) + symbols[i] + StringTable.StringResolver.Get(9066), Color.Red);
                            symbols[i] = "";
                        }
                        int row = OrdersGrid.Rows.Add();
                        OrdersGrid[0, row].Value = symbols[i];
                    }
                }
            }

            Win32.GetPrivateProfileString(StringTable.StringResolver.Get(8918), StringTable.StringResolver.Get(9130), "", text, 255, IniFilePath);
            string[] positions = text.ToString().Split(new char[] { '#' });
            if (positions.Length != 0)
            {
                for (int i = 0; i < positions.Length; i++)
                {
                    if (positions[i] != "")
                    {
                        // Checking against the orders column works for positions because both
                        // columns were filled from the same sorted list.
                        if (!symbolColumn.Items.Contains(positions[i]))
                        {
                            Savelog(StringTable.StringResolver.Get(9006) + positions[i] + StringTable.StringResolver.Get(9066), Color.Red);
                            positions[i] = "";
                        }
                        int row = PositionsGrid.Rows.Add();
                        PositionsGrid[0, row].Value = positions[i];
                    }
                }
            }

            // Settings are locked only at the end of a fully successful connect.
            SettingsGroup.Enabled = false;
        }
        #endregion
    }
}
