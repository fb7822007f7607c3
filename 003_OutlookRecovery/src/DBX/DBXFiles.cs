namespace OutlookRecovery.DBX
{
    public class DBXFiles
    {
        public DBXReader dbxObj;

        public OutlookFileTypes fileType;

        /// <summary>
        /// A reader is created only for the DBX file type; for any other type dbxObj stays null.
        /// The fileType field is never assigned here.
        /// </summary>
        public DBXFiles(OutlookFileTypes fileType)
        {
            if (fileType == OutlookFileTypes.DBX)
                dbxObj = new DBXReader();
        }
    }
}
