/*
 * Shows the tickets returned by AgentTickets in a read-only grid and reloads them after each
 * dialog this form opens. Loading always goes through the BackgroundWorker, and it is started only
 * when the worker is idle. DoWork opens a loading dialog on its own thread, fetches the tickets
 * and rebuilds ticketsList through the captured context. RunWorkerCompleted then rebinds the grid
 * to that list, renames, hides and colours columns, appends two extra columns and interrupts the
 * loading thread. ticketsList, t and context are shared between these handlers, and t is only
 * assigned in DoWork, so completion depends on DoWork having started.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace SelvoTia
{
    public class AgentMainForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridViewTickets;
        private System.Windows.Forms.Button buttonCheckUpdate;
        private System.Windows.Forms.Button buttonNewTicket;
        private System.Windows.Forms.Button buttonCancel;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Passed on unchanged to the message board and new-ticket forms opened from this form.
        /// </summary>
        private SelvoTiaRestFuncs restFuncs;
        /// <summary>
        /// Replaced with a new instance on each successful fetch rather than cleared; the grid sees
        /// the new instance only when RunWorkerCompleted assigns it as DataSource.
        /// </summary>
        private BindingList<SelvoTiaTicket> ticketsList;

        /// <summary>
        /// Thread that shows the loading dialog; a new one is created on every DoWork run and
        /// interrupted in RunWorkerCompleted.
        /// </summary>
        Thread t;
        ThreadStart ts;
        SynchronizationContext context;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AgentMainForm));
            this.dataGridViewTickets = new System.Windows.Forms.DataGridView();
            this.buttonCheckUpdate = new System.Windows.Forms.Button();
            this.buttonNewTicket = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();

            this.backgroundWorker = new BackgroundWorker();

            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTickets)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewTickets
            // 
            this.dataGridViewTickets.AllowUserToAddRows = false;
            this.dataGridViewTickets.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
            this.dataGridViewTickets.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewTickets, "dataGridViewTickets");
            this.dataGridViewTickets.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewTickets.CausesValidation = false;
            this.dataGridViewTickets.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTickets.MinimumSize = new System.Drawing.Size(1077, 394);
            this.dataGridViewTickets.Name = "dataGridViewTickets";
            this.dataGridViewTickets.ReadOnly = true;
            this.dataGridViewTickets.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewTickets.ShowEditingIcon = false;
            this.dataGridViewTickets.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewTickets_CellContentClick);
            // 
            // buttonCheckUpdate
            // 
            resources.ApplyResources(this.buttonCheckUpdate, "buttonCheckUpdate");
            this.buttonCheckUpdate.BackColor = System.Drawing.Color.Moccasin;
            this.buttonCheckUpdate.Name = "buttonCheckUpdate";
            this.buttonCheckUpdate.UseVisualStyleBackColor = false;
            this.buttonCheckUpdate.Click += new System.EventHandler(this.buttonCheckUpdate_Click);
            // 
            // buttonNewTicket
            // 
            resources.ApplyResources(this.buttonNewTicket, "buttonNewTicket");
            this.buttonNewTicket.BackColor = System.Drawing.Color.Beige;
            this.buttonNewTicket.Name = "buttonNewTicket";
            this.buttonNewTicket.UseVisualStyleBackColor = false;
            this.buttonNewTicket.Click += new System.EventHandler(this.buttonNewTicket_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // backgroundWorker
            //
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;

            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNewTicket);
            this.Controls.Add(this.buttonCheckUpdate);
            this.Controls.Add(this.dataGridViewTickets);
            this.Name = "AgentMainForm";

            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTickets)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public AgentMainForm(SelvoTiaRestFuncs restFuncs)
        {

            InitializeComponent();

            this.restFuncs = restFuncs;

            ticketsList = new BindingList<SelvoTiaTicket>();

            // Captured on the constructing thread so DoWork can run code back on it with Send;
            // when none is installed, a plain SynchronizationContext is used, whose Send runs the
            // delegate directly on the calling thread.
            context = SynchronizationContext.Current;

            if (context == null)
            {
                context = new SynchronizationContext();
            }

            // The same ThreadStart is reused for every new loading thread.
            ts = new ThreadStart(LoadingDialogSugar);

            //background    
            if (backgroundWorker.IsBusy != true)
            {
                // RunWorkerAsync throws InvalidOperationException while the worker is running,
                // which is why every start in this form checks IsBusy first.
                backgroundWorker.RunWorkerAsync();
            }

        }

        /// <summary>
        /// Runs on its own thread and blocks there in ShowDialog, so the form's thread keeps going.
        /// The dialog's corner sits 64 pixels up and left of the form's centre: a form at (100,
        /// 100) sized 800 x 600 gives (436, 336).
        /// </summary>
        private void LoadingDialogSugar()
        {
            LoadingDialog frLoading = new LoadingDialog();
            frLoading.Location = new Point(this.Location.X + this.Size.Width / 2 - 64, this.Location.Y + this.Size.Height / 2 - 64);
            frLoading.ShowDialog();
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            // Send blocks the worker until the context has started the loading thread.
            context.Send(state =>
                {
                    t = new Thread(ts);
                    t.Start();
                }, null);

            BackgroundWorker worker = sender as BackgroundWorker;
            try
            {
                // Cancellation is checked only here, before the request; once the fetch starts,
                // the run finishes.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                SelvoTiaResult serverResult = restFuncs.AgentTickets();

                // When Result is false, ticketsList is left as it was, so RunWorkerCompleted
                // rebinds the previous tickets.
                if (serverResult.Result == true)
                {
                    List<Dictionary<String, String>> tickets = serverResult.Collections["tickets"];

                    // The new list is created through Send, so every change to ticketsList,
                    // including the Add calls below, happens on the context thread.
                    context.Send(state => { ticketsList = new BindingList<SelvoTiaTicket>(); }, null);

                    foreach (Dictionary<String, String> listTickets in tickets)
                    {
                        // Each dictionary must hold all fourteen keys read below. A missing key
                        // throws KeyNotFoundException, which the catch does not handle, so it ends
                        // the run and reaches RunWorkerCompleted as e.Error.
                        SelvoTiaTicket ticket = new SelvoTiaTicket();
                        ticket.id_ticket = listTickets["id_ticket"];
                        ticket.contents = listTickets["contents"];
                        ticket.customer_id = listTickets["customer_id"];
                        ticket.agent_id = listTickets["agent_id"];
                        ticket.agents_group_id = listTickets["agents_group_id"];
                        ticket.created_by_customer = listTickets["created_by_customer"];
                        ticket.ticket_status_id = listTickets["ticket_status_id"];
                        ticket.opened_on = listTickets["opened_on"];
                        ticket.closed_on = listTickets["closed_on"];
                        ticket.n_notes = listTickets["n_notes"];
                        ticket.n_messages = listTickets["n_messages"];
                        ticket.n_attachments = listTickets["n_attachments"];
                        ticket.ticket_category_id = listTickets["ticket_category_id"];
                        ticket.enabled = listTickets["enabled"];
                        // One blocking Send per ticket, so n tickets cost n round trips to the
                        // context thread.
                        context.Send(state =>
                        {
                            ticketsList.Add(ticket);
                        }, null);
                    }
                }
            }
            catch (InvalidOperationException f)
            {
                // Only InvalidOperationException is caught; the run then completes normally and
                // the grid is rebuilt from whatever the list holds.
                MessageBox.Show("Please, the following is a debug message: " + f.Message);
            }
        }

        private void buttonCheckUpdate_Click(object sender, EventArgs e)
        {
            if (backgroundWorker.IsBusy != true)
            {
                backgroundWorker.RunWorkerAsync();
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            dataGridViewTickets.CurrentCell = null;
            // Columns added by an earlier run are removed first, so each refresh ends with exactly
            // one button column and one combo box column.
            if (dataGridViewTickets.Columns.Contains("buttonshow"))
            {
                dataGridViewTickets.Columns.Remove("buttonshow");
            }

            if (dataGridViewTickets.Columns.Contains("comboBoxTicketStatus"))
            {
                dataGridViewTickets.Columns.Remove("comboBoxTicketStatus");
            }

            DataGridViewButtonColumn newbuttonColumn = new DataGridViewButtonColumn();
            newbuttonColumn.Name = "buttonshow";
            newbuttonColumn.Text = "Show";
            newbuttonColumn.UseColumnTextForButtonValue = true;
            newbuttonColumn.HeaderText = "";
            newbuttonColumn.Width = 40;

            DataGridViewComboBoxColumn comboBoxColumn = new DataGridViewComboBoxColumn();
            comboBoxColumn.Name = "comboBoxTicketStatus";
            comboBoxColumn.HeaderText = "";
            comboBoxColumn.Width = 40;

            // Binding generates columns named after SelvoTiaTicket's properties. Each name looked
            // up below must exist, or the indexer returns null and the property access throws
            // NullReferenceException.
            this.dataGridViewTickets.DataSource = ticketsList;

            dataGridViewTickets.Columns["id_ticket"].Visible = false;
            dataGridViewTickets.Columns["agent_id"].Visible = false;
            dataGridViewTickets.Columns["agents_group_id"].Visible = false;
            dataGridViewTickets.Columns["n_attachments"].Visible = false;
            dataGridViewTickets.Columns["ticket_category_id"].Visible = false;
            dataGridViewTickets.Columns["enabled"].Visible = false;

            dataGridViewTickets.Columns["contents"].HeaderText = "Subject";
            dataGridViewTickets.Columns["contents"].Width = 568;
            dataGridViewTickets.Columns["ticket_status_id"].HeaderText = "Status";
            // DisplayIndex only moves the column on screen; its Index, which Cells[7] below uses,
            // stays the same.
            dataGridViewTickets.Columns["ticket_status_id"].DisplayIndex = 0;
            dataGridViewTickets.Columns["n_messages"].HeaderText = "Messages";
            dataGridViewTickets.Columns["n_notes"].HeaderText = "Notes";
            dataGridViewTickets.Columns["customer_id"].HeaderText = "Customer Id";
            dataGridViewTickets.Columns["created_by_customer"].HeaderText = "Created by Customer";
            dataGridViewTickets.Columns["opened_on"].HeaderText = "Open";
            dataGridViewTickets.Columns["closed_on"].HeaderText = "Closed";

            for (int i = 0; i < dataGridViewTickets.Rows.Count; i++)
            {
                DataGridViewCellStyle style = new DataGridViewCellStyle();
                // The cell is picked by position 7, not by name. "1", "2" and "3" become OPEN on
                // red, IN WORK on yellow and CLOSED on green; any other value keeps its text on
                // green, and a null value throws at ToString.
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

            // Added after the colouring loop, so these two columns follow every generated column.
            dataGridViewTickets.Columns.Add(newbuttonColumn);
            dataGridViewTickets.Columns.Add(comboBoxColumn);

            this.dataGridViewTickets.AutoSize = true;
            t.Interrupt();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {

            // Application.Exit closes every open form of the application, not just this one.
            Application.Exit();
        }

        private void dataGridViewTickets_CellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Only clicks in column index 14 open the board. ShowDialog blocks until the board
            // closes, and the list is then fetched again if the worker is idle.
            if (e.ColumnIndex == 14)
            {
                AgentMessagesNotesBoard messagesNotesBoard = new AgentMessagesNotesBoard(this.restFuncs, ((SelvoTiaTicket)dataGridViewTickets.Rows[e.RowIndex].DataBoundItem).id_ticket);
                messagesNotesBoard.ShowDialog();
                if (backgroundWorker.IsBusy != true)
                {
                    backgroundWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// ShowDialog blocks until the new-ticket form closes, so the refresh below runs
        /// afterwards.
        /// </summary>
        private void buttonNewTicket_Click(object sender, EventArgs e)
        {
            NewTicketForm newTicketForm = new NewTicketForm(this.restFuncs);
            newTicketForm.ShowDialog();
            if (backgroundWorker.IsBusy != true)
            {
                backgroundWorker.RunWorkerAsync();
            }
        }

    }
}
