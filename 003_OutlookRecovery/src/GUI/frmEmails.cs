using System.Globalization;
using System.Windows.Forms;

namespace OutlookRecovery.GUI
{
    /// <summary>The viewer as the main window opens it, on the files that its scan or open found.</summary>
    public class frmEmails : Form1
    {
        public frmEmails(ParentFormController controller, ImageList fileIcons, CultureInfo cultureInfo)
            : base(controller, fileIcons, cultureInfo)
        {
        }
    }
}
