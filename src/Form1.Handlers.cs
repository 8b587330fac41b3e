using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace BasketTrader
{
    public partial class Form1 : Form
    {
        void ShowStatusOnClick(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        void ShowMessageBoxOnClick(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        public async void Trading()
        {
            await Task.Run(() => Thrad());
        }
        void StartSaveOnClick(object sender, EventArgs e)
        {
            Thread thradSaveQT;
            thradSaveQT = new Thread(new ThreadStart(SaveQT));
            thradSaveQT.Start();
        }
        public void SaveQT()
        {
            String Qt;
            try
            {
                if (Balance != 0)
                {
                    Qt = "HHS задано в котировках: " + Balance.ToString().Replace('.', ',') + " ()";
                    PostQuotes(SavedText, Qt + "\r\n", RandId());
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
                IsConnected = false;
            }
        }
        void ShowStatusOnTimer(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        void ShowStatusOnLoad(object sender, EventArgs e)
        { MessageBox.Show("HHS"); }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (Components != null))
            {
                Components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
