namespace OutlookRecovery.WAB
{
    /// <summary>
    /// This calls on class based on the data file type passed to its constructor
    /// </summary>
    public class WABFiles
    {
        public WABReader wabObj;       
        public OutlookFileTypes fileType;

        public WABFiles(OutlookFileTypes fileType)
        {
            // wabObj stays null for any file type other than WAB.
            if(fileType == OutlookFileTypes.WAB)
            {
                wabObj = new WABReader();                
            }
        }
    }
}
