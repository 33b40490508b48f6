/*
 * Lets the user write a message with a subject, a rich text body and attached files, and submit it
 * to a ticket. A new ticket is created first when none was given. On submit, the body is saved as
 * Message.rtf and any attachments are zipped into Attachments.zip in a TMP folder under the
 * startup path. The message record is then created, the RTF and zip are uploaded in that order,
 * and each file that uploads is copied into an archive folder under restFuncs.Archive. A loading
 * window runs on its own thread for the whole submit and is interrupted on each way out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using TXTextControl;

namespace SelvoTia
{
    public class SelvoTiaNewMessageForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.TextBox textBoxSubject;
        private TXTextControl.ButtonBar buttonBarForTextControl;
        private TXTextControl.TextControl textControl;
        private System.Windows.Forms.Label labelAttachments;
        private System.Windows.Forms.ComboBox comboBoxAttachments;
        private System.Windows.Forms.Button buttonAddAttachment;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonSubmit;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.OpenFileDialog openFileDialog;

        SelvoTiaRestFuncs restFuncs;
        /// <summary>
        /// Null means Submit must create a ticket first. Once created, its id is kept here.
        /// </summary>
        string ticketId;
        /// <summary>
        /// Never empty. It holds the "---" placeholder whenever no file is chosen, and
        /// areAttachments tells a real list from the placeholder.
        /// </summary>
        BindingList<string> filesToAttach;
        bool areAttachments;

        Thread t;
        ThreadStart ts;

        private void InitializeComponent()
        {
            this.labelSubject = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.buttonBarForTextControl = new TXTextControl.ButtonBar();
            this.textControl = new TXTextControl.TextControl();
            this.labelAttachments = new System.Windows.Forms.Label();
            this.comboBoxAttachments = new System.Windows.Forms.ComboBox();
            this.buttonAddAttachment = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonSubmit = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();

            this.labelSubject.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelSubject.Location = new System.Drawing.Point(12, 15);
            this.labelSubject.Size = new System.Drawing.Size(80, 20);
            this.labelSubject.Text = "Subject";

            this.textBoxSubject.Location = new System.Drawing.Point(95, 12);
            this.textBoxSubject.Size = new System.Drawing.Size(585, 20);

            this.buttonBarForTextControl.BackColor = System.Drawing.Color.Gray;
            this.buttonBarForTextControl.Location = new System.Drawing.Point(12, 42);
            this.buttonBarForTextControl.Size = new System.Drawing.Size(668, 28);

            this.textControl.AllowDrag = true;
            this.textControl.AllowDrop = true;
            this.textControl.ButtonBar = this.buttonBarForTextControl;
            this.textControl.Location = new System.Drawing.Point(12, 74);
            this.textControl.Size = new System.Drawing.Size(668, 300);

            this.labelAttachments.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelAttachments.Location = new System.Drawing.Point(12, 388);
            this.labelAttachments.Size = new System.Drawing.Size(80, 20);
            this.labelAttachments.Text = "Attachments";

            this.comboBoxAttachments.BackColor = System.Drawing.Color.GhostWhite;
            this.comboBoxAttachments.DropDownWidth = 511;
            this.comboBoxAttachments.Location = new System.Drawing.Point(95, 385);
            this.comboBoxAttachments.Size = new System.Drawing.Size(390, 21);

            this.buttonAddAttachment.BackColor = System.Drawing.Color.Moccasin;
            this.buttonAddAttachment.Location = new System.Drawing.Point(492, 383);
            this.buttonAddAttachment.Size = new System.Drawing.Size(100, 25);
            this.buttonAddAttachment.Text = "Add attachment";
            this.buttonAddAttachment.Click += new System.EventHandler(this.buttonAddAttachment_Click);

            this.buttonRemove.BackColor = System.Drawing.Color.Moccasin;
            this.buttonRemove.Location = new System.Drawing.Point(598, 383);
            this.buttonRemove.Size = new System.Drawing.Size(82, 25);
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);

            this.buttonSubmit.BackColor = System.Drawing.Color.Beige;
            this.buttonSubmit.Location = new System.Drawing.Point(476, 422);
            this.buttonSubmit.Size = new System.Drawing.Size(98, 30);
            this.buttonSubmit.Text = "Submit";
            this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);

            this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(582, 422);
            this.buttonCancel.Size = new System.Drawing.Size(98, 30);
            this.buttonCancel.Text = "Cancel";

            this.BackColor = System.Drawing.Color.Gray;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(692, 464);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.labelSubject, this.textBoxSubject, this.buttonBarForTextControl, this.textControl, this.labelAttachments,
                this.comboBoxAttachments, this.buttonAddAttachment, this.buttonRemove, this.buttonSubmit, this.buttonCancel});
            this.Name = "SelvoTiaNewMessageForm";
            this.Text = "New support request";
            this.ResumeLayout(false);
        }

        public SelvoTiaNewMessageForm(SelvoTiaRestFuncs restFuncs, string ticketId)
        {
            InitializeComponent();
            if (ticketId != null)
            {
                this.Text = "New message";
            }

            this.restFuncs = restFuncs;
            this.ticketId = ticketId;

            areAttachments = false;
            filesToAttach = new BindingList<string>();
            filesToAttach.Add("---");
            comboBoxAttachments.DataSource = filesToAttach;

            // Only the start delegate is kept. A thread can't be restarted, so Submit builds a new
            // Thread from it each time.
            ts = new ThreadStart(LoadingDialogSugar);
        }

        private void LoadingDialogSugar()
        {
            LoadingDialog loadingDialog = new LoadingDialog();
            loadingDialog.Location = new Point(this.Location.X + this.Size.Width / 2 - 64, this.Location.Y + this.Size.Height / 2 - 64);
            loadingDialog.ShowDialog();
        }

        private void buttonAddAttachment_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = "Choose file to attach";
            openFileDialog.Filter = "All|*.*";
            // Clearing FileName first makes a cancelled dialog leave it as "", which the check
            // below skips.
            openFileDialog.FileName = "";
            openFileDialog.ShowDialog();
            string fullFileName = openFileDialog.FileName;

            // Paths already in the list are ignored.
            if (fullFileName != "" && !filesToAttach.Contains(fullFileName))
            {
                if (filesToAttach.Contains("---"))
                    filesToAttach.Remove("---");
                filesToAttach.Add(fullFileName);
                // Estimates about 6 pixels per character plus 50. An 80-character path gives 530,
                // which exceeds the initial 511 and widens the drop-down. The width only ever
                // grows.
                int length = fullFileName.Length * 6 + 50;
                if (length >= comboBoxAttachments.DropDownWidth)
                    comboBoxAttachments.DropDownWidth = length;

                areAttachments = true;
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            filesToAttach.RemoveAt(comboBoxAttachments.SelectedIndex);
            // Removing the last real file restores the placeholder and clears the flag.
            if (filesToAttach.Count == 0)
            {
                filesToAttach.Add("---");
                areAttachments = false;
            }
        }

        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            t = new Thread(ts);
            t.Start();
            try
            {
                if (ticketId == null)
                {
                    SelvoTiaResult result = restFuncs.CustomerTicketNew(textBoxSubject.Text);
                    if (!result.Result)
                    {
                        MessageBox.Show("Sorry, it's not possible to create a new ticket.\nPlease, try again later or call by phone Northwind Support.");
                        this.Close();
                        t.Interrupt();
                        return;
                    }
                    // Saved in the field, so a later retry from this form adds to the same ticket
                    // instead of creating another.
                    ticketId = result.Data["id"];
                }

                string tmpPath = Application.StartupPath + @"\TMP\";
                // Tells the server whether a zip follows: "1" with attachments, "0" without.
                string areAttachmentsString = "0";
                using (ZipFile zip = new ZipFile())
                {
                    Directory.CreateDirectory(tmpPath);
                    if (areAttachments)
                    {
                        areAttachmentsString = "1";
                        for (int i = 0; i < filesToAttach.Count; i++)
                            zip.AddFile(filesToAttach[i]);
                        // Removes a zip left from an earlier submit before saving the new one.
                        File.Delete(tmpPath + "Attachments.zip");
                        zip.Save(tmpPath + "Attachments.zip");
                    }
                }
                // The body is saved every time, overwriting any earlier Message.rtf.
                textControl.Save(tmpPath + "Message.rtf", TXTextControl.StreamType.RichTextFormat, new TXTextControl.SaveSettings());

                // The message record is created first because its id is needed for both uploads.
                SelvoTiaResult result_Message = restFuncs.CustomerTicketNewMessage(ticketId, textBoxSubject.Text, areAttachmentsString);
                if (!result_Message.Result)
                {
                    MessageBox.Show("Sorry, it's not possibile to create a new message.\nPlease, try it again later or call by phone Northwind Support Team.");
                }
                else if (!restFuncs.CustomerTicketMessageUploadDocx(ticketId, result_Message.Data["id"], tmpPath, "Message.rtf").Result)
                {
                    MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone Northwind Support Team.");
                }
                else
                {
                    // For example, Archive "C:\A", ticket 7 and message 12 give
                    // C:\A\ticket\7\message\12\, holding 12.rtf and, when present, 12.zip.
                    string archivingPath = restFuncs.Archive + @"\ticket\" + ticketId + @"\message\" + result_Message.Data["id"] + @"\";
                    Directory.CreateDirectory(archivingPath);
                    // File.Copy without an overwrite flag throws if the target already exists.
                    File.Copy(tmpPath + "Message.rtf", archivingPath + result_Message.Data["id"] + ".rtf");
                    if (areAttachments)
                    {
                        if (restFuncs.CustomerTicketMessageUploadZip(ticketId, result_Message.Data["id"], tmpPath, "Attachments.zip").Result)
                            File.Copy(tmpPath + "Attachments.zip", archivingPath + result_Message.Data["id"] + ".zip");
                        else
                            MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone Northwind Support Team.");
                    }
                }

                // Reached after success and after the error boxes alike, so the loading window is
                // dismissed before the form closes.
                t.Interrupt();
                this.Close();
            }
            catch
            {
                // Dismisses the loading window even on an exception, then rethrows with the
                // original stack.
                t.Interrupt();
                throw;
            }
        }
    }
}
