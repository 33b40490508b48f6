/*
 * Each check matches a field's text against a pattern, sets the ErrorProvider message on the
 * control when it fails and clears it with an empty string when it passes, then returns the
 * outcome.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SelvoTia
{
    public static class SelvoTiaValidator
    {
        public static bool isEmail(string text, ErrorProvider errorProvider, Control control)
        {
            bool valid = Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
            errorProvider.SetError(control, valid ? string.Empty : SelvoTia.isEmail);
            return valid;
        }

        public static bool isPhone(string text, ErrorProvider errorProvider, Control control)
        {
            // "+3906" passes; spaces, dashes or a lone "+" fail.
            bool valid = Regex.IsMatch(text, @"^\+?[0-9]+$");
            errorProvider.SetError(control, valid ? string.Empty : SelvoTia.isPhone);
            return valid;
        }

        public static bool isAlfaNumeric(string text, ErrorProvider errorProvider, Control control)
        {
            bool valid = Regex.IsMatch(text, @"^[\p{L}0-9 ]+$");
            errorProvider.SetError(control, valid ? string.Empty : SelvoTia.ErrorValAlfaNumeric);
            return valid;
        }
    }
}
