/*
 * Fills a WinForms ListView with column headers whose titles come from a localized resource
 * string, using the culture of the frmBrowser passed in. Both methods clear the columns, split the
 * resource text into names, create one header per name with a width from a parallel array, and
 * then set the shared static ViewMode to Disks. AddDiskColumns reads the key driveColumnNames with
 * eight widths; AddDriveColumns reads diskColumnNames with seven.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace GEmailRecovery.GUI
{
    public class ListViewManager
    {
        public enum Mode : byte { Disks, Partitions, Directories };
        /// <summary>
        /// Static, so one value is shared by every instance; it stays Partitions until a column
        /// method adds headers.
        /// </summary>
        public static Mode ViewMode = Mode.Partitions;

        private ListView _LvDisks;

        public ListViewManager(ListView lv)
        {
            _LvDisks = lv;
        }
        public void AddDiskColumns(frmBrowser objfBR)
        {
            try
            {                
                System.Resources.ResourceManager resxColumn =new System.Resources.ResourceManager("GEmailRecovery.GUI.ListViewManagerResources.resxListViewManager",typeof(cntrlDrivesTree).Assembly );


                // The resource is a comma-separated list with quotes removed, so
                // "\"Name\",\"Size\"" becomes ["Name", "Size"]. A comma inside a title would split
                // it in two. A missing key makes GetString return null, Replace then throws, and
                // the catch ends the method.
                string[] columnNames = resxColumn.GetString("driveColumnNames",objfBR._cultureInfo).Replace("\"", "").Split(',');
                // Widths are looked up by the same index as the names. More than eight names
                // throws IndexOutOfRangeException, which the catch swallows and leaves the list
                // without columns. Fewer names simply use fewer widths.
                int[] widths = { 130, 100, 120, 100, 100, 90, 90, 100 };
               

                _LvDisks.Columns.Clear();
                // Columns were just cleared, so the count check is always true here, and only Tile
                // view stops headers from being added.
                if ((_LvDisks.View != View.Tile) && (_LvDisks.Columns.Count < 1))
                {
                
                    int count = columnNames.Length;
                    ColumnHeader[] columns = new ColumnHeader[count];

                    int index = 0;
                    while (index < count)
                    {
                        ColumnHeader header = new ColumnHeader();
                        header.Width = widths[index];
                        header.DisplayIndex = index;
                        header.Text = columnNames[index];
                        columns[index] = header;
                        index++;
                    }
                    _LvDisks.Columns.AddRange(columns);

                    _LvDisks.Refresh();

                    ViewMode = Mode.Disks;
                }
            }
            catch (Exception)
            {
                if (frmBrowser.IsDebug)
                {
                }
            }

        }

        public void AddDriveColumns(frmBrowser objfBR)
        {
            try
            {
                

                 System.Resources.ResourceManager resxColumn =new System.Resources.ResourceManager("GEmailRecovery.GUI.ListViewManagerResources.resxListViewManager",typeof(cntrlDrivesTree).Assembly );


                 string[] columnNames = resxColumn.GetString("diskColumnNames",objfBR._cultureInfo).Replace("\"", "").Split(',');
                // Seven widths here, so an eighth name throws and leaves the list without columns,
                // as in AddDiskColumns.
                int[] widths = { 130, 120, 120, 120, 120, 120, 120 };

                _LvDisks.Columns.Clear();
                // The single & evaluates both operands, and the result is the same as with &&.
                if ((_LvDisks.View != View.Tile) & (_LvDisks.Columns.Count < 1))
                {
                    
                    int count = columnNames.Length;
                    ColumnHeader[] columns = new ColumnHeader[count];

                    int index = 0;
                    while (index < count)
                    {
                        ColumnHeader header = new ColumnHeader();
                        header.Width = widths[index];
                        header.DisplayIndex = index;
                        header.Text = columnNames[index];
                        columns[index] = header;
                        index++;
                    }
                    _LvDisks.Columns.AddRange(columns);

                    _LvDisks.Refresh();

                    ViewMode = Mode.Disks;
                }
            }
            catch (Exception)
            {
                if (frmBrowser.IsDebug)
                {
                }
            }
        }

    }
}
