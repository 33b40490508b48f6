/*
 * Drives the registration form on a UI thread, typing into fields, firing their Validating
 * handlers and clicking register, then checks the settings, the server's customer record or the
 * message shown. The tests share SelvoTiaConfig.xml and the helpdesk server, and xUnit builds a
 * new instance for each test, so Helpdesk.Start runs before every one. One test runs the program
 * itself, and the last calls the validators directly.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace SelvoTia.Tests
{
    public class RegistrationTests
    {
        public RegistrationTests()
        {
            Helpdesk.Start();
        }

        /// <summary>
        /// Index-aligned with the values in Fill; each name yields both the control name and its
        /// Validating handler name.
        /// </summary>
        static readonly string[] Fields = { "FirstName", "Surname", "Company", "Email", "EmailCC", "Phone", "Fax", "Mobile", "Address", "City", "Zip" };

        // Types each field and leaves it, as a user does, then picks a country and a language; with no e-mail, only the last two.
        static void Fill(SelvoTiaRegistrationForm form, string email, bool chooseCountry = true)
        {
            string[] values = { "Mario", "Rossi", "Acme", email, "", "+39 02 1234", "02 1235", "333 1234", "Via Roma 1", "Milano", "20100" };
            // The null test is part of the loop condition, so a null e-mail skips every field.
            for (int i = 0; email != null && i < Fields.Length; i++)
            {
                Ui.Field<TextBox>(form, "textBox" + Fields[i]).Text = values[i];
                // Calls the handler with a null sender, as leaving the box would.
                Ui.Call(form, "textBox" + Fields[i] + "_Validating", null, new CancelEventArgs());
            }
            // "------" is the entry that stands for no country.
            Ui.Field<ComboBox>(form, "comboBoxCountry").SelectedItem = chooseCountry ? SelvoTia.CountryIT : "------";
            Ui.Field<ComboBox>(form, "comboBoxLang").SelectedItem = SelvoTia.LangEN;
        }

        [Fact]
        public void ValidFieldsRegisterTheCustomerOnTheServerAndInTheSettings()
        {
            // Eight hex characters of a new GUID make the e-mail and key unique per run, so Single
            // below finds exactly one customer.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            string email = "mario" + id + "@example.com";
            // Starting unregistered lets the assertion see the flag turn "true".
            SelvoTiaConfig.CustomerRegistered = "false";
            SelvoTiaConfig.CustomerKeyCode = "KEY-" + id;
            Ui.Run(() =>
            {
                SelvoTiaRegistrationForm form = Ui.Show(new SelvoTiaRegistrationForm());
                Fill(form, email);
                Ui.Click(form, "buttonRegister");
                // The form closing marks the end of a successful registration.
                Ui.WaitFor(() => form.IsDisposed);
            });

            Assert.Equal(new[] { email, "KEY-" + id, "true" }, new[] { SelvoTiaConfig.CustomerEmail, SelvoTiaConfig.CustomerKeyCode, SelvoTiaConfig.CustomerRegistered });
            var customer = Helpdesk.Agent().AgentGetCustomers().Collections["customers"].Single(c => c["email"] == email);
            // "+39 02 1234" typed in Fill comes back from the server as "+39021234", and the combo
            // choices as "IT" and "EN".
            Assert.Equal(new[] { "KEY-" + id, "Mario", "+39021234", "IT", "EN" }, new[] { customer["key_code"], customer["first_name"], customer["phone"], customer["country"], customer["lang"] });
        }

        [Fact]
        public void ABadFieldOrNoCountryShowsRegverfilAndTheFormStays()
        {
            SelvoTiaConfig.CustomerKeyCode = "KEY-" + Guid.NewGuid().ToString("N");
            // A bad e-mail, no country, and fields never visited
            foreach (string email in new[] { "mario.example.com", "mario@example.com", null })
            {
                string message = null;
                Ui.Run(() =>
                {
                    SelvoTiaRegistrationForm form = Ui.Show(new SelvoTiaRegistrationForm());
                    if (email == null)
                        Ui.Field<TextBox>(form, "textBoxFirstName").Text = "Mario";
                    Fill(form, email, chooseCountry: email != "mario@example.com");
                    // The hook is set before the click so the message is not missed.
                    Ui.OnMessage(text => message = text);
                    Ui.Click(form, "buttonRegister");
                    Ui.WaitFor(() => message != null);
                    Assert.True(form.Visible);
                    // The null case also expects the isEmail error, though Fill ran no handler, so
                    // the register click itself must mark the e-mail box.
                    Assert.Equal(email == "mario@example.com" ? "" : SelvoTia.isEmail, Ui.Field<ErrorProvider>(form, "errorProvider").GetError(Ui.Field<TextBox>(form, "textBoxEmail")));
                    // The form stays open after a failed check and must be closed here.
                    form.Dispose();
                });
                Assert.Equal(SelvoTia.Regverfil, message);
            }
        }

        [Fact]
        public void ARefusedOrFailedRegistrationShowsRegfailed()
        {
            // The key code is another customer's password, a key the server is expected to refuse.
            SelvoTiaRestFuncs taken = Helpdesk.NewCustomer();
            SelvoTiaConfig.CustomerRegistered = "false";
            SelvoTiaConfig.CustomerKeyCode = taken.Password;
            // The original text is written back after each pass.
            string settings = File.ReadAllText("SelvoTiaConfig.xml");
            // Refused by the server, then failed on settings that lack the cache folder
            foreach (bool refused in new[] { true, false })
            {
                // Parsed afresh each pass, so the removal in the second pass does not carry over.
                XDocument broken = XDocument.Parse(settings);
                if (!refused)
                    broken.Root.Element("customer").Element("cache").Remove();
                broken.Save("SelvoTiaConfig.xml");
                string message = null;
                Ui.Run(() =>
                {
                    SelvoTiaRegistrationForm form = Ui.Show(new SelvoTiaRegistrationForm());
                    Fill(form, "other@example.com");
                    Ui.OnMessage(text => message = text);
                    Ui.Click(form, "buttonRegister");
                    // Unlike a failed field check, both failures close the form.
                    Ui.WaitFor(() => form.IsDisposed);
                });
                File.WriteAllText("SelvoTiaConfig.xml", settings);
                Assert.Equal(SelvoTia.Regfailed, message);
                Assert.Equal("false", SelvoTiaConfig.CustomerRegistered);
            }
        }

        [Fact]
        public void WhenRegisteredTheRegistrationTaskDoesNothing()
        {
            SelvoTiaConfig.CustomerRegistered = "true";
            SelvoTiaConfig.CustomerKeyCode = "KEY-KEPT";
            // No output is redirected; only the exit and the kept key matter.
            using (Process program = Process.Start(new ProcessStartInfo("mono", "SelvoTia.exe registration KEY-NEW") { UseShellExecute = false }))
            {
                bool ended = program.WaitForExit(20000);
                // Killing a hung process keeps it from outliving the test.
                if (!ended)
                    program.Kill();
                Assert.True(ended);
            }
            // "KEY-NEW" from the command line must not replace the stored key.
            Assert.Equal("KEY-KEPT", SelvoTiaConfig.CustomerKeyCode);
        }

        [Fact]
        public void TheValidatorsRules()
        {
            Ui.Run(() =>
            {
                // One provider and box serve every call, so each GetError shows what the last call
                // of the loop left: empty after passes, the rule's message after failures.
                var errors = new ErrorProvider();
                var box = new TextBox();
                foreach (string email in new[] { "a@b.it", "first.last@mail.example.com" })
                    Assert.True(SelvoTiaValidator.isEmail(email, errors, box), email);
                Assert.Equal("", errors.GetError(box));
                foreach (string email in new[] { "", "a.example.com", "a@b", "a b@c.it", "a@b@c.it", "a@b." })
                    Assert.False(SelvoTiaValidator.isEmail(email, errors, box), email);
                Assert.Equal(SelvoTia.isEmail, errors.GetError(box));

                foreach (string phone in new[] { "+39021234", "021234" })
                    Assert.True(SelvoTiaValidator.isPhone(phone, errors, box), phone);
                // "02 1234" fails here, though the form accepted "+39 02 1234" in the first test.
                foreach (string phone in new[] { "", "+", "02-1234", "39+02", "02 1234", "abc" })
                    Assert.False(SelvoTiaValidator.isPhone(phone, errors, box), phone);
                Assert.Equal(SelvoTia.isPhone, errors.GetError(box));

                // Spaces and letters such as "ü" pass; "-", "_" and "." fail.
                foreach (string text in new[] { "20100", "SW1A 1AA", "Zürich 8001" })
                    Assert.True(SelvoTiaValidator.isAlfaNumeric(text, errors, box), text);
                Assert.Equal("", errors.GetError(box));
                foreach (string text in new[] { "", "20-100", "a_b", "1.2" })
                    Assert.False(SelvoTiaValidator.isAlfaNumeric(text, errors, box), text);
                Assert.Equal(SelvoTia.ErrorValAlfaNumeric, errors.GetError(box));
            });
        }
    }
}
