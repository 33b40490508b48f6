/*
 * Wraps a ticketing REST service for customers and agents: the data classes mirror its JSON, and
 * SelvoTiaRestFuncs turns each public call into a path under the configured base URL. Each call
 * goes through one of three private helpers: HttpGet, HttpPost with form-encoded fields, or
 * HttpFileUpload for files. Every request carries a Basic Authorization header that the
 * constructor builds once from the username and password. Each helper deserializes the response
 * body into SelvoTiaResult. Any exception along the way becomes a result with Result false and
 * Error 0, so callers check Result rather than catch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Text;
using System.Net;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Ionic.Zip;

namespace SelvoTia
{
    /// <summary>
    /// Ticket record as read from the service. Every field is a string, including ids, counts,
    /// dates and the enabled flag, so any parsing falls to the caller.
    /// </summary>
    public class SelvoTiaTicket
    {
        public string id_ticket { get; set; }
        public string contents { get; set; }
        public string created_by_customer { get; set; }
        public string customer_id { get; set; }
        public string agent_id { get; set; }
        public string agents_group_id { get; set; }
        public string opened_on { get; set; }
        public string ticket_status_id { get; set; }
        public string closed_on { get; set; }
        public string n_notes { get; set; }
        public string n_messages { get; set; }
        public string n_attachments { get; set; }
        public string ticket_category_id { get; set; }
        public string enabled { get; set; }
    }


    public class SelvoTiaMessage
    {
        /// <summary>
        /// Tells a message apart from a note, since both share this one shape.
        /// </summary>
        public enum Type
        {
            Message,
            Note
        }

        public Type type { get; set; }
        public string id_message { get; set; }
        public string ticket_id { get; set; }
        public string customer_id { get; set; }
        public string customer_name { get; set; }
        public string customer_email { get; set; }
        public string customer_key_code { get; set; }
        public string agent_id { get; set; }
        public string created_by_customer { get; set; }
        public string contents { get; set; }
        public string attachment { get; set; }
        public string created_on { get; set; }
        public string enabled { get; set; }
        public string attachment_path { get; set; }
    }

    public class SelvoTiaCustomer
    {
        public string id_customer { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string key_code { get; set; }
        public string company { get; set; }
        public string email { get; set; }
        public string email_cc { get; set; }
        public string phone { get; set; }
        public string fax { get; set; }
        public string mobile { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string zip { get; set; }
        public string country { get; set; }
        public string lang { get; set; }
        public string agent_id { get; set; }
        public string agents_group_id { get; set; }
        public string activated_on { get; set; }
        public string deactivated_on { get; set; }
        public string enabled { get; set; }
    }

    /// <summary>
    /// Envelope for every call's response: Data holds single key/value results, and Collections
    /// holds named lists of rows, each row a field-to-value map. A failure built locally by the
    /// helpers has Result false, Error 0 and both dictionaries null.
    /// </summary>
    public class SelvoTiaResult
    {
        public bool Result { get; set; }
        public int Error { get; set; }
        public Dictionary<string, string> Data { get; set; }
        public Dictionary<string, List<Dictionary<string, string>>> Collections { get; set; }
    }

    /// <summary>
    /// One instance is bound to one account and one server. Credentials, URL and header can't
    /// change after construction, because the properties only read the fields.
    /// </summary>
    public class SelvoTiaRestFuncs
    {
        public enum UserType
        {
            Customer,
            Agent
        }

        private string username;
        private string password;
        private UserType usertype;
        private string url;
        private string archive;
        /// <summary>
        /// Precomputed Authorization header value, reused by every request helper.
        /// </summary>
        private string basicAuth;

        public string Username { get { return username; } }
        public string Password { get { return password; } }
        public UserType Usertype { get { return usertype; } }
        public string Url { get { return url; } }
        public string Archive { get { return archive; } }
        public string BasicAuth { get { return basicAuth; } }

        public SelvoTiaRestFuncs(string username, string password, UserType ut, string url, string archive)
        {
            this.username = username;
            this.password = password;
            this.usertype = ut;
            this.url = url;
            this.archive = archive;
            // Example: user "a" with password "b" gives "Basic " plus the Base64 of "a:b", that is
            // "Basic YTpi". The bytes come from Encoding.Default, so how non-ASCII characters
            // encode depends on the system code page.
            this.basicAuth = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(username + ":" + password));
        }

        private SelvoTiaResult HttpGet(string path)
        {
            try
            {
                using (var wc = new WebClient())
                {
                    wc.Headers["Authorization"] = this.basicAuth;
                    var json = wc.DownloadString(this.Url + path);
                    return JsonConvert.DeserializeObject<SelvoTiaResult>(json);
                }
            }
            catch (Exception)
            {
                // WebClient throws on non-success HTTP status codes, so server errors, network
                // faults and unparseable JSON all end here with the same Result false, Error 0.
                return new SelvoTiaResult { Result = false, Error = 0 };
            }

        }

        /// <summary>
        /// POSTs the fields as an application/x-www-form-urlencoded body, encoded as UTF-8.
        /// </summary>
        private SelvoTiaResult HttpPost(string path, Dictionary<string, string> parameters)
        {
            try
            {
                string postRequestParameters = "";
                // Only null is special-cased; an empty dictionary also yields an empty string and
                // so an empty body.
                if (parameters != null)
                {
                    postRequestParameters = PostRequestParameters(parameters);
                }
                byte[] bytesData = Encoding.UTF8.GetBytes(postRequestParameters);
                using (WebClient wc = new WebClient())
                {
                    wc.Headers["Authorization"] = this.basicAuth;
                    wc.Headers["Content-Type"] = "application/x-www-form-urlencoded";
                    byte[] response = wc.UploadData(url + path, bytesData);
                    // The response is decoded as UTF-8, whatever charset the server declares.
                    string result = Encoding.UTF8.GetString(response);
                    // Deserializo
                    return JsonConvert.DeserializeObject<SelvoTiaResult>(result);
                }
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }

        }

        /// <summary>
        /// Builds the form body as key=value pairs joined by "&amp;". Values go through
        /// Uri.EscapeDataString, and keys are written as they are. The counter i suppresses the
        /// separator after the last pair: {contents:"a b", attachment:"x"} gives
        /// "contents=a%20b&amp;attachment=x". A null value makes EscapeDataString throw
        /// ArgumentNullException, which HttpPost turns into a failed result.
        /// </summary>
        private string PostRequestParameters(Dictionary<string, string> parameters)
        {
            var sb = new StringBuilder();
            int i = 0;
            foreach (var param in parameters)
            {
                sb.AppendFormat("{0}={1}", param.Key, Uri.EscapeDataString(param.Value));
                if (i != parameters.Count - 1)
                {
                    sb.Append("&");
                }
                i++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sends the file at localPath + fileName through WebClient.UploadFile with POST. The two
        /// are joined by plain concatenation, so localPath needs its trailing separator: "C:\tmp\"
        /// + "log.zip".
        /// </summary>
        private SelvoTiaResult HttpFileUpload(string remotePath, string localPath, string fileName)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Headers["Authorization"] = this.basicAuth;

                    var file = new FileInfo(localPath + fileName);
                    // FileInfo.Extension keeps the dot and the original case, and the switch is
                    // case-sensitive. So "a.ZIP" matches neither branch and gets no Content-Type
                    // from this code, like any other extension.
                    switch (file.Extension)
                    {
                        case ".zip":
                            wc.Headers.Add("Content-Type", "binary/octet-stream");
                            break;
                        case ".docx":
                            wc.Headers.Add("Content-Type", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                            break;
                    }

                    // UploadFile reads the file from disk; a missing file throws and becomes a
                    // failed result.
                    byte[] responseArray = wc.UploadFile(url + remotePath, "POST", localPath + fileName);
                    string result = System.Text.Encoding.UTF8.GetString(responseArray, 0, responseArray.Length);
                    return JsonConvert.DeserializeObject<SelvoTiaResult>(result);
                }
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }

        }

        /// <summary>
        /// Each public method maps to one fixed path and returns the helper's result unchanged.
        /// Customer paths start with /customer and agent paths with /agent.
        /// </summary>
        public SelvoTiaResult CustomerRegistrationCheck()
        {
            try
            {
                return HttpGet("/customer/registration/check");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentRegistrationCheck()
        {
            try
            {
                return HttpGet("/agent/registration/check");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        /// <summary>
        /// Sends every argument as a form field under the snake_case key the server reads; keyId
        /// goes out as key_id. Any null argument fails the whole request through the null rule in
        /// PostRequestParameters.
        /// </summary>
        public SelvoTiaResult CustomerRegistration(string firstName, string lastName, string keyId, string company, string email, string emailCC, 
            string phone, string fax, string mobile, string address, string city, string zip, string country, string lang)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("first_name", firstName);
            parameters.Add("last_name", lastName);
            parameters.Add("key_id", keyId);
            parameters.Add("company", company);
            parameters.Add("email", email);
            parameters.Add("email_cc", emailCC);
            parameters.Add("phone", phone);
            parameters.Add("fax", fax);
            parameters.Add("mobile", mobile);
            parameters.Add("address", address);
            parameters.Add("city", city);
            parameters.Add("zip", zip);
            parameters.Add("country", country);
            parameters.Add("lang", lang);

            try
            {
                return HttpPost("/customer/registration", parameters);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult CustomerTicketNew(string contents)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("contents", contents);

            try
            {
                return HttpPost("/customer/ticket/new", parameters);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        /// <summary>
        /// Unlike the customer variant, the agent call names the customer the ticket is for.
        /// </summary>
        public SelvoTiaResult AgentTicketNew(string customerId, string contents)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("customer_id", customerId);
            parameters.Add("contents", contents);

            try
            {
                return HttpPost("/agent/ticket/new", parameters);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        /// <summary>
        /// ticketId is spliced into the URL without escaping, so it has to be a plain path segment.
        /// attachment travels in the body and, like contents, cannot be null.
        /// </summary>
        public SelvoTiaResult CustomerTicketNewMessage(string ticketId, string contents, string attachment)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("contents", contents);
            parameters.Add("attachment", attachment);

            try
            {
                return HttpPost("/customer/ticket/" + ticketId + "/new/message", parameters);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentTicketNewMessage(string ticketId, string contents, string attachment)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("contents", contents);
            parameters.Add("attachment", attachment);

            try
            {
                return HttpPost("/agent/ticket/" + ticketId + "/new/message", parameters);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        /// <summary>
        /// Notes exist only under agent paths in this class, posted to their own /new/note path.
        /// </summary>
        public SelvoTiaResult AgentTicketNewNote(string ticketId, string contents, string attachment)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("contents", contents);
            parameters.Add("attachment", attachment);

            try
            {
                return HttpPost("/agent/ticket/" + ticketId + "/new/note", parameters);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        /// <summary>
        /// Uploads a file to a message: ticketId and messageId form the path, and the file itself
        /// comes from localPath + fileName. The docx and zip variants differ only in the path
        /// suffix. The Content-Type comes from the file's own extension, not from which method is
        /// called.
        /// </summary>
        public SelvoTiaResult CustomerTicketMessageUploadDocx(string ticketId, string messageId, string localPath, string fileName)
        {
            try
            {
                return HttpFileUpload("/customer/ticket/" + ticketId + "/message/" + messageId + "/upload/docx", localPath, fileName);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentTicketMessageUploadDocx(string ticketId, string messageId, string localPath, string fileName)
        {
            try
            {
                return HttpFileUpload("/agent/ticket/" + ticketId + "/message/" + messageId + "/upload/docx", localPath, fileName);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentTicketNoteUploadDocx(string ticketId, string noteId, string localPath, string fileName)
        {
            try
            {
                return HttpFileUpload("/agent/ticket/" + ticketId + "/note/" + noteId + "/upload/docx", localPath, fileName);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult CustomerTicketMessageUploadZip(string ticketId, string messageId, string localPath, string fileName)
        {
            try
            {
                return HttpFileUpload("/customer/ticket/" + ticketId + "/message/" + messageId + "/upload/zip", localPath, fileName);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentTicketMessageUploadZip(string ticketId, string messageId, string localPath, string fileName)
        {
            try
            {
                return HttpFileUpload("/agent/ticket/" + ticketId + "/message/" + messageId + "/upload/zip", localPath, fileName);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentTicketNoteUploadZip(string ticketId, string noteId, string localPath, string fileName)
        {
            try
            {
                return HttpFileUpload("/agent/ticket/" + ticketId + "/note/" + noteId + "/upload/zip", localPath, fileName);
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        /// <summary>
        /// Read-only GETs from here on; none of them sends a body.
        /// </summary>
        public SelvoTiaResult CustomerTickets()
        {
            try
            {
                return HttpGet("/customer/tickets");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentTickets()
        {
            try
            {
                return HttpGet("/agent/tickets");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult CustomerTicketMessages(string ticketId)
        {
            try
            {
                return HttpGet("/customer/ticket/" + ticketId + "/messages");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentTicketMessages(string ticketId)
        {
            try
            {
                return HttpGet("/agent/ticket/" + ticketId + "/messages");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }


        public SelvoTiaResult AgentTicketNotes(string ticketId)
        {
            try
            {
                return HttpGet("/agent/ticket/" + ticketId + "/notes");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        public SelvoTiaResult AgentGetCustomers()
        {
            try
            {
                return HttpGet("/agent/get/customers");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }

        /// <summary>
        /// customerId is placed in the path unescaped, as with the ticket ids above.
        /// </summary>
        public SelvoTiaResult AgentGetCustomerInfo(string customerId)
        {
            try
            {
                return HttpGet("/agent/customer/" + customerId + "/info");
            }
            catch (Exception)
            {
                return new SelvoTiaResult { Result = false, Error = 0 };
            }
        }
    }
}
