/*
 * Shows the tickets returned by CustomerTickets in a read-only grid with a per-row Messages
 * button, and opens forms to create a request, view messages or run two test forms. Each load
 * follows one cycle. refreshTicketsList, or the constructor, puts an empty ticketsList in place
 * and starts the BackgroundWorker if it is idle. DoWork starts a loading-dialog thread through
 * context and appends the fetched tickets to the list. RunWorkerCompleted calls
 * CreateDataGridTickets to bind and format the grid, interrupts the loading thread and reports any
 * error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.Linq;

namespace SelvoTia
{
    public class SelvoTiaClientForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Passed on to the message forms opened from this form.
        /// </summary>
        private SelvoTiaRestFuncs restFuncs;

        Thread t;
        ThreadStart ts;
        SynchronizationContext context;

        /// <summary>
        /// Filled by DoWork on the worker thread and bound to the grid only afterwards, in
        /// CreateDataGridTickets.
        /// </summary>
        private BindingList<SelvoTiaTicket> ticketsList;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonNewSupportRequest;
        private System.Windows.Forms.Button buttonRunTest;
        private System.Windows.Forms.Button buttonRegistrationTest;
        private System.Windows.Forms.DataGridView dataGridViewTickets;
        private BackgroundWorker backgroundWorker;
        private System.Windows.Forms.Button buttonCheckUpdates;

        public SelvoTiaClientForm(SelvoTiaRestFuncs restFuncs)
        {
            InitializeComponent();

            this.restFuncs = restFuncs;

            ticketsList = new BindingList<SelvoTiaTicket>();

            // Captured on the constructing thread for DoWork's Send; the plain
            // SynchronizationContext fallback runs Send delegates directly on the calling thread.
            context = SynchronizationContext.Current;

            if (context == null)
            {
                context = new SynchronizationContext();
            }

            ts = new ThreadStart(LoadingDialogSugar);

            //background    
            if (backgroundWorker.IsBusy != true)
            {
                // RunWorkerAsync throws InvalidOperationException while the worker is running,
                // hence the IsBusy check here and in refreshTicketsList.
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Blocks its own thread in ShowDialog; the dialog's corner is placed 64 pixels up and left
        /// of the form's centre.
        /// </summary>
        private void LoadingDialogSugar()
        {
            LoadingDialog frLoading = new LoadingDialog();
            frLoading.Location = new Point(this.Location.X + this.Size.Width / 2 - 64, this.Location.Y + this.Size.Height / 2 - 64);
            frLoading.ShowDialog();
        }


        /// <summary>
        /// Runs on the UI thread after every fetch. The button column is removed first, so only one
        /// exists after a refresh. Each column name looked up below must be a SelvoTiaTicket
        /// property, or the indexer returns null and the next access throws.
        /// </summary>
        private void CreateDataGridTickets()
        {
            dataGridViewTickets.CurrentCell = null;
            if (dataGridViewTickets.Columns.Contains("buttonshow"))
            {
                dataGridViewTickets.Columns.Remove("buttonshow");
            }

            // Create a datagridview button columns in code.
            DataGridViewButtonColumn newbuttonColumn = new DataGridViewButtonColumn();
            newbuttonColumn.Name = "buttonshow";
            newbuttonColumn.Text = "Messages";
            newbuttonColumn.UseColumnTextForButtonValue = true;
            newbuttonColumn.HeaderText = "";
            newbuttonColumn.Width = 40;


            this.dataGridViewTickets.DataSource = ticketsList;

            // Of the columns named here, only contents, ticket_status_id and n_messages stay
            // visible.
            dataGridViewTickets.Columns["id_ticket"].Visible = false;
            dataGridViewTickets.Columns["customer_id"].Visible = false;
            dataGridViewTickets.Columns["agent_id"].Visible = false;
            dataGridViewTickets.Columns["agents_group_id"].Visible = false;
            dataGridViewTickets.Columns["created_by_customer"].Visible = false;
            dataGridViewTickets.Columns["n_notes"].Visible = false;
            dataGridViewTickets.Columns["n_attachments"].Visible = false;
            dataGridViewTickets.Columns["ticket_category_id"].Visible = false;
            dataGridViewTickets.Columns["opened_on"].Visible = false;
            dataGridViewTickets.Columns["closed_on"].Visible = false;
            dataGridViewTickets.Columns["enabled"].Visible = false;

            dataGridViewTickets.Columns["contents"].HeaderText = "Subject";
            dataGridViewTickets.Columns["contents"].Width = 568;
            dataGridViewTickets.Columns["ticket_status_id"].HeaderText = "Status";
            // Changes the on-screen order only; Cells[7] below still addresses the column by its
            // Index.
            dataGridViewTickets.Columns["ticket_status_id"].DisplayIndex = 0;
            dataGridViewTickets.Columns["n_messages"].HeaderText = "Messages";


            for (int i = 0; i < dataGridViewTickets.Rows.Count; i++)
            {
                DataGridViewCellStyle style = new DataGridViewCellStyle();
                // The cell is chosen by position 7. "1", "2" and "3" become OPEN on red, IN WORK
                // on yellow and CLOSED on green; other values keep their text on green, and a null
                // value throws at ToString.
                switch (dataGridViewTickets.Rows[i].Cells[7].Value.ToString())
                {
                    case "1":
                        style.BackColor = Color.Red;
                        dataGridViewTickets.Rows[i].Cells[7].Value = "OPEN";
                        break;
                    case "2":
                        style.BackColor = Color.Yellow;
                        dataGridViewTickets.Rows[i].Cells[7].Value = "IN WORK";
                        break;
                    case "3":
                        style.BackColor = Color.Green;
                        dataGridViewTickets.Rows[i].Cells[7].Value = "CLOSED";
                        break;
                    default:
                        style.BackColor = Color.Green;
                        break;
                }
                dataGridViewTickets.Rows[i].Cells[7].Style = style;
            }

            dataGridViewTickets.Columns.Add(newbuttonColumn);
            // Ten pixels per character of the button text: "Messages" has 8 characters, giving 80.
            // The column is addressed by position 14.
            dataGridViewTickets.Columns[14].Width = (newbuttonColumn.Text.Length)*10;
            this.dataGridViewTickets.AutoSize = true;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {

            Application.Exit();
        }

        private void buttonNewSupportRequest_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the form closes, and the list is then reloaded.
            SelvoTiaNewMessageForm SelvoTiaNewMessage = new SelvoTiaNewMessageForm(this.restFuncs, null);
            SelvoTiaNewMessage.ShowDialog();
            refreshTicketsList();


        }

        private void buttonRunTest_Click(object sender, EventArgs e)
        {
            SelvoTiaTestForm test = new SelvoTiaTestForm();
            test.ShowDialog();
        }

        private void buttonRegistrationTest_Click(object sender, EventArgs e)
        {
            SelvoTiaRegistrationForm test = new SelvoTiaRegistrationForm();
            test.ShowDialog();
        }

        private void dataGridViewTickets_CellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Only clicks in column index 14 open the messages form; the list is reloaded after it
            // closes.
            if (e.ColumnIndex == 14)
            {
                SelvoTiaShowMessagesForm SelvoTiaShowMessages = new SelvoTiaShowMessagesForm(this.restFuncs, ((SelvoTiaTicket)dataGridViewTickets.Rows[e.RowIndex].DataBoundItem).id_ticket);
                SelvoTiaShowMessages.ShowDialog();
                refreshTicketsList();
            }
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Send blocks the worker until the loading thread has been started on the context
            // thread.
            context.Send(state =>
              {
                  t = new Thread(ts);
                  t.Start();
              }, null);


            // There is no try block here: any exception ends the run and arrives in
            // RunWorkerCompleted as e.Error.
            SelvoTiaResult supportResult = restFuncs.CustomerTickets();

            // If Result is false nothing is added, so the grid is bound to the empty list created
            // before the run.
            if (supportResult.Result == true)
            {
                List<Dictionary<String, String>> tickets = supportResult.Collections["tickets"];
                // Adds straight to ticketsList from the worker thread. The grid is bound to this
                // list only after the worker finishes.
                foreach (Dictionary<String, String> ticket in tickets)
                {
                    // Every dictionary must contain all fourteen keys read below, or the indexer
                    // throws KeyNotFoundException and the run ends.
                    SelvoTiaTicket tmpTicket = new SelvoTiaTicket();
                    tmpTicket.id_ticket = ticket["id_ticket"];
                    tmpTicket.contents = ticket["contents"];
                    tmpTicket.customer_id = ticket["customer_id"];
                    tmpTicket.agent_id = ticket["agent_id"];
                    tmpTicket.agents_group_id = ticket["agents_group_id"];
                    tmpTicket.opened_on = ticket["opened_on"];
                    tmpTicket.created_by_customer = ticket["created_by_customer"];
                    tmpTicket.ticket_status_id = ticket["ticket_status_id"];
                    tmpTicket.closed_on = ticket["closed_on"];
                    tmpTicket.n_notes = ticket["n_notes"];
                    tmpTicket.n_messages = ticket["n_messages"];
                    tmpTicket.n_attachments = ticket["n_attachments"];
                    tmpTicket.ticket_category_id = ticket["ticket_category_id"];
                    tmpTicket.enabled = ticket["enabled"];
                    ticketsList.Add(tmpTicket);
                }
            }

        }
        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The grid is rebuilt before the error check, so after a failure it shows the tickets
            // added before the exception.
            CreateDataGridTickets();
            // t is the loading thread started at the beginning of this run's DoWork.
            t.Interrupt();
            if (e.Error != null)
                MessageBox.Show("Please, the following is a debug message: " + e.Error.Message);
        }

        private void buttonCheckUpdates_Click(object sender, EventArgs e)
        {

            refreshTicketsList();

        }
        /// <summary>
        /// A new list is created only when the worker is idle. A click during a running fetch does
        /// nothing, and that fetch keeps filling the list that will be bound.
        /// </summary>
        private void refreshTicketsList()
        {
            if (backgroundWorker.IsBusy != true)
            {
                ticketsList = new BindingList<SelvoTiaTicket>();
                backgroundWorker.RunWorkerAsync();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelvoTiaClientForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonNewSupportRequest = new System.Windows.Forms.Button();
            this.buttonRunTest = new System.Windows.Forms.Button();
            this.buttonRegistrationTest = new System.Windows.Forms.Button();
            this.dataGridViewTickets = new System.Windows.Forms.DataGridView();
            this.backgroundWorker = new BackgroundWorker();
            this.buttonCheckUpdates = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTickets)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonNewSupportRequest
            // 
            resources.ApplyResources(this.buttonNewSupportRequest, "buttonNewSupportRequest");
            this.buttonNewSupportRequest.BackColor = System.Drawing.Color.Beige;
            this.buttonNewSupportRequest.Name = "buttonNewSupportRequest";
            this.buttonNewSupportRequest.UseVisualStyleBackColor = false;
            this.buttonNewSupportRequest.Click += new System.EventHandler(this.buttonNewSupportRequest_Click);
            // 
            // buttonRunTest
            // 
            resources.ApplyResources(this.buttonRunTest, "buttonRunTest");
            this.buttonRunTest.BackColor = System.Drawing.Color.PeachPuff;
            this.buttonRunTest.Name = "buttonRunTest";
            this.buttonRunTest.UseVisualStyleBackColor = false;
            this.buttonRunTest.Click += new System.EventHandler(this.buttonRunTest_Click);
            // 
            // buttonRegistrationTest
            // 
            resources.ApplyResources(this.buttonRegistrationTest, "buttonRegistrationTest");
            this.buttonRegistrationTest.BackColor = System.Drawing.Color.PeachPuff;
            this.buttonRegistrationTest.Name = "buttonRegistrationTest";
            this.buttonRegistrationTest.UseVisualStyleBackColor = false;
            this.buttonRegistrationTest.Click += new System.EventHandler(this.buttonRegistrationTest_Click);
            // 
            // dataGridViewTickets
            // 
            this.dataGridViewTickets.AllowUserToAddRows = false;
            this.dataGridViewTickets.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
            this.dataGridViewTickets.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewTickets, "dataGridViewTickets");
            this.dataGridViewTickets.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewTickets.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTickets.Name = "dataGridViewTickets";
            this.dataGridViewTickets.ReadOnly = true;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.GhostWhite;
            this.dataGridViewTickets.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewTickets.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewTickets.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewTickets_CellContentClick);
            //
            // backgroundWorker
            //
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // buttonCheckUpdates
            // 
            resources.ApplyResources(this.buttonCheckUpdates, "buttonCheckUpdates");
            this.buttonCheckUpdates.BackColor = System.Drawing.Color.Moccasin;
            this.buttonCheckUpdates.Name = "buttonCheckUpdates";
            this.buttonCheckUpdates.UseVisualStyleBackColor = false;
            this.buttonCheckUpdates.Click += new System.EventHandler(this.buttonCheckUpdates_Click);
            // 
            // SelvoTiaClientForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.GhostWhite;
            this.Controls.Add(this.buttonCheckUpdates);
            this.Controls.Add(this.dataGridViewTickets);
            this.Controls.Add(this.buttonRegistrationTest);
            this.Controls.Add(this.buttonRunTest);
            this.Controls.Add(this.buttonNewSupportRequest);
            this.Controls.Add(this.buttonCancel);
            this.Name = "SelvoTiaClientForm";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTickets)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
