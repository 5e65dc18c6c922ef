/*
 * Collects feed names and addresses, one line per feed, and mails them to an address the user
 * types. A folder is walked depth first, its own feeds before those of each subfolder. Send checks
 * that a mail server is configured and asks for the recipient through a dialog built in code. It
 * remembers that address in the settings and sends through SmtpClient with the configured sender,
 * optional credentials and signature. Every failure ends in a message box rather than an escaping
 * exception.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;

namespace WizzRSS
{
    /// <summary>
    /// Shares a feed, or every feed in a folder and its subfolders, by email. The constructor does
    /// all the work: it asks for the recipient and sends one plain text mail.
    /// </summary>
    public class Emailer
    {
        public Emailer(IFeedFolder folder)
        {
            StringBuilder body = new StringBuilder();
            AddFolderFeeds(folder, body);
            Send(folder.Name, body.ToString());
        }

        public Emailer(IFeed feed)
        {
            Send(feed.Name, feed.Name + ": " + feed.Url + Environment.NewLine);
        }

        private void AddFolderFeeds(IFeedFolder folder, StringBuilder body)
        {
            // The COM collections are cast to IFeedsEnum so foreach can walk them. An empty folder
            // tree yields an empty body, which is still sent with the signature.
            foreach (IFeed feed in (IFeedsEnum)folder.Feeds)
            {
                body.Append(feed.Name + ": " + feed.Url + Environment.NewLine);
            }

            foreach (IFeedFolder subFolder in (IFeedsEnum)folder.Subfolders)
            {
                // Subfolders append to the same builder after the parent's feeds. For example,
                // folder A with feed x and subfolder B with feed y gives x's line, then y's.
                AddFolderFeeds(subFolder, body);
            }
        }

        private void Send(string subject, string lines)
        {
            Settings settings = WizzRSS.settings;

            if (String.IsNullOrEmpty(settings.smtpHost))
            {
                MessageBox.Show("Please set up your mail server in Options before sharing by email.", "No Mail Server", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string address = AskAddress(settings.lastEmailAddress);

            // Null means the dialog was cancelled, so nothing is shown and the setting is left
            // unchanged.
            if (address == null)
            {
                return;
            }

            // OK with an empty box is reported apart from Cancel. No other format check happens
            // here; a malformed address fails in MailAddress inside the try below.
            if (address == "")
            {
                MessageBox.Show("Please supply an email address.", "No Address Supplied", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The address is saved before sending, so it is prefilled next time even if the send
            // fails.
            settings.lastEmailAddress = address;

            try
            {
                using (SmtpClient client = new SmtpClient(settings.smtpHost, settings.smtpPort))
                using (MailMessage message = new MailMessage())
                {
                    if (settings.smtpAuthFlag)
                    {
                        client.Credentials = new NetworkCredential(settings.smtpUsername, settings.smtpPassword);
                    }

                    message.From = new MailAddress(settings.smtpFromEmail, settings.smtpFromName);
                    message.To.Add(new MailAddress(address));
                    message.Subject = subject;
                    // Each feed line already ends in a newline, so the extra one leaves a blank
                    // line before the signature.
                    message.Body = lines + Environment.NewLine + settings.smtpSig;

                    client.Send(message);
                }
            }
            catch (Exception ex)
            {
                // Any failure, from building the addresses to the SMTP exchange, is shown to the
                // user and not rethrown.
                MessageBox.Show("The mail could not be sent: " + ex.Message, "Email Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the "Send to" dialog. Returns null when it is cancelled, otherwise the text typed.
        /// </summary>
        private string AskAddress(string lastAddress)
        {
            Form dialog = new Form();
            Label label1 = new Label();
            TextBox Address = new TextBox();
            Button OKButton = new Button();
            Button CanButton = new Button();

            dialog.SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new Point(12, 9);
            label1.Name = "label1";
            label1.Size = new Size(49, 13);
            label1.TabIndex = 0;
            label1.Text = "Send to:";
            Address.Location = new Point(12, 25);
            Address.Name = "Address";
            Address.Size = new Size(285, 20);
            Address.TabIndex = 1;
            Address.Text = lastAddress;
            OKButton.DialogResult = DialogResult.OK;
            OKButton.Location = new Point(75, 51);
            OKButton.Name = "OKButton";
            OKButton.Size = new Size(75, 23);
            OKButton.TabIndex = 2;
            OKButton.Text = "OK";
            OKButton.UseVisualStyleBackColor = true;
            CanButton.DialogResult = DialogResult.Cancel;
            CanButton.Location = new Point(156, 51);
            CanButton.Name = "CanButton";
            CanButton.Size = new Size(75, 23);
            CanButton.TabIndex = 3;
            CanButton.Text = "Cancel";
            CanButton.UseVisualStyleBackColor = true;
            dialog.AcceptButton = OKButton;
            dialog.CancelButton = CanButton;
            dialog.ClientSize = new Size(309, 84);
            dialog.Controls.Add(CanButton);
            dialog.Controls.Add(OKButton);
            dialog.Controls.Add(Address);
            dialog.Controls.Add(label1);
            dialog.FormBorderStyle = FormBorderStyle.FixedSingle;
            dialog.MaximizeBox = false;
            dialog.MinimizeBox = false;
            dialog.Name = "SendTo";
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.Text = "Share via Email";
            dialog.ResumeLayout(false);
            dialog.PerformLayout();

            string result = null;

            // Enter and Escape map to OK and Cancel through AcceptButton and CancelButton. Closing
            // from the title bar also returns Cancel, so result stays null.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                result = Address.Text;
            }

            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here,
            // after Address.Text has been read.
            dialog.Dispose();
            return result;
        }
    }
}
