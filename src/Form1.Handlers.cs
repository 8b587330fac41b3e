/*
 * Gives the buy, sell and stop buttons a fixed message box, runs TradingPass off the UI thread,
 * and on a timer tick starts a thread that writes the spread to the quotes file.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace BasketTrader
{
    public partial class Form1 : Form
    {
        void OnStopClick(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        void ShowMessageBoxOnClick(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        public async void Trading()
        {
            // TradingPass runs on a thread-pool thread so the UI thread stays responsive.
            await Task.Run(() => TradingPass());
        }
        void StartSaveOnTick(object sender, EventArgs e)
        {
            // Each tick starts a new thread, so a slow SaveQuotes can overlap the next tick.
            Thread saveThread = new Thread(new ThreadStart(SaveQuotes));
            saveThread.Start();
        }
        public void SaveQuotes()
        {
            String quotes;
            try
            {
                if (Spread != 0)
                {
                    // Dots in the spread text become commas, so 1.5 is written as 1,5.
                    quotes = "HHS задано в котировках: " + Spread.ToString().Replace('.', ',') + " ()";
                    PostQuotes(QuotesFilePath, quotes + "\r\n", RandId());
                }
                IsConnected = false;
            }
            catch (Exception ex)
            {
                Savelog("ErrQT" + ex.Message + "\r\n", Color.Red);
                IsConnected = false;
            }
            finally
            {
                // IsConnected ends false on every path: success, error, or skipped zero spread.
                IsConnected = false;
            }
        }
        void OnSellClick(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        void OnBuyClick(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        protected override void Dispose(bool disposing)
        {
            // Components is disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (Components != null))
            {
                Components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
