/*
 * Collects a customer's registration details in a Windows Forms dialog, checks them and sends them
 * to a server on a background thread. The constructor builds code-to-name tables for countries and
 * languages and binds only the names to the two combo boxes. Each field's Validating handler
 * records a pass or fail in validationResults. The Register click forces every handler to run,
 * rejects the placeholder entries, maps the chosen names back to codes, fills data, hides the form
 * and starts the worker. The worker calls SelvoTiaRestFuncs.CustomerRegistration and on success
 * writes the email, key code and a registered flag into SelvoTiaConfig; the completion handler,
 * like Cancel, then closes the form and exits the application whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelvoTia
{
    public partial class SelvoTiaRegistrationForm : Form
    {
        #region Members

        /// <summary>
        /// Last validation outcome per control, written only by the Validating handlers below, so a
        /// control has no entry until its handler has run once; ValidateChildren in the Register
        /// click makes every handler run before the values are read.
        /// </summary>
        private Dictionary<Control, bool> validationResults;
        /// <summary>
        /// Two-letter code to display name; the combo box shows the names, and the Register click
        /// searches the values to recover the code, so the names must stay distinct for that lookup
        /// to return the intended code.
        /// </summary>
        private Dictionary<string, string> countries;
        /// <summary>
        /// Display names copied from countries and bound as the country combo box's DataSource.
        /// </summary>
        private BindingList<string> countriesList;
        /// <summary>
        /// Language code to display name, used the same way as countries.
        /// </summary>
        private Dictionary<string, string> langs;
        /// <summary>
        /// Display names copied from langs and bound as the language combo box's DataSource.
        /// </summary>
        private BindingList<string> langsList;
        /// <summary>
        /// Request fields keyed by name, filled once by the Register click and handed to the
        /// worker, which reads every key it adds.
        /// </summary>
        private Dictionary<string, string> data;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first because the combo boxes it creates are bound at the
        /// end of this constructor, and the tables must be filled before their values are copied
        /// into the binding lists.
        /// </summary>
        public SelvoTiaRegistrationForm()
        {
            //Initializes the UI
            InitializeComponent();

            //Initialize member fields to be used later
            validationResults = new Dictionary<Control, bool>();
            // data is created empty here and filled with Add, so it can only be filled once per
            // form instance without throwing on duplicate keys.
            this.data = new Dictionary<string, string>();
            this.countries = new Dictionary<string, string>();
            this.countriesList = new BindingList<string>();
            this.langs = new Dictionary<string, string>();
            this.langsList = new BindingList<string>();

            //Populate the countries dictionary
            populateCountriesDictionary();
            // Both tables start with the placeholder "------" under the key "--", which the
            // Register click treats as no selection.
            populateLangsList();

            //Prepare the list of countries, bind it to the UI element
            foreach (string content in this.countries.Values)
            {
                // Only display names go into the list; the codes stay in countries and are looked
                // up again at submit time.
                this.countriesList.Add(content);
            }
            // No ValueMember is set, so SelectedValue returns the selected string itself, which is
            // what the Register click compares against "------" and against the dictionary values.
            this.comboBoxCountry.DataSource = countriesList;

            foreach (string x in this.langs.Values)
            {
                this.langsList.Add(x);
            }
            // Same binding as the country list, so comboBoxLang.SelectedValue is also the
            // language's display name.
            comboBoxLang.DataSource = langsList;
        }

        #endregion

        #region UI Methods

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each code may appear only
        /// once here; the first six names after the placeholder come from SelvoTia members, the
        /// rest are literal strings.
        /// </summary>
        private void populateCountriesDictionary()
        {

            // Placeholder entry; its value "------" is the exact text the Register click rejects,
            // so the two must stay identical.
            this.countries.Add("--", "------");
            this.countries.Add("FR", SelvoTia.CountryFR);
            this.countries.Add("DE", SelvoTia.CountryDE);
            this.countries.Add("IT", SelvoTia.CountryIT);
            this.countries.Add("NL", SelvoTia.CountryNL);
            this.countries.Add("HE", SelvoTia.CountryHE);
            this.countries.Add("ES", "Spain");
            this.countries.Add("CZ", "Czech Republic");
            this.countries.Add("PL", "Poland");
            this.countries.Add("BR", "Brazil");
            this.countries.Add("AF", "Afghanistan");
            this.countries.Add("AX", "Aland Islands");
            this.countries.Add("AL", "Albania");
            this.countries.Add("DZ", "Algeria");
            this.countries.Add("AS", "American Samoa");
            this.countries.Add("AD", "Andorra");
            this.countries.Add("AO", "Angola");
            this.countries.Add("AI", "Anguilla");
            this.countries.Add("AQ", "Antarctica");
            this.countries.Add("AG", "Antigua and Barbuda");
            this.countries.Add("AR", "Argentina");
            this.countries.Add("AM", "Armenia");
            this.countries.Add("AW", "Aruba");
            this.countries.Add("AU", "Australia");
            this.countries.Add("AT", "Austria");
            this.countries.Add("AZ", "Azerbaijan");
            this.countries.Add("BS", "Bahamas");
            this.countries.Add("BH", "Bahrain");
            this.countries.Add("BD", "Bangladesh");
            this.countries.Add("BB", "Barbados");
            this.countries.Add("BY", "Belarus");
            this.countries.Add("BE", "Belgium");
            this.countries.Add("BZ", "Belize");
            this.countries.Add("BJ", "Benin");
            this.countries.Add("BM", "Bermuda");
            this.countries.Add("BT", "Bhutan");
            this.countries.Add("BO", "Bolivia");
            this.countries.Add("BA", "Bosnia and Herzegovina");
            this.countries.Add("BW", "Botswana");
            this.countries.Add("BV", "Bouvet Island");
            this.countries.Add("IO", "British Indian Ocean Territory");
            this.countries.Add("BN", "Brunei Darussalam");
            this.countries.Add("BG", "Bulgaria");
            this.countries.Add("BF", "Burkina Faso");
            this.countries.Add("BI", "Burundi");
            this.countries.Add("KH", "Cambodia");
            this.countries.Add("CM", "Cameroon");
            this.countries.Add("CA", "Canada");
            this.countries.Add("CV", "Cape Verde");
            this.countries.Add("KY", "Cayman Islands");
            this.countries.Add("CF", "Central African Republic");
            this.countries.Add("TD", "Chad");
            this.countries.Add("CL", "Chile");
            this.countries.Add("CN", "China");
            this.countries.Add("CX", "Christmas Island");
            this.countries.Add("CC", "Cocos (Keeling) Islands");
            this.countries.Add("CO", "Colombia");
            this.countries.Add("KM", "Comoros");
            this.countries.Add("CG", "Congo");
            this.countries.Add("CD", "Congo, The Democratic Republic of The");
            this.countries.Add("CK", "Cook Islands");
            this.countries.Add("CR", "Costa Rica");
            this.countries.Add("CI", "Cote D'ivoire");
            this.countries.Add("HR", "Croatia");
            this.countries.Add("CU", "Cuba");
            this.countries.Add("CY", "Cyprus");
            this.countries.Add("DK", "Denmark");
            this.countries.Add("DJ", "Djibouti");
            this.countries.Add("DM", "Dominica");
            this.countries.Add("DO", "Dominican Republic");
            this.countries.Add("EC", "Ecuador");
            this.countries.Add("EG", "Egypt");
            this.countries.Add("SV", "El Salvador");
            this.countries.Add("GQ", "Equatorial Guinea");
            this.countries.Add("ER", "Eritrea");
            this.countries.Add("EE", "Estonia");
            this.countries.Add("ET", "Ethiopia");
            this.countries.Add("FK", "Falkland Islands (Malvinas)");
            this.countries.Add("FO", "Faroe Islands");
            this.countries.Add("FJ", "Fiji");
            this.countries.Add("FI", "Finland");
            this.countries.Add("GF", "French Guiana");
            this.countries.Add("PF", "French Polynesia");
            this.countries.Add("TF", "French Southern Territories");
            this.countries.Add("GA", "Gabon");
            this.countries.Add("GM", "Gambia");
            this.countries.Add("GE", "Georgia");
            this.countries.Add("GH", "Ghana");
            this.countries.Add("GI", "Gibraltar");
            this.countries.Add("GR", "Greece");
            this.countries.Add("GL", "Greenland");
            this.countries.Add("GD", "Grenada");
            this.countries.Add("GP", "Guadeloupe");
            this.countries.Add("GU", "Guam");
            this.countries.Add("GT", "Guatemala");
            this.countries.Add("GG", "Guernsey");
            this.countries.Add("GN", "Guinea");
            this.countries.Add("GW", "Guinea-bissau");
            this.countries.Add("GY", "Guyana");
            this.countries.Add("HT", "Haiti");
            this.countries.Add("HM", "Heard Island and Mcdonald Islands");
            this.countries.Add("VA", "Holy See (Vatican City State)");
            this.countries.Add("HN", "Honduras");
            this.countries.Add("HK", "Hong Kong");
            this.countries.Add("HU", "Hungary");
            this.countries.Add("IS", "Iceland");
            this.countries.Add("IN", "India");
            this.countries.Add("ID", "Indonesia");
            this.countries.Add("IR", "Iran, Islamic Republic of");
            this.countries.Add("IQ", "Iraq");
            this.countries.Add("IE", "Ireland");
            this.countries.Add("IM", "Isle of Man");
            this.countries.Add("JM", "Jamaica");
            this.countries.Add("JP", "Japan");
            this.countries.Add("JE", "Jersey");
            this.countries.Add("JO", "Jordan");
            this.countries.Add("KZ", "Kazakhstan");
            this.countries.Add("KE", "Kenya");
            this.countries.Add("KI", "Kiribati");
            this.countries.Add("KP", "Korea, Democratic People's Republic of");
            this.countries.Add("KR", "Korea, Republic of");
            this.countries.Add("KW", "Kuwait");
            this.countries.Add("KG", "Kyrgyzstan");
            this.countries.Add("LA", "Lao People's Democratic Republic");
            this.countries.Add("LV", "Latvia");
            this.countries.Add("LB", "Lebanon");
            this.countries.Add("LS", "Lesotho");
            this.countries.Add("LR", "Liberia");
            this.countries.Add("LY", "Libyan Arab Jamahiriya");
            this.countries.Add("LI", "Liechtenstein");
            this.countries.Add("LT", "Lithuania");
            this.countries.Add("LU", "Luxembourg");
            this.countries.Add("MO", "Macao");
            this.countries.Add("MK", "Macedonia, The Former Yugoslav Republic of");
            this.countries.Add("MG", "Madagascar");
            this.countries.Add("MW", "Malawi");
            this.countries.Add("MY", "Malaysia");
            this.countries.Add("MV", "Maldives");
            this.countries.Add("ML", "Mali");
            this.countries.Add("MT", "Malta");
            this.countries.Add("MH", "Marshall Islands");
            this.countries.Add("MQ", "Martinique");
            this.countries.Add("MR", "Mauritania");
            this.countries.Add("MU", "Mauritius");
            this.countries.Add("YT", "Mayotte");
            this.countries.Add("MX", "Mexico");
            this.countries.Add("FM", "Micronesia, Federated States of");
            this.countries.Add("MD", "Moldova, Republic of");
            this.countries.Add("MC", "Monaco");
            this.countries.Add("MN", "Mongolia");
            this.countries.Add("ME", "Montenegro");
            this.countries.Add("MS", "Montserrat");
            this.countries.Add("MA", "Morocco");
            this.countries.Add("MZ", "Mozambique");
            this.countries.Add("MM", "Myanmar");
            this.countries.Add("NA", "Namibia");
            this.countries.Add("NR", "Nauru");
            this.countries.Add("NP", "Nepal");
            this.countries.Add("AN", "Netherlands Antilles");
            this.countries.Add("NC", "New Caledonia");
            this.countries.Add("NZ", "New Zealand");
            this.countries.Add("NI", "Nicaragua");
            this.countries.Add("NE", "Niger");
            this.countries.Add("NG", "Nigeria");
            this.countries.Add("NU", "Niue");
            this.countries.Add("NF", "Norfolk Island");
            this.countries.Add("MP", "Northern Mariana Islands");
            this.countries.Add("NO", "Norway");
            this.countries.Add("OM", "Oman");
            this.countries.Add("PK", "Pakistan");
            this.countries.Add("PW", "Palau");
            this.countries.Add("PS", "Palestinian Territory, Occupied");
            this.countries.Add("PA", "Panama");
            this.countries.Add("PG", "Papua New Guinea");
            this.countries.Add("PY", "Paraguay");
            this.countries.Add("PE", "Peru");
            this.countries.Add("PH", "Philippines");
            this.countries.Add("PN", "Pitcairn");
            this.countries.Add("PT", "Portugal");
            this.countries.Add("PR", "Puerto Rico");
            this.countries.Add("QA", "Qatar");
            this.countries.Add("RE", "Reunion");
            this.countries.Add("RO", "Romania");
            this.countries.Add("RW", "Rwanda");
            this.countries.Add("SH", "Saint Helena");
            this.countries.Add("KN", "Saint Kitts and Nevis");
            this.countries.Add("LC", "Saint Lucia");
            this.countries.Add("PM", "Saint Pierre and Miquelon");
            this.countries.Add("VC", "Saint Vincent and The Grenadines");
            this.countries.Add("WS", "Samoa");
            this.countries.Add("SM", "San Marino");
            this.countries.Add("ST", "Sao Tome and Principe");
            this.countries.Add("SA", "Saudi Arabia");
            this.countries.Add("SN", "Senegal");
            this.countries.Add("RS", "Serbia");
            this.countries.Add("SC", "Seychelles");
            this.countries.Add("SL", "Sierra Leone");
            this.countries.Add("SG", "Singapore");
            this.countries.Add("SK", "Slovakia");
            this.countries.Add("SI", "Slovenia");
            this.countries.Add("SB", "Solomon Islands");
            this.countries.Add("SO", "Somalia");
            this.countries.Add("ZA", "South Africa");
            this.countries.Add("GS", "South Georgia and The South Sandwich Islands");
            this.countries.Add("LK", "Sri Lanka");
            this.countries.Add("SD", "Sudan");
            this.countries.Add("SR", "Suriname");
            this.countries.Add("SJ", "Svalbard and Jan Mayen");
            this.countries.Add("SZ", "Swaziland");
            this.countries.Add("SE", "Sweden");
            this.countries.Add("CH", "Switzerland");
            this.countries.Add("SY", "Syrian Arab Republic");
            this.countries.Add("TW", "Taiwan, Province of China");
            this.countries.Add("TJ", "Tajikistan");
            this.countries.Add("TZ", "Tanzania, United Republic of");
            this.countries.Add("TH", "Thailand");
            this.countries.Add("TL", "Timor-leste");
            this.countries.Add("TG", "Togo");
            this.countries.Add("TK", "Tokelau");
            this.countries.Add("TO", "Tonga");
            this.countries.Add("TT", "Trinidad and Tobago");
            this.countries.Add("TN", "Tunisia");
            this.countries.Add("TR", "Turkey");
            this.countries.Add("TM", "Turkmenistan");
            this.countries.Add("TC", "Turks and Caicos Islands");
            this.countries.Add("TV", "Tuvalu");
            this.countries.Add("UG", "Uganda");
            this.countries.Add("UA", "Ukraine");
            this.countries.Add("AE", "United Arab Emirates");
            this.countries.Add("GB", "United Kingdom");
            this.countries.Add("US", "United States");
            this.countries.Add("UM", "United States Minor Outlying Islands");
            this.countries.Add("UY", "Uruguay");
            this.countries.Add("UZ", "Uzbekistan");
            this.countries.Add("VU", "Vanuatu");
            this.countries.Add("VE", "Venezuela");
            this.countries.Add("VN", "Viet Nam");
            this.countries.Add("VG", "Virgin Islands, British");
            this.countries.Add("VI", "Virgin Islands, U.S.");
            this.countries.Add("WF", "Wallis and Futuna");
            this.countries.Add("EH", "Western Sahara");
            this.countries.Add("YE", "Yemen");
            this.countries.Add("ZM", "Zambia");
            this.countries.Add("ZW", "Zimbabwe");
        }

        /// <summary>
        /// Same layout as the country table: placeholder first, then code to name with the names
        /// taken from SelvoTia members; a repeated key would throw here and stop the constructor.
        /// </summary>
        private void populateLangsList()
        {
            this.langs.Add("--", "------");
            this.langs.Add("EN", SelvoTia.LangEN);
            this.langs.Add("FR", SelvoTia.LangFR);
            this.langs.Add("DE", SelvoTia.LangDE);
            this.langs.Add("HE", SelvoTia.LangHE);
            this.langs.Add("IT", SelvoTia.LangIT);
            this.langs.Add("NL", SelvoTia.LangNL);
        }

        #endregion

        #region UI Action Methods

        /// <summary>
        /// ValidateChildren raises Validating on the child controls, so every handler below
        /// refreshes its entry in validationResults before they are combined here.
        /// </summary>
        private void buttonRegister_Click(object sender, EventArgs e)
        {
            //If all fields are validated OK proceed with registration
            this.ValidateChildren();
            // Starts true and is ANDed with each stored result, so a single false entry fails the
            // whole form; with no entries it would stay true.
            bool allOK = true;
            foreach (bool results in this.validationResults.Values)
            {
                // Example: results true, false, true give true & false & true = false.
                allOK &= results;
            }

            //Perform additional validation
            if (comboBoxCountry.SelectedValue.ToString() == "------" || comboBoxLang.SelectedValue.ToString() == "------")
            {
                //Select a country
                allOK = false;
            }

            // allOK is false either from a failed field or from a placeholder in either combo box;
            // in the placeholder case no entry is false, so the else branch shows the message but
            // focuses nothing.
            if (allOK)
            {
                //disable the form so it cannot be clicked more than once
                this.Hide();

                //Prepare the data
                string countryValue = comboBoxCountry.SelectedValue.ToString();
                // Reverse lookup from display name to code; the first entry whose value matches
                // wins. Example: selecting "Poland" finds the entry added as ("PL", "Poland") and
                // countryValue becomes "PL". If no value matched, the display name would be sent
                // unchanged.
                foreach (KeyValuePair<string, string> content in this.countries)
                {
                    if (content.Value == countryValue)
                    {
                        countryValue = content.Key;
                        break;
                    }
                }

                // Same reverse lookup for the language, turning the displayed name back into its
                // code such as "EN".
                string langValue = comboBoxLang.SelectedValue.ToString();
                foreach (KeyValuePair<string, string> x in this.langs)
                {
                    if (x.Value == langValue)
                    {
                        langValue = x.Key;
                        break;
                    }
                }
                // The form was hidden above, so the button cannot be clicked again; a second pass
                // would call Add with existing keys and throw.
                this.data.Add("firstname", textBoxFirstName.Text);
                this.data.Add("surname", textBoxSurname.Text);
                // The key code comes from SelvoTiaConfig rather than the form, and the worker
                // stores it back into the config on success.
                this.data.Add("keycode", SelvoTiaConfig.CustomerKeyCode);
                this.data.Add("company", textBoxCompany.Text);
                this.data.Add("email", textBoxEmail.Text);
                this.data.Add("emailcc", textBoxEmailCC.Text);
                this.data.Add("phone", textBoxPhone.Text);
                this.data.Add("fax", textBoxFax.Text);
                this.data.Add("mobile", textBoxMobile.Text);
                this.data.Add("address", textBoxAddress.Text);
                this.data.Add("city", textBoxCity.Text);
                this.data.Add("zip", textBoxZip.Text);
                this.data.Add("country", countryValue);
                this.data.Add("lang", langValue);

                //proceed to registration
                backgroundWorkerRegistration.RunWorkerAsync(this.data);
            }
            else
            {
                // Shows the SelvoTia.Regverfil text, then moves focus to the first control whose
                // last result was false so the user lands on a field to correct.
                MessageBox.Show(SelvoTia.Regverfil);
                foreach (KeyValuePair<Control, bool> x in this.validationResults)
                {
                    if (x.Value == false)
                    {
                        // Moving focus does not undo the failure; the entry stays false until that
                        // field's handler runs again.
                        x.Key.Focus();
                        break;
                    }
                }
            }
        }
        #endregion

        #region Validating Methods

        /// <summary>
        /// The name, company, address and city fields are always recorded as valid, so they never
        /// block registration; none of the handlers sets e.Cancel, so focus can always leave a
        /// field and failures only surface at Register.
        /// </summary>
        private void textBoxFirstName_Validating(object sender, CancelEventArgs e)
        {
            validationResults[textBoxFirstName] = true;
        }

        private void textBoxSurname_Validating(object sender, CancelEventArgs e)
        {
            validationResults[textBoxSurname] = true;
        }

        private void textBoxCompany_Validating(object sender, CancelEventArgs e)
        {
            validationResults[textBoxCompany] = true;
        }

        /// <summary>
        /// The stored result is whatever SelvoTiaValidator.isEmail returns for the text; the error
        /// provider and the control are passed along to it.
        /// </summary>
        private void textBoxEmail_Validating(object sender, CancelEventArgs e)
        {
            validationResults[textBoxEmail] = SelvoTiaValidator.isEmail(textBoxEmail.Text, errorProvider, textBoxEmail);
        }

        /// <summary>
        /// Declared with EventArgs yet attached as a CancelEventHandler, which compiles because
        /// CancelEventArgs derives from EventArgs; the same holds for the phone, fax and mobile
        /// handlers.
        /// </summary>
        private void textBoxEmailCC_Validating(object sender, EventArgs e)
        {
            // The CC address is optional: an empty box is valid without calling the validator, and
            // any other text must pass isEmail.
            if (textBoxEmailCC.Text != string.Empty)
            {
                validationResults[textBoxEmailCC] = SelvoTiaValidator.isEmail(textBoxEmailCC.Text, errorProvider, textBoxEmailCC);
                return;
            }
            validationResults[textBoxEmailCC] = true;
        }

        private void textBoxPhone_Validating(object sender, EventArgs e)
        {
            // The cleaned text is written back to the box, so both the user and the later data.Add
            // see it. Example: " 06 12 34 " becomes "061234"; Trim removes the outer whitespace
            // and Replace removes the inner spaces.
            textBoxPhone.Text = textBoxPhone.Text.Trim().Replace(" ", string.Empty);
            validationResults[textBoxPhone] = SelvoTiaValidator.isPhone(textBoxPhone.Text, errorProvider, textBoxPhone);
        }

        private void textBoxFax_Validating(object sender, EventArgs e)
        {
            // Same clean-up as the phone field before the same isPhone check.
            textBoxFax.Text = textBoxFax.Text.Trim().Replace(" ", string.Empty);
            validationResults[textBoxFax] = SelvoTiaValidator.isPhone(textBoxFax.Text, errorProvider, textBoxFax);
        }

        private void textBoxMobile_Validating(object sender, EventArgs e)
        {
            // Cleaned like the phone field and written back before checking.
            textBoxMobile.Text = textBoxMobile.Text.Trim().Replace(" ", string.Empty);
            validationResults[textBoxMobile] = SelvoTiaValidator.isPhone(textBoxMobile.Text, errorProvider, textBoxMobile);
            // ORs in emptiness, so an empty mobile number counts as valid whatever isPhone
            // returned for it, while any non-empty value must pass isPhone.
            validationResults[textBoxMobile] |= textBoxMobile.Text == string.Empty;
        }

        private void textBoxAddress_Validating(object sender, CancelEventArgs e)
        {
            validationResults[textBoxAddress] = true;
        }

        private void textBoxCity_Validating(object sender, CancelEventArgs e)
        {
            validationResults[textBoxCity] = true;
        }

        private void textBoxZip_Validating(object sender, CancelEventArgs e)
        {
            // Only a copy with spaces removed is validated; the box keeps its text, so data["zip"]
            // still holds the spaces. Example: "75 001" is checked as "75001" but sent as "75
            // 001".
            validationResults[textBoxZip] = SelvoTiaValidator.isAlfaNumeric(textBoxZip.Text.Trim().Replace(" ", string.Empty), errorProvider, textBoxZip);
        }

        #endregion

        #region BackgroundWorker Methods

        /// <summary>
        /// Runs on a worker thread; e.Argument is the same dictionary object the Register click
        /// filled, so this local data refers to the field's contents.
        /// </summary>
        private void backgroundWorkerRegistration_DoWork(object sender, DoWorkEventArgs e)
        {
            //Populate parameters
            Dictionary<string, string> data = (Dictionary<string, string>)e.Argument;

            //Create an instance of REST functions
            SelvoTiaRestFuncs functions = new SelvoTiaRestFuncs(data["email"], data["keycode"], SelvoTiaRestFuncs.UserType.Customer, SelvoTiaConfig.CustomerServer, SelvoTiaConfig.CustomerCache);

            //Initiate communication
            SelvoTiaResult result = functions.CustomerRegistration(
                data["firstname"],
                data["surname"],
                data["keycode"],
                data["company"],
                data["email"],
                data["emailcc"],
                data["phone"],
                data["fax"],
                data["mobile"],
                data["address"],
                data["city"],
                data["zip"],
                data["country"],
                data["lang"]);

            // On success the email, key code and registered flag are saved to SelvoTiaConfig; on a
            // false result only a message is shown, and the completion handler still closes the
            // application.
            if (result.Result)
            {
                // These values are read from the submitted data, so the saved email is exactly
                // what was in the email box at submit time.
                SelvoTiaConfig.CustomerEmail = data["email"];
                SelvoTiaConfig.CustomerKeyCode = data["keycode"];
                SelvoTiaConfig.CustomerRegistered = "true";
            }
            else
            {
                // This covers a false Result only; an exception thrown above instead ends DoWork
                // and arrives in RunWorkerCompleted as e.Error, where the same message is shown.
                MessageBox.Show(SelvoTia.Regfailed);
            }
        }

        /// <summary>
        /// Called after DoWork ends, whether it returned normally or threw; an exception from
        /// DoWork arrives here as e.Error rather than being thrown.
        /// </summary>
        private void backgroundWorkerRegistration_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only exceptions reach this check; a false Result was already reported inside DoWork,
            // so each failure shows one message.
            if (e.Error != null)
            {
                MessageBox.Show(SelvoTia.Regfailed);
            }

            //Close Registration
            this.Close();
            // The application ends after every registration attempt, successful or not, so any
            // retry needs a new start.
            Application.Exit();
        }

        #endregion


        /// <summary>
        /// The designer also makes this button the form's CancelButton, so pressing Escape runs
        /// this handler too; it closes the form and ends the application without sending anything.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
            Application.Exit();
        }



    }
}
