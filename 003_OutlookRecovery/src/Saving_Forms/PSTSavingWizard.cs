using System.Windows.Forms;

namespace OutlookRecovery.Saving_Forms
{
    /// <summary>The PST saving form: only its type is named (its assembly holds the saving forms' resources).</summary>
    public class PSTSavingWizard : Form
    {
    }
}
