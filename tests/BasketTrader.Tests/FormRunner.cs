using System;
using System.Reflection;
using System.Threading;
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

        public FormRunner()
        {
            var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Form = new Form1();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(30)), "the form did not open");
        }

        public T On<T>(Func<T> read) => (T)Form.Invoke(read);

        public void On(Action act) => Form.Invoke(act);

        public T Get<T>(string name) => On(() => (T)Member(name).GetValue(Form));

        public void Set(string name, object value) => On(() => Member(name).SetValue(Form, value));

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

        public void Dispose() => On(() => Form.Close());
    }
}
