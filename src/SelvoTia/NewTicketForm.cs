/*
 * Shows a form for creating a support ticket for a chosen customer, with a rich-text message and
 * optional file attachments. Submitting runs a fixed sequence of REST calls: create the ticket,
 * create a message, upload the saved RTF body, then upload a zip of the attachments. Files are
 * staged under a TMP folder beside the executable and copied into the archive folder after each
 * successful upload. A loading dialog runs on its own thread during submission and is interrupted
 * on every exit path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Ionic.Zip;
using TXTextControl;

namespace SelvoTia
{
    public partial class NewTicketForm : Form
    {
        SelvoTiaRestFuncs restFuncs;
        
        string ticketId;
        /// <summary>
        /// Holds "0" until a customer is picked; submission refuses to continue while it is still
        /// "0".
        /// </summary>
        string selectedCustomerId;
        string selectedCustomerInfo;
        /// <summary>
        /// Bound to the attachments combo box, so adding or removing entries updates the list on
        /// screen. It is never left empty: the "---" placeholder fills it whenever there are no
        /// real files.
        /// </summary>
        BindingList<string> filesToAttach;
        /// <summary>
        /// True once at least one real file has been added. It decides whether a zip is built and
        /// whether "1" or "0" is sent with the message.
        /// </summary>
        bool areAttachments;

        Thread t;
        /// <summary>
        /// Built once in the constructor; each submit wraps it in a new Thread.
        /// </summary>
        ThreadStart ts;

        public NewTicketForm(SelvoTiaRestFuncs restFuncs)
        {
            InitializeComponent();

            this.restFuncs = restFuncs;

            ticketId = null;
            selectedCustomerId = "0";
            selectedCustomerInfo = "";

            areAttachments = false;

            filesToAttach = new BindingList<string>();
            filesToAttach.Add("---");
            comboBoxAttachments.DataSource = filesToAttach;

            ts = new ThreadStart(LoadingDialogSugar);
        }

        private void LoadingDialogSugar()
        {
            LoadingDialog loadingDialog = new LoadingDialog();
            // Offsets by 64 to centre the dialog on this form. For example, a form at (100,100)
            // sized 800x600 gives (436,336).
            loadingDialog.Location = new Point(this.Location.X + this.Size.Width / 2 - 64, this.Location.Y + this.Size.Height / 2 - 64);
            loadingDialog.ShowDialog();
        }

        private void buttonSelectCustomer_Click(object sender, EventArgs e)
        {
            CustomerSelectionForm csf = new CustomerSelectionForm(restFuncs);
            csf.ShowDialog();
            // Both values are read after the modal dialog returns and are shown in the read-only
            // customer box.
            selectedCustomerId = csf.SelectedCustomerID;
            selectedCustomerInfo = csf.SelectedCustomerInfo;
            textBoxFromCustomer.Text = selectedCustomerInfo;
            csf.Dispose();
        }

        private void buttonAddAttachment_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = "Choose file to attach";
            openFileDialog.Filter = "All|*.*";
            openFileDialog.FileName = "";
            openFileDialog.ShowDialog();
            string fullFileName = openFileDialog.FileName;

            // An empty name means no file was chosen, and paths already in the list are ignored,
            // so each file is zipped once.
            if(fullFileName != "" && !filesToAttach.Contains(fullFileName))
            {
                // Dropping the placeholder keeps "---" out of the loop that adds files to the zip.
                if (filesToAttach.Contains("---"))
                    filesToAttach.Remove("---");
                filesToAttach.Add(fullFileName);
                // Widens the drop-down to fit long paths. For example, an 80-character path gives
                // 80*6+50=530, which is at least the designer's 511, so the width becomes 530.
                int length = fullFileName.Length * 6 + 50;
                if (length >= comboBoxAttachments.DropDownWidth)
                    comboBoxAttachments.DropDownWidth = length;

                areAttachments = true;
            }
        }

        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            t = new Thread(ts);
            t.Start();
            try
            {
                string areAttachmentsString = "0";
                // "0" is the no-selection value set in the constructor.
                if (selectedCustomerId == "0")
                {
                    t.Interrupt();
                    MessageBox.Show("Please, select a customer.");
                    buttonSelectCustomer.Focus();
                    return;
                }
                SelvoTiaResult result = restFuncs.AgentTicketNew(selectedCustomerId, textBoxSubject.Text);
                if (!result.Result)
                {
                    MessageBox.Show("Sorry, it's not possible to create a new ticket.\nPlease, try again later or call by phone Northwind Support.");
                    this.Close();
                    t.Interrupt();
                    return;
                }
                // The new ticket id is needed by every later call and by the archive path.
                ticketId = result.Data["id"];

                using (ZipFile zip = new ZipFile())
                {
                    if (areAttachments)
                    {
                        areAttachmentsString = "1";
                        for (int i = 0; i < filesToAttach.Count; i++)
                            zip.AddFile(filesToAttach[i]);

                        // Any earlier Attachments.zip is deleted before the new one is saved.
                        if (Directory.Exists(Application.StartupPath + @"\TMP\"))
                        {
                            if(File.Exists(Application.StartupPath + @"\TMP\Attachments.zip"))
                                File.Delete(Application.StartupPath + @"\TMP\Attachments.zip");
                        }
                        else
                            Directory.CreateDirectory(Application.StartupPath + @"\TMP\");
                        zip.Save(Application.StartupPath + @"\TMP\Attachments.zip");
                    }

                    TXTextControl.SaveSettings saveSettings = new TXTextControl.SaveSettings();
                    // Makes sure TMP exists when there are no attachments, because the attachment
                    // branch is the only other place that creates it.
                    Directory.CreateDirectory(Application.StartupPath + @"\TMP\");
                    textControl.Save(Application.StartupPath + @"\TMP\Message.rtf", TXTextControl.StreamType.RichTextFormat, saveSettings);

                    // The message is created before any upload because the uploads and the archive
                    // path need its returned id.
                    SelvoTiaResult result_Message = restFuncs.AgentTicketNewMessage(ticketId, textBoxSubject.Text, areAttachmentsString);

                    if (result_Message.Result)
                    {
                        // The RTF body goes up first. The zip is only tried after the body upload
                        // succeeds.
                        SelvoTiaResult resultUpload = restFuncs.AgentTicketMessageUploadDocx(ticketId, result_Message.Data["id"], Application.StartupPath + @"\TMP\", "Message.rtf");
                        if (resultUpload.Result)
                        {
                            // The archive layout is Archive\ticket\{ticketId}\message\{messageId}.
                            // Each uploaded file is copied there and named after the message id.
                            string archivingPath = restFuncs.Archive + @"\ticket\" + ticketId + @"\message\" + result_Message.Data["id"];
                            Directory.CreateDirectory(archivingPath);
                            File.Copy(Application.StartupPath + @"\TMP\Message.rtf", archivingPath + @"\" + result_Message.Data["id"] + ".rtf");

                            if (areAttachments)
                            {
                                if (restFuncs.AgentTicketMessageUploadZip(ticketId, result_Message.Data["id"], Application.StartupPath + @"\TMP\", "Attachments.zip").Result)
                                    File.Copy(Application.StartupPath + @"\TMP\Attachments.zip", archivingPath + @"\" + result_Message.Data["id"] + ".zip");
                                else
                                    MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone Northwind Support Team.");
                            }
                        }
                        else
                        {
                            MessageBox.Show("Sorry, it's not possibile to create a new message\nPlease verify that the dimension of the message and attachments are not bigger than 20MB.\nPlease, try it again later or call by phone Northwind Support Team.");
                            this.Hide();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Sorry, it's not possibile to create a new message.\nPlease, try it again later or call by phone Northwind Support Team.");
                        this.Hide();
                    }

                    // Runs after both the success and the failure branches, so the loading dialog
                    // is interrupted and the form closed either way.
                    t.Interrupt();
                    this.Close();
                }
            }
            catch
            {
                // Interrupts the loading thread before rethrowing, so it is not left running when
                // an exception occurs.
                t.Interrupt();
                throw;
            }
        }

        private void buttonRemoveButton_Click(object sender, EventArgs e)
        {
            // Removes the entry selected in the combo box. If the placeholder is selected, it is
            // removed the same way.
            filesToAttach.RemoveAt(comboBoxAttachments.SelectedIndex);
            // Once the last file is gone, the placeholder goes back and attachments are switched
            // off.
            if (filesToAttach.Count == 0)
            {
                filesToAttach.Add("---");
                areAttachments = false;
            }
        }
    }
}
