/*
 * Shows the messages and notes of one support ticket in a grid and displays the selected entry's
 * RTF body in a text control. The constructor starts the background worker. Its DoWork fetches the
 * messages, the notes and each message's customer details, and adds the entries to messagesList
 * through the UI context while a loading dialog runs on its own thread. RunWorkerCompleted then
 * sorts the list, binds it to the grid, lays out the columns, re-attaches RowEnter and interrupts
 * the dialog thread. Selecting a row loads the body from a local archive folder, downloading it
 * first if needed. The button column saves a zip of the attachments to a folder the user picks.
 * The new message and new note buttons open an editor and then run the load again.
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
  public class AgentMessagesNotesBoard : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;
    private DataGridView dataGridViewMessages;
    private TXTextControl.TextControl textControl;
    private Label labelDownload;
    private ProgressBar progressBarDownload;
    private Button buttonNewMessage;
    private Button buttonCancel;
    private Button buttonNewNote;
    private BackgroundWorker backgroundWorker;
    private FolderBrowserDialog folderBrowserDialog;


    /// <summary>
    /// Supplies the REST calls, the server Url, the Authorization header value, the local Archive
    /// root and the user type used throughout the form.
    /// </summary>
    private SelvoTiaRestFuncs restFuncs;
    /// <summary>
    /// Grid rows are indexed straight into this list, so it must stay in the grid's row order.
    /// RunWorkerCompleted replaces it with a sorted copy and rebinds it.
    /// </summary>
    private BindingList<SelvoTiaMessage> messagesList;
    private string ticket_id;

    /// <summary>
    /// Thread running LoadingDialogSugar during a load. ts is created once in the constructor, and
    /// each load starts a new thread from it.
    /// </summary>
    private Thread t;
    private ThreadStart ts;

    /// <summary>
    /// UI context captured in the constructor; the worker uses Send on it to touch form state from
    /// its own thread.
    /// </summary>
    private SynchronizationContext context;

    /// <summary>
    /// Last cell handled by RowEnter. Both start at -1 so that the first row entered is never
    /// skipped.
    /// </summary>
    private int lastColumnIndex;
    private int lastRowIndex;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AgentMessagesNotesBoard));
      this.dataGridViewMessages = new System.Windows.Forms.DataGridView();
      this.textControl = new TXTextControl.TextControl();
      this.labelDownload = new System.Windows.Forms.Label();
      this.progressBarDownload = new System.Windows.Forms.ProgressBar();
      this.buttonNewMessage = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonNewNote = new System.Windows.Forms.Button();
      this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
      this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMessages)).BeginInit();
      this.SuspendLayout();
      // 
      // dataGridViewMessages
      // 
      this.dataGridViewMessages.AllowUserToAddRows = false;
      this.dataGridViewMessages.AllowUserToDeleteRows = false;
      this.dataGridViewMessages.AllowUserToResizeColumns = false;
      this.dataGridViewMessages.AllowUserToResizeRows = false;
      dataGridViewCellStyle1.BackColor = System.Drawing.Color.LavenderBlush;
      this.dataGridViewMessages.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
      resources.ApplyResources(this.dataGridViewMessages, "dataGridViewMessages");
      this.dataGridViewMessages.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dataGridViewMessages.CausesValidation = false;
      this.dataGridViewMessages.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dataGridViewMessages.Name = "dataGridViewMessages";
      this.dataGridViewMessages.ReadOnly = true;
      this.dataGridViewMessages.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dataGridViewMessages.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessages_CellContentClick);
      this.dataGridViewMessages.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessages_RowEnter);
      // 
      // textControl
      // 
      resources.ApplyResources(this.textControl, "textControl");
      this.textControl.Name = "textControl";
      // 
      // labelDownload
      // 
      resources.ApplyResources(this.labelDownload, "labelDownload");
      this.labelDownload.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.labelDownload.Name = "labelDownload";
      // 
      // progressBarDownload
      // 
      resources.ApplyResources(this.progressBarDownload, "progressBarDownload");
      this.progressBarDownload.Name = "progressBarDownload";
      // 
      // buttonNewMessage
      // 
      resources.ApplyResources(this.buttonNewMessage, "buttonNewMessage");
      this.buttonNewMessage.BackColor = System.Drawing.Color.Beige;
      this.buttonNewMessage.Name = "buttonNewMessage";
      this.buttonNewMessage.UseVisualStyleBackColor = false;
      this.buttonNewMessage.Click += new System.EventHandler(this.buttonNewMessage_Click);
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = false;
      // 
      // buttonNewNote
      // 
      resources.ApplyResources(this.buttonNewNote, "buttonNewNote");
      this.buttonNewNote.BackColor = System.Drawing.Color.Beige;
      this.buttonNewNote.Name = "buttonNewNote";
      this.buttonNewNote.UseVisualStyleBackColor = false;
      this.buttonNewNote.Click += new System.EventHandler(this.buttonNewNote_Click);
      // 
      // backgroundWorker
      // 
      this.backgroundWorker.WorkerReportsProgress = true;
      this.backgroundWorker.WorkerSupportsCancellation = true;
      this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
      this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
      this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Gray;
      this.Controls.Add(this.buttonNewNote);
      this.Controls.Add(this.labelDownload);
      this.Controls.Add(this.progressBarDownload);
      this.Controls.Add(this.buttonNewMessage);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.textControl);
      this.Controls.Add(this.dataGridViewMessages);
      this.Name = "AgentMessagesNotesBoard";
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMessages)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Stores the service object and ticket, hides the download indicators, and starts the first
    /// load. The load runs only if the worker is idle.
    /// </summary>
    public AgentMessagesNotesBoard(SelvoTiaRestFuncs restFuncs, string ticket_id)
    {
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      this.restFuncs = restFuncs;
      this.messagesList = new BindingList<SelvoTiaMessage>();
      this.ticket_id = ticket_id;

      this.labelDownload.Hide();
      this.progressBarDownload.Hide();
      this.lastColumnIndex = -1;
      this.lastRowIndex = -1;


      // Without a UI context, the plain SynchronizationContext runs Send delegates on the calling
      // thread instead of marshalling them.
      this.context = SynchronizationContext.Current;
      if (this.context == null)
        this.context = new SynchronizationContext();

      this.ts = new ThreadStart(LoadingDialogSugar);

      if (!this.backgroundWorker.IsBusy)
        this.backgroundWorker.RunWorkerAsync(ticket_id);
    }

    /// <summary>
    /// Runs on its own thread and blocks in ShowDialog until that thread ends. The dialog is
    /// centred on the form with an offset of 64: a form at (100,100) sized 800x600 puts it at
    /// (436,336).
    /// </summary>
    void LoadingDialogSugar()
    {
      LoadingDialog ld = new LoadingDialog();
      ld.Location = new Point(this.Location.X + (this.Size.Width / 2) - 64, this.Location.Y + (this.Size.Height / 2) - 64 );
      ld.ShowDialog();
    }

    //========================================================================
    void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      // Send blocks until the UI thread has started the dialog thread, so the dialog is running
      // before any fetching begins.
      context.Send(delegate (object state)
      {
        this.t = new Thread(ts);
        this.t.Start();
      }, null);

      // Get the BackgroundWorker that raised this event.
      BackgroundWorker worker = sender as BackgroundWorker;

      try
      {
        // Cancellation is checked only once, before any request is made.
        if (worker.CancellationPending)
        {
          e.Cancel = true;
          return;
        }
        {
          string ticket_id = (string) e.Argument;
          List<Dictionary<string, string>> messages = new List<Dictionary<string, string>>();
          List<Dictionary<string, string>> notes = new List<Dictionary<string, string>>();

          // When a call reports failure, its list stays empty, so that part simply adds no rows.
          SelvoTiaResult result_messages = this.restFuncs.AgentTicketMessages(ticket_id);
          if (result_messages.Result)
            messages = result_messages.Collections["messages"];
          
          SelvoTiaResult result_notes = this.restFuncs.AgentTicketNotes(ticket_id);
          if (result_notes.Result)
            notes = result_notes.Collections["notes"];

          // The list is replaced on the UI thread so that a reload starts from an empty list
          // rather than appending to the previous rows.
          this.context.Send(delegate (object state)
          {
            this.messagesList = new BindingList<SelvoTiaMessage>();
          }, null);

          foreach (Dictionary<string, string> message in messages)
          {
            SelvoTiaMessage asMessage = new SelvoTiaMessage();
            asMessage.type = SelvoTiaMessage.Type.Message;

            asMessage.id_message = message["id_message"];
            asMessage.ticket_id = message["ticket_id"];
            asMessage.customer_id = message["customer_id"];

            // One extra request per message. The name is built as first_name + " " + last_name.
            SelvoTiaResult customer = restFuncs.AgentGetCustomerInfo(message["customer_id"]);
            asMessage.customer_name = customer.Data["first_name"] + " " + customer.Data["last_name"];
            asMessage.customer_email = customer.Data["email"];
            asMessage.customer_key_code = customer.Data["key_code"];

            asMessage.agent_id = message["agent_id"];
            asMessage.contents = message["contents"];
            if (message["created_by_customer"] == "1")
              asMessage.created_by_customer = "Customer";
            else
              asMessage.created_by_customer = "Support";
            
            asMessage.attachment = message["attachment"];
            asMessage.created_on = message["created_on"];
            asMessage.enabled = message["enabled"];

            // Each add is sent to the UI thread one at a time, because the list can be bound to
            // the grid from an earlier load.
            this.context.Send(delegate (object state)
            {
              this.messagesList.Add(asMessage);
            }, null);

          }


          // Notes have no customer, so the customer fields are filled with "-" and the sender is
          // always shown as Support.
          foreach (Dictionary<string, string> note in notes)
          {
            SelvoTiaMessage asMessage = new SelvoTiaMessage();
            asMessage.type = SelvoTiaMessage.Type.Note;

            asMessage.id_message = note["id_note"];
            asMessage.ticket_id = note["ticket_id"];
            asMessage.customer_id = "-";

            asMessage.customer_name = "-";
            asMessage.customer_email = "-";
            asMessage.customer_key_code = "-";

            asMessage.created_by_customer = "Support";

            asMessage.agent_id = note["agent_id"];
            asMessage.contents = note["contents"];
            asMessage.attachment = note["attachment"];
            asMessage.created_on = note["created_on"];
            asMessage.enabled = note["enabled"];

            this.context.Send(delegate (object state)
            {
              this.messagesList.Add(asMessage);
            }, null);
          }

        }
      }
      catch (System.InvalidOperationException ex)
      {
        // Only InvalidOperationException is caught here. Any other exception ends DoWork and
        // arrives in RunWorkerCompleted as e.Error.
        MessageBox.Show("Please, the following is a debug message: " + ex.Message);
      }

    }

    void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      progressBarDownload.Value = e.ProgressPercentage;
    }

    //========================================================================
    void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // created_on is a string, so this is text ordering. Messages and notes end up interleaved in
      // the order of their created_on text.
      List<SelvoTiaMessage> sortedMessages = this.messagesList.OrderBy(s => s.created_on).ToList();
      this.messagesList = new BindingList<SelvoTiaMessage>(sortedMessages);


      this.dataGridViewMessages.DataSource = this.messagesList;

      // Any existing button column is removed before a new one is made, so repeated reloads keep
      // exactly one attachment column.
      this.dataGridViewMessages.CurrentCell = null;
      if (dataGridViewMessages.Columns.Contains("buttonAttachment"))
        dataGridViewMessages.Columns.Remove("buttonAttachment");

      DataGridViewButtonColumn buttonAttachmentColumn = new DataGridViewButtonColumn();
      buttonAttachmentColumn.Name = "buttonAttachment";
      buttonAttachmentColumn.Text = "Extract";
      buttonAttachmentColumn.UseColumnTextForButtonValue = true;
      buttonAttachmentColumn.HeaderText = "Attachment";

      // These names must match the fields of SelvoTiaMessage that the grid generates columns from;
      // an unknown name makes the indexer return null and the property access throw.
      this.dataGridViewMessages.Columns["id_message"].Visible = false;
      this.dataGridViewMessages.Columns["ticket_id"].Visible = false;
      this.dataGridViewMessages.Columns["customer_id"].Visible = false;
      this.dataGridViewMessages.Columns["agent_id"].Visible = false;
      this.dataGridViewMessages.Columns["created_by_customer"].Visible = true;
      this.dataGridViewMessages.Columns["created_on"].Visible = false;
      this.dataGridViewMessages.Columns["attachment"].Visible = false;
      this.dataGridViewMessages.Columns["enabled"].Visible = false;
      this.dataGridViewMessages.Columns["attachment_path"].Visible = false;

      this.dataGridViewMessages.Columns["contents"].HeaderText = "Subject";
      this.dataGridViewMessages.Columns["created_by_customer"].HeaderText = "Sent by";
      this.dataGridViewMessages.Columns["contents"].DisplayIndex = 1;
      this.dataGridViewMessages.Columns["customer_name"].HeaderText = "Customer Name";
      this.dataGridViewMessages.Columns["customer_email"].HeaderText = "Customer Email";
      this.dataGridViewMessages.Columns["customer_key_code"].HeaderText = "Customer HASP";

      this.dataGridViewMessages.Columns["type"].HeaderText = "Type";
      
      DataGridViewCellStyle snowStyle = new DataGridViewCellStyle();
      // One style object is shared by the first cell of every row.
      for (int row = 0; row < this.dataGridViewMessages.Rows.Count; ++row)
        {
        snowStyle.BackColor = Color.Snow;
        this.dataGridViewMessages.Rows[row].Cells[0].Style = snowStyle;
        }

      this.dataGridViewMessages.Columns["type"].Width = 100;

      this.dataGridViewMessages.Columns.Add(buttonAttachmentColumn);
      // The width follows the header length: "Attachment" has 10 characters, so the column is 100
      // wide.
      this.dataGridViewMessages.Columns[this.dataGridViewMessages.Columns.Count - 1].Width = buttonAttachmentColumn.HeaderText.Length * 10;


      this.dataGridViewMessages.AutoSize = true;
      // The new-message and new-note buttons detach this handler before reloading, and it is
      // attached again here once the rebuilt list is bound.
      this.dataGridViewMessages.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessages_RowEnter);
      this.dataGridViewMessages.Focus();

      // Calls Thread.Interrupt on the loading-dialog thread started in DoWork once the load has
      // finished.
      t.Interrupt();
      if (e.Error != null)
        MessageBox.Show("Please, the following is a debug message: " + e.Error.Message);
    }

    /// <summary>
    /// Loads the body of the entered row. It reads from
    /// Archive\ticket\{ticket_id}\message|note\{id}\{id}.rtf when that file exists, and otherwise
    /// downloads it there asynchronously.
    /// </summary>
    private void dataGridViewMessages_RowEnter(object sender, DataGridViewCellEventArgs e)
    {
      // Ignores a repeated event for the same cell, so the same document is not loaded or
      // downloaded twice in a row.
      if (e.ColumnIndex == this.lastColumnIndex && e.RowIndex == this.lastRowIndex )
        return;

      this.lastColumnIndex = e.ColumnIndex;
      this.lastRowIndex = e.RowIndex;

      string subdir = "\\message\\";
      if (this.messagesList[e.RowIndex].type == SelvoTiaMessage.Type.Message)
        subdir = "\\message\\";

      if (this.messagesList[e.RowIndex].type == SelvoTiaMessage.Type.Note)
        subdir = "\\note\\";

      

      // Load RTF from Server
      // 1) check if exist directory in ARCHIVE, if not create it
      // 2) if downloaded, ok
      // 3) if not downloaded, download it

      string cachePath = this.restFuncs.Archive + "\\ticket\\" + this.messagesList[e.RowIndex].ticket_id + subdir + this.messagesList[e.RowIndex].id_message;
      // For example, ticket 42, message 7 gives Archive\ticket\42\message\7\7.rtf.
      string fileName = cachePath + "\\" + this.messagesList[e.RowIndex].id_message + ".rtf";


      string type = "customer";
      if (restFuncs.Usertype == SelvoTiaRestFuncs.UserType.Agent)
        type = "agent";


      // The route starts with "agent" for agent users and "customer" for everyone else, e.g.
      // Url/agent/download/docx/42/7.
      string path = restFuncs.Url + "/" + type +"/download/docx/" + messagesList[e.RowIndex].ticket_id + "/" + this.messagesList[e.RowIndex].id_message;
      if (File.Exists(fileName))
      {
        try
        {
          this.textControl.Load(fileName, TXTextControl.StreamType.RichTextFormat);
        }
        catch
        {
          MessageBox.Show("Sorry, it is not possible to read the document.\nPlease, try again later or contact by phone ARC+ Support.");
        }
      }
      else
      {
        // Creates the cache folder, if it is missing, so the download has a place to write the
        // file.
        System.IO.Directory.CreateDirectory(cachePath);
        WebClient webClient = new WebClient();
        webClient.Headers["Authorization"] = this.restFuncs.BasicAuth;

        Uri uri = new Uri(path);

        this.progressBarDownload.Show();
        this.labelDownload.Show();

        webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadCompleted);
        webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgress);

        try
        {
          // The file name is also passed as the user state, so DownloadCompleted knows which file
          // to open without reading form fields.
          webClient.DownloadFileAsync(uri, fileName, fileName);
        }
        catch
        {
          MessageBox.Show("Sorry, it is not possible to download the message.\nPlease try it again later or contact by phone ARC+ Support.");
        }

      }
    }

    /// <summary>
    /// Hides the indicators, disposes the client and opens the downloaded file. After a failed
    /// download the file is deleted first, so the load fails and the catch shows the read error.
    /// </summary>
    void DownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
      this.labelDownload.Hide();
      this.progressBarDownload.Hide();
      ((WebClient)sender).Dispose();
      if (e.Error != null)
        File.Delete((string)e.UserState);

      try
      {
        textControl.Load((string)e.UserState, TXTextControl.StreamType.RichTextFormat);
      }
      catch
      {
        MessageBox.Show("Sorry, it is not possible to read the document.\nPlease, try again later or contact by phone ARC+ Support.");
      }

    }

    /// <summary>
    /// Only hides the download indicators. It is called directly with a null argument after the
    /// synchronous attachment download.
    /// </summary>
    void DownloadAttachmentCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
      this.labelDownload.Hide();
      this.progressBarDownload.Hide();
    }

    void DownloadProgress(object sender, DownloadProgressChangedEventArgs e)
    {
      progressBarDownload.Value = e.ProgressPercentage;
    }


    /// <summary>
    /// Opens the editor modally with true and reloads the board once it closes. RowEnter is
    /// detached first so that the rebuild does not trigger row loads while the list is being
    /// replaced.
    /// </summary>
    private void buttonNewMessage_Click(object sender, EventArgs e)
    {
      NewMessageOrNoteForm form = new NewMessageOrNoteForm(this.restFuncs, this.ticket_id, true);
      form.ShowDialog();
      this.dataGridViewMessages.RowEnter -= new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessages_RowEnter);
      if (!this.backgroundWorker.IsBusy)
        this.backgroundWorker.RunWorkerAsync(ticket_id);

    }

    /// <summary>
    /// Same flow as the new message button, except the editor is opened with false.
    /// </summary>
    private void buttonNewNote_Click(object sender, EventArgs e)
    {
      NewMessageOrNoteForm form = new NewMessageOrNoteForm(this.restFuncs, this.ticket_id, false);
      form.ShowDialog();
      this.dataGridViewMessages.RowEnter -= new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMessages_RowEnter);
      
      if (!this.backgroundWorker.IsBusy)
        this.backgroundWorker.RunWorkerAsync( this.ticket_id);

    }

    /// <summary>
    /// Saves a row's attachments as {id}.zip. The zip is downloaded into the archive cache when it
    /// is not already there, and then copied into the folder the user picks.
    /// </summary>
    private void dataGridViewMessages_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      // Clicks in any column other than index 14 do nothing.
      if (e.ColumnIndex != 14)
        return;

        // The attachment field must be "1"; any other value shows the no-attachments message.
        if (this.messagesList[e.RowIndex].attachment == "1")
        {
          string type = "customer";
          if (restFuncs.Usertype == SelvoTiaRestFuncs.UserType.Agent)
            type = "agent";
          
          string subdir = "message";
          if (this.messagesList[e.RowIndex].type == SelvoTiaMessage.Type.Note)
            subdir = "note";

          string cachePath = this.restFuncs.Archive + "\\ticket\\" + this.messagesList[e.RowIndex].ticket_id + "\\" + subdir + "\\" +  this.messagesList[e.RowIndex].id_message + "\\";
          string fileName = this.messagesList[e.RowIndex].id_message + ".zip";

          // The folder is chosen before any download, so cancelling the picker costs no request.
          if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            return;
          string export_directory = folderBrowserDialog.SelectedPath + "\\";
          if (!File.Exists(cachePath + fileName))
          {
            System.IO.Directory.CreateDirectory(cachePath);
            WebClient webClient = new WebClient();
            webClient.Headers["Authorization"] = this.restFuncs.BasicAuth;

            Uri uri = new Uri(restFuncs.Url + "/" + type + "/download/" + subdir + "/zip/" + this.messagesList[e.RowIndex].ticket_id + "/" + this.messagesList[e.RowIndex].id_message);
            this.progressBarDownload.Show();
            this.labelDownload.Show();

            webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadAttachmentCompleted);
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgress);

            try
            {
              // This download is synchronous and blocks the UI until it ends. On failure the error
              // message is shown and the method returns before copying.
              webClient.DownloadFile(uri, cachePath + fileName);
              DownloadAttachmentCompleted(webClient, null);
            }
            catch
            {
              MessageBox.Show("Sorry, it is not possible to download the attachments.\nPlease try it again later or contact by phone ARC+ Support.");
              return;
            }
            finally
            {
              webClient.Dispose();
            }
          }

          // An existing export file is replaced only when the user answers Yes. Answering No
          // leaves both files unchanged.
          if (File.Exists(export_directory + fileName)) 
          {
            DialogResult answer = MessageBox.Show("The file already exist.\nDo you like to overwrite it?", "Notice", MessageBoxButtons.YesNo );
            if (answer == DialogResult.Yes)
            {
              File.Delete(export_directory + fileName);
              File.Copy(cachePath + fileName, export_directory + fileName);
            }

          }
          else 
          {
            System.IO.Directory.CreateDirectory(export_directory);
            File.Copy(cachePath + fileName, export_directory + fileName);
          }


        }
        else
          MessageBox.Show("Sorry, no attachments available.");

    }
  }
}
