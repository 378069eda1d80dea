/*
 * Checks each job of the program end to end through FormMain: every test opens a window in a using
 * block, acts on it through named controls, private handlers and button reports, and asserts on
 * controls, fields and the open forms. Some state outlives a test: the per-user Run key, the
 * cursor position and the settings that Job11 reads back in a second window. The receiver is
 * unplugged by deleting its file. HidDevice's monitor notices the deletion on its 100 ms poll and
 * raises Removed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Pointer.Tests
{
    /// <summary>One test a job of the Pointer program (../shared/JOBS.md), through FormMain.</summary>
    public class JobTests
    {
        /// <summary>
        /// The per-user autostart key of Windows. Job01 expects the executable's path under the
        /// value "Pointer", and Job10 expects that value to be gone once start-up is unticked.
        /// </summary>
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        [Fact]
        public void Job01_FirstStartShowsSplashThenMinimizedFormWithDefaults()
        {
            using (var ui = new Ui())
            {
                Assert.True(ui.SplashSeen);
                Assert.Equal(FormWindowState.Minimized, ui.StartState);
                // destPath must already exist as a directory after the first start.
                Assert.True(Directory.Exists((string)ui.Field("destPath")));
                Assert.Equal(Application.ExecutablePath, Registry.CurrentUser.OpenSubKey(RunKey).GetValue("Pointer"));
                Assert.True(ui.Get<CheckBox>("checkBoxStartUp").Checked);
                Assert.True(ui.Get<CheckBox>("checkBoxZoomPointer").Checked);
                Assert.Equal(Color.FromArgb(255, 0, 0, 255), ui.Get<Button>("btnCircleColor").BackColor);
                Assert.Equal(3, ui.Form.zoomValue);
                // The splash was seen, but no FormSplashScreen may still be open once the
                // minimized window is up.
                Assert.False(Application.OpenForms.OfType<FormSplashScreen>().Any());
            }
        }

        [Fact]
        public void Job02_NoReceiverShowsPlugInAndDisablesTheSettings()
        {
            // With no receiver the window asks for one, shows the custom picture box with an
            // image, disables the mode menu and Settings, and creates no pointer view at all.
            using (var ui = new Ui(plugged: false))
            {
                Assert.True(ui.Get<Label>("labelInfo").Visible);
                Assert.Equal("Please plug in receiver.", ui.Get<Label>("labelInfo").Text);
                Assert.True(ui.Get<PictureBox>("pictureBoxCustom").Visible);
                Assert.NotNull(ui.Get<PictureBox>("pictureBoxCustom").Image);
                Assert.False(ui.Get<ComboBox>("comboBoxMenu").Enabled);
                Assert.False(ui.Get<Button>("Settings").Enabled);
                Assert.Null(ui.PointerView);
            }
        }

        [Fact]
        public void Job03_ReceiverConnectsThenRemovalDisconnects()
        {
            using (var ui = new Ui())
            {
                // With the receiver present, the settings are usable, the circle panel is shown
                // and the sample has been drawn.
                Assert.True(ui.Get<ComboBox>("comboBoxMenu").Enabled);
                Assert.True(ui.Get<Button>("Settings").Enabled);
                Assert.False(ui.Get<Label>("labelInfo").Visible);
                Assert.True(ui.Get<Panel>("panelCircle").Visible);
                Assert.NotNull(ui.Get<PictureBox>("pictureSample").Image);

                // Deleting the receiver's file unplugs it: the monitor sees the file gone on a 100
                // ms check, turns itself off and raises Removed, so the menu must be disabled well
                // within the 3 s wait.
                File.Delete(Ui.Receiver);
                Assert.True(Ui.Pump(3000, () => !ui.Get<ComboBox>("comboBoxMenu").Enabled));
                Assert.True(ui.Get<Label>("labelInfo").Visible);
                Assert.False(ui.Get<Panel>("panelCircle").Visible);
                // After removal the pointer view is released, not just hidden.
                Assert.Null(ui.PointerView);
                // A display change with no receiver leaves the window as it is.
                ui.Form.SystemEvents_DisplaySettingsChanged(null, EventArgs.Empty);
                Assert.True(ui.Get<Label>("labelInfo").Visible);
            }
        }

        [Fact]
        public void Job04_CircleFollowsThePointerBetweenButtons14And15()
        {
            using (var ui = new Ui())
            {
                var sample = (Bitmap)ui.Get<PictureBox>("pictureSample").Image;
                // Scrolling the size bar to 40 redraws the sample, so a new Image object replaces
                // the one kept above.
                ui.Get<TrackBar>("trackBarCircleSize").Value = 40;
                ui.Raise("trackBarCircleSize_Scroll");
                Assert.NotSame(sample, ui.Get<PictureBox>("pictureSample").Image);
                // The ring's size is kept so the test can later check that following the pointer
                // moves the ring without resizing it.
                Size ring = ui.PointerView.Size;

                ui.Press("14");
                Assert.True(ui.PointerView.Visible);
                int radius = (int)ui.Field("nRadius", ui.PointerView);
                // The ring is centred on the pointer: its top-left sits nRadius up and left of the
                // centre, which is expected at (200, 200).
                Assert.Equal(new Point(200 - radius, 200 - radius), ui.PointerView.Location);
                Cursor.Position = new Point(300, 250);
                // The ring must follow the cursor within half a second. With nRadius 30, for
                // example, moving to (300, 250) puts its top-left at (270, 220).
                Assert.True(Ui.Pump(500, () => ui.PointerView.Location == new Point(300 - radius, 250 - radius)));
                Assert.Equal(ring, ui.PointerView.Size);

                ui.Press("15");
                Assert.False(ui.PointerView.Visible);
                // A 14 with no 15 after it is expected to hide the ring again by itself within two
                // seconds.
                ui.Press("14");
                Assert.True(Ui.Pump(2000, () => !ui.PointerView.Visible));
            }
        }

        [Fact]
        public void Job05_SpotlightDimsTheScreenAroundAClearDisc()
        {
            using (var ui = new Ui())
            {
                ui.Mode(FormMain.MODE_SPOTLIGHT);
                // A spotlight opacity of 200 out of 255 drives both the sample and the live view.
                ui.Get<TrackBar>("trackBarSpotlightOpacity").Value = 200;
                ui.Raise("trackBarOpacity_Scroll");
                var sample = (Bitmap)ui.Get<PictureBox>("pictureSample").Image;
                // The sample's centre is the clear disc, opaque white, while its corner carries
                // alpha 200.
                Assert.Equal(Color.FromArgb(255, 255, 255, 255), sample.GetPixel(sample.Width / 2, sample.Height / 2));
                Assert.Equal(200, sample.GetPixel(2, 2).A);

                ui.Press("14");
                Assert.True(ui.PointerView.Visible);
                // The live spotlight covers the whole primary screen at opacity 200 / 255, about
                // 0.78, compared to two decimals.
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, ui.PointerView.ClientSize);
                Assert.Equal(200 / 255.0, ui.PointerView.Opacity, 2);
                ui.Press("15");
                Assert.False(ui.PointerView.Visible);
            }
        }

        [Fact]
        public void Job06_MagnifierShowsOnAndStaysOnUntilAClick()
        {
            using (var ui = new Ui())
            {
                ui.Mode(FormMain.MODE_MAGNIFIER);
                // The 3x button sets the lens's Magnification and its label together.
                ui.Get<Button>("btnMagnifier3x").PerformClick();
                Assert.Equal(3f, ui.Magnifier.Magnification);
                Assert.Equal("3 x", ui.Get<Label>("labelMagnification").Text);

                ui.Press("14");
                Assert.True(ui.Magnifier.Visible);
                // The lens tick subtracts Width / 2 and Height / 2 from the pointer with integer
                // division, so adding the same halves back gives the pointer exactly, even for an
                // odd width. The pointer is expected at (200, 200).
                Assert.Equal(new Point(200, 200), ui.Magnifier.Location + new Size(ui.Magnifier.Width / 2, ui.Magnifier.Height / 2));
                ui.Press("15");
                Assert.False(ui.Magnifier.Visible);

                // With stay-on ticked, a 15 after 14 no longer hides the lens, even 1.5 s later.
                // Only the five-byte report that the test name calls a click closes it.
                ui.Get<CheckBox>("checkBoxMagnifierStayOn").Checked = true;
                ui.Press("14");
                ui.Press("15", 1500);
                Assert.True(ui.Magnifier.Visible);
                ui.Press("0 0 0 0 10");
                Assert.False(ui.Magnifier.Visible);
            }
        }

        [Fact]
        public void Job07_CustomImageFollowsThePointerAtItsOpacity()
        {
            // A 40 by 40 all-lime picture in the temp folder. It is set as the open dialog's
            // FileName before switching to custom mode.
            string picture = Path.Combine(Path.GetTempPath(), "pointer-tests-custom.png");
            using (var green = new Bitmap(40, 40))
            {
                using (Graphics graphics = Graphics.FromImage(green)) graphics.Clear(Color.Lime);
                green.Save(picture);
            }
            using (var ui = new Ui())
            {
                ((OpenFileDialog)ui.Field("openFileDialog")).FileName = picture;
                ui.Mode(FormMain.MODE_CUSTOMPOINTER);
                // The preview shows the picture at the opacity setting: alpha 127 is about half of
                // 255, and red stays 0 because lime has none.
                Color sample = ((Bitmap)ui.Get<PictureBox>("pictureBoxCustom").Image).GetPixel(20, 20);
                Assert.Equal(127, sample.A);
                Assert.Equal(0, sample.R);
                // The pointer view itself holds the picture at full alpha. Opacity applies to the
                // whole form instead, as RuleTests checks.
                var image = (Bitmap)((PictureBox)ui.Field("picturePointer", ui.PointerView)).Image;
                Assert.Equal(Color.FromArgb(255, 0, 255, 0), image.GetPixel(20, 20));

                ui.Press("14");
                Assert.True(ui.PointerView.Visible);
                // The picture sits 5 pixels right of the pointer, which is expected at x 200.
                Assert.True(Ui.Pump(500, () => ui.PointerView.Left == 200 + 5));
                ui.Press("15");
                Assert.False(ui.PointerView.Visible);
            }
        }

        [Fact]
        public void Job08_ZoomPointerEnlargesTheScreenAndDrawsOnIt()
        {
            using (var ui = new Ui())
            {
                ui.Mode(FormMain.MODE_ZOOMPOINTER);
                // Blue becomes the pen colour for drawing on the zoomed screen, and it is checked
                // after the drag below.
                ui.Get<Button>("buttonBlue").PerformClick();
                // In zoom mode the closer window is shown while the zoom itself is still off.
                var closer = (FormZoomCloser)ui.Field("zoomCloser");
                Assert.True(closer.Visible);

                // Report 8 opens the zoom, hides the closer and shows the exit window.
                ui.Press("8", 1500);
                FormZoomPointer zoom = ui.ZoomPointer;
                Assert.True(zoom.Visible && zoom.zoomMode);
                Assert.False(closer.Visible);
                Assert.True(((FormZoomExit)ui.Field("zoomexit")).Visible);
                // A left-button press at (100, 100), then a move to (300, 100), draws a line into
                // memoryImage, so the midpoint (200, 100) is opaque blue.
                ui.Raise("pictureBoxZoomPointer_MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0), zoom);
                ui.Raise("pictureBoxZoomPointer_MouseMove", new MouseEventArgs(MouseButtons.Left, 0, 300, 100, 0), zoom);
                Assert.Equal(Color.FromArgb(255, 0, 0, 255), zoom.memoryImage.GetPixel(200, 100));

                // A second 8 closes the zoom and brings the closer back, and closeZoom then leaves
                // zoom mode for the circle.
                ui.Press("8");
                Assert.False(zoom.Visible || zoom.zoomMode);
                Assert.True(closer.Visible);
                ui.Raise("closeZoom", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.Equal(FormMain.MODE_CIRCLE, ui.Get<ComboBox>("comboBoxMenu").SelectedIndex);
            }
        }

        [Fact]
        public void Job09_QuickModeMovesToTheNextTickedMode()
        {
            using (var ui = new Ui())
            {
                // With custom pointer, magnifier and zoom unticked, report 8 steps from circle to
                // spotlight. The spotlight shows, then hides within a second, and the next 8 wraps
                // back to circle.
                ui.Get<CheckBox>("checkBoxCustomPointer").Checked = false;
                ui.Get<CheckBox>("checkBoxMagnifier").Checked = false;
                ui.Get<CheckBox>("checkBoxZoomPointer").Checked = false;
                var menu = ui.Get<ComboBox>("comboBoxMenu");
                ui.Press("8", 100);
                Assert.Equal(FormMain.MODE_SPOTLIGHT, menu.SelectedIndex);
                Assert.True(ui.PointerView.Visible);
                Assert.True(Ui.Pump(1000, () => !ui.PointerView.Visible));
                ui.Press("8", 700);
                Assert.Equal(FormMain.MODE_CIRCLE, menu.SelectedIndex);
            }
        }

        [Fact]
        public void Job10_SettingsRelabelTheWindowInTheChosenLanguage()
        {
            using (var ui = new Ui())
            {
                // Choosing language 1 relabels the settings at once, before OK is pressed.
                ui.Get<Button>("Settings").PerformClick();
                Assert.True(ui.Get<Panel>("panelSettings").Visible);
                ui.Get<ComboBox>("comboBoxLanguage").SelectedIndex = 1;
                Assert.Equal("언어", ui.Get<Label>("labelLanguage").Text);
                // OK closes the settings, goes back to the circle panel, and relabels the mode
                // list, the circle labels and the tray menu.
                ui.Get<Button>("buttonOK").PerformClick();
                Assert.False(ui.Get<Panel>("panelSettings").Visible);
                Assert.True(ui.Get<Panel>("panelCircle").Visible);
                Assert.Equal("포인터", ui.Get<ComboBox>("comboBoxMenu").Items[0]);
                Assert.Equal("크기", ui.Get<Label>("labelCircleSize").Text);
                Assert.Equal("종료", ((ToolStripMenuItem)ui.Field("exitToolStripMenuItem")).Text);

                // Unticking start-up removes the Run value instead of blanking it, and
                // checkBoxAlwaysStart is passed to the pointer view as StartFromtheCenter.
                ui.Get<CheckBox>("checkBoxStartUp").Checked = false;
                Assert.Null(Registry.CurrentUser.OpenSubKey(RunKey).GetValue("Pointer"));
                ui.Get<CheckBox>("checkBoxAlwaysStart").Checked = true;
                Assert.True(ui.PointerView.StartFromtheCenter);
                ui.Get<ComboBox>("comboBoxLanguage").SelectedIndex = 0;
                Assert.Equal("Language", ui.Get<Label>("labelLanguage").Text);
            }
        }

        [Fact]
        public void Job11_SettingsWrittenOnDeactivateAreReadBackAtTheNextStart()
        {
            // Each bar goes to its Minimum + 1 and each box is flipped. The next window must then
            // show the same values.
            string[] trackBars = { "trackBarCircleSize", "trackBarCircleThickness", "trackBarCircleOpacity",
                "trackBarSpotlightSize", "trackBarSpotlightOpacity", "trackBarMagnifierSize",
                "trackBarMagnifierMagnification", "trackBarCustomSize", "trackBarCustomOpacity", "trackBarZoomScope" };
            string[] checkBoxes = { "checkBoxSmooth", "checkBoxMagnifierStayOn", "checkBoxAlwaysStart", "checkBoxSpotlight",
                "checkBoxMagnifier", "checkBoxCustomPointer", "checkBoxZoomPointer" };
            using (var first = new Ui())
            {
                first.Mode(FormMain.MODE_MAGNIFIER);
                first.Get<ComboBox>("comboBoxLanguage").SelectedIndex = 2;
                foreach (string name in trackBars) first.Get<TrackBar>(name).Value = first.Get<TrackBar>(name).Minimum + 1;
                foreach (string name in checkBoxes) first.Get<CheckBox>(name).Checked = !first.Get<CheckBox>(name).Checked;
                first.Get<Button>("btnCircleColor").BackColor = Color.FromArgb(255, 10, 20, 30);
                first.Raise("buttonGreen_Click");
                first.Raise("buttonZoomx4_Click");
                ((OpenFileDialog)first.Field("openFileDialog")).FileName = "/tmp/picture.png";
                // Raising FormMain_Deactivate writes the settings that the next window reads back,
                // opened while this one is still alive.
                first.Raise("FormMain_Deactivate");

                using (var next = new Ui(keepSettings: true))
                {
                    Assert.Equal(FormMain.MODE_MAGNIFIER, next.Get<ComboBox>("comboBoxMenu").SelectedIndex);
                    Assert.Equal(2, next.Get<ComboBox>("comboBoxLanguage").SelectedIndex);
                    foreach (string name in trackBars) Assert.Equal(first.Get<TrackBar>(name).Value, next.Get<TrackBar>(name).Value);
                    foreach (string name in checkBoxes) Assert.Equal(first.Get<CheckBox>(name).Checked, next.Get<CheckBox>(name).Checked);
                    // ZoomPointer starts ticked, so after the flip it must read back unticked.
                    Assert.False(next.Get<CheckBox>("checkBoxZoomPointer").Checked);
                    Assert.Equal(Color.FromArgb(255, 10, 20, 30), next.Get<Button>("btnCircleColor").BackColor);
                    // PenColor is compared by ToArgb, because a colour read back can differ from
                    // Color.Green in its name alone.
                    Assert.Equal(Color.Green.ToArgb(), next.Form.PenColor.ToArgb());
                    Assert.Equal(4, next.Form.zoomValue);
                    Assert.Equal("/tmp/picture.png", ((OpenFileDialog)next.Field("openFileDialog")).FileName);
                    // The menu's text is the magnifier mode's name in language 2, so both the mode
                    // and the language came back.
                    Assert.Equal("拡大鏡", next.Get<ComboBox>("comboBoxMenu").Text);
                }
            }
        }

        [Fact]
        public void Job12_ClosingKeepsTheProgramInTheTrayUntilExit()
        {
            using (var ui = new Ui(plugged: false))
            {
                // A user close is cancelled and the window stays alive. Restore brings it back
                // normal and visible, and the tray's Exit then hides it within a second.
                var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                ui.Raise("Form1_FormClosing", closing);
                Assert.True(closing.Cancel);
                Assert.False(ui.Form.IsDisposed);
                ((ToolStripMenuItem)ui.Field("restoreToolStripMenuItem")).PerformClick();
                Assert.Equal(FormWindowState.Normal, ui.Form.WindowState);
                Assert.True(ui.Form.Visible);

                ((ToolStripMenuItem)ui.Field("exitToolStripMenuItem")).PerformClick();
                Assert.True(Ui.Pump(1000, () => !ui.Form.Visible));
            }
        }
    }
}
