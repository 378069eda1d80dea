/*
 * Shows a borderless, topmost splash window centred on screen with two embedded images, with its
 * black background keyed transparent. The constructor starts a 3-second timer whose tick closes
 * the form.
 */
namespace Pointer {
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;

    public class FormSplashScreen : Form {
        private IContainer components;
        private PictureBox pictureBoxSplashImage;
        private Timer timerToExit;

        public FormSplashScreen() {
            this.InitializeComponent();
            this.timerToExit.Interval = 3000;
            this.timerToExit.Enabled = true;
        }

        private void timerToExit_Tick(object sender, EventArgs e) {
            Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            this.components = new Container();
            this.pictureBoxSplashImage = new PictureBox();
            this.timerToExit = new Timer(this.components);
            ((ISupportInitialize) (this.pictureBoxSplashImage)).BeginInit();
            this.SuspendLayout();
            this.pictureBoxSplashImage.BackColor = Color.Transparent;
            this.pictureBoxSplashImage.BackgroundImage = Properties.Resources.loading_splash;
            this.pictureBoxSplashImage.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBoxSplashImage.Image = Properties.Resources.brivolor_loading_splash;
            this.pictureBoxSplashImage.InitialImage = null;
            this.pictureBoxSplashImage.Location = new Point(0, 0);
            this.pictureBoxSplashImage.Name = "pictureBoxSplashImage";
            this.pictureBoxSplashImage.Size = new Size(438, 213);
            this.pictureBoxSplashImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxSplashImage.TabIndex = 0;
            this.pictureBoxSplashImage.TabStop = false;
            this.timerToExit.Tick += new EventHandler(this.timerToExit_Tick);
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(438, 213);
            this.Controls.Add(this.pictureBoxSplashImage);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(3, 2, 3, 2);
            this.Name = "FormSplashScreen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.TransparencyKey = Color.Black;
            ((ISupportInitialize) (this.pictureBoxSplashImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
