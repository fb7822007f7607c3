/*
 * Shows the machine's physical drives and their partitions in a tree and records which one the
 * user picked. The constructor creates the drive enumerator and fills the tree at once through
 * LoadDrives. Each physical drive node's Name holds its enumerator key, and each partition node's
 * Name holds its drive letter. Loading picks the first drive and its first partition as defaults,
 * and clicks on nodes replace them. The click handler tells node kinds apart by image key. Callers
 * read DiskName, PartitionName and ReadDisk to learn whether a whole disk or one partition was
 * chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MediaAccess;
using MediaAccess.Partitions;
using MediaAccess.PhysicalMedia;
using System.IO;

namespace StorageMediaAccess
{
    public partial class DriveTreeControl : UserControl
    {
        private ObbevexPhysicalDrive objppd;
        /// <summary>
        /// Partition sizes are worked out as sector count times this fixed value; for example,
        /// 2,097,152 sectors give 1,073,741,824 bytes.
        /// </summary>
        private uint BytesPerSector = 512;
        private string disk_name;
        private string part_name;
        /// <summary>
        /// False means the selection is a partition (DiskName plus PartitionName); true means the
        /// whole physical disk named by DiskName.
        /// </summary>
        private bool read_disk=false;

        public DriveTreeControl()
        {
            InitializeComponent();
            // The enumerator must exist before LoadDrives, which reads its PhysicalDrives list.
            objppd = new ObbevexPhysicalDrive();
            LoadDrives();
        }

        public void LoadDrives()
        {
            try
            {
                // Clearing first lets this public method be called again to rebuild the tree
                // without duplicate nodes.
                tvDrives.Nodes.Clear();

                DriveInfo[] drives = DriveInfo.GetDrives();
                String strItemText;

                TreeNode Desktop = new TreeNode("//localhost");
                Desktop.Name = @"Computer.png";
                Desktop.SelectedImageKey = Desktop.ImageKey = Desktop.Name;
                TreeNode PhysicalDrivesNode;
                TreeNode LogicalDriveNode;

                bool noAdmin = false;
                for (int i = 0; i < objppd.PhysicalDrives.Count; i++)
                {
                    Object Key = objppd.PhysicalDrives.GetKey(i);
                    String strKey = Key.ToString();

                    ObbevexPhysicalDrive.ObbevexDriveInfo CurrentDrive = (ObbevexPhysicalDrive.ObbevexDriveInfo)objppd.PhysicalDrives[Key];
                    // Makes the first drive the default disk before any click; with no drives,
                    // disk_name stays null.
                    if (i == 0) disk_name = strKey;

                    // A failure here drops only this drive, because its node is added to the root
                    // only after all its partitions are processed.
                    try
                    {

                        strItemText = "";
                        PhysicalDrivesNode = new TreeNode(CurrentDrive.Model + "(" + CurrentDrive.SerialNumber + ") " + ObbevexPhysicalDrive.CalculatePrefixFormatSize((ulong)CurrentDrive.Size, 1000));
                        // The click handler copies this key into disk_name, so it must match the
                        // enumerator's key.
                        PhysicalDrivesNode.Name = strKey;
                        PhysicalDrivesNode.SelectedImageKey = PhysicalDrivesNode.ImageKey = @"Physical.png";
                        PhysicalDrivesNode.Expand();
                        string strSectorInfo = "";
                        ObbevexPartition pp = new ObbevexPartition(strKey, false, 0, 0);

                        SortedList slist = pp.GetLogicalDrives(strKey);
                        for (int j = 0; j < slist.Count; j++)
                        {
                            try
                            {

                                ObbevexPartition.ObbevexLogicalDrive CurrentPartition = (ObbevexPartition.ObbevexLogicalDrive)slist[slist.GetKey(j)];
                                // The default partition comes only from the first partition of the
                                // first drive, pairing it with the default disk.
                                if ((i == 0) && (j == 0)) part_name = CurrentPartition.DriveLetter;
                                strSectorInfo = " (" + CurrentPartition.DriveLetter + ")";
                                // The cast comes before the multiplication, so the product is
                                // computed as a ulong.
                                ulong SectorSize = (ulong)CurrentPartition.SectorCount * BytesPerSector;

                                LogicalDriveNode = new TreeNode(CurrentPartition.VolumeLabel + strSectorInfo + " [" + CurrentPartition.FileSystem + ", " + ObbevexPhysicalDrive.CalculatePrefixFormatSize(SectorSize, 1024) + "]");
                                // The drive letter stored here becomes part_name when the node is
                                // clicked.
                                LogicalDriveNode.Name = CurrentPartition.DriveLetter;
                                if (CurrentPartition.Encrypted == 1)
                                {
                                    LogicalDriveNode.ImageKey = LogicalDriveNode.SelectedImageKey = "BitLocked.png";
                                }
                                else
                                {
                                    LogicalDriveNode.ImageKey = LogicalDriveNode.SelectedImageKey = @"Fixed.png";
                                }

                                // Each partition has its own try block, so one bad partition is
                                // skipped while the rest of the drive's partitions are still
                                // listed.
                                PhysicalDrivesNode.Nodes.Add(LogicalDriveNode);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        Desktop.Nodes.Add(PhysicalDrivesNode);

                    }
                    catch (System.Exception)
                    {
                    }
                }

                if (noAdmin)
                {
                    String notAdmin= "Unable to access disk(s) at raw level. Administrative privelages are required to scan disks for recovery. ";
                    notAdmin += "If you are using Windows XP, NT or 2000 then please login with administrative ";
                    notAdmin += "account. If you are using Vista then please make sure that User Account Control ";
                    notAdmin += "security is disabled. Go to Control Panel->User Accounts->Turn User Account Control on or off ";
                    notAdmin += "then uncheck the option 'Use User Account Control(UAC) to help protect your computer' and then ";
                    notAdmin += "restart your computer.";
                    MessageBox.Show(notAdmin, "Security Restriction", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                Desktop.Expand();
                tvDrives.Nodes.Add(Desktop);
                Desktop.Expand();
            }
            catch (System.Exception)
            {
            }

        }

        private void AddErrorNode(TreeNode pNode, string ErrorMessage)
        {
            try
            {
                TreeNode errNode = new TreeNode(ErrorMessage);
                errNode.Name = "Error";
                errNode.ImageKey = errNode.SelectedImageKey = "Error";
                pNode.Nodes.Add(errNode);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Only physical and plain partition nodes change the selection; clicks on the root or on
        /// encrypted partitions leave it as it was.
        /// </summary>
        private void tvDrives_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode node = e.Node;

            if (node.ImageKey == @"Physical.png")
            {
                // A whole-disk pick keeps the earlier part_name, but ReadDisk set to true tells
                // callers to ignore it.
                disk_name = node.Name;
                read_disk = true;
            }
            else if (node.ImageKey == @"Fixed.png")
            {
                // A partition node's parent is its physical drive node, whose Name is the drive
                // key.
                disk_name = node.Parent.Name;
                part_name = node.Name;
                read_disk = false;
            }
        }

        /// <summary>
        /// These getters are read-only; the selection changes only through loading and node clicks.
        /// </summary>
        public string DiskName { get { return disk_name; } }
        public string PartitionName { get { return part_name; } }
        public bool ReadDisk { get { return read_disk; } }
    }
}
