namespace OutlookRecovery.DBX
{
    public class DBXFiles
    {
        public DBXReader dbxObj;

        public OutlookFileTypes fileType;

        /// <summary>
        /// A reader is created only for the DBX file type; for any other type dbxObj stays null.
        /// </summary>
        public DBXFiles(OutlookFileTypes fileType)
        {
            this.fileType = fileType;
            if (fileType == OutlookFileTypes.DBX)
                dbxObj = new DBXReader();
        }
    }
}
