/*
 * Calls the REST client directly against the test helpdesk: a new customer opens a ticket, adds a
 * message and uploads a zip, and the data is read back from the customer's side and the agent's.
 * Wrong credentials, a wrong user type and an unreachable server each give Result false rather
 * than throwing, and the agent settings log in.
 */
using System.Linq;
using Xunit;

namespace SelvoTia.Tests
{
    public class RestFuncsTests
    {
        [Fact]
        public void ACustomersTicketMessageAndZipReadBackFromBothSides()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer();
            Assert.True(customer.CustomerRegistrationCheck().Result);

            // Each call's Data["id"] feeds the next, tying message and zip to the ticket.
            string ticketId = customer.CustomerTicketNew("Printer").Data["id"];
            string messageId = customer.CustomerTicketNewMessage(ticketId, "It jams", "1").Data["id"];
            Helpdesk.Upload("a.zip", "zipped bytes", (folder, name) => customer.CustomerTicketMessageUploadZip(ticketId, messageId, folder, name));

            var mine = customer.CustomerTicketMessages(ticketId).Collections["messages"].Single();
            // "attachment" turns "1" after the upload, and "created_by_customer" is "1".
            Assert.Equal(new[] { messageId, "It jams", "1", "1" }, new[] { mine["id_message"], mine["contents"], mine["attachment"], mine["created_by_customer"] });
            var ticket = Helpdesk.Agent().AgentTickets().Collections["tickets"].Single(t => t["id_ticket"] == ticketId);
            // One message and one attachment are counted on the ticket, with status id "1".
            Assert.Equal(new[] { "Printer", "1", "1", "1" }, new[] { ticket["contents"], ticket["ticket_status_id"], ticket["n_messages"], ticket["n_attachments"] });
            Assert.Equal("zipped bytes", System.Text.Encoding.UTF8.GetString(Helpdesk.Download(Helpdesk.Agent(), "/agent/download/message/zip/" + ticketId + "/" + messageId)));
        }

        [Fact]
        public void AWrongLoginAnswersResultFalse()
        {
            SelvoTiaRestFuncs customer = Helpdesk.NewCustomer();
            // The right user name with a wrong password.
            var stranger = new SelvoTiaRestFuncs(customer.Username, "WRONG", SelvoTiaRestFuncs.UserType.Customer, Helpdesk.Url, "");
            Assert.False(stranger.CustomerRegistrationCheck().Result);
            Assert.False(stranger.CustomerTickets().Result);
            // Valid customer credentials, but presented as an agent.
            Assert.False(new SelvoTiaRestFuncs(customer.Username, customer.Password, SelvoTiaRestFuncs.UserType.Agent, Helpdesk.Url, "").AgentRegistrationCheck().Result);
            // Nothing listens on port 1, so the request cannot connect.
            Assert.False(new SelvoTiaRestFuncs("a", "b", SelvoTiaRestFuncs.UserType.Customer, "http://localhost:1/svc", "").CustomerRegistrationCheck().Result);
        }

        [Fact]
        public void TheAgentLogsInWithTheAgentsSettings()
        {
            var agent = new SelvoTiaRestFuncs(SelvoTiaConfig.AgentEmail, SelvoTiaConfig.AgentKeyCode, SelvoTiaRestFuncs.UserType.Agent, SelvoTiaConfig.AgentServer, SelvoTiaConfig.AgentCache);
            Assert.True(agent.AgentRegistrationCheck().Result);
        }
    }
}
