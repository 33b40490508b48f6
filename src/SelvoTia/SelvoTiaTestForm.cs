/*
 * Runs a connection test when the form first appears. A BackgroundWorker builds SelvoTiaRestFuncs
 * from the customer settings in SelvoTiaConfig, calls CustomerRegistrationCheck, and writes the
 * server, the customer and the outcome with Trace.WriteLine; traceListener is built around the
 * read-only text box. A separate thread shows a loading dialog until the worker completes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SelvoTia
{
    public class SelvoTiaTestForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textBoxTrace;
        private BackgroundWorker backgroundWorker;
        private TextboxTraceListener traceListener;

        Thread t;

        private void InitializeComponent()
        {
            this.textBoxTrace = new System.Windows.Forms.TextBox();
            this.backgroundWorker = new BackgroundWorker();
            this.SuspendLayout();

            this.textBoxTrace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxTrace.Multiline = true;
            this.textBoxTrace.ReadOnly = true;
            this.textBoxTrace.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;

            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);

            this.ClientSize = new System.Drawing.Size(600, 300);
            this.Controls.Add(this.textBoxTrace);
            this.Name = "SelvoTiaTestForm";
            this.Text = "Connection test";
            this.Shown += new System.EventHandler(this.SelvoTiaTestForm_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelvoTiaTestForm_FormClosed);
            this.ResumeLayout(false);
        }

        public SelvoTiaTestForm()
        {
            InitializeComponent();
            traceListener = new TextboxTraceListener(textBoxTrace);
        }

        private void LoadingDialogSugar()
        {
            LoadingDialog frLoading = new LoadingDialog();
            frLoading.Location = new Point(this.Location.X + this.Size.Width / 2 - 64, this.Location.Y + this.Size.Height / 2 - 64);
            frLoading.ShowDialog();
        }

        private void SelvoTiaTestForm_Shown(object sender, EventArgs e)
        {
            // Shown fires after the form is first displayed, so the dialog is positioned from the
            // form's actual location.
            t = new Thread(new ThreadStart(LoadingDialogSugar));
            t.Start();
            backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Trace.WriteLine("Server: " + SelvoTiaConfig.CustomerServer);
            Trace.WriteLine("Customer: " + SelvoTiaConfig.CustomerEmail);
            SelvoTiaRestFuncs restFuncs = new SelvoTiaRestFuncs(SelvoTiaConfig.CustomerEmail, SelvoTiaConfig.CustomerKeyCode, SelvoTiaRestFuncs.UserType.Customer, SelvoTiaConfig.CustomerServer, SelvoTiaConfig.CustomerCache);
            SelvoTiaResult result = restFuncs.CustomerRegistrationCheck();
            // A check the server answers with failure writes its error code here; an exception is
            // written in RunWorkerCompleted instead.
            Trace.WriteLine("Registration check: " + (result.Result ? "OK" : "FAILED, error " + result.Error));
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The loading thread is interrupted before the error is checked, so this happens on
            // both success and failure.
            t.Interrupt();
            if (e.Error != null)
                Trace.WriteLine("Registration check: FAILED, " + e.Error.Message);
        }

        private void SelvoTiaTestForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removing the listener on close keeps later Trace output elsewhere in the program
            // from reaching this form's text box.
            Trace.Listeners.Remove(traceListener);
        }
    }
}
