using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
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
        public readonly bool SplashSeen;

        public Ui(bool plugged = true, bool keepSettings = false)
        {
            Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();
            if (!keepSettings) Registry.CurrentUser.DeleteSubKeyTree(@"Software\RenmeroTechnology", false);
            Environment.SetEnvironmentVariable("POINTER_RECEIVER", Receiver);
            if (plugged) File.WriteAllText(Receiver, "");
            else File.Delete(Receiver);
            Cursor.Position = new Point(200, 200);
            Form = new FormMain();
            StartState = Form.WindowState;
            // The splash runs a message loop on a thread of its own, and Xlib under Mono fails with
            // two threads at once: nothing here touches the display until the splash has gone.
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 6000 && !(SplashSeen && !Splash()))
            {
                SplashSeen |= Splash();
                System.Threading.Thread.Sleep(50);
            }
            Form.Show();
            Pump(100);
        }

        public FormPointerView PointerView { get { return (FormPointerView)Field("pointerView"); } }
        public MagnifierGlass Magnifier { get { return (MagnifierGlass)Field("magnifier"); } }
        public FormZoomPointer ZoomPointer { get { return (FormZoomPointer)Field("zoomPointer"); } }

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
        public void Raise(string handler, EventArgs args = null, object owner = null)
        {
            owner = owner ?? Form;
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(owner, new object[] { owner, args ?? EventArgs.Empty });
            Pump(50);
        }

        public void Mode(int mode)
        {
            Get<ComboBox>("comboBoxMenu").SelectedIndex = mode;
            Pump(100);
        }

        /// <summary>One report from the receiver, as a user gives it with echo LINE >> $POINTER_RECEIVER.</summary>
        public void Press(string line, int settle = 300)
        {
            File.AppendAllText(Receiver, line + "\n");
            Pump(settle);
        }

        private static bool Splash()
        {
            try
            {
                return Application.OpenForms.OfType<FormSplashScreen>().Any();
            }
            catch (InvalidOperationException)
            {
                return true;
            }
        }

        public static bool Pump(int ms, Func<bool> until = null)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                if (until != null && until()) return true;
                System.Threading.Thread.Sleep(10);
            }
            return until == null || until();
        }

        public static Bitmap Screenshot()
        {
            var shot = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            using (Graphics graphics = Graphics.FromImage(shot))
                graphics.CopyFromScreen(0, 0, 0, 0, shot.Size);
            return shot;
        }

        /// <summary>A full-screen window showing picture, under whatever the test shows next.</summary>
        public static Form Backdrop(Bitmap picture)
        {
            var backdrop = new Form
            {
                FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual,
                Bounds = Screen.PrimaryScreen.Bounds, BackgroundImage = picture, ShowInTaskbar = false
            };
            backdrop.Show();
            Pump(300);
            return backdrop;
        }

        public void Dispose()
        {
            // Quick mode's hide timer must not fire after the receiver is gone.
            Pump(2000, () => Form.IsDisposed || !((Timer)Field("timerHidePointer")).Enabled);
            if (File.Exists(Receiver))
            {
                File.Delete(Receiver);
                Pump(3000, () => Form.IsDisposed || !Get<ComboBox>("comboBoxMenu").Enabled);
            }
            foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => !(f is FormSplashScreen)).ToArray())
                open.Dispose();
        }
    }
}
