/*
 * Provides a form where the user writes rich text in a TXTextControl editor, gives it a subject,
 * picks files to attach, and submits it to a ticket as either a message or a note. The attachment
 * list is a BindingList shown in the combo box; it holds a "---" placeholder whenever it has no
 * real file, and the areAttachments flag tracks whether real files are present. On submit, the
 * files are zipped and the text is saved as RTF in a TMP folder under the application directory.
 * Then restFuncs creates the record, uploads the RTF and then the zip, and each upload that
 * succeeds is copied into a local cache under restFuncs.Archive.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using TXTextControl;
using System.Threading;
using Ionic.Zip;

namespace SelvoTia
{
    public class NewMessageOrNoteForm : Form
    {
        /// <summary>
        /// Holds designer components; Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxAttachments;
        private System.Windows.Forms.Button buttonAddAttachment;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxSubject;
        private System.Windows.Forms.Label labelSubject;
        private TXTextControl.ButtonBar buttonBarForTextControl;
        private TXTextControl.TextControl textControl;
        private System.Windows.Forms.Label labelUpload;
        private System.Windows.Forms.ProgressBar progressBarUpload;
        private System.Windows.Forms.Button buttonSubmit;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        /// <summary>
        /// Its click handler, button1_Click, removes the selected attachment.
        /// </summary>
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// Used for every server call and for the Archive root of the local cache.
        /// </summary>
        SelvoTiaRestFuncs restFuncs;
        string ticketId;
        /// <summary>
        /// isMessage picks the message or the note endpoints and the form title; areAttachments is
        /// true only while the list holds at least one real file.
        /// </summary>
        bool isMessage, areAttachments;
        /// <summary>
        /// Bound to comboBoxAttachments, so every Add or Remove shows up in the combo box at once.
        /// </summary>
        BindingList<string> filesToAttach;

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, with most layout and text coming from the form's resources. The
        /// three ButtonBar arrays are parallel and have 22 entries each. Pressing Escape closes the
        /// form through buttonCancel, because that button is set as CancelButton and returns
        /// DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewMessageOrNoteForm));
            this.comboBoxAttachments = new System.Windows.Forms.ComboBox();
            this.buttonAddAttachment = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.buttonBarForTextControl = new TXTextControl.ButtonBar();
            this.textControl = new TXTextControl.TextControl();
            this.labelUpload = new System.Windows.Forms.Label();
            this.progressBarUpload = new System.Windows.Forms.ProgressBar();
            this.buttonSubmit = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.comboBoxAttachments.BackColor = System.Drawing.Color.GhostWhite;
            this.comboBoxAttachments.DropDownWidth = 511;
            resources.ApplyResources(this.comboBoxAttachments, "comboBoxAttachments");
            this.comboBoxAttachments.FormattingEnabled = true;
            this.comboBoxAttachments.Name = "comboBoxAttachments";
            this.comboBoxAttachments.SelectedIndexChanged += new System.EventHandler(this.comboBoxAttachments_SelectedIndexChanged);

            this.buttonAddAttachment.BackColor = System.Drawing.Color.Moccasin;
            resources.ApplyResources(this.buttonAddAttachment, "buttonAddAttachment");
            this.buttonAddAttachment.ForeColor = System.Drawing.Color.Black;
            this.buttonAddAttachment.Name = "buttonAddAttachment";
            this.buttonAddAttachment.UseVisualStyleBackColor = false;
            this.buttonAddAttachment.Click += new System.EventHandler(this.buttonAddAttachment_Click);

            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.label1.Name = "label1";

            resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
            this.textBoxSubject.Name = "textBoxSubject";

            resources.ApplyResources(this.labelSubject, "labelSubject");
            this.labelSubject.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelSubject.Name = "labelSubject";

            this.buttonBarForTextControl.BackColor = System.Drawing.Color.Gray;
            this.buttonBarForTextControl.ButtonOffsets = new int[] {
                0, 0, 10, 0, 0, 10, 0, 0, 0, 10, 0,
                0, 10, 10, 0, 0, 0, 0, 0, 0, 0, 0};
            this.buttonBarForTextControl.ButtonPositions = new TXTextControl.Button[] {
                ((TXTextControl.Button)(1)),
                ((TXTextControl.Button)(2)),
                ((TXTextControl.Button)(11)),
                ((TXTextControl.Button)(12)),
                ((TXTextControl.Button)(13)),
                ((TXTextControl.Button)(21)),
                ((TXTextControl.Button)(22)),
                ((TXTextControl.Button)(23)),
                ((TXTextControl.Button)(24)),
                ((TXTextControl.Button)(32)),
                ((TXTextControl.Button)(33)),
                ((TXTextControl.Button)(35)),
                ((TXTextControl.Button)(3)),
                ((TXTextControl.Button)(31)),
                ((TXTextControl.Button)(34)),
                ((TXTextControl.Button)(0)),
                ((TXTextControl.Button)(0)),
                ((TXTextControl.Button)(0)),
                ((TXTextControl.Button)(0)),
                ((TXTextControl.Button)(0)),
                ((TXTextControl.Button)(0)),
                ((TXTextControl.Button)(0))};
            this.buttonBarForTextControl.ButtonSeparators = new bool[] {
                false, false, true, false, false, true, false, false, false, true, false,
                false, true, true, false, false, false, false, false, false, false, false};
            resources.ApplyResources(this.buttonBarForTextControl, "buttonBarForTextControl");
            this.buttonBarForTextControl.Name = "buttonBarForTextControl";

            this.textControl.AllowDrag = true;
            this.textControl.AllowDrop = true;
            resources.ApplyResources(this.textControl, "textControl");
            this.textControl.ButtonBar = this.buttonBarForTextControl;
            this.textControl.Name = "textControl";

            resources.ApplyResources(this.labelUpload, "labelUpload");
            this.labelUpload.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelUpload.Name = "labelUpload";

            resources.ApplyResources(this.progressBarUpload, "progressBarUpload");
            this.progressBarUpload.Name = "progressBarUpload";

            resources.ApplyResources(this.buttonSubmit, "buttonSubmit");
            this.buttonSubmit.BackColor = System.Drawing.Color.Beige;
            this.buttonSubmit.ForeColor = System.Drawing.Color.Black;
            this.buttonSubmit.Name = "buttonSubmit";
            this.buttonSubmit.UseVisualStyleBackColor = false;
            this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);

            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;

            this.openFileDialog.FileName = "openFileDialog";

            this.button1.BackColor = System.Drawing.Color.Moccasin;
            resources.ApplyResources(this.button1, "button1");
            this.button1.ForeColor = System.Drawing.Color.Black;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.labelUpload);
            this.Controls.Add(this.progressBarUpload);
            this.Controls.Add(this.buttonSubmit);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonBarForTextControl);
            this.Controls.Add(this.textControl);
            this.Controls.Add(this.comboBoxAttachments);
            this.Controls.Add(this.buttonAddAttachment);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxSubject);
            this.Controls.Add(this.labelSubject);
            this.Name = "NewMessageOrNoteForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The title is replaced only for messages; a note keeps the title from resources.
        /// </summary>
        public NewMessageOrNoteForm(SelvoTiaRestFuncs restFuncs, string ticketId, bool isMessage)
        {
            InitializeComponent();
            if (isMessage)
            {
                this.Text = "New Message";
            }
            this.restFuncs = restFuncs;
            this.ticketId = ticketId;
            this.isMessage = isMessage;
            areAttachments = false;
            filesToAttach = new BindingList<string>();
            // Placeholder so the combo box is never empty; it is removed when the first real file
            // is added and restored when the list becomes empty.
            filesToAttach.Add("---");
            comboBoxAttachments.DataSource = filesToAttach;
        }
        private void buttonAddAttachment_Click(object sender, EventArgs e)
        {
                openFileDialog.Title = "Choose file to attach";
            openFileDialog.Filter = "All|*.*";
            // Clearing FileName makes a cancelled dialog yield "" instead of the previous pick, so
            // the check below adds nothing.
            openFileDialog.FileName = "";
            openFileDialog.ShowDialog();
            string file = openFileDialog.FileName;
            // Empty results and paths already in the list are ignored.
            if (file != "" && !filesToAttach.Contains(file))
            {
                if (filesToAttach.Contains("---"))
                {
                    filesToAttach.Remove("---");
                }
                filesToAttach.Add(file);
                
                // Widens the drop-down by about 6 pixels per character plus 50, and only ever
                // grows it. For example, an 80-character path gives 530, which is at least 511, so
                // the width becomes 530.
                int textDropDownLength = (file.Length * 6) + 50;
                if (textDropDownLength >= comboBoxAttachments.DropDownWidth)
                {
                    comboBoxAttachments.DropDownWidth = textDropDownLength;
                }
                areAttachments = true;
            }
        }

        /// <summary>
        /// Shows the loading dialog modally, offset 280 and 236 pixels from the form's position, on
        /// whichever thread runs this method.
        /// </summary>
        private void LoadingDialogSugar()
        {
            LoadingDialog form = new LoadingDialog();
            form.Location = new Point(this.Location.X + 280, this.Location.Y + 236);
            form.ShowDialog();
        }
        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            // Runs the loading dialog on its own thread so it keeps showing while this thread
            // blocks on zipping and server calls.
            ThreadStart myThreadDelegate = new ThreadStart(LoadingDialogSugar);
            Thread newThread = new Thread(myThreadDelegate);
            newThread.Start();
            try
            {
                // Flag string passed to the create call: "1" when a zip will follow, "0"
                // otherwise.
                string attachments = "0";
                using (ZipFile zipToSend = new ZipFile())
                {
                    if (areAttachments)
                    {
                        attachments = "1";
                        // When areAttachments is true the placeholder has already been removed, so
                        // every entry is a real file path.
                        for (int f = 0; f < filesToAttach.Count; f++)
                        {
                            zipToSend.AddFile(filesToAttach[f]);
                        }

                        // Makes sure the TMP folder exists, or deletes an earlier Attachments.zip,
                        // before the new archive is written.
                        if (!Directory.Exists(Application.StartupPath + "\\TMP\\"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "\\TMP\\");
                        }
                        else
                        {
                            if (File.Exists(Application.StartupPath + "\\TMP\\Attachments.zip"))
                            {
                                File.Delete(Application.StartupPath + "\\TMP\\Attachments.zip");
                            }
                        }
                        zipToSend.Save(Application.StartupPath + "\\TMP\\Attachments.zip");
                    }

                    SaveSettings settings = new SaveSettings();
                    // Repeated here because the path without attachments skips the block above; it
                    // does nothing if the folder already exists.
                    Directory.CreateDirectory(Application.StartupPath + "\\TMP\\");
                    // The saved RTF is the file that gets uploaded and then copied into the cache.
                    textControl.Save(Application.StartupPath + "\\TMP\\Message.rtf", StreamType.RichTextFormat, settings);

                    // Both branches follow the same sequence: create the record, upload the RTF,
                    // cache it, then upload and cache the zip.
                    if (isMessage)
                    {
                        //#### NEW MESSAGE ####

                        SelvoTiaResult resultNewMessage = restFuncs.AgentTicketNewMessage(ticketId, textBoxSubject.Text, attachments);
                        // Data["id"] is the new record's id; it keys both uploads and the cache
                        // path.
                        if (resultNewMessage.Result)
                        {
                            SelvoTiaResult resultNewMessageUpload = restFuncs.AgentTicketMessageUploadDocx(ticketId, resultNewMessage.Data["id"], Application.StartupPath + "\\TMP\\", "Message.rtf");
                            if (resultNewMessageUpload.Result)
                            {
                                // Cache layout is Archive\ticket\<ticketId>\message\<id>, with
                                // files named <id>.rtf and <id>.zip.
                                string localCachePath = restFuncs.Archive + "\\ticket\\" + ticketId + "\\message\\" + resultNewMessage.Data["id"];
                                Directory.CreateDirectory(localCachePath);
                                // File.Copy without an overwrite flag throws if the target already
                                // exists, and the catch block rethrows that.
                                File.Copy(Application.StartupPath + "\\TMP\\Message.rtf", localCachePath + "\\" + resultNewMessage.Data["id"] + ".rtf");
                                if (areAttachments)
                                {
                                    // The zip is sent only after the RTF upload succeeds; if it
                                    // fails, a message box is shown and the form still closes
                                    // below.
                                    if (restFuncs.AgentTicketMessageUploadZip(ticketId, resultNewMessage.Data["id"], Application.StartupPath + "\\TMP\\", "Attachments.zip").Result)
                                        File.Copy(Application.StartupPath + "\\TMP\\Attachments.zip", localCachePath + "\\" + resultNewMessage.Data["id"] + ".zip");
                                    else
                                        MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone ARC+ Support Team.");
                                }
                            }
                            else
                            {
                                MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone ARC+ Support Team.");
                                // After hiding, execution still reaches the Interrupt and Close
                                // calls at the end.
                                this.Hide();
                            }
                        }
                        else
                        {
                            MessageBox.Show("Sorry, it's not possibile to create a new message.\nPlease, try it again later or call by phone ARC+ Support Team.");
                            this.Hide();
                        }
                    }
                    else
                    {
                        //#### NEW NOTE ####

                        SelvoTiaResult resultNewNote = restFuncs.AgentTicketNewNote(ticketId, textBoxSubject.Text, attachments);
                        // Same as the message branch, but with the note endpoints.
                        if (resultNewNote.Result)
                        {
                            SelvoTiaResult resultNewNoteUpload = restFuncs.AgentTicketNoteUploadDocx(ticketId, resultNewNote.Data["id"], Application.StartupPath + "\\TMP\\", "Message.rtf");
                            if (resultNewNoteUpload.Result)
                            {
                                // Notes are cached under a "note" subfolder instead of "message".
                                string localCachePath = restFuncs.Archive + "\\ticket\\" + ticketId + "\\note\\" + resultNewNote.Data["id"];
                                Directory.CreateDirectory(localCachePath);
                                File.Copy(Application.StartupPath + "\\TMP\\Message.rtf", localCachePath + "\\" + resultNewNote.Data["id"] + ".rtf");
                                if (areAttachments)
                                {
                                    if (restFuncs.AgentTicketNoteUploadZip(ticketId, resultNewNote.Data["id"], Application.StartupPath + "\\TMP\\", "Attachments.zip").Result)
                                        File.Copy(Application.StartupPath + "\\TMP\\Attachments.zip", localCachePath + "\\" + resultNewNote.Data["id"] + ".zip");
                                    else
                                        MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone ARC+ Support Team.");
                                }
                            }
                            else
                            {
                                MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone ARC+ Support Team.");
                                this.Hide();
                            }
                        }
                        else
                        {
                            MessageBox.Show("Sorry, it's not possibile to create a new message.\nPlease, try it again later or call by phone ARC+ Support Team.");
                            this.Hide();
                        }
                    }
                    // Every outcome that does not throw ends here: the loading thread is
                    // interrupted and the form is closed.
                    newThread.Interrupt();
                    this.Close();
                }
            }
            catch
            {
                // On any exception the loading thread is interrupted and the exception is rethrown
                // unchanged.
                newThread.Interrupt();
                throw;
            }
        }

        /// <summary>
        /// Wired up in InitializeComponent but does nothing.
        /// </summary>
        private void comboBoxAttachments_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // remove item selected from list of attachments
            filesToAttach.RemoveAt(comboBoxAttachments.SelectedIndex);
            // Emptying the list, including removing the placeholder itself, restores "---" and
            // marks that there are no attachments.
            if (filesToAttach.Count == 0)
            {
                filesToAttach.Add("---");
                areAttachments = false;
            }
        }

    }
}
