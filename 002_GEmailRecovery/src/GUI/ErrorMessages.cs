/*
 * Holds user-facing message text; its one message reports a scan the user cancelled.
 */
namespace GEmailRecovery.GUI
{
    public class ErrorMessages
    {
        public ErrorMessages()
        {

        }


        public static string RawScanCanceled = "Scan terminated by user, no tree will be created. Please execute full drive scan to view results.";
    }
}
