/*
 * Checks the rules the jobs rest on, using real forms and the real screen: the circle's size and
 * ring, the custom pointer's fallback, what the lens shows, which block the zoom captures, and how
 * keys are treated while quick mode shows. The lens and zoom tests put a Pattern behind them
 * through Ui.Backdrop and look for its marks in the pixels they read back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Pointer.Tests
{
    /// <summary>The rules the jobs rest on: the pointers' geometry, the lens, the zoom capture, the keys.</summary>
    public class RuleTests
    {
        /// <summary>
        /// These are written with FromArgb because Color equality also compares names. Pixels read
        /// back are unnamed, so Color.Red would not equal them even with the same ARGB.
        /// </summary>
        private static readonly Color Red = Color.FromArgb(255, 255, 0, 0);
        private static readonly Color Blue = Color.FromArgb(255, 0, 0, 255);

        /// <summary>
        /// A white bitmap the size of the primary screen with solid rectangles, so each pixel read
        /// back shows which mark, if any, was captured.
        /// </summary>
        private static Bitmap Pattern(params (Color color, Rectangle where)[] marks)
        {
            var pattern = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            using (Graphics graphics = Graphics.FromImage(pattern))
            {
                graphics.Clear(Color.White);
                foreach (var mark in marks) graphics.FillRectangle(new SolidBrush(mark.color), mark.where);
            }
            return pattern;
        }

        [Fact]
        public void CircleIsSizedFromHalfTheMonitorWidthAndCentredOnThePointer()
        {
            Cursor.Position = new Point(10, 10);
            using (var view = new FormPointerView(null))
            {
                int half = Screen.PrimaryScreen.Bounds.Width / 2;
                view.setCircle(20, 50, 255, Color.Red, 0, 0);
                // On a 1920-pixel-wide monitor: half 960, ring 192, line (int)(64 * 0.5) = 32, so
                // the form is 256 square.
                int ring = (int)(half * 20 / 100.0), line = (int)(ring / 3.0 * 0.5);
                Assert.Equal(new Size(ring + 2 * line, ring + 2 * line), view.Size);
                Assert.Equal(Color.Black, view.TransparencyKey);
                var image = (Bitmap)view.Controls.OfType<PictureBox>().Single().Image;
                int centre = (ring + line) / 2;
                // A point on the ring's left side at mid height is red. The centre is not, because
                // the ring is hollow.
                Assert.Equal(Red, image.GetPixel(line, centre));
                Assert.NotEqual(Red, image.GetPixel(centre, centre));

                // A black ring would disappear into the black transparency key, so the key
                // switches to blue.
                view.setCircle(20, 50, 255, Color.Black, 0, 0);
                Assert.Equal(Color.Blue, view.TransparencyKey);
            }
        }

        [Fact]
        public void CustomPointerFallsBackToTheTargetPicture()
        {
            Cursor.Position = new Point(10, 10);
            using (var view = new FormPointerView(null))
            {
                var picture = view.Controls.OfType<PictureBox>().Single();
                var target = (Bitmap)new System.Resources.ResourceManager("Pointer.Properties.Resources", typeof(FormMain).Assembly).GetObject("target");
                // A missing file and an empty path both fall back to the target resource, and the
                // opacity argument still sets the form's Opacity.
                view.setCustomPointer(20, 0.5f, Path.Combine(Path.GetTempPath(), "no-such-picture.png"), true);
                Assert.Equal(target.Size, picture.Image.Size);
                Assert.Equal(target.GetPixel(5, 5), ((Bitmap)picture.Image).GetPixel(5, 5));
                view.setCustomPointer(20, 0.5f, "", true);
                Assert.Equal(target.Size, picture.Image.Size);
                Assert.Equal(0.5, view.Opacity, 2);
            }
        }

        [Fact]
        public void LensShowsTheScreenAroundThePointerEnlargedByMagnification()
        {
            // With the pointer at (200, 200), width 200 and magnification 2, the lens sits at
            // (100, 100). Assuming the virtual screen starts at 0, it shows source x 150 to 250
            // doubled. The red stripe at 220 to 229 appears at screen x 240 to 260, and 228 shows
            // source x 214, which is white.
            using (Ui.Backdrop(Pattern((Red, new Rectangle(220, 0, 10, 400)), (Blue, new Rectangle(0, 220, 400, 10)))))
            using (var lens = new MagnifierGlass(null))
            {
                Cursor.Position = new Point(200, 200);
                lens.ResizeMagnifier(200);
                lens.Magnification = 2f;
                lens.MagnifierOn();
                Ui.Pump(500);
                Assert.Equal(new Point(100, 100), lens.Location);
                using (Bitmap shot = Ui.Screenshot())
                {
                    Assert.Equal(Red, shot.GetPixel(250, 180));
                    Assert.NotEqual(Red, shot.GetPixel(228, 180));
                    Assert.Equal(Blue, shot.GetPixel(180, 250));
                }
                lens.MagnifierOff();
                Assert.False(lens.Visible);
            }
        }

        [Fact]
        public void ZoomCapturesTheBlockAroundThePointerPinnedToTheMonitorEdges()
        {
            int w = Screen.PrimaryScreen.Bounds.Width, h = Screen.PrimaryScreen.Bounds.Height;
            var red = new Rectangle(5 * w / 16 - 8, 3 * h / 8 - 8, 16, 16);
            var blue = new Rectangle(13 * w / 16 - 8, 3 * h / 8 - 8, 16, 16);
            using (Ui.Backdrop(Pattern((Red, red), (Blue, blue))))
            using (var zoom = new FormZoomPointer(null, null, null))
            {
                // Zoom 2 captures a half-width, half-height block around the cursor, pinned to the
                // monitor's edges, and doubles it. Centred, red at 5w/16 lands at w/8. At w/16 the
                // block pins to 0, so red lands at 5w/8. At 15w/16 it pins to w/2, so blue lands
                // at 5w/8.
                foreach (var (cursorX, expected, at) in new[] { (w / 2, Red, w / 8), (w / 16, Red, 5 * w / 8), (15 * w / 16, Blue, 5 * w / 8) })
                {
                    Cursor.Position = new Point(cursorX, h / 2);
                    zoom.resizeZoomValue(2);
                    zoom.setZoomWindow(2);
                    Assert.Equal(expected, zoom.memoryImage.GetPixel(at, h / 4));
                    // Each 16-pixel mark doubles to 32, ending 16 past its centre, so 24 past it
                    // is white.
                    Assert.Equal(Color.FromArgb(255, 255, 255, 255), zoom.memoryImage.GetPixel(at + 24, h / 4));
                    zoom.hideZoomWindow();
                    Ui.Pump(300);
                }
            }
        }

        [Fact]
        public void KeysWhileQuickModeShowsAreIgnoredAndARepeated14KeepsThePointer()
        {
            using (var ui = new Ui())
            {
                // A 14 pressed while the quick-mode pointer shows is ignored, and that pointer
                // still hides by itself. Later, a 14 pressed again keeps the pointer shown.
                ui.Press("8", 50);
                Assert.True(Ui.Pump(500, () => ui.PointerView.Visible));
                ui.Press("14", 50);
                Assert.True(Ui.Pump(1000, () => !ui.PointerView.Visible));
                ui.Press("14", 700);
                Assert.True(ui.PointerView.Visible);
                ui.Press("14", 700);
                Assert.True(ui.PointerView.Visible);
            }
        }
    }
}
