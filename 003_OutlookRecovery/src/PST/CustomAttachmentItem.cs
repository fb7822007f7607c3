/*
 * ListView row that also carries an EmailAttachments object; every instance gets the Name "PST",
 * while the shown text comes from the constructor argument.
 */
using OutlookRecovery;
using OutlookRecovery.PST;
using OutlookRecovery.Email;
using System.Windows.Forms;

namespace OutlookRecovery.PST
{
    public class CustomAttachmentItem : ListViewItem
    {
        #region Data Members
        public EmailAttachments emailAttachment;
        #endregion

        #region Constructor
        public CustomAttachmentItem(string name)
            : base(name)
        {
            this.Name = "PST";
        }
        #endregion
    }
}
