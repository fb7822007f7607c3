using System.Windows.Forms;
using OutlookRecovery.PST;
using OutlookRecovery.DBX;

namespace OutlookRecovery
{
    /// <summary>
    /// The underlying byte values follow the member order, PST = 0 to RDBX = 6.
    /// </summary>
    public enum OutlookFileTypes : byte
    {
        PST,
        DBX,
        WAB,
        EML,
        VCF,
        RPST,
        RDBX
    }

    #region READ TYPES
    /// <summary>
    /// Selects between reading from a raw disk and reading from a file.
    /// </summary>
    public enum ReadTypes : byte
    {
        DiskRead,
        FileRead,
        FullRead
    }
    #endregion
}
