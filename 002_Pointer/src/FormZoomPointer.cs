/*
 * Shows an enlarged snapshot of part of one monitor in a borderless window the size of that
 * monitor, and lets the user draw on it with the left mouse button. resizeZoomValue must run
 * first: it picks the monitor and sets the size, origin and edge thresholds that setZoomWindow
 * then reads. setZoomWindow uses them to copy a block of that monitor into memoryImage and scale
 * it up by the zoom factor. The mouse handlers paint strokes into memoryImage. Escape or
 * hideZoomWindow hides the window and swaps the shown bitmap for a blank one.
 */
namespace Pointer
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    public class FormZoomPointer : Form
    {
        /// <summary>
        /// Set while the left button is held after a press on the picture box; MouseMove draws only
        /// while it is true.
        /// </summary>
        public bool canPaint;
        public bool dragging;
        public Bitmap memoryImage;
        /// <summary>
        /// Monitor list, read again from Screen.AllScreens by each resize or capture call.
        /// </summary>
        public Screen[] sc;
        private int _xPos;
        private int _yPos;
        private int CursorX;
        private int CursorY;
        private int ScreenX;
        private int ScreenY;
        /// <summary>
        /// Last point of the current stroke, in picture-box pixels. These match bitmap pixels
        /// because the box and the image both get the monitor's size.
        /// </summary>
        private Point prevPoint;
        public bool zoomKey;
        public bool zoomMode;
        public int green;
        public int blue;
        public float PenWidth;
        /// <summary>
        /// Edge thresholds in absolute screen coordinates, set by resizeZoomValue. standard is half
        /// a captured block in from the monitor's near edge. thirdStandard is half a block in from
        /// its far edge. semiFinalStandard is where a block flush with the far edge starts.
        /// </summary>
        public int standardX;
        public int thirdStandardX;
        public int semiFinalStandardX;
        public int standardY;
        public int thirdStandardY;
        public int semiFinalStandardY;
        /// <summary>
        /// Top-left corner of the chosen monitor in virtual-screen coordinates; zero when there is
        /// a single monitor.
        /// </summary>
        public int OriginX;
        public int OriginY;
        private Graphics memoryGraphics;
        private Size screenSize;
        public FormZoomCloser zoomCloser;
        public FormPointerView pointerView;
        public FormMain formMain;
        private IContainer components;
        private PictureBox pictureBoxZoomPointer;

        private void FormZoomPointer_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape brings up zoomCloser and leaves zoom mode.
            if (e.KeyCode == Keys.Escape)
            {
                this.zoomCloser.Show();
                this.hideZoomWindow();
                this.formMain.DecidezoomCloserLoc();
                this.zoomMode = false;

                this.hideZoomWindow();
            }
        }

        public bool zoomout = true;
        /// <summary>
        /// Green and blue start at zero, so strokes are pure red until pencleColorPick is called.
        /// </summary>
        public int red = 0xff;
        public bool NotifyFirst = true;
        private FormZoomExit zoomExit = new FormZoomExit();

        /// <summary>
        /// The form starts hidden and minimized, overriding the maximized state set in
        /// InitializeComponent. It first appears when setZoomWindow runs.
        /// </summary>
        public FormZoomPointer(FormPointerView pointerview, FormZoomCloser zoomcloser, FormMain formmain)
        {
            this.InitializeComponent();
            this.Hide();
            this.zoomCloser = zoomcloser;
            this.pointerView = pointerview;
            this.formMain = formmain;
            this.Visible = false;
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Releasing the left button ends the current stroke; the next left press starts a new one.
        /// </summary>
        private void pictureBoxZoomPointer_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.canPaint = false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.dragging = false;
            }
        }

        private void pictureBoxZoomPointer_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.canPaint = true;
                // The stroke starts at the press point, so the first MouseMove draws from here and
                // not from where the previous stroke ended.
                this.prevPoint = e.Location;
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.dragging = true;
                this._xPos = e.Location.X;
                this._yPos = e.Location.Y;
            }
        }

        /// <summary>
        /// These values go into Color.FromArgb at the next stroke, so each must lie in 0 to 255 or
        /// drawing throws. Strokes already drawn keep their colour.
        /// </summary>
        public void pencleColorPick(int r, int g, int b)
        {
            this.red = r;
            this.green = g;
            this.blue = b;
        }

        private void pictureBoxZoomPointer_MouseMove(object sender, MouseEventArgs e)
        {
            // Draws only while a bitmap exists and canPaint was set by a left press on the box.
            if (this.memoryImage != null && ((e.Button == MouseButtons.Left) && this.canPaint))
            {
                using (Graphics graphics = Graphics.FromImage(this.memoryImage))
                using (Pen pen = new Pen(Color.FromArgb(0xff, this.red, this.green, this.blue), this.PenWidth))
                {
                    Console.WriteLine("###158  penwidth => " + this.PenWidth);
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    // Each move adds one segment from the last point. The round caps fill the
                    // joints between consecutive segments, so the stroke looks continuous.
                    graphics.DrawLine(pen, this.prevPoint, e.Location);
                    this.prevPoint = e.Location;
                    this.pictureBoxZoomPointer.Image = this.memoryImage;
                }
            }
        }

        /// <summary>
        /// The width arrives as a whole number of pixels and applies from the next segment drawn.
        /// </summary>
        public void UpdatePenWidth(int _width)
        {
            this.PenWidth = _width;
        }

        /// <summary>
        /// Must run before setZoomWindow with the same scope. scope is the zoom factor and must be
        /// at least 1, since zero divides by zero. Example on a 1920-wide monitor at origin 0 with
        /// scope 2: the block is 960 wide, standardX = 480, thirdStandardX = 1440 and
        /// semiFinalStandardX = 960.
        /// </summary>
        public void resizeZoomValue(int scope)
        {
            Console.WriteLine("resize zoom Value" + scope);
            this.sc = Screen.AllScreens;
            if (this.memoryImage != null)
            {
                this.memoryImage.Dispose();
                this.memoryGraphics.Dispose();
            }
            // With several monitors only the first two are considered: the first if it holds the
            // cursor, otherwise the second.
            if (this.sc.Length == 1)
            {
                this.screenSize = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
                this.OriginX = 0;
                this.OriginY = 0;
            }
            else if (this.sc[0].Bounds.Contains(Control.MousePosition))
            {
                this.screenSize = new Size(this.sc[0].Bounds.Width, this.sc[0].Bounds.Height);
                this.OriginX = this.sc[0].Bounds.Location.X;
                this.OriginY = this.sc[0].Bounds.Location.Y;
            }
            else
            {
                this.screenSize = new Size(this.sc[1].Bounds.Width, this.sc[1].Bounds.Height);
                this.OriginX = this.sc[1].Bounds.Location.X;
                this.OriginY = this.sc[1].Bounds.Location.Y;
            }
            this.ScreenX = this.screenSize.Width;
            this.ScreenY = this.screenSize.Height;
            this.standardX = (this.ScreenX / (scope * 2)) + this.OriginX;
            this.thirdStandardX = ((((scope * 2) - 1) * this.ScreenX) / (scope * 2)) + this.OriginX;
            this.semiFinalStandardX = ((this.ScreenX * (scope - 1)) / scope) + this.OriginX;
            this.standardY = (this.ScreenY / (scope * 2)) + this.OriginY;
            this.thirdStandardY = ((((scope * 2) - 1) * this.ScreenY) / (scope * 2)) + this.OriginY;
            this.semiFinalStandardY = ((this.ScreenY * (scope - 1)) / scope) + this.OriginY;
        }

        /// <summary>
        /// Captures a block 1/scope of the monitor's size. The block is centred on the cursor where
        /// possible and slid back inside the monitor near its edges, then enlarged to fill the
        /// window.
        /// </summary>
        public void setZoomWindow(int scope)
        {
            this.sc = Screen.AllScreens;
            if (this.memoryImage != null)
            {
                this.memoryImage.Dispose();
                this.memoryGraphics.Dispose();
            }
            if (this.sc.Length == 1)
            {
                this.memoryImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            }
            else if (this.sc[0].Bounds.Contains(Control.MousePosition))
            {
                this.memoryImage = new Bitmap(this.sc[0].Bounds.Width, this.sc[0].Bounds.Height);
            }
            else
            {
                this.memoryImage = new Bitmap(this.sc[1].Bounds.Width, this.sc[1].Bounds.Height);
            }
            this.pictureBoxZoomPointer.Image = null;
            this.memoryGraphics = Graphics.FromImage(this.memoryImage);
            this.CursorX = Control.MousePosition.X;
            this.CursorY = Control.MousePosition.Y;
            // Example: a 1920×1080 monitor at scope 2 gives a 960×540 block.
            Size blockRegionSize = new Size(this.screenSize.Width / scope, this.screenSize.Height / scope);
            // On each axis the three ranges cover every cursor position. Near the first edge the
            // block is clamped to the origin, in the middle it is centred on the cursor, and near
            // the far edge it starts at semiFinalStandard. With the numbers above, cursor x 1000
            // copies from 520 to 1480, while x 1700 copies from 960.
            if (this.CursorX < this.standardX)
            {
                if (this.CursorY < this.standardY)
                {
                    this.memoryGraphics.CopyFromScreen(this.OriginX, this.OriginY, 0, 0, blockRegionSize);
                }
                else if ((this.CursorY >= this.standardY) && (this.CursorY <= this.thirdStandardY))
                {
                    // OriginY + CursorY - standardY reduces to CursorY minus half the block
                    // height, because standardY already includes OriginY and the cursor position
                    // is absolute.
                    this.memoryGraphics.CopyFromScreen(this.OriginX, (this.OriginY + this.CursorY) - this.standardY, 0, 0, blockRegionSize);
                }
                else
                {
                    this.memoryGraphics.CopyFromScreen(this.OriginX, this.semiFinalStandardY, 0, 0, blockRegionSize);
                }
            }
            else if ((this.CursorX >= this.standardX) && (this.CursorX <= this.thirdStandardX))
            {
                if (this.CursorY < this.standardY)
                {
                    this.memoryGraphics.CopyFromScreen((this.OriginX + this.CursorX) - this.standardX, this.OriginY, 0, 0, blockRegionSize);
                }
                else if ((this.CursorY >= this.standardY) && (this.CursorY <= this.thirdStandardY))
                {
                    this.memoryGraphics.CopyFromScreen((this.OriginX + this.CursorX) - this.standardX, (this.OriginY + this.CursorY) - this.standardY, 0, 0, blockRegionSize);
                }
                else
                {
                    this.memoryGraphics.CopyFromScreen((this.OriginX + this.CursorX) - this.standardX, this.semiFinalStandardY, 0, 0, blockRegionSize);
                }
            }
            else if (this.CursorX > this.thirdStandardX)
            {
                if (this.CursorY < this.standardY)
                {
                    this.memoryGraphics.CopyFromScreen(this.semiFinalStandardX, this.OriginY, 0, 0, blockRegionSize);
                }
                else if ((this.CursorY >= this.standardY) && (this.CursorY <= this.thirdStandardY))
                {
                    this.memoryGraphics.CopyFromScreen(this.semiFinalStandardX, (this.OriginY + this.CursorY) - this.standardY, 0, 0, blockRegionSize);
                }
                else
                {
                    this.memoryGraphics.CopyFromScreen(this.semiFinalStandardX, this.semiFinalStandardY, 0, 0, blockRegionSize);
                }
            }
            this.memoryGraphics.Dispose();
            // The captured block sits in the bitmap's top-left corner. Scaling the whole bitmap by
            // scope into a monitor-sized target makes that block fill the target and pushes the
            // rest outside it. ResizeImage disposes the old bitmap.
            this.memoryImage = ResizeImage(this.memoryImage, this.screenSize.Width, this.screenSize.Height, this.screenSize.Width * scope, this.screenSize.Height * scope);
            base.Size = this.screenSize;
            this.pictureBoxZoomPointer.Size = new Size(this.screenSize.Width, this.screenSize.Height);
            this.pictureBoxZoomPointer.Image = this.memoryImage;
            // On the first call the window is shown and maximized once, before the placement
            // below.
            if (this.NotifyFirst)
            {
                this.NotifyFirst = false;
                base.Show();
                this.WindowState = FormWindowState.Maximized;
            }
            // With several monitors the window is moved to the chosen monitor's top-left corner in
            // normal state. Its size was already set to that monitor's size above.
            if (this.sc.Length != 1)
            {
                if (this.sc[0].Bounds.Contains(Control.MousePosition))
                {
                    base.Show();
                    this.Location = this.sc[0].Bounds.Location;
                    this.WindowState = FormWindowState.Normal;
                }
                else
                {
                    base.Show();
                    this.WindowState = FormWindowState.Normal;
                    this.Location = this.sc[1].Bounds.Location;
                }
            }
            else
            {
                base.Show();
                this.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// Swaps in a blank monitor-sized bitmap before disposing the one still shown, so
        /// memoryImage does not point at the disposed bitmap; a blank left by an earlier call is
        /// disposed first. The picture box must already hold an image, or the Dispose call throws.
        /// </summary>
        public void hideZoomWindow()
        {
            Console.WriteLine("hide zoom");
            if (this.memoryImage != this.pictureBoxZoomPointer.Image) this.memoryImage.Dispose();
            Screen[] allScreens = Screen.AllScreens;
            if (allScreens.Length == 1)
            {
                this.memoryImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            }
            else if (allScreens[0].Bounds.Contains(Control.MousePosition))
            {
                this.memoryImage = new Bitmap(allScreens[0].Bounds.Width, allScreens[0].Bounds.Height);
            }
            else
            {
                this.memoryImage = new Bitmap(allScreens[1].Bounds.Width, allScreens[1].Bounds.Height);
            }
            this.WindowState = FormWindowState.Minimized;
            this.pictureBoxZoomPointer.Image.Dispose();
            this.Hide();
        }

        /// <summary>
        /// Returns a new original_width × original_height bitmap holding the image stretched to
        /// width × height from the top-left, so anything past the new bitmap's bounds is cut off.
        /// The input image is disposed, so callers must use only the returned bitmap.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int original_width, int original_height, int width, int height)
        {
            Console.WriteLine("resize zoom");
            Rectangle destRect = new Rectangle(0, 0, width, height);
            Bitmap destImage = new Bitmap(original_width, original_height);
            using (Graphics graphics = Graphics.FromImage(destImage))
            {
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    // Mirrored wrapping gives bicubic sampling real pixels past the image border,
                    // so the edges do not fade into a blank fringe.
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            image.Dispose();
            return destImage;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// TransparencyKey makes pixels of exactly Color.DarkRed on this form see-through, so a
        /// stroke in that colour would show whatever is behind the window.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(FormZoomPointer));
            this.pictureBoxZoomPointer = new PictureBox();
            ((ISupportInitialize) this.pictureBoxZoomPointer).BeginInit();
            base.SuspendLayout();
            this.pictureBoxZoomPointer.BackColor = SystemColors.Control;
            this.pictureBoxZoomPointer.Location = new Point(0, 0);
            this.pictureBoxZoomPointer.Margin = new Padding(3, 2, 3, 2);
            this.pictureBoxZoomPointer.Name = "pictureBoxZoomPointer";
            this.pictureBoxZoomPointer.Size = new Size(300, 300);
            this.pictureBoxZoomPointer.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBoxZoomPointer.TabIndex = 0;
            this.pictureBoxZoomPointer.TabStop = false;
            this.pictureBoxZoomPointer.MouseDown += new MouseEventHandler(this.pictureBoxZoomPointer_MouseDown);
            this.pictureBoxZoomPointer.MouseMove += new MouseEventHandler(this.pictureBoxZoomPointer_MouseMove);
            this.pictureBoxZoomPointer.MouseUp += new MouseEventHandler(this.pictureBoxZoomPointer_MouseUp);
            base.AutoScaleDimensions = new SizeF(7f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            base.ClientSize = new Size(10, 10);
            base.ControlBox = false;
            base.Controls.Add(this.pictureBoxZoomPointer);
            this.FormBorderStyle = FormBorderStyle.None;
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.Name = "FormZoomPointer";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = "FormZoomPointer";
            this.TransparencyKey = Color.DarkRed;
            base.WindowState = FormWindowState.Maximized;
            base.KeyDown += new KeyEventHandler(this.FormZoomPointer_KeyDown);
            ((ISupportInitialize) this.pictureBoxZoomPointer).EndInit();
            base.ResumeLayout(false);
        }
    }
}
