/*
 * Part of a Windows Forms trading window. It writes log messages both to a text file under the
 * Logs folder and to an on-screen rich text box, and lets the user delete rows from the orders and
 * positions grids with the Delete key. It also declares the form's shared state: file paths, run
 * and connection flags, counters, symbol and basket lists, per-symbol price dictionaries, trading
 * settings and the designer controls. Savelog moves itself onto the UI thread before touching the
 * file or the box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using static BasketTrader.Binance;

namespace BasketTrader
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Matches Savelog's signature so Invoke can call it back on the UI thread.
		/// </summary>
		private delegate void SavelogDelegate(string tolog, Color color);

		public void Savelog(string tolog, Color color)
		{
			// A call from another thread is sent synchronously through Invoke, and the repeated
			// call then runs the else branch on the UI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new SavelogDelegate(Savelog), new object[]
				{
					tolog,
					color
				});
			}
			else
			{
				FileInfo fileInfo = new FileInfo(LogFilePath);
				if (fileInfo.Exists)
				{
					// Once the current file passes 5,000,000 bytes, the counter goes up and a new
					// path is built from today's day, month, year and the counter, such as
					// mlog{day}-{month}-{year}-3.txt on the third rollover.
					if (fileInfo.Length > 5000000L)
					{
						LogCounter++;
						LogFilePath = AppDomain.CurrentDomain.BaseDirectory + "Logs\\mlog" + DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year + "-" + LogCounter + ".txt";
					}
				}
				// Both branches write the same text, and no line break is added, so callers must
				// end their messages with their own newline.
				if (!File.Exists(LogFilePath))
				{
					File.WriteAllText(LogFilePath, DateTime.Now + " - " + tolog, Encoding.UTF8);
				}
				else
				{
					File.AppendAllText(LogFilePath, DateTime.Now + " - " + tolog, Encoding.UTF8);
				}
				// The colour is set before appending so it applies to the new text.
				LogBox.SelectionColor = color;
				LogBox.AppendText(DateTime.Now + " - " + tolog);
				LogBox.ScrollToCaret();
				// Past 1000 lines the box is wiped and restarted with a bare timestamp, while the
				// file keeps the full history.
				if (LogBox.Lines.Length > 1000)
				{
					LogBox.Clear();
					LogBox.AppendText(DateTime.Now + "");
				}
			}
		}

		public Form1()
		{
			InitializeComponent();
		}

		private void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("https://www.binance.com/?ref=00000000");
		}

		/// <summary>
		/// Any exception here is swallowed, such as when no row is current.
		/// </summary>
		private void OnOrdersGridKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Delete)
				{
					int index = OrdersGrid.CurrentRow.Index;
					OrdersGrid.Rows.RemoveAt(index);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Same behaviour as the orders grid, but the try only covers the Delete branch.
		/// </summary>
		private void OnPositionsGridKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				try
				{
					int index = PositionsGrid.CurrentRow.Index;
					PositionsGrid.Rows.RemoveAt(index);
				}
				catch (Exception)
				{
				}
			}
		}

		private string LogFilePath = "";

		private string StatusFilePath = "";

		private string IniFilePath = "";

		private string QuotesFilePath = "";

		private bool IsRunning = false;

		private bool IsConnected = false;

		/// <summary>
		/// Suffix for rolled-over log files. It only increases within a run, so each rollover gets
		/// a new name.
		/// </summary>
		private int LogCounter = 0;

		/// <summary>
		/// First character of the current culture's decimal separator, for example '.' or ','.
		/// </summary>
		private char Separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

		private bool IsBusy = false;

		private DateTime StartDate = new DateTime(2018, 3, 16);

		private int RetryCount = 0;

		private int ErrorCount = 0;

		private List<string> SymbolList = new List<string>();

		private List<OpenOrders> OpenOrderList = new List<OpenOrders>();

		private List<Positions> PositionList = new List<Positions>();

		/// <summary>
		/// Keyed by symbol string, with a matching bid dictionary below.
		/// </summary>
		private Dictionary<string, double> AskBySymbol = new Dictionary<string, double>();

		private Dictionary<string, double> BidBySymbol = new Dictionary<string, double>();

		private List<string> FirstBasket = new List<string>();

		private List<string> SecondBasket = new List<string>();

		private List<Book> OrderBooks = new List<Book>();

		private double TotalValue = 0.0;

		private int Attempts = 0;

		private double TakeProfitPercent = 0.0;

		private double StopLossPercent = 0.0;

		private int Entries = 0;

		private double EntrySpread = 0.0;

		private int QuotesPeriod = 0;

		/// <summary>
		/// Starts at 20 unless other code changes it.
		/// </summary>
		private int DepthLimit = 20;

		private double StopSpread = 0.0;

		private string QuotesFileName = "";

		private bool AutoTrade = false;

		private bool ShowDetails = false;

		private bool UseMargin = false;

		private bool QuotesEnabled = false;

		private bool IsPaused = false;

		private double Spread = 0.0;

		private double Equity = 0.0;

		private IContainer Components = null;

		private SplitContainer MainSplit;

		private SplitContainer LeftSplit;

		private GroupBox SettingsGroup;

		private LinkLabel HelpLink;

		private Button ConnectButton;

		private TextBox ApiKeyBox;

		private Label ApiKeyLabel;

		private TextBox ApiSecretBox;

		private Label ApiSecretLabel;

		private TextBox SymbolBox;

		private Label SymbolLabel;

		private SplitContainer RightSplit;

		private GroupBox OrdersGroup;

		private SplitContainer OrdersSplit;

		private DataGridView OrdersGrid;

		private DataGridViewComboBoxColumn SideColumn;

		private SplitContainer PositionsSplit;

		private DataGridView PositionsGrid;

		private DataGridViewComboBoxColumn PositionTypeColumn;

		private GroupBox BookGroup;

		private DataGridView BookGrid;

		private DataGridViewTextBoxColumn PriceColumn;

		private DataGridViewTextBoxColumn AmountColumn;

		private DataGridViewTextBoxColumn TotalColumn;

		private SplitContainer BottomSplit;

		private GroupBox TradesGroup;

		private DataGridView TradesGrid;

		private DataGridViewTextBoxColumn TimeColumn;

		private DataGridViewTextBoxColumn TradePriceColumn;

		private GroupBox LogGroup;

		private RichTextBox LogBox;

		private Label MarketLabel;

		private Button StartButton;

		private Button StopButton;

		private Button ClearButton;

		private Button RefreshButton;

		private NumericUpDown IntervalBox;

		private Label IntervalLabel;

		private TextBox AmountBox;

		private Label AmountLabel;

		private CheckBox AutoCheck;

		private CheckBox ShortCheck;

		private Label PriceLabel;

		private Label QuantityLabel;

		private Label TotalLabel;

		private Label StatusLabel;

		private Label HeaderLabel;

		private Timer RefreshTimer;

		private Timer PollTimer;

		private SplitContainer ControlSplit;

		private GroupBox ControlGroup;

		private Button BuyButton;

		private Button SellButton;

		private Label BalanceLabel;

		private Label EquityLabel;

		private Label MarginLabel;

		private Label PnlLabel;

		private Label IndicatorLabel;

		private Label HighLabel;

		private Label LowLabel;

		private Label VolumeLabel;

		private Label SpreadLabel;

		private Label DepthLabel;

		private Label UpdatedLabel;

		private static Form1 Instance;
	}
}
