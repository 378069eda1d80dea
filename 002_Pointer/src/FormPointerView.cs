/*
 * Draws a topmost, borderless overlay that highlights the mouse pointer in one of four modes: a
 * ring, a custom image, a full-screen spotlight, or a magnifier handled by a MagnifierGlass.
 * Callers pick a mode with changeMode and build its image with setCircle, setSpotlight or
 * setCustomPointer, or size the magnifier with setMagnifierProperty. They then call ShowPointer,
 * and later HidePointer. Each set method sizes its image as a percentage of half the width of the
 * screen under the cursor and stores half that size in nRadius. ShowPointer and timer_Tick
 * subtract nRadius from the cursor position to place the image, and each mode uses a
 * TransparencyKey colour so that only the drawn shape stays visible.
 */
namespace Pointer
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class FormPointerView : Form
    {
        /// <summary>
        /// Values stored in pointerMode, which changeMode, ShowPointer, HidePointer and timer_Tick
        /// switch on; any other value matches no case in those switches.
        /// </summary>
        public const int MODE_CIRCLE = 0;
        public const int MODE_CUSTOMPOINTER = 1;
        public const int MODE_SPOTLIGHT = 2;
        public const int MODE_MAGNIFIER = 3;

        /// <summary>
        /// Offset in pixels subtracted from the cursor position to place the pointer image.
        /// setCircle, setSpotlight and setCustomPointer set it, and it stays 0 until one of them
        /// runs.
        /// </summary>
        private int nRadius;
        private int pointerMode;
        private IContainer components;
        private PictureBox picturePointer;
        private Timer timerOn;
        private Timer timerOff;
        private Timer timer;

        /// <summary>
        /// Target spotlight opacity from 0.0 to 1.0, taken from setSpotlight's 0–255 input.
        /// smoothDelta is one tenth of it, so ten fade steps reach it.
        /// </summary>
        private double SpotlightOpacity;
        public bool ChangeSmoothly;
        private double smoothDelta;
        /// <summary>
        /// Counts fade steps: timerOn_Tick raises it toward maxSmoothSteps and timerOff_Tick lowers
        /// it toward 0.
        /// </summary>
        private int smoothStepPosition;
        private const int maxSmoothSteps = 10;

        /// <summary>
        /// When true, ShowPointer moves the cursor to the centre of its screen before showing the
        /// pointer.
        /// </summary>
        public bool StartFromtheCenter = true;

        public MagnifierGlass magnifier;
        /// <summary>
        /// isMagnifierOn and magnifierStaysOnEnabled are only stored and returned by the accessors
        /// below.
        /// </summary>
        private bool isMagnifierOn;
        private bool magnifierStaysOnEnabled = true;
        /// <summary>
        /// The custom pointer image is kept across setCustomPointer calls, so setCircle and
        /// setSpotlight skip it when disposing the picture box's previous image.
        /// </summary>
        private Bitmap customImg;
        /// <summary>
        /// The last ring colour from setCircle. changeMode reads it to choose a transparency key
        /// that differs from the ring.
        /// </summary>
        private Color CircleColor;
        private bool _CursorShown = true;


        public FormPointerView(MagnifierGlass mag)
        {
            this.magnifier = mag;
            this.InitializeComponent();
        }

        /// <summary>
        /// Cursor.Show and Cursor.Hide move a display counter kept by Windows. Returning early on
        /// an unchanged value keeps each show paired with one hide.
        /// </summary>
        public bool CursorShown
        {
            get { return this._CursorShown; }
            set
            {
                if (value == this._CursorShown) return;
                if (value)
                {
                    Cursor.Show();
                }
                else
                {
                    Cursor.Hide();
                }
                this._CursorShown = value;
            }
        }


        public int getPointerMode()
        {
            return this.pointerMode;
        }

        public void setMagnifierStayOnEnabled(bool _value)
        {
            this.magnifierStaysOnEnabled = _value;
        }


        public bool getMagnifierStayOnEnabled()
        {
            return this.magnifierStaysOnEnabled;
        }
        public void setIsMagnifierOn(bool _value)
        {
            this.isMagnifierOn = _value;
        }

        public bool getIsMagnifierOn()
        {
            return this.isMagnifierOn;
        }

        /// <summary>
        /// Places and shows the overlay for the current mode and starts the 30 ms tracking timer
        /// for the ring, spotlight and custom pointer. In magnifier mode it only calls MagnifierOn.
        /// </summary>
        public void ShowPointer(bool _cursorOnOption)
        {
            if (this.StartFromtheCenter)
            {
                if (Screen.AllScreens.Length > 1)
                {
                    // Falls back to the last screen when no screen's bounds contain the cursor.
                    int i = Screen.AllScreens.Length - 1;
                    for (int j = 0; j < Screen.AllScreens.Length; j++)
                    {
                        // Right and Bottom are exclusive edges, so a pointer on a shared edge
                        // belongs to the screen whose Left or Top it is.
                        if ((((Screen.AllScreens[j].Bounds.Left <= Cursor.Position.X) && (Screen.AllScreens[j].Bounds.Right > Cursor.Position.X)) && (Screen.AllScreens[j].Bounds.Top <= Cursor.Position.Y)) && (Screen.AllScreens[j].Bounds.Bottom > Cursor.Position.Y))
                        {
                            i = j;
                            break;
                        }
                    }
                    // Moves the cursor to the centre of the chosen screen: bounds 1920..3840 by
                    // 0..1080 give (2880, 540).
                    Cursor.Position = new Point(((Screen.AllScreens[i].Bounds.Left + Screen.AllScreens[i].Bounds.Right) / 2), ((Screen.AllScreens[i].Bounds.Top + Screen.AllScreens[i].Bounds.Bottom) / 2));

                }
                else
                {
                    // With a single screen the virtual screen is that screen, so this is its
                    // centre.
                    Cursor.Position = new Point(((SystemInformation.VirtualScreen.Left + SystemInformation.VirtualScreen.Right) / 2), ((SystemInformation.VirtualScreen.Top + SystemInformation.VirtualScreen.Bottom) / 2));

                }
            }
            switch (this.pointerMode)
            {
                case MODE_CIRCLE:
                    {
                        // Uses screen coordinates. Subtracting nRadius puts the ring's centre,
                        // drawn nRadius pixels into the bitmap, under the cursor.
                        Point point = Control.MousePosition;
                        point.X -= this.nRadius;
                        point.Y -= this.nRadius;
                        base.Location = point;
                        this.picturePointer.Show();
                        base.Show();
                        this.timer.Enabled = true;
                        break;
                    }
                case MODE_SPOTLIGHT:
                    {
                        // The spotlight form spans every screen, so the cursor is converted to
                        // client coordinates and the red disc is moved instead of the form.
                        Point point = base.PointToClient(Control.MousePosition);
                        point.X -= this.nRadius;
                        point.Y -= this.nRadius;
                        this.picturePointer.Location = point;
                        this.SpotlightOn();
                        this.timer.Enabled = true;
                        base.Visible = true;
                        break;
                    }
                case MODE_MAGNIFIER:
                    {
                        magnifier.MagnifierOn();
                        break;
                    }


                case MODE_CUSTOMPOINTER:
                    {
                        // Only Y is shifted, so the image's left edge sits at the cursor and the
                        // image is centred vertically; timer_Tick later adds 5 pixels to X.
                        Point point = Control.MousePosition;
                        point.Y -= this.nRadius;
                        base.Location = point;
                        this.picturePointer.Show();
                        this.timer.Enabled = true;
                        base.Visible = true;
                        break;
                    }
            }

        }

        /// <summary>
        /// Switches on pointerMode at call time, so it undoes whatever ShowPointer showed for the
        /// current mode.
        /// </summary>
        public void HidePointer()
        {
            switch (this.pointerMode)
            {
                case MODE_CIRCLE:
                    this.timer.Enabled = false;
                    this.picturePointer.Hide();
                    base.Hide();
                    break;

                case MODE_SPOTLIGHT:
                    this.timer.Enabled = false;
                    this.SpotlightOff();
                    base.Visible = false;
                    break;

                case MODE_MAGNIFIER:
                    magnifier.MagnifierOff();
                    break;
                case MODE_CUSTOMPOINTER:
                    this.timer.Enabled = false;
                    this.picturePointer.Hide();
                    base.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Stores the mode and sets BackColor equal to TransparencyKey so the form's background is
        /// see-through. Each mode gets a key colour its drawing does not rely on.
        /// </summary>
        public void changeMode(int mode)
        {
            this.pointerMode = mode;
            switch (mode)
            {
                case MODE_CIRCLE:
                    // Color equality compares the named-colour state as well as ARGB, so a named
                    // Black and an ARGB black are not equal and both are checked. A black ring
                    // gets Blue as its key so the ring itself isn't keyed away.
                    if (this.CircleColor == Color.FromArgb(255, 0, 0, 0) || CircleColor == Color.Black)
                    {
                        this.BackColor = Color.Blue;
                        this.TransparencyKey = Color.Blue;
                    }
                    else
                    {
                        this.BackColor = Color.Black;
                        this.TransparencyKey = Color.Black;

                    }


                    break;

                case MODE_SPOTLIGHT:
                    this.BackColor = Color.Black;
                    this.TransparencyKey = Color.Black;
                    break;
                case MODE_MAGNIFIER:
                    this.BackColor = Color.White;
                    this.TransparencyKey = Color.White;
                    break;

                case MODE_CUSTOMPOINTER:
                    // Any pixel of the custom image that exactly matches Gray also becomes
                    // see-through.
                    this.BackColor = Color.Gray;
                    this.TransparencyKey = Color.Gray;
                    break;
            }
        }

        /// <summary>
        /// _w and _h are overwritten with half the monitor width, and size and thickness are
        /// percentages. For width 1920 with size 20 and thickness 50: ringWidth = 192, lineWidth = 32,
        /// nRadius = 112, the bitmap is 256x256 and the ring's centre sits at 112.
        /// </summary>
        public void setCircle(int size, int thickness, int opacity, Color color, int _w, int _h)
        {
            // Maps the 0–255 input to form opacity: 128 gives about 0.50.
            base.Opacity = opacity / 255.0;
            _w = _h = getWidthContainCursor();


            int ringWidth = (int)((_w * size) / 100.0);
            int ringHeight = (int)((_h * size) / 100.0);
            // The ring's line is thickness percent of a third of the ring width.
            int lineWidth = (int)((ringWidth / 3.0) * (thickness / 100.0));
            this.nRadius = (lineWidth + ringWidth) / 2;
            Bitmap image = new Bitmap(ringWidth + (2 * lineWidth), ringHeight + (2 * lineWidth));
            using (Graphics graphics = Graphics.FromImage(image))
            using (Pen pen = new Pen(color, lineWidth))
            {
                // The rectangle starts lineWidth in from the corner, which leaves room for the
                // pen's width to spread around the ellipse outline.
                graphics.DrawEllipse(pen, new Rectangle(lineWidth, lineWidth, ringWidth - lineWidth, ringHeight - lineWidth));
            }
            base.Size = image.Size;
            this.picturePointer.Size = image.Size;
            this.picturePointer.SizeMode = PictureBoxSizeMode.Zoom;
            Image previous = this.picturePointer.Image;
            this.picturePointer.Image = image;
            // The old bitmap is disposed unless it is customImg, which setCustomPointer keeps for
            // reuse.
            if (previous != null && previous != this.customImg) previous.Dispose();
            this.picturePointer.Location = new Point(0, 0);
            CircleColor = color;
            // Makes the same key choice as changeMode, now that the new colour is known.
            if (this.CircleColor == Color.FromArgb(255, 0, 0, 0) || CircleColor == Color.Black)
            {
                this.BackColor = Color.Blue;
                this.TransparencyKey = Color.Blue;
            }
            else
            {
                this.BackColor = Color.Black;
                this.TransparencyKey = Color.Black;

            }
        }

        /// <summary>
        /// For a 1920-wide screen the base is 960, so size 50 gives a 480 pixel red disc with
        /// nRadius 240. An opacity of 204 gives SpotlightOpacity 0.8 and smoothDelta 0.08.
        /// </summary>
        public void setSpotlight(int size, int opacity, double _maxSize = 600.0)
        {
            int _w = getWidthContainCursor();

            size = (int)(size * _w / 100.0);
            this.nRadius = size / 2;
            // The overlay stays invisible until SpotlightOn applies SpotlightOpacity.
            base.Opacity = 0.0;
            this.SpotlightOpacity = opacity / 255.0;
            this.smoothDelta = this.SpotlightOpacity / maxSmoothSteps;
            Bitmap image = new Bitmap(size, size);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.FillEllipse(Brushes.Red, new Rectangle(0, 0, size, size));
            }
            this.picturePointer.Size = new Size(size, size);
            this.picturePointer.SizeMode = PictureBoxSizeMode.CenterImage;
            Image previous = this.picturePointer.Image;
            this.picturePointer.Image = image;
            if (previous != null && previous != this.customImg) previous.Dispose();
            // The form covers every screen so the dimmed area and the disc can appear anywhere.
            this.setFullScreen();
        }
        /// <summary>
        /// size is a percentage of half the width of the cursor's screen: 30 on a 1920-wide screen
        /// gives 288 for the magnifier.
        /// </summary>
        public void setMagnifierProperty(int size, float magnification)
        {
            int _w = getWidthContainCursor();

            int _width = (int)(size * _w / 100.0);
            Console.WriteLine(" ##415 size1 ==> " + _width);
            Console.WriteLine(" ##416 size ==> " + size);
            Console.WriteLine(" ##417 _Width ==> " + _w);
            magnifier.ResizeMagnifier(_width);
            magnifier.Magnification = magnification;
        }


        /// <summary>
        /// size is scaled the same way, so 20 on a 1920-wide screen gives a 192 pixel square with
        /// nRadius 96. _opacity goes straight to the form as 0.0–1.0.
        /// </summary>
        public void setCustomPointer(int size, float _opacity, string path, bool forceImageReload = false, double _maxSize = 490.0)
        {
            int _w = getWidthContainCursor();

            size = (int)(size * _w / 100.0);

            this.nRadius = size / 2;
            base.Opacity = _opacity;
            this.picturePointer.SizeMode = PictureBoxSizeMode.Zoom;
            this.picturePointer.Size = new Size(size, size);

            // The image is loaded only the first time or when forceImageReload is set; the other
            // calls reuse customImg.
            if ((this.customImg == null) | forceImageReload)
            {
                Bitmap previous = this.customImg;
                // An empty or null path uses the embedded target resource, and so does a file that
                // Bitmap rejects with ArgumentException.
                if ((path == "") | (path == null))
                {
                    this.customImg = new Bitmap(Properties.Resources.target);
                }
                else
                {
                    try
                    {
                        this.customImg = new Bitmap(path);
                    }
                    catch (ArgumentException)
                    {
                        this.customImg = new Bitmap(Properties.Resources.target);
                    }
                }
                // The old custom image is disposed only after its replacement exists, and the
                // picture box takes the new one just below.
                if (previous != null) previous.Dispose();
            }
            this.picturePointer.Image = this.customImg;
            this.picturePointer.Location = new Point(0, 0);
            // Sizing the form to the picture box means the window covers only the image.
            base.Size = this.picturePointer.Size;
        }

        /// <summary>
        /// With Red as the key, the black background shows as a dim layer at SpotlightOpacity and
        /// the red disc becomes a clear hole that follows the cursor.
        /// </summary>
        private void SpotlightOn()
        {
            this.setFullScreen();
            this.TransparencyKey = Color.Red;
            this.ChangeSmoothly = false;
            if (this.ChangeSmoothly)
            {
                this.timerOff.Enabled = false;
                this.timerOn.Enabled = true;
            }
            else
            {
                base.Opacity = this.SpotlightOpacity;
            }
            this.picturePointer.Show();
        }

        /// <summary>
        /// Black becomes the key again and opacity drops to zero, so the whole overlay vanishes
        /// before the disc is hidden.
        /// </summary>
        private void SpotlightOff()
        {
            this.ChangeSmoothly = false;
            if (this.ChangeSmoothly)
            {
                this.timerOn.Enabled = false;
                this.timerOff.Enabled = true;
            }
            else
            {
                this.TransparencyKey = Color.Black;
                base.Opacity = 0.0;
            }
            this.picturePointer.Hide();
        }
        private void FormPointerView_FormClosing(object sender, FormClosingEventArgs e)
        {
            GC.Collect();
        }


        /// <summary>
        /// Each 15 ms tick adds smoothDelta. After ten ticks opacity reaches SpotlightOpacity,
        /// which is 0.8 in the setSpotlight example.
        /// </summary>
        private void timerOn_Tick(object sender, EventArgs e)
        {
            base.Opacity += this.smoothDelta;
            this.smoothStepPosition++;
            if (this.smoothStepPosition == maxSmoothSteps)
            {
                this.timerOn.Enabled = false;
            }
        }

        /// <summary>
        /// Mirrors timerOn_Tick. At step 0 it sets the same end state that SpotlightOff sets
        /// directly.
        /// </summary>
        private void timerOff_Tick(object sender, EventArgs e)
        {
            base.Opacity -= this.smoothDelta;
            this.smoothStepPosition--;
            if (this.smoothStepPosition == 0)
            {
                this.timerOff.Enabled = false;
                this.TransparencyKey = Color.Black;
                base.Opacity = 0.0;
            }
        }

        /// <summary>
        /// Runs every 30 ms while a pointer is shown and repeats ShowPointer's placement, so the
        /// image follows the mouse. Magnifier mode is not handled here.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.pointerMode == MODE_CIRCLE)
            {
                Point point = Control.MousePosition;
                point.X -= this.nRadius;
                point.Y -= this.nRadius;
                base.Location = point;
                this.Invalidate();
            }
            else if (this.pointerMode == MODE_CUSTOMPOINTER)
            {
                Point point = Control.MousePosition;
                point.Y -= this.nRadius;
                point.X += 5; //perceived offset 
                base.Location = point;
                this.Invalidate();
            }
            else if (this.pointerMode == MODE_SPOTLIGHT)
            {
                Point point = base.PointToClient(Control.MousePosition);
                point.X -= this.nRadius;
                point.Y -= this.nRadius;
                this.picturePointer.Location = point;
            }
        }

        /// <summary>
        /// Normal state and a manual start position let Location and ClientSize take effect. For
        /// example, two 1920x1080 screens side by side unite to 3840x1080 at (0, 0).
        /// </summary>
        private void setFullScreen()
        {
            base.StartPosition = FormStartPosition.Manual;
            base.WindowState = FormWindowState.Normal;
            Rectangle desktop = Rectangle.Empty;
            Screen[] allScreens = Screen.AllScreens;
            for (int i = 0; i < allScreens.Length; i++)
            {
                desktop = Rectangle.Union(desktop, allScreens[i].Bounds);
            }
            this.ClientSize = new Size(desktop.Width, desktop.Height);
            base.Location = new Point(desktop.Left, desktop.Top);
        }
        /// <summary>
        /// Returns the height of the tallest screen, or 0 when Screen.AllScreens is empty.
        /// </summary>
        private int getLongestHeight()
        {
            int _result_H = 0;
            foreach (Screen screen in Screen.AllScreens)
            {
                if (_result_H < screen.Bounds.Height)
                {
                    _result_H = screen.Bounds.Height;
                }

            }
            return _result_H;
        }

        /// <summary>
        /// Returns half the width of the first screen whose bounds contain the cursor, so 1920
        /// gives 960. It returns 0 if no screen contains the cursor, which makes every size derived
        /// from it 0.
        /// </summary>
        public int getWidthContainCursor()
        {
            int width = 0;
            foreach (Screen screen in Screen.AllScreens)
            {

                if (screen.Bounds.Contains(Control.MousePosition))
                {
                    width = screen.Bounds.Width;
                    break;
                }

            }

            return width / 2;
        }

        /// <summary>
        /// components owns the three timers, so disposing it also disposes them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a borderless, topmost form that stays out of the taskbar, with Black as both
        /// background and key so it starts see-through. The fade timers tick every 15 ms and the
        /// tracking timer every 30 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.picturePointer = new PictureBox();
            this.timerOn = new Timer(this.components);
            this.timerOff = new Timer(this.components);
            this.timer = new Timer(this.components);
            ((ISupportInitialize)(this.picturePointer)).BeginInit();
            base.SuspendLayout();
            this.picturePointer.BackColor = Color.Transparent;
            this.picturePointer.BackgroundImageLayout = ImageLayout.None;
            this.picturePointer.Cursor = Cursors.Arrow;
            this.picturePointer.InitialImage = null;
            this.picturePointer.Location = new Point(160, 120);
            this.picturePointer.Name = "picturePointer";
            this.picturePointer.Size = new Size(140, 126);
            this.picturePointer.SizeMode = PictureBoxSizeMode.Zoom;
            this.picturePointer.TabIndex = 1;
            this.picturePointer.TabStop = false;
            this.picturePointer.Visible = false;
            this.timerOn.Interval = 15;
            this.timerOn.Tick += new EventHandler(this.timerOn_Tick);
            this.timerOff.Interval = 15;
            this.timerOff.Tick += new EventHandler(this.timerOff_Tick);
            this.timer.Interval = 30;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            base.AutoScaleDimensions = new SizeF(7f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            base.ClientSize = new Size(10, 10);
            base.Controls.Add(this.picturePointer);
            base.FormBorderStyle = FormBorderStyle.None;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormPointerView";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = "PointerView";
            base.TopMost = true;
            this.TransparencyKey = Color.Black;
            base.FormClosing += new FormClosingEventHandler(this.FormPointerView_FormClosing);
            ((ISupportInitialize)(this.picturePointer)).EndInit();
            base.ResumeLayout(false);
        }
    }


}
