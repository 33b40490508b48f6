/*
 * Drives the agent's windows end to end against the help-desk server that Helpdesk starts, with
 * every test's window code run on the one window thread through Ui.Run. A test first creates
 * tickets, messages, notes and files through SelvoTiaRestFuncs calls. It then opens a form, waits
 * for its background worker and loading window with Ui.WaitLoaded, and works the form through
 * private fields and handlers reached by reflection. Dialogs that a click opens are answered by
 * Ui.OnOpen or Ui.OnMessage handlers registered before the click, since they are answered from a
 * timer while the dialog's own loop runs. Results are checked in the grid, and afterwards through
 * the REST calls, downloads and the local archive.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SelvoTia.Tests
{
    // The agent's windows: the ticket list, a new ticket and the ticket board.
    public class AgentTests
    {
        public AgentTests()
        {
            // Any use of a Helpdesk member runs its static constructor once per process, which
            // starts the server and points SelvoTiaConfig at it; Start itself has an empty body.
            Helpdesk.Start();
        }

        /// <summary>
        /// Single throws when no row or more than one row holds the subject, so each subject a test
        /// looks up must be unique among the tickets the grid lists.
        /// </summary>
        static DataGridViewRow Row(DataGridView grid, string subject)
        {
            return grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["contents"].Value == subject);
        }

        // Hands the window's calls on to its thread; once the reload has begun, clicks there while the reload goes on.
        class ClickDuringReload : SynchronizationContext
        {
            /// <summary>
            /// Built inside Ui.Run on the window thread, so this captures the
            /// WindowsFormsSynchronizationContext that the Ui thread installed.
            /// </summary>
            public readonly SynchronizationContext Window = Current;
            /// <summary>
            /// Tested after each Send; it decides when the reload is far enough along for the click
            /// to go in.
            /// </summary>
            public Func<bool> Reloading;
            /// <summary>
            /// Cleared when it is posted, so the click happens at most once however many Sends
            /// follow.
            /// </summary>
            public Action Click;

            public override void Send(SendOrPostCallback call, object state)
            {
                // The form's call runs first and synchronously, as a plain Send would; the reload
                // state is checked only after it.
                Window.Send(call, state);
                Action click = Click;
                if (click != null && Reloading())
                {
                    Click = null;
                    // Posted rather than run here, so the click runs from the window's message
                    // loop after the call that Send carried, while Reloading still held when it
                    // was queued.
                    Window.Post(_ => click(), null);
                }
            }

            public override void Post(SendOrPostCallback call, object state)
            {
                // Posts pass straight through; only Send is watched.
                Window.Post(call, state);
            }
        }

        static void ChooseCustomer(NewTicketForm ticket, SelvoTiaRestFuncs customer)
        {
            // The answer is registered before the click, because the selection window is answered
            // from a timer while it is open. It waits for the customer list, makes the email cell
            // of the customer's row current and presses Select.
            Ui.OnOpen<CustomerSelectionForm>(selection =>
            {
                DataGridView customers = Ui.Grid(selection);
                Ui.WaitLoaded(selection, () => customers.Rows.Count > 0);
                customers.CurrentCell = customers.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["email"].Value == customer.Username).Cells["email"];
                Ui.Click(selection, "buttonSelect");
            });
            Ui.Click(ticket, "buttonSelectCustomer");
        }

        [Fact]
        public void TheTicketListShowsEveryCustomersTicketsWithTheirStatusAndReloads()
        {
            SelvoTiaRestFuncs agent = Helpdesk.Agent();
            string open = Helpdesk.NewCustomer("Carla").CustomerTicketNew("Carla's ticket").Data["id"];
            string inWork = Helpdesk.NewCustomer("Dario").CustomerTicketNew("Dario's ticket").Data["id"];
            // The note on the second ticket is what the status checks below expect to turn it from
            // OPEN into IN WORK; the first ticket gets nothing.
            agent.AgentTicketNewNote(inWork, "Looking", "0");

            Ui.Run(() =>
            {
                AgentMainForm form = Ui.Show(new AgentMainForm(agent));
                var reload = new ClickDuringReload();
                // Replaces the form's private context field, so every Send the form makes through
                // that field passes through ClickDuringReload.Send.
                typeof(AgentMainForm).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, reload);
                DataGridView grid = Ui.Grid(form);
                // Waiting for the buttonshow column as well makes sure the grid has been bound
                // before its cells are read.
                Ui.WaitLoaded(form, () => grid.Columns.Contains("buttonshow"));
                Assert.Equal("OPEN", Row(grid, "Carla's ticket").Cells["ticket_status_id"].Value);
                // Each status is checked together with its cell colour: red for OPEN, yellow for
                // IN WORK.
                Assert.Equal(Color.Red, Row(grid, "Carla's ticket").Cells["ticket_status_id"].Style.BackColor);
                Assert.Equal("IN WORK", Row(grid, "Dario's ticket").Cells["ticket_status_id"].Value);
                Assert.Equal(Color.Yellow, Row(grid, "Dario's ticket").Cells["ticket_status_id"].Style.BackColor);

                // Created after the first load, so this ticket can only appear through the reload
                // started below.
                Helpdesk.NewCustomer("Elsa").CustomerTicketNew("Elsa's ticket");
                grid.CurrentCell = grid.Rows[0].Cells["buttonshow"];

                // Show during the reload opens the ticket of the row shown
                int row = Row(grid, "Carla's ticket").Index;
                // The id is read from the row as shown before the reload; this is the ticket the
                // board must open.
                object clicked = grid.Rows[row].Cells["id_ticket"].Value;
                string shown = null;
                Ui.OnOpen<AgentMessagesNotesBoard>(board =>
                {
                    Ui.WaitLoaded(board, () => true);
                    shown = Ui.Field<string>(board, "ticket_id");
                    board.Close();
                });
                // The click passes only a column and a row index, so the ticket id the board
                // receives shows which list the handler resolved that index against.
                reload.Click = () => Ui.Call(form, "dataGridViewTickets_CellContentClick", grid, new DataGridViewCellEventArgs(grid.Columns["buttonshow"].Index, row));
                // True while ticketsList holds a different object from the grid's DataSource, the
                // state this test treats as a reload in progress.
                reload.Reloading = () => Ui.Field<object>(form, "ticketsList") != grid.DataSource;
                Ui.Click(form, "buttonCheckUpdate");
                // The board opens from the posted click, so its ticket id arrives later and is
                // polled for.
                Ui.WaitFor(() => shown != null);
                Assert.Equal(clicked, shown);
                // The reload must still complete and list the ticket created after the first load.
                Ui.WaitLoaded(form, () => grid.Rows.Cast<DataGridViewRow>().Any(r => (string)r.Cells["contents"].Value == "Elsa's ticket"));
                Ui.Click(form, "buttonCancel");
                // Cancel must close the main form far enough for it to be disposed.
                Ui.WaitFor(() => form.IsDisposed);
            });
        }

        [Fact]
        public void ANewTicketForAChosenCustomerCarriesItsMessageAndFiles()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer("Fabio");
            string attachment = Helpdesk.File("trace.log", "trace");
            Ui.Run(() =>
            {
                AgentMainForm form = Ui.Show(new AgentMainForm(Helpdesk.Agent()));
                Ui.WaitLoaded(form, () => true);
                Ui.OnOpen<NewTicketForm>(ticket =>
                {
                    ChooseCustomer(ticket, customer);
                    // The customer text is built from the registration NewCustomer sends: first
                    // name and surname, company, then the email.
                    Assert.Equal("Fabio Bianchi, Acme, " + customer.Username, Ui.Field<TextBox>(ticket, "textBoxFromCustomer").Text);
                    Ui.Field<TextBox>(ticket, "textBoxSubject").Text = "Licence renewal";
                    // The editor's text control derives from RichTextBox, so its Text can be set
                    // directly.
                    Ui.Field<RichTextBox>(ticket, "textControl").Text = "Your licence ends soon.";
                    Ui.Attach(ticket, attachment);
                    Ui.Click(ticket, "buttonSubmit");
                });
                // Opens the new ticket window that the OnOpen handler above fills in and submits.
                Ui.Click(form, "buttonNewTicket");
                Ui.WaitLoaded(form, () => Ui.Grid(form).Rows.Cast<DataGridViewRow>().Any(r => (string)r.Cells["contents"].Value == "Licence renewal"));
                // The main form must list the new ticket and be enabled again once the editor has
                // gone.
                Assert.True(form.Enabled);
            });

            // Checked through the customer's own view: one ticket with one message, the subject as
            // its contents, attachment 1 and created_by_customer 0 for a ticket an agent opened.
            var ticketId = customer.CustomerTickets().Collections["tickets"].Single()["id_ticket"];
            var message = customer.CustomerTicketMessages(ticketId).Collections["messages"].Single();
            Assert.Equal(new[] { "Licence renewal", "1", "0" }, new[] { message["contents"], message["attachment"], message["created_by_customer"] });
            string path = ticketId + "/" + message["id_message"];
            // The docx download holds the RTF the editor saved, so the typed sentence appears in
            // its bytes as plain text.
            Assert.Contains("Your licence ends soon.", Encoding.UTF8.GetString(Helpdesk.Download(customer, "/customer/download/docx/" + path)));
            Assert.NotEmpty(Helpdesk.Download(customer, "/customer/download/message/zip/" + path));
        }

        [Fact]
        public void WithoutACustomerNoTicketIsOpened()
        {
            string message = null;
            // Counting the agent's tickets before and after shows that the refused submit opened
            // none.
            int before = Helpdesk.Agent().AgentTickets().Collections["tickets"].Count;
            Ui.Run(() =>
            {
                NewTicketForm form = Ui.Show(new NewTicketForm(Helpdesk.Agent()));
                Ui.Field<TextBox>(form, "textBoxSubject").Text = "Nobody's";
                // Registered before the click, so the timer closes the message box the submit
                // raises and records its text.
                Ui.OnMessage(text => message = text);
                Ui.Click(form, "buttonSubmit");
                // A refused submit leaves the editor open.
                Assert.True(form.Visible);
                form.Close();
            });
            Assert.Equal("Please, select a customer.", message);
            Assert.Equal(before, Helpdesk.Agent().AgentTickets().Collections["tickets"].Count);
        }

        [Fact]
        public void TheBoardShowsMessagesAndNotesExtractsTheZipAndPostsANote()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer("Gina");
            SelvoTiaRestFuncs agent = Helpdesk.Agent();
            string ticketId = customer.CustomerTicketNew("Crash").Data["id"];
            string messageId = customer.CustomerTicketNewMessage(ticketId, "Crash", "1").Data["id"];
            // The message and the note each get an RTF text and a zip, so every row has a text to
            // show and a file to extract.
            Helpdesk.Upload("m.rtf", @"{\rtf1 It crashes at start.}", (folder, name) => customer.CustomerTicketMessageUploadDocx(ticketId, messageId, folder, name));
            Helpdesk.Upload("m.zip", "dump", (folder, name) => customer.CustomerTicketMessageUploadZip(ticketId, messageId, folder, name));
            string noteId = agent.AgentTicketNewNote(ticketId, "Known bug", "1").Data["id"];
            Helpdesk.Upload("n.rtf", @"{\rtf1 See bug 12.}", (folder, name) => agent.AgentTicketNoteUploadDocx(ticketId, noteId, folder, name));
            Helpdesk.Upload("n.zip", "note zip", (folder, name) => agent.AgentTicketNoteUploadZip(ticketId, noteId, folder, name));
            string export = Helpdesk.NewFolder();

            Ui.Run(() =>
            {
                var form = Ui.Show(new AgentMessagesNotesBoard(agent, ticketId));
                DataGridView grid = Ui.Grid(form);
                RichTextBox text = Ui.Field<RichTextBox>(form, "textControl");
                // Once loaded, the board shows the first row's text; row 0 is the customer's
                // message and row 1 the agent's note.
                Ui.WaitLoaded(form, () => grid.Rows.Count == 2 && text.Text == "It crashes at start.");
                DataGridViewRow row = grid.Rows[0];
                // The message row carries the customer's name, email and key code, which for a
                // NewCustomer is its password, and names its author as Customer.
                Assert.Equal(new object[] { SelvoTiaMessage.Type.Message, "Gina Bianchi", customer.Username, customer.Password, "Customer" },
                    new[] { "type", "customer_name", "customer_email", "customer_key_code", "created_by_customer" }.Select(c => row.Cells[c].Value));
                Assert.Equal(SelvoTiaMessage.Type.Note, grid.Rows[1].Cells["type"].Value);

                // Extract saves the zip in the chosen folder under the message's id.
                Ui.Extract(form, 0, export);
                Assert.Equal("dump", File.ReadAllText(export + "\\" + messageId + ".zip"));
                // A note's zip, extracted from a row not entered before, and its text
                Ui.Extract(form, 1, export);
                Assert.Equal("note zip", File.ReadAllText(export + "\\" + noteId + ".zip"));
                // Extract makes a cell of the note's row current, which also loads the note's text
                // into the editor.
                Ui.WaitFor(() => text.Text == "See bug 12.");

                Ui.OnOpen<NewMessageOrNoteForm>(note =>
                {
                    Ui.Field<TextBox>(note, "textBoxSubject").Text = "Fixed in 2.1";
                    Ui.Click(note, "buttonSubmit");
                });
                Ui.Click(form, "buttonNewNote");
                // The posted note becomes the third row, and the board must be enabled again after
                // the editor closes.
                Ui.WaitLoaded(form, () => grid.Rows.Count == 3);
                Assert.Equal("Fixed in 2.1", grid.Rows[2].Cells["contents"].Value);
                Assert.True(form.Enabled);
            });
            // The note from setup plus the one posted through the board make two.
            Assert.Equal("2", agent.AgentTickets().Collections["tickets"].Single(t => t["id_ticket"] == ticketId)["n_notes"]);
        }

        [Fact]
        public void AnExtractThatIsCancelledOrCannotDownloadCopiesNothing()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer("Lia");
            SelvoTiaRestFuncs agent = Helpdesk.Agent();
            string ticketId = customer.CustomerTicketNew("No zip").Data["id"];
            string messageId = customer.CustomerTicketNewMessage(ticketId, "No zip", "1").Data["id"];
            // Only the text is uploaded, so this message has no zip on the server to download.
            Helpdesk.Upload("m.rtf", @"{\rtf1 Zip to follow.}", (folder, name) => customer.CustomerTicketMessageUploadDocx(ticketId, messageId, folder, name));
            string export = Helpdesk.NewFolder();
            string message = null;
            Ui.Run(() =>
            {
                var form = Ui.Show(new AgentMessagesNotesBoard(agent, ticketId));
                Ui.WaitLoaded(form, () => Ui.Field<RichTextBox>(form, "textControl").Text == "Zip to follow.");
                // One handler serves both extracts: the cancelled one shows no message box, so the
                // timer is still waiting when the second extract fails.
                Ui.OnMessage(text => message = text);
                // A null folder makes PickFolder press Cancel, and a cancelled extract must show
                // nothing.
                Ui.Extract(form, 0, null);
                Assert.Null(message);
                Ui.Extract(form, 0, export);
            });
            Assert.StartsWith("Sorry, it is not possible to download the attachments.", message);
            // The failed download must leave the chosen folder empty.
            Assert.Empty(Directory.GetFiles(export));
        }

        [Fact]
        public void ANewTicketWhoseFilesFailSaysSoAndEndsItsLoadingWindow()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer("Ivo");
            SelvoTiaRestFuncs agent = Helpdesk.Agent();
            string message = null;
            Ui.Run(() =>
            {
                NewTicketForm form = Ui.Show(new NewTicketForm(agent));
                ChooseCustomer(form, customer);
                // The first editor's file is deleted after it is added; its submit throws and the
                // loading window must still close.
                Ui.SubmitWithAGoneAttachment(form);

                form = Ui.Show(new NewTicketForm(agent));
                ChooseCustomer(form, customer);
                Ui.Field<TextBox>(form, "textBoxSubject").Text = "Big dump";
                // The second editor sends a file over the server's 20 MB limit, so the server
                // refuses the zip.
                message = Ui.SubmitWithABigAttachment(form);
            });
            Assert.StartsWith("Sorry, it's not possibile to create a new message\nPlease verify", message);
            // The message text is still cached in the agent's archive, without the refused zip.
            Helpdesk.AssertCachedWithoutZip(customer, "Big dump", agent.Archive);
        }

        [Fact]
        public void APostThatFailsOrWhoseFilesAreRefusedSaysSoAndClosesTheEditor()
        {
            SelvoTiaRestFuncs agent = Helpdesk.Agent();
            string ticketId = Helpdesk.NewCustomer("Nico").CustomerTicketNew("Dump").Data["id"];
            // The first pass expects the post itself to fail; the second posts to the real ticket
            // with a file the server refuses.
            foreach (bool refused in new[] { false, true })
            {
                string message = null;
                Ui.Run(() =>
                {
                    // The first pass gives the form 999999 in place of the ticket's id and expects
                    // the shorter failure message.
                    var form = Ui.Show(new NewMessageOrNoteForm(agent, refused ? ticketId : "999999", !refused));
                    if (refused)
                        message = Ui.SubmitWithABigAttachment(form);
                    else
                    {
                        Ui.OnMessage(text => message = text);
                        Ui.Click(form, "buttonSubmit");
                    }
                    // Either way the editor must hide after its message.
                    Ui.WaitFor(() => !form.Visible);
                });
                Assert.StartsWith(refused ? "Sorry, it's not possibile to create a new message\nPlease verify" : "Sorry, it's not possibile to create a new message.", message);
            }
            // Exactly one note exists on the ticket after both passes, and its zip must be absent
            // from the agent's archive.
            string id = agent.AgentTicketNotes(ticketId).Collections["notes"].Single()["id_note"];
            Assert.False(File.Exists(agent.Archive + @"\ticket\" + ticketId + @"\note\" + id + @"\" + id + ".zip"));
        }
    }
}
