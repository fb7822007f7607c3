// Stand-in for VTSafety, the maker's licence library. No key exists here: the product is never
// licensed, and the registration form takes a key and never activates.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace VTSafety
{
    public class LicenseKey
    {
        public enum LicenseValues
        {
            Lic_OK,
            Lic_NotRegistered
        }

        public LicenseValues IsLicensedProduct()
        {
            return LicenseValues.Lic_NotRegistered;
        }
    }

    public class RegistrationForm : Form
    {
        public TextBox tbxKey = new TextBox();
        public Button btnActivate = new Button();
        public Label lblStatus = new Label();
        public Button btnClose = new Button();

        public RegistrationForm(CultureInfo cultureInfo)
        {
            Text = "Activate";
            ClientSize = new System.Drawing.Size(360, 110);
            tbxKey.SetBounds(10, 10, 340, 20);
            btnActivate.SetBounds(10, 40, 100, 25);
            btnActivate.Text = "Activate";
            btnClose.SetBounds(120, 40, 100, 25);
            btnClose.Text = "Close";
            btnClose.DialogResult = DialogResult.Cancel;
            CancelButton = btnClose;
            lblStatus.SetBounds(10, 75, 340, 20);
            btnActivate.Click += (s, e) => lblStatus.Text = "The key " + tbxKey.Text + " is not valid; the product stays unregistered.";
            Controls.AddRange(new Control[] { tbxKey, btnActivate, btnClose, lblStatus });
        }
    }
}
