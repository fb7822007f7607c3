/*
 * Builds a tree of the local machine's physical disks and their partitions, and shows details of
 * one partition in the panel beneath it; the form belongs to a frmBrowser. LoadDrives walks the
 * disk collection of Recovery.PhysicalMedia.PhysicalDrive and asks Partition for each disk's
 * partition table. It adds one node per disk, plus one node per partition with a recognised file
 * system, or an error child when the table cannot be read. The first partition found on a disk
 * whose path does not start with LOGICAL is remembered and its node text is passed to
 * LoadDriveInfo, which fills the labels from System.IO.DriveInfo and the partition table entry and
 * redraws the used/free pie chart. Node clicks go to the browser through its DiskName,
 * PartitionName, LoadDisks, LoadDrives and UpdateCommands members, while selected_part_name and
 * strPhysicalDrive carry the choice into LoadDriveInfo.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Diagnostics;
using System.Resources;
using Recovery;
using Recovery.Partitions;
using Recovery.FileSystems;

namespace DraneRo.GUI
{
    /// <summary>
    /// A Form whose tvDrives and scDriveInfo are public fields, so code outside the class can reach
    /// the tree and the split panel directly.
    /// </summary>
    public class cntrlDrivesTree : Form
    {
        /// <summary>
        /// Owning browser form: it supplies the image list, context menu, culture and size
        /// formatting, and receives the selection. It stays null when the parameterless constructor
        /// is used.
        /// </summary>
        private frmBrowser objBrowser;
        /// <summary>
        /// Partition node last clicked. LoadDrives never sets it, so it stays null until a
        /// partition or error node is clicked.
        /// </summary>
        private TreeNode selected_part = null;
        public System.Windows.Forms.TreeView tvDrives;
        public System.Windows.Forms.SplitContainer scDriveInfo;
        private System.Windows.Forms.Label lblDriveName;
        private System.Windows.Forms.Label lblAvailableSpace;
        private System.Windows.Forms.Label lblStaticAvailable;
        private System.Windows.Forms.Label lblStaticUsed;
        private System.Windows.Forms.Label lblStaticTotal;
        private System.Windows.Forms.Label lblUsedSpace;
        private System.Windows.Forms.Label lblStaticCapacity;
        private System.Windows.Forms.Label lblVolumeLabel;
        private System.Windows.Forms.Label lblTotalSpace;
        private System.Windows.Forms.Label lblFsystem;
        private System.Windows.Forms.Label lblStaticVolumeName;
        private System.Windows.Forms.Label lblStaticFileSystem;
        private System.Windows.Forms.Label lblStaticStartSector;
        private System.Windows.Forms.Label lblStartSector;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblStaticUsedSpace;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblStaticSectorCount;
        private System.Windows.Forms.Label lblSectorCount;
        private System.Windows.Forms.Label lblStaticDiskType;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblStaticParentDisk;
        private System.Windows.Forms.Label lblParent;
        private System.Windows.Forms.Label lblStaticFreeSpace;
        private System.Windows.Forms.Panel pbDiskView;
        /// <summary>
        /// Created in Init3DPieChart rather than in InitializeComponent, and hosted inside the
        /// pbDiskView panel.
        /// </summary>
        private System.Drawing.PieChart.PieChartControl chart_3d;
        /// <summary>
        /// Byte counts from the last drive that DriveInfo reported as ready; only LoadDriveInfo
        /// writes them.
        /// </summary>
        public long TotalSpace = 0;
        public long SpaceUsed = 0;
        /// <summary>
        /// Partition whose table entry LoadDriveInfo shows. LoadDrives fills it only while it is
        /// empty, and a partition click overwrites it.
        /// </summary>
        private String selected_part_name = "";
        /// <summary>
        /// Disk path used with selected_part_name for the table lookup. It is filled by LoadDrives
        /// only while empty, and by clicks on nodes whose tool tip contains PHYSICALDRIVE.
        /// </summary>
        private String strPhysicalDrive = "";
        private int BytesPerSector = 512;
        private string selected_machine_name = "";
        /// <summary>
        /// Starts as the key of the first disk LoadDrives sees, and changes when a disk or
        /// partition node is clicked.
        /// </summary>
        private string _selected_disk_name = "";
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order of steps matters: the controls must exist before the browser's image list and
        /// menu are attached, and the chart must exist before LoadDrives, whose call to
        /// LoadDriveInfo can draw on it.
        /// </summary>
        public cntrlDrivesTree(frmBrowser browser)
        {
            InitializeComponent();
            this.objBrowser = browser;

            // Node ImageKey values such as Physical.png and Computer.png are resolved against this
            // list.
            tvDrives.ImageList = objBrowser.imgListSmall;
            tvDrives.ContextMenuStrip = objBrowser.cmsDrive;
            ChangeLanguage();
            Init3DPieChart();
            LoadDrives();
        }

        /// <summary>
        /// Replaces the designer captions of the static labels with strings from a resource set,
        /// using the browser's culture. A key missing from the resources yields null, which leaves
        /// the caption empty.
        /// </summary>
        private void ChangeLanguage()
        {
            ResourceManager rm = new ResourceManager(
                "GEmailRecovery.GUI.cntrlDrivesTreeResources.resxcntrlDrivesTree",
                typeof(cntrlDrivesTree).Assembly);

            lblStaticAvailable.Text = rm.GetString(
                "lblStaticAvailable.Text", objBrowser._cultureInfo);
            lblStaticCapacity.Text = rm.GetString(
                "lblStaticCapacity.Text", objBrowser._cultureInfo);
            lblStaticDiskType.Text = rm.GetString(
                "lblStaticDiskType.Text", objBrowser._cultureInfo);
            lblStaticFileSystem.Text = rm.GetString(
                "lblStaticFileSystem.Text", objBrowser._cultureInfo);
            lblStaticFreeSpace.Text = rm.GetString(
                "lblStaticFreeSpace.Text", objBrowser._cultureInfo);
            lblStaticParentDisk.Text = rm.GetString(
                "lblStaticParentDisk.Text", objBrowser._cultureInfo);
            lblStaticSectorCount.Text = rm.GetString(
                "lblStaticSectorCount.Text", objBrowser._cultureInfo);
            lblStaticStartSector.Text = rm.GetString(
                "lblStaticStartSector.Text", objBrowser._cultureInfo);
            lblStaticTotal.Text = rm.GetString(
                "lblStaticTotal.Text", objBrowser._cultureInfo);
            lblStaticUsed.Text = rm.GetString(
                "lblStaticUsed.Text", objBrowser._cultureInfo);
            lblStaticUsedSpace.Text = rm.GetString(
                "lblStaticUsedSpace.Text", objBrowser._cultureInfo);
            lblStaticVolumeName.Text = rm.GetString(
                "lblStaticVolumeName.Text", objBrowser._cultureInfo);
        }

        /// <summary>
        /// Sets up the pie chart with placeholder slices of 100 and 50, half-transparent red and
        /// blue, so the panel shows a chart before any drive has been read. Draw3dPieChart later
        /// replaces the values and the texts.
        /// </summary>
        private void Init3DPieChart()
        {
            chart_3d = new System.Drawing.PieChart.PieChartControl();
            this.chart_3d.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.chart_3d.Location = new System.Drawing.Point(0, 0);
            // The chart takes the panel's size at creation time; its four-sided Anchor then makes
            // it follow later resizes of the panel.
            this.chart_3d.Size = new System.Drawing.Size(pbDiskView.Width, pbDiskView.Height);

            System.Collections.ArrayList values_3d = new System.Collections.ArrayList();
            values_3d.Add(100M);
            values_3d.Add(50M);
            this.chart_3d.Values = (decimal[])values_3d.ToArray(typeof(decimal));

            ArrayList colors_3d = new ArrayList();
            int alpha = 122;
            colors_3d.Add(Color.FromArgb(alpha, Color.Red));
            colors_3d.Add(Color.FromArgb(alpha, Color.Blue));
            this.chart_3d.Colors = (Color[])colors_3d.ToArray(typeof(Color));

            System.Collections.ArrayList displacements_3d = new ArrayList();
            displacements_3d.Add(0.1f);
            displacements_3d.Add(0.1f);
            this.chart_3d.SliceRelativeDisplacements = (float[])displacements_3d.ToArray(typeof(float));

            ArrayList texts_3d = new ArrayList();
            texts_3d.Add("Used space");
            texts_3d.Add("Free space");
            this.chart_3d.Texts = (string[])texts_3d.ToArray(typeof(string));

            // This assignment replaces the texts set just above, so the chart starts out labelled
            // Used and Free.
            ArrayList texts_3dd = new ArrayList();
            texts_3dd.Add("Used");
            texts_3dd.Add("Free");
            this.chart_3d.Texts = (string[])texts_3dd.ToArray(typeof(string));

            this.chart_3d.EdgeColorType = System.Drawing.PieChart.EdgeColorType.EnhancedContrast;
            this.chart_3d.LeftMargin = 10.0F;
            this.chart_3d.RightMargin = 10.0F;
            this.chart_3d.TopMargin = 10.0F;
            this.chart_3d.BottomMargin = 10.0F;
            this.chart_3d.FitChart = true;
            this.chart_3d.SliceRelativeHeight = 0.25F;
            this.chart_3d.InitialAngle = -30.0F;
            this.chart_3d.EdgeLineWidth = 1.0F;

            this.pbDiskView.Controls.Add(this.chart_3d);
        }

        /// <summary>
        /// Leaves objBrowser and chart_3d unset; the Load handler still calls LoadDrives.
        /// </summary>
        public cntrlDrivesTree()
        {
            InitializeComponent();
        }

        public String SelectedMachineName
        {
            get
            {
                return this.selected_machine_name;
            }
        }

        public TreeNode SelectedPartition
        {
            get
            {
                return this.selected_part;
            }
        }

        public String SelectedDiskName
        {
            get
            {
                return this._selected_disk_name;
            }
            set
            {
                this._selected_disk_name = value;
            }
        }

        /// <summary>
        /// Rebuilds the whole tree under one //localhost root. Each disk gets a node; an unreadable
        /// partition table gives that node a single error child instead of partitions. Failures on
        /// one partition skip that partition, failures on one disk leave that disk out, and any
        /// other failure is swallowed.
        /// </summary>
        public void LoadDrives()
        {
            try
            {
                // Clearing first lets repeated calls rebuild the tree. The constructor and the
                // Load handler both call this method, so it runs twice on a normally built form.
                tvDrives.Nodes.Clear();
                {
                    DriveInfo[] allDrives = DriveInfo.GetDrives();

                    String strlogicalDrives = "";
                    TreeNode tnRoot = new TreeNode("//localhost");
                    tnRoot.Name = "localhost";
                    tnRoot.ImageKey = tnRoot.SelectedImageKey = "Computer.png";
                    Partition objPart;
                    bool RaiseError = false;
                    for (int i = 0; i < Recovery.PhysicalMedia.PhysicalDrive.PhysicalDrives.Count; ++i)
                    {
                        Object oPhyDrivePath = Recovery.PhysicalMedia.PhysicalDrive.PhysicalDrives.GetKey(i);
                        String sPhyDrivePath = oPhyDrivePath.ToString();
                        Recovery.PhysicalMedia.PhysicalDrive.DriveInfo driveinfo =
                            (Recovery.PhysicalMedia.PhysicalDrive.DriveInfo)
                            Recovery.PhysicalMedia.PhysicalDrive.PhysicalDrives[oPhyDrivePath];
                        // Only the first disk key is kept, and only while no disk name is set yet.
                        if (string.IsNullOrEmpty(_selected_disk_name))
                            _selected_disk_name = sPhyDrivePath;

                        try
                        {
                            TreeNode phyDriNode = new TreeNode(
                            Recovery.PhysicalMedia.PhysicalDrive.GetDiskDisplayString(driveinfo));
                            phyDriNode.Name = sPhyDrivePath;
                            // The collection's LOGICAL VOLUMES entry is drawn in bold with a
                            // partitions icon. Every other entry counts as a physical disk.
                            if (sPhyDrivePath == "LOGICAL VOLUMES")
                            {
                                phyDriNode.SelectedImageKey =
                                phyDriNode.ImageKey = "Partitions.png";
                                SetNodeFontToBold(phyDriNode);
                            }
                            else
                            {
                                phyDriNode.SelectedImageKey =
                                phyDriNode.ImageKey = "Physical.png";
                                phyDriNode.Expand();
                            }

                            String linkName = "";
                            // The partition table is read here; ErrorStatus then picks one of the
                            // four error branches below or falls through to list the partitions.
                            objPart = new Partition(sPhyDrivePath, true, 0, 0);
                            objPart.SetPartition(sPhyDrivePath);
                            // Only this branch sets RaiseError, so the privileges message below
                            // appears only for denied access, not for the other three errors.
                            if (objPart.ErrorStatus == Partition.PartitionError.PERMISSION_DENIED)
                            {
                                String info2 = "Security Enabled";
                                AddErrorNode(phyDriNode, info2);
                                tnRoot.Nodes.Add(phyDriNode);
                                RaiseError = true;
                                continue;
                            }
                            else if (objPart.ErrorStatus == Partition.PartitionError.DEVICE_INACCESSIBLE)
                            {
                                String info2 = "Physical Drive Inaccessible";
                                AddErrorNode(phyDriNode, info2);
                                tnRoot.Nodes.Add(phyDriNode);
                                continue;
                            }
                            else if (objPart.ErrorStatus == Partition.PartitionError.FILE_NOT_FOUND)
                            {
                                String info2 = "Physical Drive Locked";
                                AddErrorNode(phyDriNode, info2);
                                tnRoot.Nodes.Add(phyDriNode);
                                continue;
                            }
                            else if (objPart.ErrorStatus == Partition.PartitionError.NOT_FOUND)
                            {
                                String info2 = "Logical Drives Not Found";
                                AddErrorNode(phyDriNode, info2);
                                tnRoot.Nodes.Add(phyDriNode);
                                continue;
                            }

                            // Add the nodes for Logical drives.
                            for (int j = 0; j < objPart.Partitions.Count; ++j)
                            {
                                // Each partition has its own try, so one bad entry does not stop
                                // the rest of the disk.
                                try
                                {
                                    Partition.LogicalDrive tmplogDri =
                                    (Partition.LogicalDrive)objPart.Partitions[
                                    objPart.Partitions.GetKey(j)];
                                    // Only disks whose path starts with LOGICAL show the drive
                                    // letter in brackets. linkName is declared per disk, so the
                                    // value set here holds for every partition on that disk.
                                    if (sPhyDrivePath.IndexOf("LOGICAL") == 0)
                                    {
                                        linkName = " (" + tmplogDri.DriveLetter + ")";
                                    }

                                    // Partitions whose file system FileSystem does not accept get
                                    // no node and are not counted for the first-partition choice
                                    // below.
                                    if (!FileSystem.IsValidFileSystem(tmplogDri.FileSystem))
                                        continue;
                                    long lbytes;
                                    lbytes = Partition.LBA2PartitionSize(tmplogDri.SectorCount);
                                    String sizeBytes = frmBrowser.GetDrivePrefixFormatSize(lbytes);

                                    // With label Data, letter X on a LOGICAL disk, file system
                                    // NTFS and a formatted size of 10 GB, the text is "Data (X)
                                    // [NTFS, 10 GB]".
                                    TreeNode logDriNode = new TreeNode(
                                        tmplogDri.VolumeLabel
                                        + linkName + " [" + tmplogDri.FileSystem +
                                        ", " + sizeBytes + "]");
                                    logDriNode.Name = tmplogDri.DriveLetter;
                                    if (tmplogDri.Encrypted == 1)
                                    {
                                        logDriNode.ImageKey =
                                        logDriNode.SelectedImageKey = "Fixedbl.png";
                                    }
                                    else
                                    {
                                        // An unencrypted partition takes its icon from its
                                        // priority number; priority 2, for example, gives
                                        // Fixed2.png.
                                        logDriNode.ImageKey =
                                        logDriNode.SelectedImageKey = "Fixed" + (int)tmplogDri.Priority + ".png";
                                    }


                                    // The node is passed by ref, so the node added below is
                                    // whatever the browser leaves in the variable.
                                    objBrowser.SetPartitionNodeAttributes(
                                        ref logDriNode, tmplogDri, j, sPhyDrivePath);

                                    phyDriNode.Nodes.Add(logDriNode);

                                    // Of all partitions on non-LOGICAL disks, only the first one
                                    // recorded fixes the text, drive letter and disk path; later
                                    // ones leave them alone, and a second run of LoadDrives keeps
                                    // the earlier choice.
                                    if (sPhyDrivePath.IndexOf("LOGICAL") != 0)
                                    {
                                        if (string.IsNullOrEmpty(strlogicalDrives))
                                            strlogicalDrives = logDriNode.Text.Trim();

                                        if (string.IsNullOrEmpty(selected_part_name))
                                            selected_part_name = tmplogDri.DriveLetter.Trim();
                                        if (string.IsNullOrEmpty(strPhysicalDrive))
                                            strPhysicalDrive = sPhyDrivePath;
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    // Per-partition errors are shown only in debug mode; otherwise
                                    // the partition is silently skipped.
                                    if (frmBrowser.IsDebug)
                                        MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" +
                                        e.StackTrace, "Error", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                }
                            }
                            // The disk node is added only after all its partitions, so a
                            // disk-level exception above keeps it out of the tree.
                            tnRoot.Nodes.Add(phyDriNode);
                        }
                        catch (System.Exception e)
                        {
                            if (frmBrowser.IsDebug)
                                MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" +
                                    e.StackTrace, "Error", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            continue;
                        }
                    }
                    if (RaiseError)
                    {
                        String msgErrorInfo = "Unable to access disk(s) at raw level. Administrative privelages are required to scan disks for recovery. ";
                        msgErrorInfo += "If you are using Windows XP, NT or 2000 then please login with administrative ";
                        msgErrorInfo += "account. If you are using Vista then please make sure that User Account Control ";
                        msgErrorInfo += "security is disabled. Go to Control Panel->User Accounts->Turn User Account Control on or off ";
                        msgErrorInfo += "then uncheck the option 'Use User Account Control(UAC) to help protect your computer' and then ";
                        msgErrorInfo += "restart your computer.";
                        MessageBox.Show(msgErrorInfo, "Security Restriction", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    tnRoot.Expand();
                    tvDrives.Nodes.Add(tnRoot);
                    tnRoot.Expand();
                    // Fills the info panel for the remembered first partition; an empty string
                    // makes LoadDriveInfo return at once.
                    LoadDriveInfo(strlogicalDrives);
                }
            }
            catch (System.Exception)
            {
                // Everything that escapes the per-disk handling is swallowed, even in debug mode,
                // and the tree keeps whatever was added before the failure.
                if (frmBrowser.IsDebug)
                {
                }
            }
        }

        /// <summary>
        /// Puts three blue underlined link nodes at the top level of the tree. The removals share
        /// one try, so the first name not found ends them, and the error is ignored.
        /// </summary>
        private void RefreshCommandLinks()
        {
            // Remove old commands links
            try
            {
                tvDrives.Nodes["LinkNetwork"].Remove();
                tvDrives.Nodes["LinkSerial"].Remove();
                tvDrives.Nodes["LinkImage"].Remove();
            }
            catch { }

            // Add command links
            TreeNode tnLink = new TreeNode("Mount Network Drives...");
            tnLink.Name = "LinkNetwork";
            SetNodeFontToLink(tnLink);
            tvDrives.Nodes.Add(tnLink);

            tnLink = new TreeNode("Mount Drives Over Serial D9 Interface...");
            tnLink.Name = "LinkSerial";
            SetNodeFontToLink(tnLink);
            tvDrives.Nodes.Add(tnLink);

            tnLink = new TreeNode("Mount Disk Image File...");
            tnLink.Name = "LinkImage";
            SetNodeFontToLink(tnLink);
            tvDrives.Nodes.Add(tnLink);
        }

        /// <summary>
        /// Gives a node the blue, underlined look of a link.
        /// </summary>
        private void SetNodeFontToLink(TreeNode node)
        {
            node.ForeColor = Color.Blue;
            node.NodeFont = new Font(FontFamily.GenericSansSerif, 8.25F,
                FontStyle.Underline);
        }

        /// <summary>
        /// Sets the node font to bold and underlined.
        /// </summary>
        private void SetNodeFontToBold(TreeNode node)
        {
            node.NodeFont = new Font(FontFamily.GenericSansSerif, 8.25F,
            FontStyle.Bold | FontStyle.Underline);
        }

        /// <summary>
        /// Adds a leaf named Error under a disk node. Its Error image key sends a click on it into
        /// the partition branch of tvDrives_NodeMouseClick.
        /// </summary>
        private void AddErrorNode(TreeNode pNode, String ErrorMessage)
        {
            try
            {
                TreeNode errorNode = new TreeNode(ErrorMessage);
                errorNode.Name = "Error";
                errorNode.ImageKey =
                errorNode.SelectedImageKey = "Error";
                pNode.Nodes.Add(errorNode);
            }
            catch (System.Exception)
            {
                if (frmBrowser.IsDebug)
                {
                }
            }
        }


        private void LoadLogicalDrives(TreeNode phyDriNode)
        {
        }


        /// <summary>
        /// Fills the info labels for the partition named by selected_part_name and
        /// strPhysicalDrive. Sizes and the volume label come from System.IO.DriveInfo for the
        /// letter found in DriveText; start sector, sector count and file system come from the
        /// partition table entry.
        /// </summary>
        private void LoadDriveInfo(string DriveText)
        {
            string ltrDrive = "";
            if (String.IsNullOrEmpty(DriveText))
                return;
            int idx = DriveText.IndexOf(":");
            if (idx >= 1)
            {
                // Takes the single character just before the first colon. For example, "Data (D:)
                // [NTFS, 10 GB]" gives "D". Text with no colon, or a colon at position 0, falls
                // back to the selected partition's own name (its drive letter, or PARTnnn:).
                ltrDrive = DriveText.Substring(idx - 1, 1);
            }
            else
            {
                ltrDrive = selected_part_name;
            }

            bool RaiseError = false;
            DriveInfo driveInfo = null;
            try
            {
                // Any failure from here on is swallowed by the catch below. The labels then keep
                // whatever was written before the failure.
                // Off Windows no drive letter names a partition: its table entry is used below.
                try
                {
                    // The DriveInfo constructor throws ArgumentException for a name that is not a
                    // valid drive. RaiseError then makes the table-entry label replace the
                    // DriveInfo label further down.
                    driveInfo = new DriveInfo(ltrDrive);
                }
                catch (ArgumentException)
                {
                    RaiseError = true;
                }
                lblDriveName.Text = ltrDrive;

                // IsReady is false for, say, an empty removable drive; the sizes are then left as
                // they were.
                if (driveInfo != null && driveInfo.IsReady == true)
                {
                    try
                    {
                        lblVolumeLabel.Text = driveInfo.VolumeLabel;
                    }
                    catch
                    {
                        RaiseError = true;
                    }

                    TotalSpace = driveInfo.TotalSize;
                    lblTotalSpace.Text = frmBrowser.GetDrivePrefixFormatSize(TotalSpace);
                    lblAvailableSpace.Text = frmBrowser.GetDrivePrefixFormatSize(driveInfo.AvailableFreeSpace);
                    // AvailableFreeSpace is the space open to the current user, so with a 100 GB
                    // total and 40 GB available the panel shows 60 GB used.
                    SpaceUsed = driveInfo.TotalSize - driveInfo.AvailableFreeSpace;
                    lblUsedSpace.Text = frmBrowser.GetDrivePrefixFormatSize(SpaceUsed);
                }
                // This runs even when the drive is not ready. In that case it draws the TotalSpace
                // and SpaceUsed values left over from the previous call, if any.
                if (TotalSpace > 0)
                    Draw3dPieChart(SpaceUsed, TotalSpace);

                // The lookup uses the stored partition name rather than ltrDrive. On a partition
                // click both come from the same node, because the click handler sets
                // selected_part_name before calling this method.
                Partition.LogicalDrive tmplogDri = Partition.GetLogicalDrive(selected_part_name, strPhysicalDrive);
                lblStartSector.Text = tmplogDri.StartSector.ToString();
                lblSectorCount.Text = tmplogDri.SectorCount.ToString();

                lblParent.Text = strPhysicalDrive;
                lblFsystem.Text = tmplogDri.FileSystem;
                // When the label read through DriveInfo failed, the label stored in the partition
                // table is shown instead; and its size, when no drive letter named the partition.
                if (RaiseError)
                    lblVolumeLabel.Text = tmplogDri.VolumeLabel;
                if (driveInfo == null)
                    lblTotalSpace.Text = frmBrowser.GetDrivePrefixFormatSize(Partition.LBA2PartitionSize(tmplogDri.SectorCount));
                // The disk type label is set to Fixed whatever the partition is.
                lblType.Text = "Fixed";
            }
            catch
            {
            }
        }


        /// <summary>
        /// Puts the formatted used and free sizes on the two slices and sets their values from the
        /// used fraction. The caller keeps totalspace above zero.
        /// </summary>
        private void Draw3dPieChart(long spaceused, long totalspace)
        {
            System.Collections.ArrayList texts_3d = new ArrayList();
            long free_space = totalspace - spaceused;
            texts_3d.Add(frmBrowser.GetDrivePrefixFormatSize(spaceused));
            texts_3d.Add(frmBrowser.GetDrivePrefixFormatSize(free_space));
            this.chart_3d.Texts = (string[])texts_3d.ToArray(typeof(string));

            // Float division: 30 used of 120 total gives 0.25 used and 0.75 free.
            float fSpaceUsed = (float)spaceused / totalspace;
            float fFreeSpace = 1 - fSpaceUsed;
            System.Collections.ArrayList values_3d = new ArrayList();
            // Both fractions are scaled by 200, so the two slice values always add up to 200; the
            // example above gives 50 and 150.
            values_3d.Add((decimal)(fSpaceUsed * 200.0));
            values_3d.Add((decimal)(fFreeSpace * 200.0));
            this.chart_3d.Values = (decimal[])values_3d.ToArray(typeof(decimal));
        }


        /// <summary>
        /// Draws a flat cylinder in pbDiskView with a filled wedge for the used share, using GDI+
        /// calls directly.
        /// </summary>
        void DrawDisk(float DiskX,
                    float DiskY,
                    float DiskWidht,
                    float DiskHeight,
                    float DiskDepth,
                    long SpaceUsed,
                    long TotalSpace,
                    Graphics graphics)
        {
            // Create pen.
            Pen blackPen = new Pen(Color.Black);
            float values = (float)SpaceUsed / TotalSpace;

            // Draw ellipse to screen.
            Graphics _graphics;
            // With no Graphics passed in, one is created for the panel.
            if (graphics == null)
                _graphics = pbDiskView.CreateGraphics();
            else
                _graphics = graphics;
            // Refresh repaints the panel before the shapes are drawn over it.
            pbDiskView.Refresh();

            float x = DiskX, y = DiskY, width = DiskWidht, height = DiskHeight;
            float x2 = width / 2 + x, y2 = height / 2 + y;
            _graphics.DrawEllipse(blackPen, x, y, width, height);

            float xx = x - 0.2F, xxx = xx;
            // The side lines run from the middle height of the top ellipse down by DiskDepth, one
            // at each edge of the ellipse.
            float y3 = height / 2 + y, y33 = y3 + DiskDepth;
            _graphics.DrawLine(blackPen, xx, y3, xx, y33);

            float xxxx = x + width + 0.5F, xxxxx = xxxx;
            float y34 = y3, y332 = y33;
            _graphics.DrawLine(blackPen, xxxx, y34, xxxxx, y332);

            // Since y332 − y3 equals DiskDepth, the lower half arc is the top ellipse moved down
            // by DiskDepth, drawn from 0° to 180°.
            float xy = x, xy2 = y + (y332 - y3), xy3 = width, xy4 = height;
            _graphics.DrawArc(blackPen, xy, xy2, xy3, xy4, 0F, 180F);

            SolidBrush myBrush = new SolidBrush(Color.DarkOliveGreen);
            // The wedge starts at 180° and sweeps the used fraction of a full turn: 25 used of 100
            // total gives 90°.
            _graphics.FillPie(myBrush, x, y, width, height, 180, values * 360);
        }

        /// <summary>
        /// Routes a click on any node by its icon: the computer node, a disk node, or anything else
        /// (partitions and error leaves).
        /// </summary>
        private void tvDrives_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode SelNode = e.Node;
            // Only a match after position 0 counts. The next line takes the name plus the one
            // character after it, e.g. PHYSICALDRIVE1, and Substring throws if the tool tip ends
            // right at the name.
            int tmpLenIdx = SelNode.ToolTipText.IndexOf("PHYSICALDRIVE");
            if (tmpLenIdx > 0)
            {
                this.strPhysicalDrive = SelNode.ToolTipText.Substring(tmpLenIdx, 14);
            }

            if (SelNode.ImageKey.Contains("Computer.png"))
            {
                objBrowser._ObjLvm.AddDiskColumns(objBrowser);
                // Passes selected_machine_name, which this class keeps empty.
                objBrowser.LoadDisks(selected_machine_name);
            }
            else if (SelNode.ImageKey.Contains("Physical.png") ||
                    SelNode.ImageKey.Contains("Partitions.png"))
            {
                this._selected_disk_name = SelNode.Name;
                objBrowser.DiskName = this._selected_disk_name;
                // The browser's partition name becomes the first child's Name, or empty when the
                // disk has no children.
                objBrowser.PartitionName = SelNode.Nodes.Count > 0 ? SelNode.Nodes[0].Name : "";
                objBrowser._ObjLvm.AddDriveColumns(objBrowser);
                objBrowser.LoadDrives(this._selected_disk_name);
                // The static read_disk_flag is true after a disk click and false after any other
                // node except the computer node, which leaves it unchanged.
                frmBrowser.read_disk_flag = true;
                objBrowser.UpdateCommands(true);
            }
            else
            {
                // A click on a partition or error leaf takes the disk from the parent node, but
                // only when the node has a parent.
                frmBrowser.read_disk_flag = false;
                if (SelNode.Parent != null)
                {
                    this._selected_disk_name = SelNode.Parent.Name;
                    objBrowser.DiskName = this._selected_disk_name;
                }
                objBrowser.UpdateCommands(true);

                this.selected_part = SelNode;
                this.selected_part_name = SelNode.Name;
                objBrowser.PartitionName = this.selected_part_name;
                // The node text is parsed for a drive letter; for example "Data (X:) [NTFS, 10
                // GB]" yields X.
                LoadDriveInfo(SelNode.Text);
            }
        }

        /// <summary>
        /// Runs LoadDrives again after the constructor has already done so.
        /// </summary>
        private void DrivesTree_Load(object sender, EventArgs e)
        {
            LoadDrives();
        }

        /// <summary>
        /// Selects the node under the pointer on any click, including a right click, so the context
        /// menu works on that node. Clicking empty space sets SelectedNode to null.
        /// </summary>
        private void tvDrives_MouseClick(object sender, MouseEventArgs e)
        {
            TreeNode tnSelected = tvDrives.GetNodeAt(e.X, e.Y);
            tvDrives.SelectedNode = tnSelected;
        }

        /// <summary>
        /// Disposes the designer components container, then the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a horizontal split. The top panel holds the tree and the bottom panel holds the
        /// info labels and the pbDiskView panel for the chart. pictureBox1, pictureBox2 and their
        /// two captions start hidden. The tree's click events and the form's Load event are wired
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cntrlDrivesTree));
            this.tvDrives = new System.Windows.Forms.TreeView();
            this.scDriveInfo = new System.Windows.Forms.SplitContainer();
            this.pbDiskView = new System.Windows.Forms.Panel();
            this.lblStaticDiskType = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.lblStaticParentDisk = new System.Windows.Forms.Label();
            this.lblParent = new System.Windows.Forms.Label();
            this.lblStaticSectorCount = new System.Windows.Forms.Label();
            this.lblSectorCount = new System.Windows.Forms.Label();
            this.lblStaticStartSector = new System.Windows.Forms.Label();
            this.lblStartSector = new System.Windows.Forms.Label();
            this.lblStaticFreeSpace = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblStaticUsedSpace = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblAvailableSpace = new System.Windows.Forms.Label();
            this.lblStaticAvailable = new System.Windows.Forms.Label();
            this.lblStaticUsed = new System.Windows.Forms.Label();
            this.lblStaticTotal = new System.Windows.Forms.Label();
            this.lblUsedSpace = new System.Windows.Forms.Label();
            this.lblStaticCapacity = new System.Windows.Forms.Label();
            this.lblVolumeLabel = new System.Windows.Forms.Label();
            this.lblTotalSpace = new System.Windows.Forms.Label();
            this.lblFsystem = new System.Windows.Forms.Label();
            this.lblStaticVolumeName = new System.Windows.Forms.Label();
            this.lblStaticFileSystem = new System.Windows.Forms.Label();
            this.lblDriveName = new System.Windows.Forms.Label();
            this.scDriveInfo.Panel1.SuspendLayout();
            this.scDriveInfo.Panel2.SuspendLayout();
            this.scDriveInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tvDrives
            // 
            this.tvDrives.BackColor = System.Drawing.Color.White;
            this.tvDrives.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvDrives.Location = new System.Drawing.Point(0, 0);
            this.tvDrives.Name = "tvDrives";
            this.tvDrives.ShowNodeToolTips = true;
            this.tvDrives.Size = new System.Drawing.Size(356, 348);
            this.tvDrives.TabIndex = 0;
            this.tvDrives.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tvDrives_MouseClick);
            this.tvDrives.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvDrives_NodeMouseClick);
            // 
            // scDriveInfo
            // 
            this.scDriveInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scDriveInfo.Location = new System.Drawing.Point(0, 0);
            this.scDriveInfo.Margin = new System.Windows.Forms.Padding(1);
            this.scDriveInfo.Name = "scDriveInfo";
            this.scDriveInfo.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scDriveInfo.Panel1.Controls.Add(this.tvDrives);
            this.scDriveInfo.Panel2.AutoScroll = true;
            this.scDriveInfo.Panel2.BackColor = System.Drawing.Color.White;
            this.scDriveInfo.Panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.scDriveInfo.Panel2.Controls.Add(this.pbDiskView);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticDiskType);
            this.scDriveInfo.Panel2.Controls.Add(this.lblType);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticParentDisk);
            this.scDriveInfo.Panel2.Controls.Add(this.lblParent);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticSectorCount);
            this.scDriveInfo.Panel2.Controls.Add(this.lblSectorCount);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticStartSector);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStartSector);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticFreeSpace);
            this.scDriveInfo.Panel2.Controls.Add(this.pictureBox2);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticUsedSpace);
            this.scDriveInfo.Panel2.Controls.Add(this.pictureBox1);
            this.scDriveInfo.Panel2.Controls.Add(this.lblAvailableSpace);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticAvailable);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticUsed);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticTotal);
            this.scDriveInfo.Panel2.Controls.Add(this.lblUsedSpace);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticCapacity);
            this.scDriveInfo.Panel2.Controls.Add(this.lblVolumeLabel);
            this.scDriveInfo.Panel2.Controls.Add(this.lblTotalSpace);
            this.scDriveInfo.Panel2.Controls.Add(this.lblFsystem);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticVolumeName);
            this.scDriveInfo.Panel2.Controls.Add(this.lblStaticFileSystem);
            this.scDriveInfo.Panel2.Controls.Add(this.lblDriveName);
            this.scDriveInfo.Panel2MinSize = 50;
            this.scDriveInfo.Size = new System.Drawing.Size(356, 670);
            this.scDriveInfo.SplitterDistance = 348;
            this.scDriveInfo.SplitterWidth = 1;
            this.scDriveInfo.TabIndex = 1;
            // 
            // pbDiskView
            // 
            this.pbDiskView.BackColor = System.Drawing.Color.Transparent;
            this.pbDiskView.Location = new System.Drawing.Point(27, 123);
            this.pbDiskView.Name = "pbDiskView";
            this.pbDiskView.Size = new System.Drawing.Size(173, 107);
            this.pbDiskView.TabIndex = 64;
            // 
            // lblStaticDiskType
            // 
            this.lblStaticDiskType.AutoSize = true;
            this.lblStaticDiskType.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticDiskType.Location = new System.Drawing.Point(135, 106);
            this.lblStaticDiskType.Name = "lblStaticDiskType";
            this.lblStaticDiskType.Size = new System.Drawing.Size(55, 13);
            this.lblStaticDiskType.TabIndex = 63;
            this.lblStaticDiskType.Text = "Disk Type";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.BackColor = System.Drawing.Color.Transparent;
            this.lblType.Location = new System.Drawing.Point(204, 107);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(13, 13);
            this.lblType.TabIndex = 62;
            this.lblType.Text = "0";
            // 
            // lblStaticParentDisk
            // 
            this.lblStaticParentDisk.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticParentDisk.Location = new System.Drawing.Point(135, 89);
            this.lblStaticParentDisk.Name = "lblStaticParentDisk";
            this.lblStaticParentDisk.Size = new System.Drawing.Size(62, 13);
            this.lblStaticParentDisk.TabIndex = 61;
            this.lblStaticParentDisk.Text = "Parent Disk";
            // 
            // lblParent
            // 
            this.lblParent.AutoSize = true;
            this.lblParent.BackColor = System.Drawing.Color.Transparent;
            this.lblParent.Location = new System.Drawing.Point(204, 90);
            this.lblParent.Name = "lblParent";
            this.lblParent.Size = new System.Drawing.Size(13, 13);
            this.lblParent.TabIndex = 60;
            this.lblParent.Text = "0";
            // 
            // lblStaticSectorCount
            // 
            this.lblStaticSectorCount.AutoSize = true;
            this.lblStaticSectorCount.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticSectorCount.Location = new System.Drawing.Point(135, 73);
            this.lblStaticSectorCount.Name = "lblStaticSectorCount";
            this.lblStaticSectorCount.Size = new System.Drawing.Size(69, 13);
            this.lblStaticSectorCount.TabIndex = 59;
            this.lblStaticSectorCount.Text = "Sector Count";
            // 
            // lblSectorCount
            // 
            this.lblSectorCount.AutoSize = true;
            this.lblSectorCount.BackColor = System.Drawing.Color.Transparent;
            this.lblSectorCount.Location = new System.Drawing.Point(204, 74);
            this.lblSectorCount.Name = "lblSectorCount";
            this.lblSectorCount.Size = new System.Drawing.Size(13, 13);
            this.lblSectorCount.TabIndex = 58;
            this.lblSectorCount.Text = "0";
            // 
            // lblStaticStartSector
            // 
            this.lblStaticStartSector.AutoSize = true;
            this.lblStaticStartSector.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticStartSector.Location = new System.Drawing.Point(135, 57);
            this.lblStaticStartSector.Name = "lblStaticStartSector";
            this.lblStaticStartSector.Size = new System.Drawing.Size(63, 13);
            this.lblStaticStartSector.TabIndex = 57;
            this.lblStaticStartSector.Text = "Start Sector";
            // 
            // lblStartSector
            // 
            this.lblStartSector.AutoSize = true;
            this.lblStartSector.BackColor = System.Drawing.Color.Transparent;
            this.lblStartSector.Location = new System.Drawing.Point(204, 58);
            this.lblStartSector.Name = "lblStartSector";
            this.lblStartSector.Size = new System.Drawing.Size(13, 13);
            this.lblStartSector.TabIndex = 56;
            this.lblStartSector.Text = "0";
            // 
            // lblStaticFreeSpace
            // 
            this.lblStaticFreeSpace.AutoSize = true;
            this.lblStaticFreeSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticFreeSpace.Location = new System.Drawing.Point(205, 163);
            this.lblStaticFreeSpace.Name = "lblStaticFreeSpace";
            this.lblStaticFreeSpace.Size = new System.Drawing.Size(62, 13);
            this.lblStaticFreeSpace.TabIndex = 55;
            this.lblStaticFreeSpace.Text = "Free Space";
            this.lblStaticFreeSpace.Visible = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox2.Location = new System.Drawing.Point(187, 160);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 17);
            this.pictureBox2.TabIndex = 54;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            // 
            // lblStaticUsedSpace
            // 
            this.lblStaticUsedSpace.AutoSize = true;
            this.lblStaticUsedSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticUsedSpace.Location = new System.Drawing.Point(206, 143);
            this.lblStaticUsedSpace.Name = "lblStaticUsedSpace";
            this.lblStaticUsedSpace.Size = new System.Drawing.Size(66, 13);
            this.lblStaticUsedSpace.TabIndex = 53;
            this.lblStaticUsedSpace.Text = "Used Space";
            this.lblStaticUsedSpace.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(187, 141);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 17);
            this.pictureBox1.TabIndex = 52;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // lblAvailableSpace
            // 
            this.lblAvailableSpace.AutoSize = true;
            this.lblAvailableSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblAvailableSpace.Location = new System.Drawing.Point(66, 103);
            this.lblAvailableSpace.Name = "lblAvailableSpace";
            this.lblAvailableSpace.Size = new System.Drawing.Size(13, 13);
            this.lblAvailableSpace.TabIndex = 46;
            this.lblAvailableSpace.Text = "0";
            // 
            // lblStaticAvailable
            // 
            this.lblStaticAvailable.AutoSize = true;
            this.lblStaticAvailable.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticAvailable.Location = new System.Drawing.Point(10, 103);
            this.lblStaticAvailable.Name = "lblStaticAvailable";
            this.lblStaticAvailable.Size = new System.Drawing.Size(50, 13);
            this.lblStaticAvailable.TabIndex = 45;
            this.lblStaticAvailable.Text = "Available";
            // 
            // lblStaticUsed
            // 
            this.lblStaticUsed.AutoSize = true;
            this.lblStaticUsed.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticUsed.Location = new System.Drawing.Point(9, 87);
            this.lblStaticUsed.Name = "lblStaticUsed";
            this.lblStaticUsed.Size = new System.Drawing.Size(32, 13);
            this.lblStaticUsed.TabIndex = 44;
            this.lblStaticUsed.Text = "Used";
            // 
            // lblStaticTotal
            // 
            this.lblStaticTotal.AutoSize = true;
            this.lblStaticTotal.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticTotal.Location = new System.Drawing.Point(8, 72);
            this.lblStaticTotal.Name = "lblStaticTotal";
            this.lblStaticTotal.Size = new System.Drawing.Size(31, 13);
            this.lblStaticTotal.TabIndex = 43;
            this.lblStaticTotal.Text = "Total";
            // 
            // lblUsedSpace
            // 
            this.lblUsedSpace.AutoSize = true;
            this.lblUsedSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblUsedSpace.Location = new System.Drawing.Point(66, 86);
            this.lblUsedSpace.Name = "lblUsedSpace";
            this.lblUsedSpace.Size = new System.Drawing.Size(13, 13);
            this.lblUsedSpace.TabIndex = 42;
            this.lblUsedSpace.Text = "0";
            // 
            // lblStaticCapacity
            // 
            this.lblStaticCapacity.AutoSize = true;
            this.lblStaticCapacity.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticCapacity.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticCapacity.Location = new System.Drawing.Point(8, 53);
            this.lblStaticCapacity.Name = "lblStaticCapacity";
            this.lblStaticCapacity.Size = new System.Drawing.Size(99, 13);
            this.lblStaticCapacity.TabIndex = 41;
            this.lblStaticCapacity.Text = "Capacity (Bytes)";
            // 
            // lblVolumeLabel
            // 
            this.lblVolumeLabel.AutoSize = true;
            this.lblVolumeLabel.BackColor = System.Drawing.Color.Transparent;
            this.lblVolumeLabel.Location = new System.Drawing.Point(83, 21);
            this.lblVolumeLabel.Name = "lblVolumeLabel";
            this.lblVolumeLabel.Size = new System.Drawing.Size(116, 13);
            this.lblVolumeLabel.TabIndex = 40;
            this.lblVolumeLabel.Text = "No Partition Selected...";
            // 
            // lblTotalSpace
            // 
            this.lblTotalSpace.AutoSize = true;
            this.lblTotalSpace.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalSpace.Location = new System.Drawing.Point(66, 71);
            this.lblTotalSpace.Name = "lblTotalSpace";
            this.lblTotalSpace.Size = new System.Drawing.Size(13, 13);
            this.lblTotalSpace.TabIndex = 39;
            this.lblTotalSpace.Text = "0";
            // 
            // lblFsystem
            // 
            this.lblFsystem.AutoSize = true;
            this.lblFsystem.BackColor = System.Drawing.Color.Transparent;
            this.lblFsystem.Location = new System.Drawing.Point(84, 37);
            this.lblFsystem.Name = "lblFsystem";
            this.lblFsystem.Size = new System.Drawing.Size(41, 13);
            this.lblFsystem.TabIndex = 38;
            this.lblFsystem.Text = "Default";
            // 
            // lblStaticVolumeName
            // 
            this.lblStaticVolumeName.AutoSize = true;
            this.lblStaticVolumeName.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticVolumeName.Location = new System.Drawing.Point(7, 21);
            this.lblStaticVolumeName.Name = "lblStaticVolumeName";
            this.lblStaticVolumeName.Size = new System.Drawing.Size(76, 13);
            this.lblStaticVolumeName.TabIndex = 37;
            this.lblStaticVolumeName.Text = "Volume Name:";
            // 
            // lblStaticFileSystem
            // 
            this.lblStaticFileSystem.AutoSize = true;
            this.lblStaticFileSystem.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticFileSystem.Location = new System.Drawing.Point(8, 37);
            this.lblStaticFileSystem.Name = "lblStaticFileSystem";
            this.lblStaticFileSystem.Size = new System.Drawing.Size(63, 13);
            this.lblStaticFileSystem.TabIndex = 36;
            this.lblStaticFileSystem.Text = "File System:";
            // 
            // lblDriveName
            // 
            this.lblDriveName.AutoSize = true;
            this.lblDriveName.BackColor = System.Drawing.Color.Transparent;
            this.lblDriveName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDriveName.Location = new System.Drawing.Point(8, 7);
            this.lblDriveName.Name = "lblDriveName";
            this.lblDriveName.Size = new System.Drawing.Size(245, 13);
            this.lblDriveName.TabIndex = 22;
            this.lblDriveName.Text = "Click partition(s) above to update this info";
            // 
            // cntrlDrivesTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(356, 670);
            this.Controls.Add(this.scDriveInfo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "cntrlDrivesTree";
            this.Text = "DrivesTree";
            this.Load += new System.EventHandler(this.DrivesTree_Load);
            this.scDriveInfo.Panel1.ResumeLayout(false);
            this.scDriveInfo.Panel2.ResumeLayout(false);
            this.scDriveInfo.Panel2.PerformLayout();
            this.scDriveInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
