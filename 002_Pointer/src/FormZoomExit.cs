/*
 * Shows a borderless, topmost window with a flat exit-image button over a picture box. Clicking
 * the button hides the form and keeps the instance for later display. The button is public, so
 * owners can attach their own handlers.
 */
namespace Pointer {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormZoomExit : Form {
        private IContainer components;
        private PictureBox pictureBoxZoomExit;
        public Button buttonZoomExit;

        public FormZoomExit() {
            this.InitializeComponent();
        }

        private void FormZoomExit_Load(object sender, EventArgs e) {
        }

        public void pictureBoxZoomExit_Click(object sender, EventArgs e) {
        }

        private void buttonZoomExit_Click(object sender, EventArgs e) {
            this.Hide();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pictureBoxZoomExit = new PictureBox();
            this.buttonZoomExit = new Button();
            ((ISupportInitialize) (this.pictureBoxZoomExit)).BeginInit();
            this.SuspendLayout();
            this.pictureBoxZoomExit.BackColor = SystemColors.Desktop;
            this.pictureBoxZoomExit.Dock = DockStyle.Fill;
            this.pictureBoxZoomExit.Location = new Point(0, 0);
            this.pictureBoxZoomExit.Margin = new Padding(3, 2, 3, 2);
            this.pictureBoxZoomExit.Name = "pictureBoxZoomExit";
            this.pictureBoxZoomExit.Size = new Size(106, 102);
            this.pictureBoxZoomExit.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBoxZoomExit.TabIndex = 2;
            this.pictureBoxZoomExit.TabStop = false;
            this.pictureBoxZoomExit.Click += new EventHandler(this.pictureBoxZoomExit_Click);
            this.buttonZoomExit.BackColor = Color.Transparent;
            this.buttonZoomExit.CausesValidation = false;
            this.buttonZoomExit.FlatAppearance.BorderSize = 0;
            this.buttonZoomExit.FlatStyle = FlatStyle.Flat;
            this.buttonZoomExit.Image = Pointer.Properties.Resources.zoom_exit;
            this.buttonZoomExit.Location = new Point(0, 0);
            this.buttonZoomExit.Margin = new Padding(0);
            this.buttonZoomExit.Name = "buttonZoomExit";
            this.buttonZoomExit.Size = new Size(100, 100);
            this.buttonZoomExit.TabIndex = 3;
            this.buttonZoomExit.TabStop = false;
            this.buttonZoomExit.UseVisualStyleBackColor = false;
            this.buttonZoomExit.Click += new EventHandler(this.buttonZoomExit_Click);
            this.AutoScaleDimensions = new SizeF(7f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.WindowText;
            this.ClientSize = new Size(106, 102);
            this.ControlBox = false;
            this.Controls.Add(this.buttonZoomExit);
            this.Controls.Add(this.pictureBoxZoomExit);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormZoomExit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "FormZoomExit";
            this.TopMost = true;
            this.Load += new EventHandler(this.FormZoomExit_Load);
            ((ISupportInitialize) (this.pictureBoxZoomExit)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
