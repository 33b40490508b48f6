/*
 * Drives the customer's windows against the help-desk server that Helpdesk starts, with all window
 * code run through Ui.Run on the one window thread. Each test sets up tickets and files through
 * SelvoTiaRestFuncs, opens a form and waits for its background load. It then works the form
 * through private fields and handlers reached by reflection, answering the dialogs a click opens
 * with Ui.OnOpen or Ui.OnMessage handlers set up before the click. Results are checked in the
 * grid, through the agent's REST view and downloads, in the customer's local archive, and for the
 * connection test in the trace text and Trace.Listeners.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace SelvoTia.Tests
{
    // The customer's windows: the ticket list, a new request, the messages window, the connection test and the registration test.
    public class ClientTests
    {
        public ClientTests()
        {
            // Any use of a Helpdesk member runs its static constructor, which starts the server
            // and sets SelvoTiaConfig, once per process.
            Helpdesk.Start();
        }

        [Fact]
        public void TheTicketListShowsEachStatusInItsColourAndReloads()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer();
            customer.CustomerTicketNew("Open one");
            string inWork = customer.CustomerTicketNew("Answered one").Data["id"];
            // The agent's message on the second ticket is what the checks below expect to turn it
            // to IN WORK.
            Helpdesk.Agent().AgentTicketNewMessage(inWork, "On it", "0");

            Ui.Run(() =>
            {
                SelvoTiaClientForm form = Ui.Show(new SelvoTiaClientForm(customer));
                DataGridView grid = Ui.Grid(form);
                Ui.WaitLoaded(form, () => grid.Rows.Count == 2 && grid.Columns.Contains("buttonshow"));
                // The rows are expected in creation order: the untouched ticket OPEN in red, the
                // answered one IN WORK in yellow.
                Assert.Equal(new[] { "OPEN", "IN WORK" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ticket_status_id"].Value));
                Assert.Equal(new[] { Color.Red, Color.Yellow }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ticket_status_id"].Style.BackColor));

                // Added after the first load, so only the reload can bring a third row.
                customer.CustomerTicketNew("Later one");
                grid.CurrentCell = grid.Rows[0].Cells["buttonshow"];
                // Starts the reload; the click below follows at once, before waiting for it to
                // end.
                Ui.Click(form, "buttonCheckUpdates");

                // Messages during the reload opens the ticket of the row shown
                object clicked = grid.Rows[0].Cells["id_ticket"].Value;
                string shown = null;
                Ui.OnOpen<SelvoTiaShowMessagesForm>(messages =>
                {
                    Ui.WaitLoaded(messages, () => true);
                    shown = Ui.Field<string>(messages, "ticketId");
                    messages.Close();
                });
                // shown is asserted right after Call, so the messages window must have opened and
                // been answered before the handler returned; its ticketId must match row 0 as read
                // before the reload.
                Ui.Call(form, "dataGridViewTickets_CellContentClick", grid, new DataGridViewCellEventArgs(grid.Columns["buttonshow"].Index, 0));
                Assert.Equal(clicked, shown);
                // The reload must still finish with the ticket added after the first load.
                Ui.WaitLoaded(form, () => grid.Rows.Count == 3);
                Ui.Click(form, "buttonCancel");
                Ui.WaitFor(() => form.IsDisposed);
            });
        }

        [Fact]
        public void ANewSupportRequestCreatesTheTicketWithItsTextAndZippedAttachment()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer();
            string attachment = Helpdesk.File("report.txt", "the log");
            Ui.Run(() =>
            {
                SelvoTiaClientForm form = Ui.Show(new SelvoTiaClientForm(customer));
                Ui.WaitLoaded(form, () => true);
                Ui.OnOpen<SelvoTiaNewMessageForm>(request =>
                {
                    Ui.Field<TextBox>(request, "textBoxSubject").Text = "Printer jams";
                    Ui.Field<RichTextBox>(request, "textControl").Text = "It jams on page two.";
                    // Adds the file through the window's own file dialog before submitting.
                    Ui.Attach(request, attachment);
                    Ui.Click(request, "buttonSubmit");
                });
                Ui.Click(form, "buttonNewSupportRequest");
                Ui.WaitLoaded(form, () => Ui.Grid(form).Rows.Count == 1);
                Assert.Equal("Printer jams", Ui.Grid(form).Rows[0].Cells["contents"].Value);
                // The client form must list the new ticket and be enabled again once the request
                // window has closed.
                Assert.True(form.Enabled);
            });

            SelvoTiaRestFuncs agent = Helpdesk.Agent();
            // The agent sees every customer's tickets, so the new one is found by the customer's
            // id, looked up by email.
            var ticket = agent.AgentTickets().Collections["tickets"].Single(t => t["customer_id"] == Helpdesk.CustomerId(customer));
            var message = agent.AgentTicketMessages(ticket["id_ticket"]).Collections["messages"].Single();
            // created_by_customer is 1 here, where the agent's new ticket test expects 0.
            Assert.Equal(new[] { "Printer jams", "1", "1" }, new[] { message["contents"], message["attachment"], message["created_by_customer"] });
            string path = ticket["id_ticket"] + "/" + message["id_message"];
            Assert.Contains("It jams on page two.", Encoding.UTF8.GetString(Helpdesk.Download(agent, "/agent/download/docx/" + path)));
            // The zip holds just the attached file; EndsWith allows for a folder part in the entry
            // name.
            using (ZipFile zip = ZipFile.Read(new MemoryStream(Helpdesk.Download(agent, "/agent/download/message/zip/" + path))))
                Assert.EndsWith("report.txt", zip.Entries.Single().FileName);
            // The customer's archive keeps the sent text and zip under ticket, ticket id, message
            // and message id, each file named by the message id.
            string cache = customer.Archive + @"\ticket\" + ticket["id_ticket"] + @"\message\" + message["id_message"] + @"\" + message["id_message"];
            Assert.True(File.Exists(cache + ".rtf") && File.Exists(cache + ".zip"));
        }

        [Fact]
        public void ARequestWhoseFilesFailSaysSoAndEndsItsLoadingWindow()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer();
            string message = null;
            Ui.Run(() =>
            {
                // The first window's file is deleted after it is added, so its submit throws; the
                // second sends a file over the server's 20 MB limit.
                Ui.SubmitWithAGoneAttachment(Ui.Show(new SelvoTiaNewMessageForm(customer, null)));
                // With null as its second argument the window opens a new ticket, which
                // AssertCachedWithoutZip then finds by its subject.
                var form = Ui.Show(new SelvoTiaNewMessageForm(customer, null));
                Ui.Field<TextBox>(form, "textBoxSubject").Text = "Big dump";
                message = Ui.SubmitWithABigAttachment(form);
            });
            Assert.StartsWith("Sorry, it's not possibile to create a new message\nPlease verify", message);
            // The refused request's text stays cached in the customer's archive, without the zip.
            Helpdesk.AssertCachedWithoutZip(customer, "Big dump", customer.Archive);
        }

        [Fact]
        public void AMessagesLoadThatFailsSaysSoAndEndsItsLoadingWindow()
        {
            // This server answers every request with the same body, whose one message has only an
            // id, so the window's load meets an answer that lacks fields.
            string url = Helpdesk.Answering("{\"Result\":true,\"Collections\":{\"messages\":[{\"id_message\":\"1\"}],\"notes\":[]}}");
            // The customer's messages window and the agent's board
            foreach (bool agent in new[] { false, true })
            {
                string message = null;
                Ui.Run(() =>
                {
                    // Registered before the form opens, since the failure comes while the form is
                    // still loading.
                    Ui.OnMessage(text => message = text);
                    // Any credentials do, since this server gives every request the same answer
                    // without checking them.
                    var user = new SelvoTiaRestFuncs("a", "b", agent ? SelvoTiaRestFuncs.UserType.Agent : SelvoTiaRestFuncs.UserType.Customer, url, Helpdesk.NewFolder());
                    Form form = Ui.Show(agent ? (Form)new AgentMessagesNotesBoard(user, "1") : new SelvoTiaShowMessagesForm(user, "1"));
                    // Waits for the message as well as the end of the background load and its
                    // loading window.
                    Ui.WaitLoaded(form, () => message != null);
                });
                Assert.StartsWith("Please, the following is a debug message: ", message);
            }
        }

        [Fact]
        public void TheMessagesWindowShowsTextsExtractsTheZipAndAddsAMessage()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer();
            string ticketId = customer.CustomerTicketNew("Scanner").Data["id"];
            // The customer's message has a text and a zip; the agent's reply has only a text.
            string first = customer.CustomerTicketNewMessage(ticketId, "Scanner", "1").Data["id"];
            Helpdesk.Upload("m.rtf", @"{\rtf1 Scanner is slow.}", (folder, name) => customer.CustomerTicketMessageUploadDocx(ticketId, first, folder, name));
            Helpdesk.Upload("m.zip", "zip bytes", (folder, name) => customer.CustomerTicketMessageUploadZip(ticketId, first, folder, name));
            SelvoTiaRestFuncs agent = Helpdesk.Agent();
            string reply = agent.AgentTicketNewMessage(ticketId, "Reply", "0").Data["id"];
            Helpdesk.Upload("r.rtf", @"{\rtf1 Update the driver.}", (folder, name) => agent.AgentTicketMessageUploadDocx(ticketId, reply, folder, name));
            string export = Helpdesk.NewFolder();

            Ui.Run(() =>
            {
                SelvoTiaShowMessagesForm form = Ui.Show(new SelvoTiaShowMessagesForm(customer, ticketId));
                DataGridView grid = Ui.Grid(form);
                RichTextBox text = Ui.Field<RichTextBox>(form, "textControl");
                Ui.WaitLoaded(form, () => grid.Rows.Count == 2 && text.Text == "Scanner is slow.");
                // created_by_customer is shown as Customer or Support rather than as the stored
                // flag.
                Assert.Equal(new[] { "Customer", "Support" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["created_by_customer"].Value));
                // Making a cell of the reply's row current loads the reply's text into the editor.
                grid.CurrentCell = grid.Rows[1].Cells["contents"];
                Ui.WaitFor(() => text.Text == "Update the driver.");

                // Row 0 is the customer's message, the only row with a zip.
                Ui.Extract(form, 0, export);
                Assert.Equal("zip bytes", File.ReadAllText(Path.Combine(export, first + ".zip")));

                Ui.OnOpen<SelvoTiaNewMessageForm>(request =>
                {
                    Ui.Field<TextBox>(request, "textBoxSubject").Text = "Thanks";
                    Ui.Click(request, "buttonSubmit");
                });
                Ui.Click(form, "buttonNewMessage");
                // The new message becomes the third row, and the window must be enabled again
                // afterwards.
                Ui.WaitLoaded(form, () => grid.Rows.Count == 3);
                Assert.Equal("Thanks", grid.Rows[2].Cells["contents"].Value);
                Assert.True(form.Enabled);
            });
        }

        [Fact]
        public void TheConnectionTestTracesTheRegistrationCheckEachTimeItRuns()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer();
            // SelvoTiaConfig is static, so these settings stay in place for tests that run after
            // this one.
            SelvoTiaConfig.CustomerEmail = customer.Username;
            foreach (string key in new[] { customer.Password, "WRONG" })
            {
                // The first pass uses the customer's real key, the second a wrong one; the test
                // window is built with no arguments and takes them from SelvoTiaConfig.
                SelvoTiaConfig.CustomerKeyCode = key;
                Ui.Run(() =>
                {
                    SelvoTiaTestForm form = Ui.Show(new SelvoTiaTestForm());
                    TextBox trace = Ui.Field<TextBox>(form, "textBoxTrace");
                    // Waits for the registration check line; the server line is then read from the
                    // same text.
                    Ui.WaitFor(() => trace.Text.Contains("Registration check: "));
                    Assert.Contains("Server: " + Helpdesk.Url, trace.Text);
                    Assert.Contains(key == "WRONG" ? "Registration check: FAILED" : "Registration check: OK", trace.Text);
                    form.Close();
                });
                // No TextboxTraceListener may remain once the window has closed, checked after
                // each run so the second run starts without the first one's listener.
                Assert.Empty(Trace.Listeners.OfType<TextboxTraceListener>());
            }
        }

        [Fact]
        public void TheRegistrationTestButtonOpensTheRegistrationForm()
        {
            bool opened = false;
            Ui.Run(() =>
            {
                SelvoTiaClientForm form = Ui.Show(new SelvoTiaClientForm(Helpdesk.NewCustomer()));
                Ui.WaitLoaded(form, () => true);
                Ui.OnOpen<SelvoTiaRegistrationForm>(registration =>
                {
                    // The window counts as opened when it has exactly two combo boxes as direct
                    // children.
                    opened = registration.Controls.OfType<ComboBox>().Count() == 2;
                    registration.Close();
                });
                Ui.Click(form, "buttonRegistrationTest");
                // opened is read right after the click returns, so the registration window must
                // have been answered by then.
                Assert.True(opened);
                form.Close();
            });
        }
    }
}
