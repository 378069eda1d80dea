using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Pointer.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsSplashThenMinimizedFormWithDefaults()
        {
            using (var ui = new Ui(firstStart: true))
            {
                Assert.True(Ui.Pump(2000, () => Application.OpenForms.OfType<FormSplashScreen>().Any()));
                Assert.Equal(FormWindowState.Minimized, ui.StartState);
                Assert.True(Directory.Exists((string)ui.Field("destPath")));
                Assert.Equal(Application.ExecutablePath,
                    Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").GetValue("Pointer"));
                Assert.True(ui.Get<CheckBox>("checkBoxStartUp").Checked);
                Assert.True(ui.Get<CheckBox>("checkBoxZoomPointer").Checked);
                Assert.Equal(3, ui.Form.zoomValue);
                Assert.True(Ui.Pump(4000, () => !Application.OpenForms.OfType<FormSplashScreen>().Any()));
            }
        }
    }
}
