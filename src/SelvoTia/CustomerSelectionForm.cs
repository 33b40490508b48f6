/*
 * Shows a modal list of customers that the agent can pick from. The list is fetched through
 * restFuncs on a BackgroundWorker, and while it loads a LoadingDialog runs on a separate thread.
 * When the fetch completes, the grid is bound and trimmed to seven columns, and that thread is
 * interrupted so the loading window goes away. Choosing a row with the Select button or a
 * double-click stores the customer's id and a summary line and closes with OK. Cancel leaves the
 * defaults "0" and "".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace SelvoTia
{
    public class CustomerSelectionForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.DataGridView dataGridViewCustomers;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.Button buttonCancel;
        private BackgroundWorker backgroundWorker;

        private SelvoTiaRestFuncs restFuncs;

        Thread t;

        /// <summary>
        /// Callers read these after the dialog closes. They change only when a row is actually
        /// chosen.
        /// </summary>
        public string SelectedCustomerID { get; private set; }
        public string SelectedCustomerInfo { get; private set; }

        private void InitializeComponent()
        {
            this.dataGridViewCustomers = new System.Windows.Forms.DataGridView();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.backgroundWorker = new BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCustomers)).BeginInit();
            this.SuspendLayout();

            this.dataGridViewCustomers.AllowUserToAddRows = false;
            this.dataGridViewCustomers.AllowUserToDeleteRows = false;
            this.dataGridViewCustomers.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewCustomers.Size = new System.Drawing.Size(760, 300);
            this.dataGridViewCustomers.MultiSelect = false;
            this.dataGridViewCustomers.ReadOnly = true;
            this.dataGridViewCustomers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewCustomers.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.buttonSelect_Click);

            this.buttonSelect.BackColor = System.Drawing.Color.Beige;
            this.buttonSelect.Location = new System.Drawing.Point(564, 322);
            this.buttonSelect.Size = new System.Drawing.Size(100, 30);
            this.buttonSelect.Text = "Select";
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);

            this.buttonCancel.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(672, 322);
            this.buttonCancel.Size = new System.Drawing.Size(100, 30);
            this.buttonCancel.Text = "Cancel";

            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);

            this.BackColor = System.Drawing.Color.Gray;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(784, 364);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.dataGridViewCustomers, this.buttonSelect, this.buttonCancel });
            this.Name = "CustomerSelectionForm";
            this.Text = "Select customer";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCustomers)).EndInit();
            this.ResumeLayout(false);
        }

        public CustomerSelectionForm(SelvoTiaRestFuncs restFuncs)
        {
            InitializeComponent();

            this.restFuncs = restFuncs;
            SelectedCustomerID = "0";
            SelectedCustomerInfo = "";

            // The loading thread has to exist before the worker starts, because RunWorkerCompleted
            // interrupts t to dismiss it.
            t = new Thread(new ThreadStart(LoadingDialogSugar));
            t.Start();
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Places the 128x128 loading window over the middle of this form. For a form at (100,100)
        /// sized 800x400 it goes to (100+400-64, 100+200-64) = (436,236). ShowDialog blocks this
        /// thread until it is interrupted.
        /// </summary>
        private void LoadingDialogSugar()
        {
            LoadingDialog loadingDialog = new LoadingDialog();
            loadingDialog.Location = new Point(this.Location.X + this.Size.Width / 2 - 64, this.Location.Y + this.Size.Height / 2 - 64);
            loadingDialog.ShowDialog();
        }

        /// <summary>
        /// Runs off the UI thread. If the call reports failure, the result is an empty list, so the
        /// grid simply shows no rows. The customers entry is serialized and parsed again to turn
        /// untyped collection data into typed objects.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<SelvoTiaCustomer> customers = new List<SelvoTiaCustomer>();
            SelvoTiaResult result = restFuncs.AgentGetCustomers();
            if (result.Result)
            {
                customers = JsonConvert.DeserializeObject<List<SelvoTiaCustomer>>(JsonConvert.SerializeObject(result.Collections["customers"]));
            }
            e.Result = customers;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dataGridViewCustomers.DataSource = new BindingList<SelvoTiaCustomer>((List<SelvoTiaCustomer>)e.Result);
            foreach (DataGridViewColumn column in dataGridViewCustomers.Columns)
            {
                // Keeps only the listed columns visible. The column names come from the bound
                // SelvoTiaCustomer members.
                column.Visible = new[] { "first_name", "last_name", "key_code", "company", "email", "city", "country" }.Contains(column.Name);
            }
            dataGridViewCustomers.AutoResizeColumns();
            // Interrupting ends the wait inside LoadingDialog.ShowDialog. Its window then removes
            // itself on a later timer tick.
            t.Interrupt();
        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the list is empty.
            if (dataGridViewCustomers.CurrentRow == null)
                return;

            SelvoTiaCustomer customer = (SelvoTiaCustomer)dataGridViewCustomers.CurrentRow.DataBoundItem;
            SelectedCustomerID = customer.id_customer;
            // For example, first "Ann", last "Lee", company "Co" and email "a@b" give "Ann Lee,
            // Co, a@b".
            SelectedCustomerInfo = customer.first_name + " " + customer.last_name + ", " + customer.company + ", " + customer.email;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
