namespace Pointer
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Round borderless topmost lens that follows the pointer. It shows a capture of the screen,
    /// taken while the lens is hidden so that it never magnifies itself, enlarged by Magnification
    /// around the lens centre.
    /// </summary>
    public class MagnifierGlass : Form
    {
        public float Magnification = 2.0f;
        public FormMain formMain;
        private Bitmap screenImage;
        private Rectangle screenBounds;
        private IContainer components;
        private Timer timer;

        public MagnifierGlass(FormMain formmain)
        {
            this.formMain = formmain;
            this.InitializeComponent();
        }

        public void MagnifierOn()
        {
            // A lens already shown keeps panning over the capture it has.
            if (!base.Visible)
            {
                this.screenBounds = SystemInformation.VirtualScreen;
                if (this.screenImage != null)
                {
                    this.screenImage.Dispose();
                }
                this.screenImage = new Bitmap(this.screenBounds.Width, this.screenBounds.Height);
                using (Graphics graphics = Graphics.FromImage(this.screenImage))
                {
                    graphics.CopyFromScreen(this.screenBounds.Location, Point.Empty, this.screenBounds.Size);
                }
            }
            this.timer_Tick(this, EventArgs.Empty);
            base.Show();
            this.timer.Enabled = true;
        }

        public void MagnifierOff()
        {
            this.timer.Enabled = false;
            base.Hide();
        }

        /// <summary>
        /// The lens is width pixels across; the region outside the circle is cut away.
        /// </summary>
        public void ResizeMagnifier(int width)
        {
            base.Size = new Size(width, width);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(0, 0, width, width);
            base.Region = new Region(path);
        }

        /// <summary>
        /// false while the pointer is over the main window, so the settings stay usable above the
        /// lens; true when it leaves.
        /// </summary>
        public void FilpLayerdValue(bool layered)
        {
            base.TopMost = layered;
        }

        /// <summary>
        /// Every 30 ms the lens centre moves to the pointer.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            Point point = Control.MousePosition;
            point.X -= base.Width / 2;
            point.Y -= base.Height / 2;
            base.Location = point;
            this.Invalidate();
        }

        /// <summary>
        /// The square of the capture Width / Magnification across, centred on the lens centre,
        /// fills the lens. With width 200 and magnification 2, the 100 pixels around the pointer.
        /// </summary>
        private void MagnifierGlass_Paint(object sender, PaintEventArgs e)
        {
            if (this.screenImage == null)
            {
                return;
            }
            float side = base.Width / this.Magnification;
            float x = base.Left + base.Width / 2 - this.screenBounds.Left - side / 2;
            float y = base.Top + base.Height / 2 - this.screenBounds.Top - side / 2;
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            e.Graphics.DrawImage(this.screenImage, new RectangleF(0, 0, base.Width, base.Height),
                new RectangleF(x, y, side, side), GraphicsUnit.Pixel);
            using (Pen pen = new Pen(Color.Black, 2))
            {
                e.Graphics.DrawEllipse(pen, 1, 1, base.Width - 2, base.Height - 2);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.timer = new Timer(this.components);
            base.SuspendLayout();
            this.timer.Interval = 30;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            this.BackColor = Color.White;
            base.ClientSize = new Size(10, 10);
            this.DoubleBuffered = true;
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "MagnifierGlass";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = "MagnifierGlass";
            base.TopMost = true;
            base.Paint += new PaintEventHandler(this.MagnifierGlass_Paint);
            base.ResumeLayout(false);
        }
    }
}
