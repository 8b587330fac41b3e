using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace BasketTrader
{
    public partial class Form1 : Form
    {
        private void InitializeComponent()
        {
            this.Components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.MainSplit = new System.Windows.Forms.SplitContainer();
            this.LeftSplit = new System.Windows.Forms.SplitContainer();
            this.ControlSplit = new System.Windows.Forms.SplitContainer();
            this.SettingsGroup = new System.Windows.Forms.GroupBox();
            this.HelpLink = new System.Windows.Forms.LinkLabel();
            this.ConnectButton = new System.Windows.Forms.Button();
            this.ApiKeyBox = new System.Windows.Forms.TextBox();
            this.ApiKeyLabel = new System.Windows.Forms.Label();
            this.ApiSecretBox = new System.Windows.Forms.TextBox();
            this.ApiSecretLabel = new System.Windows.Forms.Label();
            this.SymbolBox = new System.Windows.Forms.TextBox();
            this.SymbolLabel = new System.Windows.Forms.Label();
            this.ControlGroup = new System.Windows.Forms.GroupBox();
            this.BuyButton = new System.Windows.Forms.Button();
            this.SellButton = new System.Windows.Forms.Button();
            this.RightSplit = new System.Windows.Forms.SplitContainer();
            this.OrdersGroup = new System.Windows.Forms.GroupBox();
            this.OrdersSplit = new System.Windows.Forms.SplitContainer();
            this.OrdersGrid = new System.Windows.Forms.DataGridView();
            this.SideColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.PositionsSplit = new System.Windows.Forms.SplitContainer();
            this.PositionsGrid = new System.Windows.Forms.DataGridView();
            this.PositionTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.BalanceLabel = new System.Windows.Forms.Label();
            this.StartButton = new System.Windows.Forms.Button();
            this.StopButton = new System.Windows.Forms.Button();
            this.ClearButton = new System.Windows.Forms.Button();
            this.RefreshButton = new System.Windows.Forms.Button();
            this.IntervalBox = new System.Windows.Forms.NumericUpDown();
            this.IntervalLabel = new System.Windows.Forms.Label();
            this.AmountBox = new System.Windows.Forms.TextBox();
            this.AmountLabel = new System.Windows.Forms.Label();
            this.AutoCheck = new System.Windows.Forms.CheckBox();
            this.ShortCheck = new System.Windows.Forms.CheckBox();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.QuantityLabel = new System.Windows.Forms.Label();
            this.TotalLabel = new System.Windows.Forms.Label();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.MarketLabel = new System.Windows.Forms.Label();
            this.HeaderLabel = new System.Windows.Forms.Label();
            this.BookGroup = new System.Windows.Forms.GroupBox();
            this.BookGrid = new System.Windows.Forms.DataGridView();
            this.PriceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AmountColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BottomSplit = new System.Windows.Forms.SplitContainer();
            this.TradesGroup = new System.Windows.Forms.GroupBox();
            this.TradesGrid = new System.Windows.Forms.DataGridView();
            this.TimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TradePriceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LogGroup = new System.Windows.Forms.GroupBox();
            this.LogBox = new System.Windows.Forms.RichTextBox();
            this.RefreshTimer = new System.Windows.Forms.Timer(this.Components);
            this.PollTimer = new System.Windows.Forms.Timer(this.Components);
            this.EquityLabel = new System.Windows.Forms.Label();
            this.UpdatedLabel = new System.Windows.Forms.Label();
            this.DepthLabel = new System.Windows.Forms.Label();
            this.SpreadLabel = new System.Windows.Forms.Label();
            this.VolumeLabel = new System.Windows.Forms.Label();
            this.LowLabel = new System.Windows.Forms.Label();
            this.HighLabel = new System.Windows.Forms.Label();
            this.IndicatorLabel = new System.Windows.Forms.Label();
            this.PnlLabel = new System.Windows.Forms.Label();
            this.MarginLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.MainSplit)).BeginInit();
            this.MainSplit.Panel1.SuspendLayout();
            this.MainSplit.Panel2.SuspendLayout();
            this.MainSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LeftSplit)).BeginInit();
            this.LeftSplit.Panel1.SuspendLayout();
            this.LeftSplit.Panel2.SuspendLayout();
            this.LeftSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ControlSplit)).BeginInit();
            this.ControlSplit.Panel1.SuspendLayout();
            this.ControlSplit.Panel2.SuspendLayout();
            this.ControlSplit.SuspendLayout();
            this.SettingsGroup.SuspendLayout();
            this.ControlGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RightSplit)).BeginInit();
            this.RightSplit.Panel1.SuspendLayout();
            this.RightSplit.Panel2.SuspendLayout();
            this.RightSplit.SuspendLayout();
            this.OrdersGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OrdersSplit)).BeginInit();
            this.OrdersSplit.Panel1.SuspendLayout();
            this.OrdersSplit.Panel2.SuspendLayout();
            this.OrdersSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OrdersGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PositionsSplit)).BeginInit();
            this.PositionsSplit.Panel1.SuspendLayout();
            this.PositionsSplit.Panel2.SuspendLayout();
            this.PositionsSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PositionsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IntervalBox)).BeginInit();
            this.BookGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BookGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BottomSplit)).BeginInit();
            this.BottomSplit.Panel1.SuspendLayout();
            this.BottomSplit.Panel2.SuspendLayout();
            this.BottomSplit.SuspendLayout();
            this.TradesGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TradesGrid)).BeginInit();
            this.LogGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainSplit
            // 
            this.MainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainSplit.Location = new System.Drawing.Point(0, 0);
            this.MainSplit.Name = "MainSplit";
            this.MainSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // MainSplit.Panel1
            // 
            this.MainSplit.Panel1.Controls.Add(this.LeftSplit);
            // 
            // MainSplit.Panel2
            // 
            this.MainSplit.Panel2.Controls.Add(this.BottomSplit);
            this.MainSplit.Size = new System.Drawing.Size(1209, 575);
            this.MainSplit.SplitterDistance = 273;
            this.MainSplit.TabIndex = 0;
            // 
            // LeftSplit
            // 
            this.LeftSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LeftSplit.Location = new System.Drawing.Point(0, 0);
            this.LeftSplit.Name = "LeftSplit";
            // 
            // LeftSplit.Panel1
            // 
            this.LeftSplit.Panel1.Controls.Add(this.ControlSplit);
            // 
            // LeftSplit.Panel2
            // 
            this.LeftSplit.Panel2.Controls.Add(this.RightSplit);
            this.LeftSplit.Size = new System.Drawing.Size(1209, 273);
            this.LeftSplit.SplitterDistance = 279;
            this.LeftSplit.TabIndex = 0;
            // 
            // ControlSplit
            // 
            this.ControlSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ControlSplit.Location = new System.Drawing.Point(0, 0);
            this.ControlSplit.Name = "ControlSplit";
            this.ControlSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // ControlSplit.Panel1
            // 
            this.ControlSplit.Panel1.Controls.Add(this.SettingsGroup);
            // 
            // ControlSplit.Panel2
            // 
            this.ControlSplit.Panel2.Controls.Add(this.ControlGroup);
            this.ControlSplit.Size = new System.Drawing.Size(279, 273);
            this.ControlSplit.SplitterDistance = 195;
            this.ControlSplit.TabIndex = 0;
            // 
            // SettingsGroup
            // 
            this.SettingsGroup.Controls.Add(this.HelpLink);
            this.SettingsGroup.Controls.Add(this.ConnectButton);
            this.SettingsGroup.Controls.Add(this.ApiKeyBox);
            this.SettingsGroup.Controls.Add(this.ApiKeyLabel);
            this.SettingsGroup.Controls.Add(this.ApiSecretBox);
            this.SettingsGroup.Controls.Add(this.ApiSecretLabel);
            this.SettingsGroup.Controls.Add(this.SymbolBox);
            this.SettingsGroup.Controls.Add(this.SymbolLabel);
            this.SettingsGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SettingsGroup.Location = new System.Drawing.Point(0, 0);
            this.SettingsGroup.Name = "SettingsGroup";
            this.SettingsGroup.Size = new System.Drawing.Size(279, 195);
            this.SettingsGroup.TabIndex = 0;
            this.SettingsGroup.TabStop = false;
            this.SettingsGroup.Text = "Settings";
            // 
            // HelpLink
            // 
            this.HelpLink.AutoSize = true;
            this.HelpLink.Location = new System.Drawing.Point(12, 173);
            this.HelpLink.Name = "HelpLink";
            this.HelpLink.Size = new System.Drawing.Size(250, 13);
            this.HelpLink.TabIndex = 22;
            this.HelpLink.TabStop = true;
            this.HelpLink.Text = "Help";
            this.HelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHelpLinkClicked);
            // 
            // ConnectButton
            // 
            this.ConnectButton.Location = new System.Drawing.Point(15, 122);
            this.ConnectButton.Name = "ConnectButton";
            this.ConnectButton.Size = new System.Drawing.Size(248, 39);
            this.ConnectButton.TabIndex = 21;
            this.ConnectButton.Text = "Connect";
            this.ConnectButton.UseVisualStyleBackColor = true;
            this.ConnectButton.Click += new System.EventHandler(this.OnConnectClick);
            // 
            // ApiKeyBox
            // 
            this.ApiKeyBox.Location = new System.Drawing.Point(113, 83);
            this.ApiKeyBox.Name = "ApiKeyBox";
            this.ApiKeyBox.PasswordChar = '*';
            this.ApiKeyBox.Size = new System.Drawing.Size(150, 20);
            this.ApiKeyBox.TabIndex = 5;
            // 
            // ApiKeyLabel
            // 
            this.ApiKeyLabel.AutoSize = true;
            this.ApiKeyLabel.Location = new System.Drawing.Point(12, 86);
            this.ApiKeyLabel.Name = "ApiKeyLabel";
            this.ApiKeyLabel.Size = new System.Drawing.Size(69, 13);
            this.ApiKeyLabel.TabIndex = 4;
            this.ApiKeyLabel.Text = "API Key";
            // 
            // ApiSecretBox
            // 
            this.ApiSecretBox.Location = new System.Drawing.Point(113, 57);
            this.ApiSecretBox.Name = "ApiSecretBox";
            this.ApiSecretBox.Size = new System.Drawing.Size(150, 20);
            this.ApiSecretBox.TabIndex = 3;
            // 
            // ApiSecretLabel
            // 
            this.ApiSecretLabel.AutoSize = true;
            this.ApiSecretLabel.Location = new System.Drawing.Point(12, 60);
            this.ApiSecretLabel.Name = "ApiSecretLabel";
            this.ApiSecretLabel.Size = new System.Drawing.Size(55, 13);
            this.ApiSecretLabel.TabIndex = 2;
            this.ApiSecretLabel.Text = "API Secret";
            // 
            // SymbolBox
            // 
            this.SymbolBox.Location = new System.Drawing.Point(113, 31);
            this.SymbolBox.Name = "SymbolBox";
            this.SymbolBox.Size = new System.Drawing.Size(150, 20);
            this.SymbolBox.TabIndex = 1;
            // 
            // SymbolLabel
            // 
            this.SymbolLabel.AutoSize = true;
            this.SymbolLabel.Location = new System.Drawing.Point(12, 34);
            this.SymbolLabel.Name = "SymbolLabel";
            this.SymbolLabel.Size = new System.Drawing.Size(95, 13);
            this.SymbolLabel.TabIndex = 0;
            this.SymbolLabel.Text = "Symbol";
            // 
            // ControlGroup
            // 
            this.ControlGroup.Controls.Add(this.BuyButton);
            this.ControlGroup.Controls.Add(this.SellButton);
            this.ControlGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ControlGroup.Enabled = false;
            this.ControlGroup.Location = new System.Drawing.Point(0, 0);
            this.ControlGroup.Name = "ControlGroup";
            this.ControlGroup.Size = new System.Drawing.Size(279, 74);
            this.ControlGroup.TabIndex = 0;
            this.ControlGroup.TabStop = false;
            this.ControlGroup.Text = "Control";
            // 
            // BuyButton
            // 
            this.BuyButton.Location = new System.Drawing.Point(143, 15);
            this.BuyButton.Name = "BuyButton";
            this.BuyButton.Size = new System.Drawing.Size(125, 51);
            this.BuyButton.TabIndex = 1;
            this.BuyButton.Text = "Buy";
            this.BuyButton.UseVisualStyleBackColor = true;
            this.BuyButton.Click += new System.EventHandler(this.OnBuyClick);
            // 
            // SellButton
            // 
            this.SellButton.Location = new System.Drawing.Point(12, 15);
            this.SellButton.Name = "SellButton";
            this.SellButton.Size = new System.Drawing.Size(125, 51);
            this.SellButton.TabIndex = 0;
            this.SellButton.Text = "Sell";
            this.SellButton.UseVisualStyleBackColor = true;
            this.SellButton.Click += new System.EventHandler(this.OnSellClick);
            // 
            // RightSplit
            // 
            this.RightSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RightSplit.Location = new System.Drawing.Point(0, 0);
            this.RightSplit.Name = "RightSplit";
            // 
            // RightSplit.Panel1
            // 
            this.RightSplit.Panel1.Controls.Add(this.OrdersGroup);
            // 
            // RightSplit.Panel2
            // 
            this.RightSplit.Panel2.Controls.Add(this.BookGroup);
            this.RightSplit.Size = new System.Drawing.Size(926, 273);
            this.RightSplit.SplitterDistance = 701;
            this.RightSplit.TabIndex = 0;
            // 
            // OrdersGroup
            // 
            this.OrdersGroup.Controls.Add(this.OrdersSplit);
            this.OrdersGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OrdersGroup.Enabled = false;
            this.OrdersGroup.Location = new System.Drawing.Point(0, 0);
            this.OrdersGroup.Name = "OrdersGroup";
            this.OrdersGroup.Size = new System.Drawing.Size(701, 273);
            this.OrdersGroup.TabIndex = 0;
            this.OrdersGroup.TabStop = false;
            this.OrdersGroup.Text = "Orders";
            // 
            // OrdersSplit
            // 
            this.OrdersSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OrdersSplit.Location = new System.Drawing.Point(3, 16);
            this.OrdersSplit.Name = "OrdersSplit";
            // 
            // OrdersSplit.Panel1
            // 
            this.OrdersSplit.Panel1.Controls.Add(this.OrdersGrid);
            // 
            // OrdersSplit.Panel2
            // 
            this.OrdersSplit.Panel2.Controls.Add(this.PositionsSplit);
            this.OrdersSplit.Size = new System.Drawing.Size(695, 254);
            this.OrdersSplit.SplitterDistance = 130;
            this.OrdersSplit.TabIndex = 0;
            // 
            // OrdersGrid
            // 
            this.OrdersGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.OrdersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.OrdersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SideColumn});
            this.OrdersGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OrdersGrid.Location = new System.Drawing.Point(0, 0);
            this.OrdersGrid.Name = "OrdersGrid";
            this.OrdersGrid.RowHeadersVisible = false;
            this.OrdersGrid.Size = new System.Drawing.Size(130, 254);
            this.OrdersGrid.TabIndex = 2;
            this.OrdersGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnOrdersGridKeyDown);
            // 
            // SideColumn
            // 
            this.SideColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.SideColumn.FillWeight = 80F;
            this.SideColumn.HeaderText = "Side";
            this.SideColumn.Name = "SideColumn";
            this.SideColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // PositionsSplit
            // 
            this.PositionsSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PositionsSplit.Location = new System.Drawing.Point(0, 0);
            this.PositionsSplit.Name = "PositionsSplit";
            // 
            // PositionsSplit.Panel1
            // 
            this.PositionsSplit.Panel1.Controls.Add(this.PositionsGrid);
            // 
            // PositionsSplit.Panel2
            // 
            this.PositionsSplit.Panel2.Controls.Add(this.MarginLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.PnlLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.IndicatorLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.HighLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.LowLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.VolumeLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.SpreadLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.DepthLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.UpdatedLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.EquityLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.BalanceLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.StartButton);
            this.PositionsSplit.Panel2.Controls.Add(this.StopButton);
            this.PositionsSplit.Panel2.Controls.Add(this.ClearButton);
            this.PositionsSplit.Panel2.Controls.Add(this.RefreshButton);
            this.PositionsSplit.Panel2.Controls.Add(this.IntervalBox);
            this.PositionsSplit.Panel2.Controls.Add(this.IntervalLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.AmountBox);
            this.PositionsSplit.Panel2.Controls.Add(this.AmountLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.AutoCheck);
            this.PositionsSplit.Panel2.Controls.Add(this.ShortCheck);
            this.PositionsSplit.Panel2.Controls.Add(this.PriceLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.QuantityLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.TotalLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.StatusLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.MarketLabel);
            this.PositionsSplit.Panel2.Controls.Add(this.HeaderLabel);
            this.PositionsSplit.Size = new System.Drawing.Size(561, 254);
            this.PositionsSplit.SplitterDistance = 131;
            this.PositionsSplit.TabIndex = 0;
            // 
            // PositionsGrid
            // 
            this.PositionsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.PositionsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.PositionsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PositionTypeColumn});
            this.PositionsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PositionsGrid.Location = new System.Drawing.Point(0, 0);
            this.PositionsGrid.Name = "PositionsGrid";
            this.PositionsGrid.RowHeadersVisible = false;
            this.PositionsGrid.Size = new System.Drawing.Size(131, 254);
            this.PositionsGrid.TabIndex = 3;
            this.PositionsGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPositionsGridKeyDown);
            // 
            // PositionTypeColumn
            // 
            this.PositionTypeColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.PositionTypeColumn.FillWeight = 80F;
            this.PositionTypeColumn.HeaderText = "Type";
            this.PositionTypeColumn.Name = "PositionTypeColumn";
            this.PositionTypeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // BalanceLabel
            // 
            this.BalanceLabel.AutoSize = true;
            this.BalanceLabel.Location = new System.Drawing.Point(13, 231);
            this.BalanceLabel.Name = "BalanceLabel";
            this.BalanceLabel.Size = new System.Drawing.Size(131, 13);
            this.BalanceLabel.TabIndex = 51;
            this.BalanceLabel.Text = "Balance";
            // 
            // StartButton
            // 
            this.StartButton.Location = new System.Drawing.Point(276, 121);
            this.StartButton.Name = "StartButton";
            this.StartButton.Size = new System.Drawing.Size(147, 32);
            this.StartButton.TabIndex = 46;
            this.StartButton.Text = "Start";
            this.StartButton.UseVisualStyleBackColor = true;
            this.StartButton.Click += new System.EventHandler(this.BtnStart_Click);
            // 
            // StopButton
            // 
            this.StopButton.Location = new System.Drawing.Point(276, 83);
            this.StopButton.Name = "StopButton";
            this.StopButton.Size = new System.Drawing.Size(147, 32);
            this.StopButton.TabIndex = 45;
            this.StopButton.Text = "Stop";
            this.StopButton.UseVisualStyleBackColor = true;
            this.StopButton.Click += new System.EventHandler(this.OnStopClick);
            // 
            // ClearButton
            // 
            this.ClearButton.Enabled = false;
            this.ClearButton.Location = new System.Drawing.Point(276, 44);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(147, 32);
            this.ClearButton.TabIndex = 44;
            this.ClearButton.Text = "Clear";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.OnClearClick);
            // 
            // RefreshButton
            // 
            this.RefreshButton.Location = new System.Drawing.Point(276, 3);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(147, 32);
            this.RefreshButton.TabIndex = 43;
            this.RefreshButton.Text = "Refresh";
            this.RefreshButton.UseVisualStyleBackColor = true;
            this.RefreshButton.Click += new System.EventHandler(this.OnRefreshClickAsync);
            // 
            // IntervalBox
            // 
            this.IntervalBox.Location = new System.Drawing.Point(370, 215);
            this.IntervalBox.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.IntervalBox.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.IntervalBox.Name = "IntervalBox";
            this.IntervalBox.Size = new System.Drawing.Size(50, 20);
            this.IntervalBox.TabIndex = 42;
            this.IntervalBox.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // IntervalLabel
            // 
            this.IntervalLabel.AutoSize = true;
            this.IntervalLabel.Location = new System.Drawing.Point(273, 217);
            this.IntervalLabel.Name = "IntervalLabel";
            this.IntervalLabel.Size = new System.Drawing.Size(96, 13);
            this.IntervalLabel.TabIndex = 41;
            this.IntervalLabel.Text = "Interval";
            // 
            // AmountBox
            // 
            this.AmountBox.Location = new System.Drawing.Point(338, 189);
            this.AmountBox.Name = "AmountBox";
            this.AmountBox.Size = new System.Drawing.Size(82, 20);
            this.AmountBox.TabIndex = 40;
            // 
            // AmountLabel
            // 
            this.AmountLabel.AutoSize = true;
            this.AmountLabel.Location = new System.Drawing.Point(273, 192);
            this.AmountLabel.Name = "AmountLabel";
            this.AmountLabel.Size = new System.Drawing.Size(67, 13);
            this.AmountLabel.TabIndex = 39;
            this.AmountLabel.Text = "Amount";
            // 
            // AutoCheck
            // 
            this.AutoCheck.AutoSize = true;
            this.AutoCheck.Location = new System.Drawing.Point(276, 166);
            this.AutoCheck.Name = "AutoCheck";
            this.AutoCheck.Size = new System.Drawing.Size(121, 17);
            this.AutoCheck.TabIndex = 35;
            this.AutoCheck.Text = "Auto";
            this.AutoCheck.UseVisualStyleBackColor = true;
            // 
            // ShortCheck
            // 
            this.ShortCheck.AutoSize = true;
            this.ShortCheck.Location = new System.Drawing.Point(16, 208);
            this.ShortCheck.Name = "ShortCheck";
            this.ShortCheck.Size = new System.Drawing.Size(169, 17);
            this.ShortCheck.TabIndex = 12;
            this.ShortCheck.Text = "Short";
            this.ShortCheck.UseVisualStyleBackColor = true;
            // 
            // PriceLabel
            // 
            this.PriceLabel.AutoSize = true;
            this.PriceLabel.Location = new System.Drawing.Point(13, 135);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(105, 13);
            this.PriceLabel.TabIndex = 10;
            this.PriceLabel.Text = "Price";
            // 
            // QuantityLabel
            // 
            this.QuantityLabel.AutoSize = true;
            this.QuantityLabel.Location = new System.Drawing.Point(13, 109);
            this.QuantityLabel.Name = "QuantityLabel";
            this.QuantityLabel.Size = new System.Drawing.Size(116, 13);
            this.QuantityLabel.TabIndex = 8;
            this.QuantityLabel.Text = "Quantity";
            // 
            // TotalLabel
            // 
            this.TotalLabel.AutoSize = true;
            this.TotalLabel.Location = new System.Drawing.Point(13, 83);
            this.TotalLabel.Name = "TotalLabel";
            this.TotalLabel.Size = new System.Drawing.Size(136, 13);
            this.TotalLabel.TabIndex = 6;
            this.TotalLabel.Text = "Total";
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.Location = new System.Drawing.Point(13, 57);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(156, 13);
            this.StatusLabel.TabIndex = 4;
            this.StatusLabel.Text = "Status";
            // 
            // MarketLabel
            // 
            this.MarketLabel.AutoSize = true;
            this.MarketLabel.Location = new System.Drawing.Point(13, 31);
            this.MarketLabel.Name = "MarketLabel";
            this.MarketLabel.Size = new System.Drawing.Size(125, 13);
            this.MarketLabel.TabIndex = 2;
            this.MarketLabel.Text = "Market";
            // 
            // HeaderLabel
            // 
            this.HeaderLabel.AutoSize = true;
            this.HeaderLabel.Location = new System.Drawing.Point(13, 5);
            this.HeaderLabel.Name = "HeaderLabel";
            this.HeaderLabel.Size = new System.Drawing.Size(148, 13);
            this.HeaderLabel.TabIndex = 0;
            this.HeaderLabel.Text = "Market data";
            // 
            // BookGroup
            // 
            this.BookGroup.Controls.Add(this.BookGrid);
            this.BookGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BookGroup.Enabled = false;
            this.BookGroup.Location = new System.Drawing.Point(0, 0);
            this.BookGroup.Name = "BookGroup";
            this.BookGroup.Size = new System.Drawing.Size(221, 273);
            this.BookGroup.TabIndex = 2;
            this.BookGroup.TabStop = false;
            this.BookGroup.Text = "Order book";
            // 
            // BookGrid
            // 
            this.BookGrid.AllowUserToAddRows = false;
            this.BookGrid.AllowUserToDeleteRows = false;
            this.BookGrid.AllowUserToResizeColumns = false;
            this.BookGrid.AllowUserToResizeRows = false;
            this.BookGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.BookGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.BookGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.BookGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PriceColumn,
            this.AmountColumn,
            this.TotalColumn});
            this.BookGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BookGrid.Location = new System.Drawing.Point(3, 16);
            this.BookGrid.MultiSelect = false;
            this.BookGrid.Name = "BookGrid";
            this.BookGrid.ReadOnly = true;
            this.BookGrid.RowHeadersVisible = false;
            this.BookGrid.Size = new System.Drawing.Size(215, 254);
            this.BookGrid.TabIndex = 0;
            // 
            // PriceColumn
            // 
            this.PriceColumn.HeaderText = "Price";
            this.PriceColumn.Name = "PriceColumn";
            this.PriceColumn.ReadOnly = true;
            this.PriceColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // AmountColumn
            // 
            this.AmountColumn.HeaderText = "Amount";
            this.AmountColumn.Name = "AmountColumn";
            this.AmountColumn.ReadOnly = true;
            this.AmountColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TotalColumn
            // 
            this.TotalColumn.HeaderText = "Total";
            this.TotalColumn.Name = "TotalColumn";
            this.TotalColumn.ReadOnly = true;
            this.TotalColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // BottomSplit
            // 
            this.BottomSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BottomSplit.Location = new System.Drawing.Point(0, 0);
            this.BottomSplit.Name = "BottomSplit";
            // 
            // BottomSplit.Panel1
            // 
            this.BottomSplit.Panel1.Controls.Add(this.TradesGroup);
            // 
            // BottomSplit.Panel2
            // 
            this.BottomSplit.Panel2.Controls.Add(this.LogGroup);
            this.BottomSplit.Size = new System.Drawing.Size(1209, 298);
            this.BottomSplit.SplitterDistance = 338;
            this.BottomSplit.TabIndex = 0;
            // 
            // TradesGroup
            // 
            this.TradesGroup.Controls.Add(this.TradesGrid);
            this.TradesGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TradesGroup.Enabled = false;
            this.TradesGroup.Location = new System.Drawing.Point(0, 0);
            this.TradesGroup.Name = "TradesGroup";
            this.TradesGroup.Size = new System.Drawing.Size(338, 298);
            this.TradesGroup.TabIndex = 3;
            this.TradesGroup.TabStop = false;
            this.TradesGroup.Text = "Trades";
            // 
            // TradesGrid
            // 
            this.TradesGrid.AllowDrop = true;
            this.TradesGrid.AllowUserToAddRows = false;
            this.TradesGrid.AllowUserToDeleteRows = false;
            this.TradesGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.TradesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TradesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TimeColumn,
            this.TradePriceColumn});
            this.TradesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TradesGrid.Location = new System.Drawing.Point(3, 16);
            this.TradesGrid.Name = "TradesGrid";
            this.TradesGrid.ReadOnly = true;
            this.TradesGrid.RowHeadersVisible = false;
            this.TradesGrid.Size = new System.Drawing.Size(332, 279);
            this.TradesGrid.TabIndex = 0;
            // 
            // TimeColumn
            // 
            this.TimeColumn.HeaderText = "Time";
            this.TimeColumn.Name = "TimeColumn";
            this.TimeColumn.ReadOnly = true;
            this.TimeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TradePriceColumn
            // 
            this.TradePriceColumn.HeaderText = "Price";
            this.TradePriceColumn.Name = "TradePriceColumn";
            this.TradePriceColumn.ReadOnly = true;
            this.TradePriceColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // LogGroup
            // 
            this.LogGroup.Controls.Add(this.LogBox);
            this.LogGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LogGroup.Enabled = false;
            this.LogGroup.Location = new System.Drawing.Point(0, 0);
            this.LogGroup.Name = "LogGroup";
            this.LogGroup.Size = new System.Drawing.Size(867, 298);
            this.LogGroup.TabIndex = 2;
            this.LogGroup.TabStop = false;
            this.LogGroup.Text = "Log";
            // 
            // LogBox
            // 
            this.LogBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LogBox.Location = new System.Drawing.Point(3, 16);
            this.LogBox.Name = "LogBox";
            this.LogBox.Size = new System.Drawing.Size(861, 279);
            this.LogBox.TabIndex = 0;
            this.LogBox.Text = "";
            // 
            // RefreshTimer
            // 
            this.RefreshTimer.Interval = 10000;
            this.RefreshTimer.Tick += new System.EventHandler(this.StartTradingThread);
            // 
            // PollTimer
            // 
            this.PollTimer.Tick += new System.EventHandler(this.StartSaveOnTick);
            // 
            // EquityLabel
            // 
            this.EquityLabel.AutoSize = true;
            this.EquityLabel.Location = new System.Drawing.Point(164, 231);
            this.EquityLabel.Name = "EquityLabel";
            this.EquityLabel.Size = new System.Drawing.Size(19, 13);
            this.EquityLabel.TabIndex = 52;
            this.EquityLabel.Text = "Equity";
            // 
            // UpdatedLabel
            // 
            this.UpdatedLabel.AutoSize = true;
            this.UpdatedLabel.Location = new System.Drawing.Point(13, 183);
            this.UpdatedLabel.Name = "UpdatedLabel";
            this.UpdatedLabel.Size = new System.Drawing.Size(222, 13);
            this.UpdatedLabel.TabIndex = 53;
            this.UpdatedLabel.Text = "Updated";
            // 
            // DepthLabel
            // 
            this.DepthLabel.AutoSize = true;
            this.DepthLabel.Location = new System.Drawing.Point(13, 160);
            this.DepthLabel.Name = "DepthLabel";
            this.DepthLabel.Size = new System.Drawing.Size(72, 13);
            this.DepthLabel.TabIndex = 54;
            this.DepthLabel.Text = "Depth";
            // 
            // SpreadLabel
            // 
            this.SpreadLabel.AutoSize = true;
            this.SpreadLabel.Location = new System.Drawing.Point(164, 135);
            this.SpreadLabel.Name = "SpreadLabel";
            this.SpreadLabel.Size = new System.Drawing.Size(73, 13);
            this.SpreadLabel.TabIndex = 55;
            this.SpreadLabel.Text = "-";
            // 
            // VolumeLabel
            // 
            this.VolumeLabel.AutoSize = true;
            this.VolumeLabel.Location = new System.Drawing.Point(164, 109);
            this.VolumeLabel.Name = "VolumeLabel";
            this.VolumeLabel.Size = new System.Drawing.Size(73, 13);
            this.VolumeLabel.TabIndex = 56;
            this.VolumeLabel.Text = "-";
            // 
            // LowLabel
            // 
            this.LowLabel.AutoSize = true;
            this.LowLabel.Location = new System.Drawing.Point(164, 83);
            this.LowLabel.Name = "LowLabel";
            this.LowLabel.Size = new System.Drawing.Size(28, 13);
            this.LowLabel.TabIndex = 57;
            this.LowLabel.Text = "Low";
            // 
            // HighLabel
            // 
            this.HighLabel.AutoSize = true;
            this.HighLabel.Location = new System.Drawing.Point(164, 57);
            this.HighLabel.Name = "HighLabel";
            this.HighLabel.Size = new System.Drawing.Size(28, 13);
            this.HighLabel.TabIndex = 58;
            this.HighLabel.Text = "High";
            // 
            // IndicatorLabel
            // 
            this.IndicatorLabel.AutoSize = true;
            this.IndicatorLabel.Location = new System.Drawing.Point(164, 31);
            this.IndicatorLabel.Name = "IndicatorLabel";
            this.IndicatorLabel.Size = new System.Drawing.Size(13, 13);
            this.IndicatorLabel.TabIndex = 59;
            this.IndicatorLabel.Text = "-";
            // 
            // PnlLabel
            // 
            this.PnlLabel.AutoSize = true;
            this.PnlLabel.Location = new System.Drawing.Point(167, 5);
            this.PnlLabel.Name = "PnlLabel";
            this.PnlLabel.Size = new System.Drawing.Size(25, 13);
            this.PnlLabel.TabIndex = 60;
            this.PnlLabel.Text = "PnL";
            // 
            // MarginLabel
            // 
            this.MarginLabel.AutoSize = true;
            this.MarginLabel.Location = new System.Drawing.Point(167, 160);
            this.MarginLabel.Name = "MarginLabel";
            this.MarginLabel.Size = new System.Drawing.Size(73, 13);
            this.MarginLabel.TabIndex = 61;
            this.MarginLabel.Text = "-";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1209, 575);
            this.Controls.Add(this.MainSplit);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Portfolio Replacement Form";
            this.Load += new System.EventHandler(this.LoadSettingsIntoGrid);
            this.MainSplit.Panel1.ResumeLayout(false);
            this.MainSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MainSplit)).EndInit();
            this.MainSplit.ResumeLayout(false);
            this.LeftSplit.Panel1.ResumeLayout(false);
            this.LeftSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LeftSplit)).EndInit();
            this.LeftSplit.ResumeLayout(false);
            this.ControlSplit.Panel1.ResumeLayout(false);
            this.ControlSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ControlSplit)).EndInit();
            this.ControlSplit.ResumeLayout(false);
            this.SettingsGroup.ResumeLayout(false);
            this.SettingsGroup.PerformLayout();
            this.ControlGroup.ResumeLayout(false);
            this.RightSplit.Panel1.ResumeLayout(false);
            this.RightSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.RightSplit)).EndInit();
            this.RightSplit.ResumeLayout(false);
            this.OrdersGroup.ResumeLayout(false);
            this.OrdersSplit.Panel1.ResumeLayout(false);
            this.OrdersSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OrdersSplit)).EndInit();
            this.OrdersSplit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OrdersGrid)).EndInit();
            this.PositionsSplit.Panel1.ResumeLayout(false);
            this.PositionsSplit.Panel2.ResumeLayout(false);
            this.PositionsSplit.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PositionsSplit)).EndInit();
            this.PositionsSplit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PositionsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IntervalBox)).EndInit();
            this.BookGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.BookGrid)).EndInit();
            this.BottomSplit.Panel1.ResumeLayout(false);
            this.BottomSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.BottomSplit)).EndInit();
            this.BottomSplit.ResumeLayout(false);
            this.TradesGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TradesGrid)).EndInit();
            this.LogGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
