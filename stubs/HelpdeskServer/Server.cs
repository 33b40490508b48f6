// Stand-in for the SelvoTia help-desk server, which can't be had here: a small HTTP server that keeps
// customers, tickets, messages, notes and their files in memory while it runs and answers in the JSON
// shape of SelvoTiaResult. Run: mono HelpdeskServer.exe <url prefix> <agent e-mail> <agent key>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace HelpdeskServer
{
    public class Server
    {
        readonly HttpListener listener = new HttpListener();
        readonly string basePath, agentLogin;
        readonly List<Dictionary<string, string>> customers = new List<Dictionary<string, string>>();
        readonly List<Dictionary<string, string>> tickets = new List<Dictionary<string, string>>();
        readonly List<Dictionary<string, string>> messages = new List<Dictionary<string, string>>();
        readonly List<Dictionary<string, string>> notes = new List<Dictionary<string, string>>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        int nextMessageOrNoteId = 1;

        public Server(string prefix, string agentEmail, string agentKey)
        {
            listener.Prefixes.Add(prefix);
            basePath = new Uri(prefix).AbsolutePath;
            agentLogin = agentEmail + ":" + agentKey;
        }

        static void Main(string[] args)
        {
            new Server(args[0], args[1], args[2]).Start();
            Console.WriteLine("Help-desk stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    try { Handle(context); }
                    catch (Exception e) { Send(context, 500, Encoding.UTF8.GetBytes(e.Message)); }
                }
            }) { IsBackground = true }.Start();
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            // Numbers in the path are ids: the route names them "#" and ids holds them in order.
            string[] parts = request.Url.AbsolutePath.Substring(basePath.Length).Trim('/').Split('/');
            var ids = parts.Where(IsNumber).ToList();
            string route = string.Join("/", parts.Skip(1).Select(s => IsNumber(s) ? "#" : s));
            bool agent = parts[0] == "agent";
            // As a web server does, form fields are read only from a form-encoded body.
            Dictionary<string, string> form = Form((request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded") ? body : new byte[0]);
            if (!agent && parts[0] != "customer")
            {
                Answer(context, false);
                return;
            }

            string login = "";
            string authorization = request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Basic "))
                login = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6)));
            Dictionary<string, string> customer = customers.FirstOrDefault(c => c["email"] + ":" + c["key_code"] == login);

            if (!agent && route == "registration" && request.HttpMethod == "POST")
            {
                Answer(context, Register(form));
                return;
            }
            if (agent ? login != agentLogin : customer == null)
            {
                Answer(context, false);
                return;
            }

            Dictionary<string, string> ticket = ids.Count == 0 ? null : tickets.FirstOrDefault(t => t["id_ticket"] == ids[0] && (agent || t["customer_id"] == customer["id_customer"]));
            switch ((agent ? "agent:" : "customer:") + route)
            {
                case "customer:registration/check":
                case "agent:registration/check":
                    Answer(context, true);
                    return;
                case "customer:ticket/new":
                    Answer(context, true, NewTicket(customer["id_customer"], form["contents"], false));
                    return;
                case "agent:ticket/new":
                    bool known = customers.Any(c => c["id_customer"] == form["customer_id"]);
                    Answer(context, known, known ? NewTicket(form["customer_id"], form["contents"], true) : null);
                    return;
                case "customer:ticket/#/new/message":
                case "agent:ticket/#/new/message":
                case "agent:ticket/#/new/note":
                    Answer(context, ticket != null, ticket == null ? null : NewMessageOrNote(ticket, form, agent, route.EndsWith("note")));
                    return;
                case "customer:ticket/#/message/#/upload/docx":
                case "customer:ticket/#/message/#/upload/zip":
                case "agent:ticket/#/message/#/upload/docx":
                case "agent:ticket/#/message/#/upload/zip":
                case "agent:ticket/#/note/#/upload/docx":
                case "agent:ticket/#/note/#/upload/zip":
                    // Like the help-desk server, it takes no file over 20 MB.
                    bool found = Find(parts[3], ids[0], ids[1]) != null && ticket != null && body.Length <= 20 * 1024 * 1024;
                    if (found)
                        files[parts.Last() + "/" + ids[1]] = FilePart(body, request.ContentType);
                    Answer(context, found);
                    return;
                case "customer:tickets":
                case "agent:tickets":
                    Answer(context, true, null, "tickets", tickets.Where(t => agent || t["customer_id"] == customer["id_customer"]));
                    return;
                case "customer:ticket/#/messages":
                case "agent:ticket/#/messages":
                    Answer(context, ticket != null, null, "messages", messages.Where(m => m["ticket_id"] == ids[0]));
                    return;
                case "agent:ticket/#/notes":
                    Answer(context, ticket != null, null, "notes", notes.Where(m => m["ticket_id"] == ids[0]));
                    return;
                case "agent:get/customers":
                    Answer(context, true, null, "customers", customers);
                    return;
                case "agent:customer/#/info":
                    Dictionary<string, string> info = customers.FirstOrDefault(c => c["id_customer"] == ids[0]);
                    Answer(context, info != null, info);
                    return;
                case "customer:download/docx/#/#":
                case "agent:download/docx/#/#":
                case "customer:download/message/zip/#/#":
                case "agent:download/message/zip/#/#":
                case "agent:download/note/zip/#/#":
                    string kind = parts[2] == "docx" ? "message" : parts[2];
                    bool stored = ticket != null && (Find(kind, ids[0], ids[1]) != null || agent && kind == "message" && Find("note", ids[0], ids[1]) != null);
                    string key = (parts[2] == "docx" ? "docx" : "zip") + "/" + ids[1];
                    if (stored && files.ContainsKey(key))
                        Send(context, 200, files[key]);
                    else
                        Send(context, 404, new byte[0]);
                    return;
                default:
                    Answer(context, false);
                    return;
            }
        }

        static bool IsNumber(string s)
        {
            return s.Length > 0 && s.All(char.IsDigit);
        }

        bool Register(Dictionary<string, string> form)
        {
            string key = form.ContainsKey("key_id") ? form["key_id"] : "";
            string email = form.ContainsKey("email") ? form["email"] : "";
            if (key == "" || customers.Any(c => c["key_code"] == key || c["email"] == email))
                return false;
            var customer = new Dictionary<string, string>();
            foreach (string field in new[] { "first_name", "last_name", "company", "email", "email_cc", "phone", "fax", "mobile", "address", "city", "zip", "country", "lang" })
                customer[field] = form.ContainsKey(field) ? form[field] : "";
            customer["id_customer"] = (customers.Count + 1).ToString();
            customer["key_code"] = key;
            customer["agent_id"] = "1";
            customer["agents_group_id"] = "1";
            customer["activated_on"] = Now();
            customer["deactivated_on"] = "";
            customer["enabled"] = "1";
            customers.Add(customer);
            return true;
        }

        Dictionary<string, string> NewTicket(string customerId, string contents, bool byAgent)
        {
            var ticket = new Dictionary<string, string>
            {
                ["id_ticket"] = (tickets.Count + 1).ToString(),
                ["contents"] = contents,
                ["customer_id"] = customerId,
                ["agent_id"] = byAgent ? "1" : "0",
                ["agents_group_id"] = "1",
                ["created_by_customer"] = byAgent ? "0" : "1",
                ["ticket_status_id"] = "1",
                ["opened_on"] = Now(),
                ["closed_on"] = "",
                ["n_notes"] = "0",
                ["n_messages"] = "0",
                ["n_attachments"] = "0",
                ["ticket_category_id"] = "1",
                ["enabled"] = "1"
            };
            tickets.Add(ticket);
            return new Dictionary<string, string> { ["id"] = ticket["id_ticket"] };
        }

        Dictionary<string, string> NewMessageOrNote(Dictionary<string, string> ticket, Dictionary<string, string> form, bool byAgent, bool note)
        {
            string id = (nextMessageOrNoteId++).ToString();
            var item = new Dictionary<string, string>
            {
                [note ? "id_note" : "id_message"] = id,
                ["ticket_id"] = ticket["id_ticket"],
                ["agent_id"] = byAgent ? "1" : "0",
                ["contents"] = form["contents"],
                ["attachment"] = form["attachment"],
                ["created_on"] = Now(),
                ["enabled"] = "1"
            };
            if (!note)
            {
                item["customer_id"] = ticket["customer_id"];
                item["created_by_customer"] = byAgent ? "0" : "1";
            }
            (note ? notes : messages).Add(item);
            Increment(ticket, note ? "n_notes" : "n_messages");
            if (form["attachment"] == "1")
                Increment(ticket, "n_attachments");
            if (byAgent && ticket["ticket_status_id"] == "1")
                ticket["ticket_status_id"] = "2";
            return new Dictionary<string, string> { ["id"] = id };
        }

        static void Increment(Dictionary<string, string> ticket, string field)
        {
            ticket[field] = (int.Parse(ticket[field]) + 1).ToString();
        }

        Dictionary<string, string> Find(string kind, string ticketId, string id)
        {
            if (kind == "note")
                return notes.FirstOrDefault(n => n["ticket_id"] == ticketId && n["id_note"] == id);
            if (kind == "message")
                return messages.FirstOrDefault(m => m["ticket_id"] == ticketId && m["id_message"] == id);
            return null;
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        static Dictionary<string, string> Form(byte[] body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in Encoding.UTF8.GetString(body).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    form[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
            }
            return form;
        }

        // The file's bytes from a multipart/form-data body as WebClient.UploadFile sends it.
        static byte[] FilePart(byte[] body, string contentType)
        {
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9);
            string text = Encoding.GetEncoding("iso-8859-1").GetString(body);
            int start = text.IndexOf("\r\n\r\n", text.IndexOf(boundary)) + 4;
            int end = text.IndexOf("\r\n" + boundary, start);
            return body.Skip(start).Take(end - start).ToArray();
        }

        static void Answer(HttpListenerContext context, bool result, Dictionary<string, string> data = null, string collection = null, IEnumerable<Dictionary<string, string>> items = null)
        {
            var collections = new Dictionary<string, List<Dictionary<string, string>>>();
            if (collection != null)
                collections[collection] = items.ToList();
            string json = JsonConvert.SerializeObject(new { Result = result, Error = result ? 0 : 1, Data = data ?? new Dictionary<string, string>(), Collections = collections });
            Send(context, 200, Encoding.UTF8.GetBytes(json));
        }

        static void Send(HttpListenerContext context, int status, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
