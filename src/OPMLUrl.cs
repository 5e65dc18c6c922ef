/*
 * Shows a fixed-size dialog with one text box; OK and Cancel close it through their DialogResult
 * values, so no click handlers are needed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WizzRSS
{
    /// <summary>
    /// Asks for the address of an OPML file. The caller reads UrlText after an OK result.
    /// </summary>
    public class OPMLUrl : Form
    {
        private Label label1;
        public TextBox UrlText;
        private Button OKButton;
        private Button CanButton;

        public OPMLUrl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.UrlText = new TextBox();
            this.OKButton = new Button();
            this.CanButton = new Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Address of the OPML file";
            this.UrlText.Location = new Point(12, 25);
            this.UrlText.Name = "UrlText";
            this.UrlText.Size = new Size(300, 20);
            this.UrlText.TabIndex = 1;
            this.OKButton.DialogResult = DialogResult.OK;
            this.OKButton.Location = new Point(86, 51);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.TabIndex = 2;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.CanButton.DialogResult = DialogResult.Cancel;
            this.CanButton.Location = new Point(167, 51);
            this.CanButton.Name = "CanButton";
            this.CanButton.Size = new Size(75, 23);
            this.CanButton.TabIndex = 3;
            this.CanButton.Text = "Cancel";
            this.CanButton.UseVisualStyleBackColor = true;
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CanButton;
            this.ClientSize = new Size(324, 84);
            this.Controls.Add(this.CanButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.UrlText);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OPMLUrl";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Import OPML from a URL";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
