using System.Windows.Forms;

namespace OutlookRecovery.Saving_Forms
{
   /// <summary>
   /// This class holds different enums that are being used on the saving forms for DBX.
   /// </summary>
    public enum DBXSavingOptions : byte
    {
        /// <summary>
        /// Nothing = 0 means that no save target has been chosen.
        /// </summary>
        Nothing,
        DbxtoEml,
        DbxtoDbx,
        DbxtoPst,
        DbxToNewPst
    }

    public enum EMLSavingOptions : byte
    {
        Nothing,
        EmltoEml,
        EmltoDbx,
        EmltoPst,
        EmlToNewPst
    }
}
