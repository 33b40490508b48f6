using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SelvoTia
{
    /// <summary>
    /// Borderless, topmost 128x128 spinner that closes itself once the thread that showed it has
    /// ended.
    /// </summary>
    public class LoadingDialog : Form
    {
        private PictureBox pictureBoxLoading;
        private System.Windows.Forms.Timer timerCaller;
        private Thread caller;

        public LoadingDialog()
        {
            this.pictureBoxLoading = new PictureBox();
            this.pictureBoxLoading.Dock = DockStyle.Fill;
            this.pictureBoxLoading.SizeMode = PictureBoxSizeMode.CenterImage;
            this.timerCaller = new System.Windows.Forms.Timer();
            // The caller's thread is checked every 100 ms.
            this.timerCaller.Interval = 100;
            this.timerCaller.Tick += new System.EventHandler(this.timerCaller_Tick);
            // The timer starts only once the window is shown, so polling never touches a window
            // that does not exist yet.
            this.Shown += new System.EventHandler(this.timerCaller_Start);
            this.ClientSize = new Size(128, 128);
            this.Controls.Add(this.pictureBoxLoading);
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.TopMost = true;
        }

        // Callers show this window on a thread of their own and end that thread with Thread.Interrupt,
        // which ends the wait here. Under Mono a thread that is stopped in a window's message loop leaves
        // the program's other windows broken, so the window runs on a thread of its own and goes away once
        // the caller's thread has ended; the caller's thread only waits here, and the image is read on the window's.
        public new DialogResult ShowDialog()
        {
            // Recorded before the window thread starts, because the timer tests it on every tick.
            caller = Thread.CurrentThread;
            Thread window = new Thread(() =>
            {
                this.pictureBoxLoading.Image = Properties.Resources.loading;
                try
                {
                    Application.Run(this);
                }
                catch (NullReferenceException)
                {
                    // Mono's X11 driver can fail here on an event for a window that has just gone; end this one too.
                    this.Dispose();
                }
            });
            // A background thread, so a window that is still open never keeps the process alive.
            window.IsBackground = true;
            // Windows Forms needs a single-threaded apartment for its message loop.
            window.SetApartmentState(ApartmentState.STA);
            window.Start();
            try
            {
                window.Join();
            }
            catch (ThreadInterruptedException)
            {
            }
            // Reached when the window has gone or the caller has been interrupted.
            return this.DialogResult;
        }

        private void timerCaller_Start(object sender, System.EventArgs e)
        {
            timerCaller.Start();
        }

        private void timerCaller_Tick(object sender, System.EventArgs e)
        {
            // Polled rather than signalled, because the interrupt reaches only the caller's
            // thread.
            if (!caller.IsAlive)
            {
                timerCaller.Stop();
                // Mono ignores Close while another form is modal; disposing ends the loop all the same.
                Image image = this.pictureBoxLoading.Image;
                // The image is taken first because disposing the form disposes the picture box,
                // and the image must still be freed on its own afterwards.
                this.Dispose();
                image.Dispose();
            }
        }
    }
}
