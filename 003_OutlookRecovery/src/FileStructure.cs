/*
 * Holds what is known about one found mail file: its name, size, location text and a reader. The
 * constructor creates the format-specific object only for DBX or PST and leaves the other format
 * fields null.
 */
namespace OutlookRecovery
{
	/// <summary>
	/// Summary description for FileStructure.
	/// </summary>
	public class FileStructure
	{   

		public string filename;
		public string extension;
		public string filesize;
		public string location;
		OutlookFileTypes fileType;
		public string RecordKey;		
		public DBX.DBXFiles dbxFile;
		public PST.PSTFiles pstFile;   
		public WAB.WABFiles wabFile;
		public object fileentry;
		public BinaryReader.FileReader reader;

		public FileStructure(OutlookFileTypes fileType)
		{
			this.fileType = fileType;
            if (fileType == OutlookFileTypes.DBX)
			{
				dbxFile = new DBX.DBXFiles(fileType);
			}
			else if (fileType == OutlookFileTypes.PST)
			{
				pstFile = new PST.PSTFiles(fileType);
			}
       }
	}
}
