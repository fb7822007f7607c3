/*
 * Declares an internal class with only an empty public constructor and no other members.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.AccessControl;
namespace OutlookRecovery.Saving_Forms
{
    class ConstantsSavingForms
    {
        public ConstantsSavingForms()
        {
        }    
    }
}
