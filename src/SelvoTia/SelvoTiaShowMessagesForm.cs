/*
 * Shows one ticket's messages in a grid and the selected message's document in a text control, and
 * lets the user export a message's attachment zip or write a new message. Loading runs on a
 * BackgroundWorker: DoWork fetches the message list through restFuncs, and RunWorkerCompleted
 * rebinds the grid on the UI thread. Meanwhile a separate thread shows a loading dialog until it
 * is interrupted. Selecting a row or pressing Extract downloads the file once into a per-message
 * folder under restFuncs.Archive and reuses that copy afterwards. Closing the new-message dialog
 * starts a fresh load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace SelvoTia
{
    public class SelvoTiaShowMessagesForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.DataGridView dataGridViewMessages;
        private TXTextControl.TextControl textControl;
        private System.Windows.Forms.Button buttonNewMessage;
        private System.Windows.Forms.Button buttonCancel;
        private BackgroundWorker backgroundWorker;
        private FolderBrowserDialog folderBrowserDialog;

        private SelvoTiaRestFuncs restFuncs;
        /// <summary>
        /// Bound as the grid's DataSource, so grid row indices are used directly as indices into
        /// this list; it is replaced by a new list on every load.
        /// </summary>
        private BindingList<SelvoTiaMessage> messagesList;
        private string ticketId;

        /// <summary>
        /// t is the thread that shows the loading dialog during a load; ts is built once in the
        /// constructor and a new Thread is made from it on each load, since a started Thread cannot
        /// be started again.
        /// </summary>
        Thread t;
        ThreadStart ts;

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewMessages = new System.Windows.Forms.DataGridView();
            this.textControl = new TXTextControl.TextControl();
            this.buttonNewMessage = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.backgroundWorker = new BackgroundWorker();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMessages)).BeginInit();
            this.SuspendLayout();

            this.dataGridViewMessages.AllowUserToAddRows = false;
            this.dataGridViewMessages.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LavenderBlush;
            this.dataGridViewMessages.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewMessages.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewMessages.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewMessages.Size = new System.Drawing.Size(760, 200);
            this.dataGridViewMessages.ReadOnly = true;
            this.dataGridViewMessages.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewMessages.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessages_CellContentClick);
            this.dataGridViewMessages.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessages_RowEnter);

            this.textControl.Location = new System.Drawing.Point(12, 220);
            this.textControl.Size = new System.Drawing.Size(760, 300);

            this.buttonNewMessage.BackColor = System.Drawing.Color.Beige;
            this.buttonNewMessage.Location = new System.Drawing.Point(12, 530);
            this.buttonNewMessage.Size = new System.Drawing.Size(130, 30);
            this.buttonNewMessage.Text = "New message";
            this.buttonNewMessage.Click += new System.EventHandler(this.buttonNewMessage_Click);

            this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(672, 530);
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.Text = "Cancel";

            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);

            this.BackColor = System.Drawing.Color.Gray;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(784, 572);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.dataGridViewMessages, this.textControl, this.buttonNewMessage, this.buttonCancel });
            this.Name = "SelvoTiaShowMessagesForm";
            this.Text = "Messages";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMessages)).EndInit();
            this.ResumeLayout(false);
        }

        public SelvoTiaShowMessagesForm(SelvoTiaRestFuncs restFuncs, string ticketId)
        {
            InitializeComponent();

            this.restFuncs = restFuncs;
            this.ticketId = ticketId;
            messagesList = new BindingList<SelvoTiaMessage>();

            ts = new ThreadStart(LoadingDialogSugar);
            // The first load starts here, before the form has been shown.
            LoadMessages();
        }

        private void LoadingDialogSugar()
        {
            LoadingDialog frLoading = new LoadingDialog();
            // Places the dialog's top-left corner 64 pixels up and left of the form's centre: a
            // form at (100, 50) with size 800x600 gives (100+400-64, 50+300-64) = (436, 286).
            frLoading.Location = new Point(this.Location.X + this.Size.Width / 2 - 64, this.Location.Y + this.Size.Height / 2 - 64);
            frLoading.ShowDialog();
        }

        private void LoadMessages()
        {
            // A load requested while another is running is dropped, not queued, and the loading
            // thread is only started together with the worker.
            if (backgroundWorker.IsBusy != true)
            {
                t = new Thread(ts);
                t.Start();
                backgroundWorker.RunWorkerAsync();
            }
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            List<SelvoTiaMessage> messages = new List<SelvoTiaMessage>();
            // Runs on the worker thread. If the call reports failure, no rows are added and the
            // grid is rebound to an empty list; a missing collection or dictionary key throws here
            // and reaches RunWorkerCompleted as e.Error.
            SelvoTiaResult result = restFuncs.CustomerTicketMessages(ticketId);
            if (result.Result)
            {
                foreach (Dictionary<string, string> message in result.Collections["messages"])
                {
                    SelvoTiaMessage tmpMessage = new SelvoTiaMessage();
                    tmpMessage.type = SelvoTiaMessage.Type.Message;
                    tmpMessage.id_message = message["id_message"];
                    tmpMessage.ticket_id = message["ticket_id"];
                    tmpMessage.customer_id = message["customer_id"];
                    tmpMessage.agent_id = message["agent_id"];
                    tmpMessage.contents = message["contents"];
                    // "1" becomes Customer; any other value, including "0" or an empty string,
                    // becomes Support.
                    tmpMessage.created_by_customer = message["created_by_customer"] == "1" ? "Customer" : "Support";
                    tmpMessage.attachment = message["attachment"];
                    tmpMessage.created_on = message["created_on"];
                    tmpMessage.enabled = message["enabled"];
                    messages.Add(tmpMessage);
                }
            }
            // created_on is sorted as text with the default string comparer, not parsed as a date,
            // so the order is chronological only if the server's date text sorts that way.
            e.Result = messages.OrderBy(s => s.created_on).ToList();
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // On failure the grid keeps its previous rows and columns.
            if (e.Error != null)
            {
                t.Interrupt();
                MessageBox.Show("Please, the following is a debug message: " + e.Error.Message);
                return;
            }
            dataGridViewMessages.CurrentCell = null;
            // The Extract column is appended after each bind, so the old one is removed first;
            // otherwise every reload would add another Attachment column.
            if (dataGridViewMessages.Columns.Contains("buttonAttachment"))
            {
                dataGridViewMessages.Columns.Remove("buttonAttachment");
            }

            messagesList = new BindingList<SelvoTiaMessage>((List<SelvoTiaMessage>)e.Result);
            dataGridViewMessages.DataSource = messagesList;

            // Each name must be a column generated from SelvoTiaMessage; an unknown name makes
            // Columns[column] null and the assignment throws.
            foreach (string column in new[] { "type", "id_message", "ticket_id", "customer_id", "customer_name", "customer_email", "customer_key_code", "agent_id", "attachment", "enabled", "attachment_path" })
            {
                dataGridViewMessages.Columns[column].Visible = false;
            }
            dataGridViewMessages.Columns["contents"].HeaderText = "Subject";
            dataGridViewMessages.Columns["created_by_customer"].HeaderText = "Sent by";
            dataGridViewMessages.Columns["created_on"].HeaderText = "Date";

            DataGridViewButtonColumn buttonAttachmentColumn = new DataGridViewButtonColumn();
            buttonAttachmentColumn.Name = "buttonAttachment";
            buttonAttachmentColumn.Text = "Extract";
            buttonAttachmentColumn.UseColumnTextForButtonValue = true;
            buttonAttachmentColumn.HeaderText = "Attachment";
            dataGridViewMessages.Columns.Add(buttonAttachmentColumn);

            // Reached only after the grid is fully rebuilt; the error path above interrupts the
            // loading thread on its own.
            t.Interrupt();
        }

        private string CachePath(SelvoTiaMessage message)
        {
            // For ticketId "7" and id_message "12" this gives Archive + \ticket\7\message\12\,
            // where the document is cached as 12.rtf and the attachments as 12.zip.
            return restFuncs.Archive + @"\ticket\" + ticketId + @"\message\" + message.id_message + @"\";
        }

        private void Download(string remotePath, string fileName)
        {
            using (WebClient webClient = new WebClient())
            {
                webClient.Headers["Authorization"] = restFuncs.BasicAuth;
                // On any download failure the partly written file is deleted before rethrowing, so
                // the File.Exists checks in the callers never mistake a broken file for a cached
                // one.
                try
                {
                    webClient.DownloadFile(restFuncs.Url + "/customer/download/" + remotePath, fileName);
                }
                catch
                {
                    File.Delete(fileName);
                    throw;
                }
            }
        }

        private void dataGridViewMessages_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Runs on the UI thread, so the first view of a message waits for its download; later
            // views load the cached .rtf without contacting the server.
            SelvoTiaMessage message = messagesList[e.RowIndex];
            string cachePath = CachePath(message);
            string fileName = cachePath + message.id_message + ".rtf";
            try
            {
                if (!File.Exists(fileName))
                {
                    Directory.CreateDirectory(cachePath);
                    Download("docx/" + ticketId + "/" + message.id_message, fileName);
                }
                textControl.Load(fileName, TXTextControl.StreamType.RichTextFormat);
            }
            catch
            {
                MessageBox.Show("Sorry, it is not possible to read the document.\nPlease, try again later or contact by phone Northwind Support.");
            }
        }

        private void dataGridViewMessages_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the header row; clicks in any column but the Extract buttons are
            // ignored.
            if (e.RowIndex < 0 || dataGridViewMessages.Columns[e.ColumnIndex].Name != "buttonAttachment")
                return;

            SelvoTiaMessage message = messagesList[e.RowIndex];
            // Only "1" marks a message as having attachments; any other value means none.
            if (message.attachment != "1")
            {
                MessageBox.Show("Sorry, no attachments available.");
                return;
            }
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                return;

            string cachePath = CachePath(message);
            string cachedFileName = cachePath + message.id_message + ".zip";
            string exportFileName = Path.Combine(folderBrowserDialog.SelectedPath, message.id_message + ".zip");
            // The overwrite question comes before any download, so declining leaves both the cache
            // and the chosen folder unchanged.
            if (File.Exists(exportFileName) && MessageBox.Show("The file already exist.\nDo you like to overwrite it?", "Notice", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            try
            {
                if (!File.Exists(cachedFileName))
                {
                    Directory.CreateDirectory(cachePath);
                    Download("message/zip/" + ticketId + "/" + message.id_message, cachedFileName);
                }
                // Overwrite is passed as true because the user has already agreed to it above.
                File.Copy(cachedFileName, exportFileName, true);
            }
            catch
            {
                MessageBox.Show("Sorry, it is not possible to download the attachments.\nPlease try it again later or contact by phone Northwind Support.");
            }
        }

        private void buttonNewMessage_Click(object sender, EventArgs e)
        {
            SelvoTiaNewMessageForm SelvoTiaNewMessage = new SelvoTiaNewMessageForm(this.restFuncs, this.ticketId);
            // ShowDialog blocks until the new-message form closes; the list then reloads whatever
            // that form's result was.
            SelvoTiaNewMessage.ShowDialog();
            LoadMessages();
        }
    }
}
