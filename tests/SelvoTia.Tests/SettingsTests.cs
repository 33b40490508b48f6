/*
 * Checks each customer and agent setting: the setter must write the value into SelvoTiaConfig.xml
 * at element/child under the listed attribute, and the getter must read it back. Every value is
 * restored after its check.
 */
using System;
using System.Xml.Linq;
using Xunit;

namespace SelvoTia.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void EachSettingIsWrittenToAndReadFromSelvoTiaConfigXml()
        {
            // Captured first to confirm at the end that the agent server was put back.
            string url = Helpdesk.Url;
            // The attribute is "url" for servers, "path" for caches and "value" otherwise.
            var settings = new (string element, string attribute, Func<string> get, Action<string> set)[]
            {
                ("customer/email", "value", () => SelvoTiaConfig.CustomerEmail, v => SelvoTiaConfig.CustomerEmail = v),
                ("customer/keycode", "value", () => SelvoTiaConfig.CustomerKeyCode, v => SelvoTiaConfig.CustomerKeyCode = v),
                ("customer/registered", "value", () => SelvoTiaConfig.CustomerRegistered, v => SelvoTiaConfig.CustomerRegistered = v),
                ("customer/server", "url", () => SelvoTiaConfig.CustomerServer, v => SelvoTiaConfig.CustomerServer = v),
                ("customer/cache", "path", () => SelvoTiaConfig.CustomerCache, v => SelvoTiaConfig.CustomerCache = v),
                ("agent/email", "value", () => SelvoTiaConfig.AgentEmail, v => SelvoTiaConfig.AgentEmail = v),
                ("agent/keycode", "value", () => SelvoTiaConfig.AgentKeyCode, v => SelvoTiaConfig.AgentKeyCode = v),
                ("agent/registered", "value", () => SelvoTiaConfig.AgentRegistered, v => SelvoTiaConfig.AgentRegistered = v),
                ("agent/server", "url", () => SelvoTiaConfig.AgentServer, v => SelvoTiaConfig.AgentServer = v),
                ("agent/cache", "path", () => SelvoTiaConfig.AgentCache, v => SelvoTiaConfig.AgentCache = v),
            };
            foreach (var setting in settings)
            {
                string before = setting.get();
                // The value names its own element, so a write to the wrong element shows up as a
                // mismatch.
                setting.set("new " + setting.element);
                string[] path = setting.element.Split('/');
                // The file is loaded from disk on each pass, so the check sees what was saved.
                Assert.Equal("new " + setting.element, XDocument.Load("SelvoTiaConfig.xml").Root.Element(path[0]).Element(path[1]).Attribute(setting.attribute).Value);
                Assert.Equal("new " + setting.element, setting.get());
                // Restoring keeps the server and keys other tests rely on.
                setting.set(before);
            }
            Assert.Equal(url, SelvoTiaConfig.AgentServer);
        }
    }
}
