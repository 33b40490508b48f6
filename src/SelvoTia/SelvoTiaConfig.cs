/*
 * Exposes the customer and agent settings stored in SelvoTiaConfig.xml, which is resolved against
 * the current working directory. Each role has five values: email, keycode and registered, kept in
 * a value attribute; server, kept in a url attribute; and cache, kept in a path attribute. Every
 * getter loads the file anew and returns the attribute from the first matching role element found
 * anywhere in the document. Every setter loads the file, walks the fixed path config/role/field,
 * changes one attribute and saves the whole document. Nothing is cached, so each access costs a
 * file read, and changes made by others between calls are seen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SelvoTia
{
    class SelvoTiaConfig
    {
        /// <summary>
        /// The getter searches customer elements at any depth. The setter instead requires the root
        /// to be config with customer as its direct child.
        /// </summary>
        public static string CustomerEmail
        {
            get
            {
                // Reloaded on every read, so repeated reads cost one parse each.
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> customers =
                    from customer in doc.Descendants("customer")
                    select customer.Element("email").Attribute("value").Value;
                // First throws InvalidOperationException when no customer element exists. A
                // customer element without email, or without a value attribute, fails earlier with
                // NullReferenceException.
                return customers.First();
            }
            set
            {
                // Loading, editing and saving happen inside one call, so a write made by another
                // process between the load and the save is lost.
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("customer")
                    .Element("email")
                    .Attribute("value").SetValue(value);
                // Rewrites the entire file, not just this attribute.
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Same read and write pattern as CustomerEmail, applied to the customer keycode element's
        /// value attribute.
        /// </summary>
        public static string CustomerKeyCode
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> customers =
                    from customer in doc.Descendants("customer")
                    select customer.Element("keycode").Attribute("value").Value;
                return customers.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("customer")
                    .Element("keycode")
                    .Attribute("value").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Holds the registered flag as a plain string. No conversion to a boolean happens here.
        /// </summary>
        public static string CustomerRegistered
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> customers =
                    from customer in doc.Descendants("customer")
                    select customer.Element("registered").Attribute("value").Value;
                return customers.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("customer")
                    .Element("registered")
                    .Attribute("value").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Unlike the value-based settings, this reads and writes the url attribute of the server
        /// element.
        /// </summary>
        public static string CustomerServer
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> customers =
                    from customer in doc.Descendants("customer")
                    select customer.Element("server").Attribute("url").Value;
                return customers.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("customer")
                    .Element("server")
                    .Attribute("url").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Reads and writes the path attribute of the customer cache element. The stored string is
        /// returned exactly as written.
        /// </summary>
        public static string CustomerCache
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> customers =
                    from customer in doc.Descendants("customer")
                    select customer.Element("cache").Attribute("path").Value;
                return customers.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("customer")
                    .Element("cache")
                    .Attribute("path").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// The agent settings mirror the customer ones but look under agent elements. The setter
        /// requires agent to be a direct child of the config root.
        /// </summary>
        public static string AgentEmail
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> agents =
                    from agent in doc.Descendants("agent")
                    select agent.Element("email").Attribute("value").Value;
                return agents.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("agent")
                    .Element("email")
                    .Attribute("value").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Agent keycode, kept in the value attribute of agent/keycode.
        /// </summary>
        public static string AgentKeyCode
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> agents =
                    from agent in doc.Descendants("agent")
                    select agent.Element("keycode").Attribute("value").Value;
                return agents.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("agent")
                    .Element("keycode")
                    .Attribute("value").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Agent registered flag, returned as the raw attribute text.
        /// </summary>
        public static string AgentRegistered
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> agents =
                    from agent in doc.Descendants("agent")
                    select agent.Element("registered").Attribute("value").Value;
                return agents.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("agent")
                    .Element("registered")
                    .Attribute("value").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Agent server address, kept in the url attribute of agent/server.
        /// </summary>
        public static string AgentServer
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> agents =
                    from agent in doc.Descendants("agent")
                    select agent.Element("server").Attribute("url").Value;
                return agents.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("agent")
                    .Element("server")
                    .Attribute("url").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }

        /// <summary>
        /// Agent cache location, kept in the path attribute of agent/cache. As with every getter,
        /// First throws when no agent element is present.
        /// </summary>
        public static string AgentCache
        {
            get
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                IEnumerable<string> agents =
                    from agent in doc.Descendants("agent")
                    select agent.Element("cache").Attribute("path").Value;
                return agents.First();
            }
            set
            {
                XDocument doc = XDocument.Load(@"SelvoTiaConfig.xml");
                doc.Element("config")
                    .Element("agent")
                    .Element("cache")
                    .Attribute("path").SetValue(value);
                doc.Save(@"SelvoTiaConfig.xml");
            }
        }
    }
}
