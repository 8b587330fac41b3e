using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BasketTrader.Tests
{
    /// <summary>
    /// Runs a Form1 as the program does (its own UI thread and message loop) and reaches its private members.
    /// </summary>
    sealed class FormRunner : IDisposable
    {
        public Form1 Form { get; private set; }

        /// <summary>
        /// The form gets its own STA thread and message loop. The constructor blocks until Shown,
        /// for up to 30 s, so callers can Invoke at once.
        /// </summary>
        public FormRunner()
        {
            var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                // Off, so that creating the form installs no WinForms context over the FormContext
                // set next.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                Form = new Form1();
                SynchronizationContext.SetSynchronizationContext(new FormContext(Form));
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            // Background, so a form that never closes does not keep the test process alive.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(30)), "the form did not open");
        }

        /// <summary>
        /// Form.Invoke runs the delegate on the UI thread and blocks until it ends. An exception
        /// thrown there reaches the caller.
        /// </summary>
        public T On<T>(Func<T> read) => (T)Form.Invoke(read);

        public void On(Action act) => Form.Invoke(act);

        /// <summary>
        /// Only instance fields are found, not properties. A wrong name gives a null FieldInfo and
        /// so a NullReferenceException.
        /// </summary>
        public T Get<T>(string name) => On(() => (T)Member(name).GetValue(Form));

        public void Set(string name, object value) => On(() => Member(name).SetValue(Form, value));

        /// <summary>
        /// For an async method the result is its Task, which callers cast and wait on.
        /// </summary>
        public object Call(string name, params object[] args) =>
            On(() => typeof(Form1).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Form, args));

        static FieldInfo Member(string name) => typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Waits until the condition, read on the UI thread, holds.</summary>
        public void WaitFor(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!On(condition))
            {
                Assert.True(DateTime.Now < end, "timed out; log: " + Get<RichTextBox>("LogBox").Text);
                Thread.Sleep(100);
            }
        }

        public string Log => On(() => Get<RichTextBox>("LogBox").Text);

        /// <summary>Waits for a message box (a second open form).</summary>
        public Form WaitForMessageBox()
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            Form box;
            // Any open form other than Form counts as the message box. This holds only because
            // tests run one at a time.
            while ((box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form)) == null)
            {
                Assert.True(DateTime.Now < end, "no message box; log: " + Log);
                Thread.Sleep(100);
            }
            return box;
        }

        /// <summary>A form in the state that Connect leaves it in behind the licence check, with the baskets of url.ini.</summary>
        public static FormRunner BehindLicence(string first, string second, bool shortChecked = false, bool autoChecked = false, string amount = "q")
        {
            Assert.NotNull(TestExchange.Instance);
            string ini = Application.StartupPath + "\\url.ini";
            System.IO.File.Delete(ini);
            // The baskets are written before the form exists, so the restore inside
            // LoadSymbolsBehindLicense finds them.
            Win32.WritePrivateProfileString("Trade", "Symbols", first, ini);
            Win32.WritePrivateProfileString("Trade", "Symbols2", second, ini);
            Win32.WritePrivateProfileString("Trade", "Short", shortChecked ? "true" : "false", ini);
            Win32.WritePrivateProfileString("Trade", "Auto", autoChecked ? "true" : "false", ini);
            Win32.WritePrivateProfileString("Trade", "Amount", amount, ini);
            Binance.Init(TestExchange.Key, TestExchange.Secret);
            var ui = new FormRunner();
            ui.On(() => ui.Call("LoadSymbolsBehindLicense"));
            ui.WaitFor(() => !ui.Get<GroupBox>("SettingsGroup").Enabled);
            return ui;
        }

        public void Click(string button) => On(() => Get<Button>(button).PerformClick());

        public void Dispose()
        {
            // Close only a form still open; a test may already have ended the program.
            if (!Form.IsDisposed)
                On(() => Form.Close());
        }
    }

    /// <summary>
    /// Resumes awaits on the form's own thread (Mono's WinForms context posts to the first UI thread of the process).
    /// </summary>
    sealed class FormContext : SynchronizationContext
    {
        readonly Control control;

        public FormContext(Control control) => this.control = control;

        public override void Post(SendOrPostCallback d, object state)
        {
            // Callbacks posted after the form is disposed are dropped, since BeginInvoke on a
            // disposed control throws.
            if (!control.IsDisposed)
                control.BeginInvoke(d, state);
        }

        public override void Send(SendOrPostCallback d, object state) => control.Invoke(d, state);
    }

    /// <summary>The exchange stand-in, started once on the port of the tests' BinanceUrl setting.</summary>
    static class TestExchange
    {
        public const string Key = "test-key", Secret = "test-secret";

        /// <summary>
        /// Started on first use of TestExchange. Tests assert Instance first so the exchange runs
        /// before Binance.Init points at it.
        /// </summary>
        public static readonly BinanceStub.Exchange Instance = Start();

        static BinanceStub.Exchange Start()
        {
            var exchange = new BinanceStub.Exchange(18190, Key, Secret);
            exchange.Start();
            return exchange;
        }

        /// <summary>Makes a call as on a machine whose culture writes a decimal comma.</summary>
        public static async Task<T> InCommaCulture<T>(Func<Task<T>> call)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Awaiting inside the try keeps de-DE for the whole call, so numbers formatted
                // with the current culture come out as, e.g., 40000,37.
                return await call();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
