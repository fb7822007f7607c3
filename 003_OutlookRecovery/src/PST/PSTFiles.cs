/*
 * Pairs an Outlook file type with a new PSTReader that is created along with it.
 */
using OutlookRecovery.PST;

namespace OutlookRecovery.PST
{
   public class PSTFiles
    {
      public PSTReader pstObj;
      public OutlookFileTypes fileType;

      public PSTFiles(OutlookFileTypes fileType)
      {
          this.fileType = fileType;
          pstObj = new PSTReader();
      }
    }
}
