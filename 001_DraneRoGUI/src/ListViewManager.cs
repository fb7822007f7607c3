using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using DraneRo.GUI;
namespace DraneRo.GUI
{
    /// <summary>
    /// Class to deal with ListView manipulation
    /// </summary>
    public class ListViewManager
    {
        #region VARIABLES & PROPERTIES
        /// <summary>
        /// List view to draw on
        /// </summary>
        ListView _LvDisks = null;

        /// <summary>
        /// Mode ListView is currently displaying
        /// </summary>
        /// <returns>ListViewManager.Mode</returns>
        public static Mode ViewMode = Mode.Partitions;
        #endregion
        #region SUPPORT METHODS
        /// <summary>
        /// Contructor taking ListView that needs management
        /// </summary>
        public ListViewManager(ListView lv)
        {
            // Every column operation in this class acts on this ListView, so it must not be null.
            this._LvDisks = lv;
        }
        /// <summary>
        /// Setup columns for Drive Mode
        /// </summary>
        public void AddDiskColumns(frmBrowser objfBR)
        {
            try
            {
                // The resource base name and the culture come from the caller's frmBrowser. The
                // columns therefore follow the language chosen there.
                System.Resources.ResourceManager cresources = new System.Resources.ResourceManager("GEmailRecovery.GUI.ListViewManagerResources.resxListViewManager", typeof(cntrlDrivesTree).Assembly);
                // Column names come as one comma-separated string. Quote characters are stripped
                // first, so a quoted name cannot keep its quotes in the header.
                string strColumns = cresources.GetString("diskColumnNames", objfBR._cultureInfo).Replace("\"", "");
                string[] arrColumns = strColumns.Split(',');
                string[] _mDriveColumnNames = arrColumns;
                // Widths are matched to names by position. The resource list may hold at most
                // nine names (LoadDisks fills nine), or indexing widths throws and the empty catch
                // leaves no columns.
                int[] widths = { 130, 100, 120, 100, 100, 90, 90, 100, 100 };
                //Clear columns
                this._LvDisks.Columns.Clear();
                //If not already in required mode
                if (this._LvDisks.View != View.Tile && this._LvDisks.Columns.Count < 1)
                {
                    int columns = _mDriveColumnNames.Length;
                    ColumnHeader[] ch = new ColumnHeader[columns];
                    // The display order is the same as the order of the names in the resource
                    // string.
                    for (int count = 0; count < columns; count++)
                    {
                        ColumnHeader c = new ColumnHeader();
                        c.Width = widths[count];
                        c.DisplayIndex = count;
                        c.Text = _mDriveColumnNames[count];
                        ch[count] = c;
                    }
                    // All headers are added in one AddRange call rather than one at a time.
                    this._LvDisks.Columns.AddRange(ch);
                    this._LvDisks.Refresh();
                    // ViewMode is static, so every ListViewManager instance sees this change.
                    ViewMode = Mode.Disks;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Setup columns for Directories in drive mode
        /// </summary>
        public void AddDriveColumns(frmBrowser objfBR)
        {
            try
            {
                System.Resources.ResourceManager cresources = new System.Resources.ResourceManager("GEmailRecovery.GUI.ListViewManagerResources.resxListViewManager", typeof(cntrlDrivesTree).Assembly);
                // This method reads the "driveColumnNames" resource, while AddDiskColumns reads
                // "diskColumnNames".
                string strColumns = cresources.GetString("driveColumnNames", objfBR._cultureInfo).Replace("\"", "");
                string[] arrColumns = strColumns.Split(',');
                string[] _mDiskColumnNames = arrColumns;
                // Here there are only seven widths. A resource list longer than seven names throws
                // inside the try, and no columns are shown.
                int[] widths = { 130, 120, 120, 120, 120, 120, 120 };
                //Clear columns
                this._LvDisks.Columns.Clear();
                //Add columns if not already
                if (!(this._LvDisks.View == View.Tile) & this._LvDisks.Columns.Count < 1)
                {
                    int columns = _mDiskColumnNames.Length;
                    ColumnHeader[] ch = new ColumnHeader[columns];
                    for (int count = 0; count < columns; count++)
                    {
                        ColumnHeader c = new ColumnHeader();
                        c.Width = widths[count];
                        c.DisplayIndex = count;
                        c.Text = _mDiskColumnNames[count];
                        ch[count] = c;
                    }
                    this._LvDisks.Columns.AddRange(ch);
                    this._LvDisks.Refresh();
                    ViewMode = Mode.Partitions;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Enum to define the mode the list view displays
        /// </summary>
        public enum Mode : byte
        {
            /// <summary>
            /// Care in modifying the number, will break the addressing scheme
            /// </summary>
            Disks = 0,
            /// <summary>
            /// Care in modifying the number, will break the addressing scheme
            /// </summary>
            Partitions = 1,
            /// <summary>
            /// Care in modifying the number, will break the addressing scheme
            /// </summary>
            Directories = 2
        }
        #endregion
    }
}
