/*
 * Shows a small borderless, topmost window whose flat image button covers a picture box. Hovering
 * swaps the button image between the normal and highlighted resources, and a click hides the form
 * instead of closing it. The button is public, so other code can reach it.
 */
namespace Pointer {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class FormZoomCloser : Form {
        private IContainer components = null;
        public Button buttonZoomCloser;
        private PictureBox pictureBoxZoomCloser;

        public FormZoomCloser() {
            this.InitializeComponent();
            // Reparenting onto the picture box and matching its size lets the button cover it
            // entirely, with the picture box showing through the button's transparent back colour.
            this.buttonZoomCloser.Parent = this.pictureBoxZoomCloser;
            this.buttonZoomCloser.Size = this.pictureBoxZoomCloser.Size;

        }

        public void buttonZoomCloser_MouseClick(object sender, MouseEventArgs e) {
            this.Hide();
        }

        private void buttonZoomCloser_MouseLeave(object sender, EventArgs e) {


            buttonZoomCloser.BackColor = Color.Transparent;
            buttonZoomCloser.Parent = pictureBoxZoomCloser;
            buttonZoomCloser.Image = Pointer.Properties.Resources.Zoom_normal;
            (sender as Button).FlatAppearance.MouseOverBackColor = Color.Transparent;
        }

        private void buttonZoomCloser_MouseEnter(object sender, EventArgs e) {
            buttonZoomCloser.BackColor = Color.Transparent;
            buttonZoomCloser.Parent = pictureBoxZoomCloser;
            buttonZoomCloser.Image = Pointer.Properties.Resources.Zoom_On;
            (sender as Button).FlatAppearance.MouseOverBackColor = Color.Transparent;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.buttonZoomCloser = new System.Windows.Forms.Button();
            this.pictureBoxZoomCloser = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxZoomCloser)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonZoomCloser
            // 
            this.buttonZoomCloser.BackColor = System.Drawing.Color.Transparent;
            this.buttonZoomCloser.CausesValidation = false;
            this.buttonZoomCloser.FlatAppearance.BorderSize = 0;
            this.buttonZoomCloser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonZoomCloser.Image = Pointer.Properties.Resources.Zoom_normal;
            this.buttonZoomCloser.Location = new System.Drawing.Point(0, 0);
            this.buttonZoomCloser.Margin = new System.Windows.Forms.Padding(0);
            this.buttonZoomCloser.Name = "buttonZoomCloser";
            this.buttonZoomCloser.Size = new System.Drawing.Size(253, 107);
            this.buttonZoomCloser.TabIndex = 0;
            this.buttonZoomCloser.TabStop = false;
            this.buttonZoomCloser.UseVisualStyleBackColor = false;
            this.buttonZoomCloser.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonZoomCloser_MouseClick);
            this.buttonZoomCloser.MouseEnter += new System.EventHandler(this.buttonZoomCloser_MouseEnter);
            this.buttonZoomCloser.MouseLeave += new System.EventHandler(this.buttonZoomCloser_MouseLeave);
            // 
            // pictureBoxZoomCloser
            // 
            this.pictureBoxZoomCloser.BackColor = System.Drawing.SystemColors.Desktop;
            this.pictureBoxZoomCloser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxZoomCloser.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxZoomCloser.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pictureBoxZoomCloser.Name = "pictureBoxZoomCloser";
            this.pictureBoxZoomCloser.Size = new System.Drawing.Size(253, 105);
            this.pictureBoxZoomCloser.TabIndex = 1;
            this.pictureBoxZoomCloser.TabStop = false;
            this.pictureBoxZoomCloser.Click += new System.EventHandler(this.buttonZoomCloser_MouseEnter);
            // 
            // FormZoomCloser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.WindowText;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(253, 105);
            this.ControlBox = false;
            this.Controls.Add(this.buttonZoomCloser);
            this.Controls.Add(this.pictureBoxZoomCloser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormZoomCloser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ZoomCloser";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Black;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxZoomCloser)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
