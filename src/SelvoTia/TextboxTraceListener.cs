/*
 * Shows Trace output in a WinForms TextBox. The constructor adds the listener to the global
 * Trace.Listeners unless it is already there. Every Write is marshalled with Invoke onto the box's
 * UI thread, so tracing from worker threads updates the control on its own thread.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace SelvoTia
{
    public class TextboxTraceListener : TraceListener
    {
        private TextBox textBox;

        public TextboxTraceListener(TextBox textBox)
        {
            this.textBox = textBox;
            TraceListenerCollection collect = Trace.Listeners;
            if (!collect.Contains(this))
            {
                collect.Add(this);
            }
        }

        protected virtual void RunOnUiThread(Delegate method)
        {
                textBox.Invoke(method);
        }


        public override void Write(string message)
        {
            RunOnUiThread(() => WriteInUiThread(message));

        }
        private void WriteInUiThread(string message)
        {
        
            textBox.Text += message;
        }

        /// <summary>
        /// Appends the newline, then reuses Write, so a single Invoke handles both.
        /// </summary>
        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }

        protected delegate void Delegate();
    }
}
