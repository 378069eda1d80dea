using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Pointer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pointer.Tests
{
    /// <summary>
    /// FormMain as Program.Main creates it, with the receiver stand-in plugged in or not, and the
    /// registry prepared as the README's start command prepares it.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        public static readonly string Receiver = Path.Combine(Path.GetTempPath(), "pointer-tests-receiver");
        public readonly FormMain Form;
        public readonly FormWindowState StartState;

        public Ui(bool plugged = true, bool firstStart = false)
        {
            Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();
            if (firstStart) Registry.CurrentUser.DeleteSubKeyTree(@"Software\RenmeroTechnology", false);
            Environment.SetEnvironmentVariable("POINTER_RECEIVER", Receiver);
            if (plugged) File.WriteAllText(Receiver, "");
            else File.Delete(Receiver);
            Form = new FormMain();
            StartState = Form.WindowState;
            Form.Show();
            Pump(100);
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true).Single();
        }

        public object Field(string name, object owner = null)
        {
            owner = owner ?? Form;
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Runs the handler the designer wires, as the control's event would.</summary>
        public void Raise(string handler)
        {
            MethodInfo method = typeof(FormMain).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            method.Invoke(Form, method.GetParameters().Length == 0 ? null : new object[] { Form, EventArgs.Empty });
            Pump(50);
        }

        /// <summary>One report from the receiver, as a user gives it with echo LINE >> $POINTER_RECEIVER.</summary>
        public void Press(string line, int settle = 300)
        {
            File.AppendAllText(Receiver, line + "\n");
            Pump(settle);
        }

        public static bool Pump(int ms, Func<bool> until = null)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                if (until != null && until()) return true;
                Thread.Sleep(10);
            }
            return until == null || until();
        }

        public void Dispose()
        {
            if (File.Exists(Receiver))
            {
                File.Delete(Receiver);
                Pump(3000, () => !Get<ComboBox>("comboBoxMenu").Enabled);
            }
            Form.Dispose();
        }
    }
}
