using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvoTia.Tests
{
    // The help-desk stand-in, started once in this process, and the settings pointed at it.
    static class Helpdesk
    {
        public const string AgentEmail = "agent@example.com";
        public const string AgentKey = "AGENT-KEY";
        public static readonly string Url;
        public static readonly string Temp = Path.Combine(Path.GetTempPath(), "selvotia-tests-" + Guid.NewGuid().ToString("N"));

        static Helpdesk()
        {
            // Relative paths then resolve from the test assembly's folder, not the runner's.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Set before any window is made, so WinForms reads it when it starts.
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            Url = FreeUrl();
            // The server takes the agent email and key that the settings below also use.
            new HelpdeskServer.Server(Url + "/", AgentEmail, AgentKey).Start();
            Directory.CreateDirectory(Temp);
            SelvoTiaConfig.CustomerServer = Url;
            SelvoTiaConfig.AgentEmail = AgentEmail;
            SelvoTiaConfig.AgentKeyCode = AgentKey;
            SelvoTiaConfig.AgentServer = Url;
        }

        static string FreeUrl()
        {
            // Port 0 lets the system pick a free port, and the probe is closed at once so the
            // server can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://localhost:" + port + "/svc";
        }

        // Starts the stand-in and points the settings at it, once; a test class calls it first.
        public static void Start()
        {
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Temp, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static SelvoTiaRestFuncs Agent()
        {
            return new SelvoTiaRestFuncs(AgentEmail, AgentKey, SelvoTiaRestFuncs.UserType.Agent, Url, NewFolder());
        }

        // A newly registered customer, logged in as the program logs customers in.
        public static SelvoTiaRestFuncs NewCustomer(string firstName = "Anna")
        {
            // Eight hex characters of a new GUID make the email and key unique per call, so
            // customers from different tests never clash on the shared server.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            string email = firstName.ToLower() + id + "@example.com";
            var customer = new SelvoTiaRestFuncs(email, "KEY-" + id, SelvoTiaRestFuncs.UserType.Customer, Url, NewFolder());
            // Registration must succeed, or the customer cannot log in.
            Assert.True(customer.CustomerRegistration(firstName, "Bianchi", "KEY-" + id, "Acme", email, "", "021234", "", "", "Via Po 1", "Torino", "10100", "IT", "IT").Result);
            return customer;
        }

        public static string CustomerId(SelvoTiaRestFuncs customer)
        {
            // Looked up by email, which NewCustomer made unique.
            return Agent().AgentGetCustomers().Collections["customers"].Single(c => c["email"] == customer.Username)["id_customer"];
        }

        public static string File(string name, string contents)
        {
            string path = Path.Combine(NewFolder(), name);
            System.IO.File.WriteAllText(path, contents);
            return path;
        }

        // Writes a file and hands its folder and name to one of the upload calls.
        public static void Upload(string name, string contents, Func<string, string, SelvoTiaResult> upload)
        {
            string file = File(name, contents);
            // The upload calls take the folder, ending in a slash, and the name as separate
            // arguments.
            Assert.True(upload(Path.GetDirectoryName(file) + "/", name).Result);
        }

        // An attachment over the 20 MB that the help-desk server takes.
        public static string BigFile()
        {
            // 21 MB, one over the limit; random bytes barely compress, so even zipped it stays
            // over.
            var bytes = new byte[21 * 1024 * 1024];
            new Random().NextBytes(bytes);
            string path = Path.Combine(NewFolder(), "dump.bin");
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        // A server that gives every call the same answer, for an answer that lacks a field.
        public static string Answering(string json)
        {
            string url = FreeUrl();
            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            // Answers every request the same way whatever it asks, on a background thread so it
            // does not keep the process alive.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerResponse response = listener.GetContext().Response;
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    response.Close();
                }
            }) { IsBackground = true }.Start();
            return url;
        }

        // The customer's message in the ticket of this subject is in the archive with its text, not its refused zip.
        public static void AssertCachedWithoutZip(SelvoTiaRestFuncs customer, string subject, string archive)
        {
            string ticketId = customer.CustomerTickets().Collections["tickets"].Single(t => t["contents"] == subject)["id_ticket"];
            string id = customer.CustomerTicketMessages(ticketId).Collections["messages"].Single()["id_message"];
            // The archive holds <id>.rtf and <id>.zip under ticket\<ticket id>\message\<id>.
            string cache = archive + @"\ticket\" + ticketId + @"\message\" + id + @"\" + id;
            Assert.True(System.IO.File.Exists(cache + ".rtf") && !System.IO.File.Exists(cache + ".zip"));
        }

        public static byte[] Download(SelvoTiaRestFuncs user, string path)
        {
            var webClient = new WebClient();
            // Sends the same credentials as the user's own calls.
            webClient.Headers["Authorization"] = user.BasicAuth;
            return webClient.DownloadData(user.Url + path);
        }
    }

    // Windows run on one thread of their own, as the program runs them (Mono's WinForms synchronisation
    // context serves the first window thread only); dialogs that a click opens are answered from a
    // timer on that thread while the dialog's own loop runs.
    static class Ui
    {
        static readonly BlockingCollection<Action> bodies = new BlockingCollection<Action>();

        static Ui()
        {
            // One STA thread with the WinForms context set before any window, so every window of
            // every test lives on it.
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action body in bodies.GetConsumingEnumerable())
                    body();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action body)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            bodies.Add(() =>
            {
                // The error is kept and, after cleanup, thrown again on the test's thread with its
                // original stack.
                try { body(); }
                catch (Exception e) { error = e; }
                // Forms of other threads are skipped, since they cannot be disposed from this one.
                foreach (Form form in OpenForms().Where(f => !f.InvokeRequired))
                    form.Dispose();
                Application.DoEvents(); // takes the quit message of a window that ended the program
                done.Set();
            });
            // Two minutes at most, so a hung window fails the test rather than blocking it.
            Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the window thread did not end");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        // Application.OpenForms, read again when a loading window on a thread of its own changes it meanwhile.
        public static Form[] OpenForms()
        {
            while (true)
            {
                // Enumerating while another thread opens or closes a form throws, so try again.
                try { return Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { }
            }
        }

        public static void WaitFor(Func<bool> condition)
        {
            // 30 seconds at most, pumping the window thread's messages meanwhile, since the waits
            // run on that thread.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Show<T>(T form) where T : Form
        {
            form.Show();
            return form;
        }

        public static void OnOpen<T>(Action<T> answer) where T : Form
        {
            OnOpen(form => form is T, form => answer((T)form));
        }

        // Answers the next message box and hands its text to seen.
        public static void OnMessage(Action<string> seen)
        {
            OnOpen(form => form.GetType().Name == "MessageBoxForm", form =>
            {
                seen(Field<string>(form, "msgbox_text"));
                form.Close();
            });
        }

        static void OnOpen(Func<Form, bool> match, Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Only a visible form matches, so one not shown yet waits for a later tick.
                Form form = OpenForms().FirstOrDefault(f => f.Visible && match(f));
                if (form == null)
                    return;
                // Stopped at the first match, so each OnOpen answers a single window.
                timer.Stop();
                // Run on the form's thread after the tick returns, not nested inside it.
                form.BeginInvoke((Action)(() => answer(form)));
            };
            timer.Start();
        }

        // Answers the program's own file and folder dialogs as a user does.
        public static void PickFile(FileDialog dialog, string path)
        {
            // The dialog's own window is held in its private field "form".
            OnOpen(form => form == Field<Form>(dialog, "form"), form =>
            {
                Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Field<System.Windows.Forms.Button>(dialog, "openSaveButton").PerformClick();
            });
        }

        // A null path cancels the dialog.
        public static void PickFolder(FolderBrowserDialog dialog, string path)
        {
            OnOpen(form => form == Field<Form>(dialog, "form"), form =>
            {
                dialog.SelectedPath = path;
                Field<System.Windows.Forms.Button>(dialog, path == null ? "cancelButton" : "okButton").PerformClick();
            });
        }

        // Adds a file in an editor's attachment list through its file dialog.
        public static void Attach(Form form, string path)
        {
            PickFile(Field<OpenFileDialog>(form, "openFileDialog"), path);
            Click(form, "buttonAddAttachment");
        }

        // Submits an editor whose attachment has gone since it was added: the submit throws and its loading window ends.
        public static void SubmitWithAGoneAttachment(Form form)
        {
            string gone = Helpdesk.File("gone.log", "moved away");
            Attach(form, gone);
            File.Delete(gone);
            // The missing file makes the click throw.
            Assert.ThrowsAny<Exception>(() => Click(form, "buttonSubmit"));
            // The loading window runs on a thread of its own, so wait until it has gone.
            WaitFor(() => !OpenForms().OfType<LoadingDialog>().Any());
            form.Close();
        }

        // Submits an editor with an attachment over the server's 20 MB and hands on the message it shows.
        public static string SubmitWithABigAttachment(Form form)
        {
            string message = null;
            Attach(form, Helpdesk.BigFile());
            OnMessage(text => message = text);
            // The message box is answered inside the click, so message is set when it returns.
            Click(form, "buttonSubmit");
            return message;
        }

        // Waits until a form's background load has ended and its loading window has gone.
        public static void WaitLoaded(Form form, Func<bool> loaded)
        {
            // loaded() is checked only once the worker is idle.
            WaitFor(() => !Field<System.ComponentModel.BackgroundWorker>(form, "backgroundWorker").IsBusy && loaded()
                && !OpenForms().OfType<LoadingDialog>().Any());
        }

        public static T Field<T>(object owner, string name)
        {
            // Walks the base types, since private fields of a base class are not returned for a
            // derived type.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static void Click(object form, string button)
        {
            Field<System.Windows.Forms.Button>(form, button).PerformClick();
        }

        public static void Call(object target, string method, params object[] arguments)
        {
            // Only non-public instance methods are found, such as the form's event handlers.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        public static DataGridView Grid(Form form)
        {
            return form.Controls.OfType<DataGridView>().Single();
        }

        // Clicks Extract in a row of a message window and chooses the folder in its folder dialog.
        public static void Extract(Form form, int row, string folder)
        {
            PickFolder(Field<FolderBrowserDialog>(form, "folderBrowserDialog"), folder);
            DataGridView grid = Grid(form);
            // The row is made current first, as a click would do, and then its handler is called.
            grid.CurrentCell = grid.Rows[row].Cells["buttonAttachment"];
            Call(form, "dataGridViewMessages_CellContentClick", grid, new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, row));
        }
    }
}
