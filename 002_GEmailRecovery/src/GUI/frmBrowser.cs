/*
 * Lists the disks and partitions of the machine in a list view. The user picks a partition and
 * starts either a partition scan or a file-open flow, and both show their results in a separate
 * emails form. The constructor loads icons, registers file system names, applies the culture from
 * Constants and checks the license. Load then builds the list manager and the drive tree and shows
 * the partitions of the first default disk. Clicking a list item stores its Name in PartitionName
 * and enables the scan commands, and both StartEmailFindScan and OpenFile hand a
 * ParentFormController to ShowRecoveredFiles. Every language command replaces _cultureInfo,
 * relabels the controls and reloads the drives, so groups and tooltips are rebuilt in the new
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using Recovery;
using OutlookRecovery;
using Recovery.Partitions;
using Recovery.PhysicalMedia;
using Recovery.Files;
using Recovery.FileSystems;
using OutlookRecovery.GUI;
using GEmailRecovery.GUI;
using VTSafety;
using System.Resources;
using System.ServiceProcess;
using System.IO;

/************************************************************************
 * Purpose: This form shows the directory and files structure of
 *  drive system. 
 ***********************************************************************/
namespace GEmailRecovery.GUI
{
    public partial class frmBrowser : Form
    {
        /// <summary>
        /// Checked inside the catch blocks of this form before any debug-only handling.
        /// </summary>
        public static bool IsDebug = false;
        /// <summary>
        /// ProductName feeds the registered title built in CheckLicense. ProductVersion starts with
        /// this text, but ChangeLanguage replaces it with the localized productVersion resource
        /// each time it runs.
        /// </summary>
        public static string ProductName = "ZenlaVia OST Recovery 2.0.0";
        public static string ProductVersion = "Product Version 2.0.0";
        public const string CurrentMachine = "localhost";
        /// <summary>
        /// Recreated by every CheckLicense call, so it reflects the license state as of the last
        /// check, made at construction or after the registration dialog.
        /// </summary>
        LicenseKey objLicKey;
        #region Data Member

        /// <summary>
        /// Disk name handed to the file system manipulator and to the controllers; within this form
        /// it changes only through the DiskName property.
        /// </summary>
        private string _Disk_name;
        private string _Part_name;
        /// <summary>
        /// Holds the context menu and the image list that the designer creates with this container,
        /// and is disposed by the designer's Dispose override.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private bool blndemoversion = true;
        /// <summary>
        /// Static flag that chooses the advanced progress dialog in StartEmailFindScan and is
        /// passed to the controllers; every list item click resets it to false.
        /// </summary>
        public static bool read_disk_flag = false;
        public static string PhysicalDiskForScan;

        /// <summary>
        /// Drive tree control whose scDriveInfo panel sits on the drives tab; ReloadDrives discards
        /// it and builds a new one.
        /// </summary>
        private cntrlDrivesTree _ObjDT;
        /// <summary>
        /// Owns the column setup of lvDirectories and must exist before LoadDisks or LoadDrives
        /// run, which is why Load calls InitializeObjects first.
        /// </summary>
        public ListViewManager _ObjLvm;
        private FileSystemManipulator _ObjFSM;
        public FileSystem _ObjFS;
        /// <summary>
        /// Replaced with a fresh RecoveredFiles before each scan and passed by ref to the progress
        /// dialog, which can therefore swap in another instance.
        /// </summary>
        public RecoveredFiles _ObjRFs;

        public IconManager _ObjIconManager;
        /// <summary>
        /// Carries the found file list to frmEmails. It is set to null at the start of a scan and
        /// built anew by OpenFile.
        /// </summary>
        public ParentFormController _ObjCntrler;
        /// <summary>
        /// Read by every resource lookup in this form and passed to the child forms; the language
        /// handlers replace it.
        /// </summary>
        public CultureInfo _cultureInfo;
        #endregion Data Member

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public frmBrowser()
        {
            // Must run first: the icon manager fills imgListSmall, and ChangeLanguage and
            // CheckLicense write to controls that this call creates.
            InitializeComponent();

            _ObjIconManager = new IconManager(this);
            _ObjIconManager.GetFileTypesAndIcons(imgListSmall);

            // Registers the accepted file system names before any partition list is built. The
            // names go into a static collection, so each construction of the form adds them again.
            AddFileSystems();
            // The culture must be set before ChangeLanguage, which looks up every label in it.
            _cultureInfo = Constants.GetCultureInfo();
            ChangeLanguage();
            // Runs last, so a valid license can hide the register commands and retitle the form
            // after the labels are set.
            CheckLicense();
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// physical disk name
        /// </summary>
        public string DiskName
        {
            get { return _Disk_name; }
            set { _Disk_name = value; }
        }

        /// <summary>
        /// Logical partition name both disk and partition are joined by :
        /// </summary>
        public string PartitionName
        {
            // Filled from the clicked list item's Name, which LoadDrives sets to the partition's
            // drive letter, e.g. "C:". The scan commands refuse empty values and values containing
            // "PART:".
            get { return _Part_name; }
            set { _Part_name = value; }
        }

        #endregion Properties



        #region Methods
        /// <summary>
        /// Change Languages labels content according to resource file
        /// </summary>
        private void ChangeLanguage()
        {

            // Pushes the chosen culture to Constants before relabelling, so Constants reports the
            // same culture as this form.
            Constants.SetCultureInfo(_cultureInfo);
            // GetString with an explicit culture falls back to the neutral resources when that
            // culture has no entry for a key.
            ResourceManager resources = new System.Resources.ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

            // All the tab pages
            tpDrives.Text = resources.GetString("tpDrives.Text", _cultureInfo);
            // Tools 
            tsbNormalScan.Text = resources.GetString("tsbNormalScan.Text", _cultureInfo);
            tsbNormalScan.ToolTipText = resources.GetString("tsbNormalScan.ToolTipText", _cultureInfo);

            tsbRefreshDrives.Text = resources.GetString("tsbRefreshDrives.Text", _cultureInfo);
            tsbRefreshDrives.ToolTipText = resources.GetString("tsbRefreshDrives.ToolTipText", _cultureInfo);

            tsbRepairDBX.Text = resources.GetString("tsbRepairDBX.Text", _cultureInfo);
            tsbRepairDBX.ToolTipText = resources.GetString("tsbRepairDBX.ToolTipText", _cultureInfo);
            tsbRepairPST.Text = resources.GetString("tsbRepairPST.Text", _cultureInfo);
            tsbRepairPST.ToolTipText = resources.GetString("tsbRepairPST.ToolTipText", _cultureInfo);
            tsbRepairWab.Text = resources.GetString("tsbRepairWab.Text", _cultureInfo);
            tsbRepairWab.ToolTipText = resources.GetString("tsbRepairWAB.ToolTipText", _cultureInfo);

            tsmiAddressBookFiles.Text = resources.GetString("tsmiAddressBookFiles.Text", _cultureInfo);
            tsmiExit.Text = resources.GetString("tsmiExit.Text", _cultureInfo);
            tsmiFindEmails.Text = resources.GetString("tsmiFindEmails.Text", _cultureInfo);
            tsmiOfficeOutlook.Text = resources.GetString("tsmiOfficeOutlook.Text", _cultureInfo);
            tsmiOutlookExpress.Text = resources.GetString("tsmiOutlookExpress.Text", _cultureInfo);
            tsmiRefreshDrives.Text = resources.GetString("tsmiRefreshDrives.Text", _cultureInfo);

            tsslStatus.Text = resources.GetString("tsslStatus.Text", _cultureInfo);

            // ProductVersion is static, so the localized text replaces it for every user of
            // frmBrowser.
            string p = resources.GetString("productVersion", _cultureInfo);
            ProductVersion = p;

            tsmiMailRecovery.Text = resources.GetString("tsmiMailRecovery.Text", _cultureInfo);

            tsmiRepair.Text = resources.GetString("tsmiRepair.Text", _cultureInfo);
            tsmiLanguages.Text = resources.GetString("tsmiLanguages.Text", _cultureInfo);
            // The context menu items reuse the toolbar button keys, so they show the same
            // localized text as tsbNormalScan and tsbRefreshDrives.
            cmsiScanEmails.Text = resources.GetString("tsbNormalScan.Text", _cultureInfo);
            cmsiReloadDrives.Text = resources.GetString("tsbRefreshDrives.Text", _cultureInfo);

            tsmiEnglishLanguage.Text = resources.GetString("tsmiEnglishLanguage.Text", _cultureInfo);
            tsmiChineseLanguage.Text = resources.GetString("tsmiChineseLanguage.Text", _cultureInfo);
            tsmiFrenchLanguage.Text = resources.GetString("tsmiFrenchLanguage.Text", _cultureInfo);
            tsmiGermanLanguage.Text = resources.GetString("tsmiGermanLanguage.Text", _cultureInfo);
            tsmiItalianLanguage.Text = resources.GetString("tsmiItalianLanguage.Text", _cultureInfo);
            tsmiRussianLanguage.Text = resources.GetString("tsmiRussianLanguage.Text", _cultureInfo);
            tsmiPolishLanguage.Text = resources.GetString("tsmiPolishLanguage.Text", _cultureInfo);
            tsmiDutchLanguage.Text = resources.GetString("tsmiDutchLanguage.Text", _cultureInfo);
            tsmiKoreanLanguage.Text = resources.GetString("tsmiKoreanLanguage.Text", _cultureInfo);
            tsmiJapaneseLanguage.Text = resources.GetString("tsmiJapaneseLanguage.Text", _cultureInfo);
            tsmiSpanishLanguage.Text = resources.GetString("tsmiSpanishLanguage.Text", _cultureInfo);

            tsmiHelp.Text = resources.GetString("tsmiHelp.Text", _cultureInfo);
            tsmiIndex.Text = resources.GetString("tsmiIndex.Text", _cultureInfo);
            tsbHelp.Text = resources.GetString("tsbHelp.Text", _cultureInfo);

            // The Register menu item takes the toolbar button's tooltip string rather than a key
            // of its own.
            tsmiRegister.Text = resources.GetString("tsbRegister.ToolTipText", _cultureInfo);
            tsbRegister.Text = resources.GetString("tsbRegister.Text", _cultureInfo);
        }

        /// <summary>
        /// Handler for form load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmBrowser_Load(object sender, EventArgs e)
        {
            // Creates the list view manager and the file system objects, which must exist before
            // LoadDrives calls _ObjLvm.AddDriveColumns.
            InitializeObjects();

            // This is a static setting, so it turns off the WinForms cross-thread access check for
            // every control in the process, not only this form.
            Control.CheckForIllegalCrossThreadCalls = false;

            // The drive tree receives a reference to this form, and its scDriveInfo panel is
            // placed on the drives tab.
            _ObjDT = new cntrlDrivesTree(this);

            tpDrives.Controls.Add(_ObjDT.scDriveInfo);
            // An empty name makes LoadDrives pick PhysicalDrive.GetFirstDefaultDisk, so the first
            // view shows that disk's partitions.
            LoadDrives("");
        }

        /// <summary>
        /// Adds filesystem to the collection
        /// </summary>
        private void AddFileSystems()
        {

            // Seven names are added, including the placeholders Unknown and Encrypted; LoadDrives
            // skips any partition whose file system IsValidFileSystem rejects.
            FileSystem.SupportedFileSystems.Add("NTFS");
            FileSystem.SupportedFileSystems.Add("FAT12");
            FileSystem.SupportedFileSystems.Add("FAT16");
            FileSystem.SupportedFileSystems.Add("FAT32");
            FileSystem.SupportedFileSystems.Add("FAT");
            FileSystem.SupportedFileSystems.Add("Unknown");
            FileSystem.SupportedFileSystems.Add("Encrypted");


        }

        /// <summary>
        /// Initializes main objects
        /// </summary>
        private void InitializeObjects()
        {
            _ObjFSM = new FileSystemManipulator();
            _ObjLvm = new ListViewManager(lvDirectories);
            _ObjRFs = new RecoveredFiles();

        }


        /// <summary>
        /// Loads all available disk drives on the fly
        /// </summary>
        public void LoadDisks(string machine_name)
        {
            // A null or empty machine name means the local machine, written as CurrentMachine
            // ("localhost").
            if (machine_name == null || machine_name == string.Empty)
                machine_name = CurrentMachine;
            try
            {
                // Items and groups are both cleared because each call rebuilds one group for the
                // machine and puts every listed disk in it.
                lvDirectories.Items.Clear();
                lvDirectories.Groups.Clear();

                // Switches the view to the disk column layout; the subitems added below must
                // follow the column order this call sets.
                _ObjLvm.AddDiskColumns(this);

                ListViewGroup group = new ListViewGroup(Machine.GetMachineString(machine_name));
                lvDirectories.Groups.Add(group);
                // For a remote machine, only keys that begin with the machine's name are shown.
                // For the local machine, a key is kept if it contains "img" anywhere or begins
                // with "PHYSICALDRIVE". So "PHYSICALDRIVE0" passes, while a key holding that text
                // further in and no "img" is skipped.
                for (int i = 0; i < PhysicalDrive.PhysicalDrives.Count; ++i)
                {
                    // The key becomes both the item's text and its Name.
                    string key = (string)PhysicalDrive.PhysicalDrives.GetKey(i);

                    // show only those disks for the given machine
                    if (machine_name != CurrentMachine)
                    {
                        if (key.IndexOf(machine_name) != 0)
                            continue;
                    }
                    else
                    {
                        if (!key.Contains("img") && key.IndexOf("PHYSICALDRIVE") != 0)
                            continue;
                    }
                    bool is_disk_remote =
                      PhysicalDrive.IsRemoteDisk(key);
                    bool is_serial_disk =
                        PhysicalDrive.IsDiskOverSerial(key);

                    // The serial check runs after the network check, so a disk that is both is
                    // labelled "Serial".
                    string type = "local machine";
                    if (is_disk_remote)
                        type = "Network";
                    if (is_serial_disk)
                        type = "Serial";

                    PhysicalDrive.DriveInfo drive = (PhysicalDrive.DriveInfo)PhysicalDrive.PhysicalDrives[key];

                    ListViewItem item = new ListViewItem(key);
                    item.Name = key;
                    item.SubItems.Add(drive.Model);
                    item.SubItems.Add(drive.SerialNumber);
                    // Disk size is formatted by PhysicalDrive's own two-argument helper with a
                    // base of 1000, not by the binary helper used for partitions.
                    item.SubItems.Add(PhysicalDrive.CalculatePrefixFormatSize(drive.Size, 1000));
                    item.SubItems.Add(drive.SectorCount.ToString());
                    item.SubItems.Add(drive.Cylinders.ToString());
                    item.SubItems.Add(drive.Heads.ToString());
                    item.SubItems.Add(drive.SecPerTrack.ToString());
                    item.SubItems.Add(type);
                    
                    // A local disk gets a different icon key when it comes from an image file; a
                    // remote disk is keyed by whether it is serial.
                    if (machine_name == CurrentMachine)
                    {
                        bool img = PhysicalDrive.IsDiskFromImageFile(key);
                        if (img) item.ImageKey = @"IPhysical.png";
                        else item.ImageKey = @"Physical.png";
                    }
                    else
                    {
                        if (is_serial_disk)
                            item.ImageKey = "SPhysical.png";
                        else
                            item.ImageKey = "RPhysical.png";
                    }

                    lvDirectories.Items.Add(item);
                    item.Group = group;
                }
            }
            catch (Exception ex)
            {
                // A failure part way through leaves the items already added in the list.
                if (IsDebug)
                {
                }
            }
        }

        /// <summary>
        /// Load all partitions of the given physical disk or the
        /// first disk if no param is supplied
        /// </summary>
        public void LoadDrives(string physical_disk)
        {
            // With no disk given, the first default disk is used; only one disk's partitions are
            // ever listed.
            if (physical_disk == null || physical_disk == string.Empty)
                physical_disk = PhysicalDrive.GetFirstDefaultDisk();



            try
            {
                // Clearing first means the view shows a single disk at a time.
                lvDirectories.Items.Clear();
                lvDirectories.Groups.Clear();

                _ObjLvm.AddDriveColumns(this);

                string img_index = "";
                string drive_name = "";
                ListViewGroup group;
                string item_text = "";

                // MasterPartitionTable maps a disk key to a SortedList of its partitions; the loop
                // walks every key but skips all except the requested one.
                for (int i = 0; i < Partition.MasterPartitionTable.Count; ++i)
                {
                    string key = (string)Partition.MasterPartitionTable.GetKey(i);

                    PhysicalDrive.DriveInfo drive;
                    drive = new PhysicalDrive.DriveInfo();

                    // only valid disk will be added
                    if (key != physical_disk)
                        continue;

                    bool is_disk_remote =
                        PhysicalDrive.IsRemoteDisk(key);
                    bool is_serial_disk =
                        PhysicalDrive.IsDiskOverSerial(key);
                    drive = (PhysicalDrive.DriveInfo)PhysicalDrive.PhysicalDrives[key];
                    string disk_head = drive.Model + "]";

                    // Group header text: model, serial in parentheses, disk key and size in
                    // decimal units. For example, 500,000,000,000 bytes read "500 GB" here, while
                    // the same bytes in a partition row would read "465.66 GB" through the binary
                    // helper.
                    string disk_name = drive.Model + "(" + drive.SerialNumber + "): "
                                       + key + " : " + CalculatePrefixFormatSize(drive.Size, 1000, 1000000, 1000000000);

                    SortedList partitions = (SortedList)Partition.MasterPartitionTable[key];

                    Partition.LogicalDrive logical_drive = new Partition.LogicalDrive();

                    // add separator header for each physical disk
                    group = new ListViewGroup(disk_name);
                    lvDirectories.Groups.Add(group);

                    // Sector size comes from a static on PhysicalDrive, so every partition's byte
                    // size is computed with the same bytes_per_sector.
                    long bps = PhysicalDrive.bytes_per_sector;
                    string drive_space = "";
                    for (int j = 0; j < partitions.Count; ++j)
                    {
                        // Each partition has its own try, so a bad entry shows a message and the
                        // loop moves on to the next partition.
                        try
                        {

                            logical_drive = (Partition.LogicalDrive)partitions[partitions.GetKey(j)];

                            // skip those for drives that FS is not handled
                            if (!Recovery.FileSystems.FileSystem.IsValidFileSystem(logical_drive.FileSystem))
                                continue;

                            // Size in bytes is sector count times sector size. For example,
                            // 204,800 sectors of 512 bytes give 104,857,600 bytes, which
                            // GetDrivePrefixFormatSize shows as "100 MB".
                            long space = logical_drive.SectorCount * bps;
                            drive_space = GetDrivePrefixFormatSize(space);
                            // Drive letter column text, with a leading space and parentheses, e.g.
                            // " (C:)".
                            item_text = " (" + logical_drive.DriveLetter + ")";


                            // An unlabelled partition is named by its index in this disk's
                            // partition list, e.g. the third one gives "LogicalDisk2".
                            // SetPartitionListItemAttributes uses the localized toolTipLogicalDisk
                            // text instead.
                            if (logical_drive.VolumeLabel == null ||
                                logical_drive.VolumeLabel == "")
                                drive_name = "LogicalDisk" + j;
                            else
                                drive_name = logical_drive.VolumeLabel;

                            ListViewItem item = new ListViewItem(drive_name, group);
                            // lvDirectories_MouseClick copies this drive letter into
                            // PartitionName, and the scan later passes it to the file system
                            // manipulator.
                            item.Name = logical_drive.DriveLetter;

                            if (logical_drive.FileSystem == "FAT32")
                            {
                                img_index = "2";

                            }
                            else if (logical_drive.FileSystem.Contains("EXT"))
                            {
                                img_index = "2";

                            }
                            else if (logical_drive.FileSystem == "FAT")
                            {
                                img_index = "0";

                            }

                            else if (logical_drive.FileSystem == "NTFS")
                                img_index = "5";

                            // Builds the multi-line tooltip for this row; the item is new, so its
                            // tooltip text is empty before the lines are appended.
                            SetPartitionListItemAttributes(ref item, logical_drive, j, key);

                            // Detail subitems are added only outside Tile view; the designer sets
                            // Details, so they are normally present.
                            if (lvDirectories.View != View.Tile)
                            {
                                item.SubItems.Add(item_text);
                                item.SubItems.Add(logical_drive.FileSystem);
                                item.SubItems.Add(drive_space);
                                item.SubItems.Add(logical_drive.StartSector.ToString());
                                item.SubItems.Add(logical_drive.SectorCount.ToString());
                                item.SubItems.Add(logical_drive.Priority.ToString());
                            }
                            // Icon choice: drive A: gets "Floppy.png", and an encrypted partition
                            // gets "Fixedbl.png". Otherwise the key is built from the priority and
                            // the kind of disk, e.g. priority 0 on a local disk gives
                            // "Fixed0.png".
                            if (logical_drive.DriveLetter == "A:")
                                item.ImageKey = "Floppy.png";
                            else
                            {
                                if (logical_drive.Encrypted == 1)
                                    item.ImageKey = "Fixedbl.png";
                                else
                                {
                                    if (!is_disk_remote)
                                        item.ImageKey = "Fixed" + (int)logical_drive.Priority + ".png";
                                    else if (!is_serial_disk)
                                        item.ImageKey = "RFixed" + (int)logical_drive.Priority + ".png";
                                    else
                                        item.ImageKey = "SFixed" + (int)logical_drive.Priority + ".png";

                                }
                            }
                            lvDirectories.Items.Add(item);



                        }
                        catch
                        {
                            // The message is the localized MBox1Text followed by the current value
                            // of drive_name.
                            var resources = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

                            string message = resources.GetString("MBox1Text", _cultureInfo);
                            string caption = resources.GetString("MBox1Caption", _cultureInfo);
                            MessageBox.Show(message + drive_name, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An error outside the per-partition try ends the listing and keeps the rows added
                // so far.
                if (IsDebug)
                {
                }
            }
        }

        /// <summary>
        /// Sets attributes of the drives nodes in the treeview
        /// </summary>
        private void SetPartitionListItemAttributes(ref ListViewItem item,
            Partition.LogicalDrive drive, int disk_number, string disk_name)
        {
            ResourceManager resources = new System.Resources.ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

            if (item == null)
                return;

            long bps = PhysicalDrive.bytes_per_sector;
            string drive_format = "";
            string drive_name;
            long space = drive.SectorCount * bps;

            string drive_space = GetDrivePrefixFormatSize(space);

            string logicalDiskString;
            if (drive.VolumeLabel == null ||
                drive.VolumeLabel == "")
            {
                logicalDiskString = resources.GetString("toolTipLogicalDisk", _cultureInfo);
                drive_name = logicalDiskString + disk_number;
            }
            else
                drive_name = drive.VolumeLabel;

            string toolTipPhysicalDiskText = resources.GetString("toolTipPhysicalDisk", _cultureInfo);
            // Each line is appended with a leading newline, so the tooltip starts with an empty
            // line. Every call adds nine lines, and because += never clears, a second call on the
            // same item doubles them.
            item.ToolTipText += "\n" + toolTipPhysicalDiskText + disk_name;

            string toolTipDriveLetterText = resources.GetString("toolTipDriveLetter", _cultureInfo);
            item.ToolTipText += "\n" + toolTipDriveLetterText + drive.DriveLetter;

            string toolTipDriveTypeText = resources.GetString("toolTipDriveType", _cultureInfo);
            item.ToolTipText += "\n" + toolTipDriveTypeText;

            string toolTipSectorCountText = resources.GetString("toolTipSectorCount", _cultureInfo);
            // The custom format groups digits with the thread's current culture, not _cultureInfo.
            // For example, 976773168 gives "976,773,168" under an English culture, and a count of
            // zero formats as an empty string.
            item.ToolTipText += "\n" + toolTipSectorCountText + drive.SectorCount.ToString("###,###,###,###");

            string toolTipDriveNameText = resources.GetString("toolTipDriveName", _cultureInfo);
            // This line shows disk_number, the partition's index within its disk.
            item.ToolTipText += "\n" + toolTipDriveNameText + disk_number;

            string img_index = "";
            // img_index becomes "2", "0" or "5" for FAT32, FAT and NTFS and stays empty for any
            // other file system; the last tooltip line shows it.
            if (drive.FileSystem == "FAT32")
            {
                img_index = "2";

            }
            else if (drive.FileSystem == "FAT")
            {
                img_index = "0";

            }

            else if (drive.FileSystem == "NTFS")
                img_index = "5";

            string toolTipDriveFormatText = resources.GetString("toolTipDriveFormat", _cultureInfo);
            item.ToolTipText += "\n" + toolTipDriveFormatText + drive.FileSystem;

            string toolTipTotalSpaceText = resources.GetString("toolTipTotalSpace", _cultureInfo);
            item.ToolTipText += "\n" + toolTipTotalSpaceText + drive_space;

            string toolTipStartingSectorText = resources.GetString("toolTipStartingSector", _cultureInfo);
            item.ToolTipText += "\n" + toolTipStartingSectorText + drive.StartSector;

            string toolTipRootDirectoryText = resources.GetString("toolTipRootDirectory", _cultureInfo);
            item.ToolTipText += "\n" + toolTipRootDirectoryText + img_index;
        }




        /// <summary>
        /// Launches url
        /// </summary>
        /// <param name="Url"></param>
        public static void LaunchSite(string Url)
        {
            try
            {
                // Process.Start with a URL hands it to the shell, which opens it in the default
                // browser; any exception is caught, so a failed launch does not reach the caller.
                Process.Start(Url);
            }
            catch (Exception Ex)
            {
                if (IsDebug)
                {
                }
            }
        }

        /// <summary>
        /// Sets attributes of the drives nodes in the treeview
        /// </summary>
        public void SetPartitionNodeAttributes(ref TreeNode item,
            Partition.LogicalDrive drive, int disk_number, string disk_name)
        {
            // Appends the same nine tooltip lines as SetPartitionListItemAttributes, but to a
            // TreeNode; it is public, so other code holding this form can call it.
            ResourceManager resources = new System.Resources.ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

            if (item == null)
                return;

            long bps = PhysicalDrive.bytes_per_sector;
            string drive_format = "";
            string drive_name;
            long space = drive.SectorCount * bps;

            string drive_space = GetDrivePrefixFormatSize(space);

            string logicalDiskString;
            if (drive.VolumeLabel == null ||
                drive.VolumeLabel == "")
            {
                logicalDiskString = resources.GetString("toolTipLogicalDisk", _cultureInfo);
                // Unlike the list-item version, the unlabelled name here carries a leading
                // newline.
                drive_name = "\n" + logicalDiskString + disk_number;
            }
            else
                drive_name = drive.VolumeLabel;

            string toolTipPhysicalDiskText = resources.GetString("toolTipPhysicalDisk", _cultureInfo);
            item.ToolTipText += "\n" + toolTipPhysicalDiskText + disk_name;

            string toolTipDriveLetterText = resources.GetString("toolTipDriveLetter", _cultureInfo);
            item.ToolTipText += "\n" + toolTipDriveLetterText + drive.DriveLetter;

            string toolTipDriveTypeText = resources.GetString("toolTipDriveType", _cultureInfo);
            item.ToolTipText += "\n" + toolTipDriveTypeText;

            string toolTipSectorCountText = resources.GetString("toolTipSectorCount", _cultureInfo);
            item.ToolTipText += "\n" + toolTipSectorCountText + drive.SectorCount.ToString("###,###,###,###");

            string toolTipDriveNameText = resources.GetString("toolTipDriveName", _cultureInfo);
            item.ToolTipText += "\n" + toolTipDriveNameText + disk_number;

            string img_index = "";
            if (drive.FileSystem == "FAT32")
            {
                img_index = "2";

            }
            else if (drive.FileSystem == "FAT")
            {
                img_index = "0";

            }

            else if (drive.FileSystem == "NTFS")
                img_index = "5";

            string toolTipDriveFormatText = resources.GetString("toolTipDriveFormat", _cultureInfo);
            item.ToolTipText += "\n" + toolTipDriveFormatText + drive.FileSystem;

            string toolTipTotalSpaceText = resources.GetString("toolTipTotalSpace", _cultureInfo);
            item.ToolTipText += "\n" + toolTipTotalSpaceText + drive_space;

            string toolTipStartingSectorText = resources.GetString("toolTipStartingSector", _cultureInfo);
            item.ToolTipText += "\n" + toolTipStartingSectorText + drive.StartSector;

            string toolTipRootDirectoryText = resources.GetString("toolTipRootDirectory", _cultureInfo);
            item.ToolTipText += "\n" + toolTipRootDirectoryText + img_index;
        }

        /// <summary>
        /// Gets size of the drive units
        /// </summary>
        public static string GetDrivePrefixFormatSize(long size)
        {
            // The decimal values are overwritten at once, so results are always in binary units:
            // 1536 bytes give "1.5 KB", and 5,368,709,120 bytes give "5 GB".
            double KBSize = 1000;
            double MBSize = 1000000;
            double GBSize = 1000000000;

            KBSize = 1024;
            MBSize = 1048576;
            GBSize = 1073741824;
            return CalculatePrefixFormatSize(size, KBSize, MBSize, GBSize);
        }

        /// <summary>
        /// Gets size of the drive units
        /// </summary>
        public static string GetDrivePrefixFormatSizeBase2(long size)
        {
            // Returns exactly what GetDrivePrefixFormatSize returns for the same size, because it
            // uses the same 1024-based units.
            double KBSize = 1000;
            double MBSize = 1000000;
            double GBSize = 1000000000;

            KBSize = 1024;
            MBSize = 1048576;
            GBSize = 1073741824;
            return CalculatePrefixFormatSize(size, KBSize, MBSize, GBSize);
        }

        /// <summary>
        /// Gets size of the drive units
        /// </summary>
        private string GetPrefixFormatSize(long size)
        {
            // Decimal units: 1,500,000 bytes give "1.5 MB".
            double KBSize = 1000;
            double MBSize = 1000000;
            double GBSize = 1000000000;

            return CalculatePrefixFormatSize(size, KBSize, MBSize, GBSize);
        }


        /// <summary>
        /// Picks the largest unit the size reaches and divides in floating point. Anything at or
        /// above GBSize stays in GB, e.g. 2,199,023,255,552 bytes in binary units read "2048 GB".
        /// </summary>
        public static string CalculatePrefixFormatSize(long size, double KBSize, double MBSize, double GBSize)
        {
            double cp_size = 0;
            // Every branch replaces this initial text, so it never appears in the result.
            string format = " byte(s)";
            if (size < KBSize)
            {
                cp_size = size;
                format = "Bytes";
            }
            else if (size >= KBSize && size < MBSize)
            {
                cp_size = size / KBSize;
                format = "KB";
            }
            else if (size >= MBSize && size < GBSize)
            {
                cp_size = size / MBSize;
                format = "MB";
            }
            else
            {
                cp_size = size / GBSize;
                format = "GB";
            }
            // Every branch except Bytes yields at least 1, so only a zero byte count needs this
            // case, because "#.##" renders 0 as an empty string. At most two decimals are kept,
            // e.g. 1,300 bytes over 1024 give "1.27".
            string cp = cp_size == 0 ? "0" : cp_size.ToString("#.##");
            return cp + " " + format;
        }
        #endregion Methods

        #region Events

        /// <summary>
        /// Handler for form closed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmBrowser_FormClosed(object sender, FormClosedEventArgs e)
        {

        }


        private void frmBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {

            ResourceManager resources = new System.Resources.ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

            string message = resources.GetString("ExitMBoxText", _cultureInfo);
            string caption = resources.GetString("ExitMBoxCaption", _cultureInfo);

            // Cancel keeps the form open. OK kills the current process at once, so FormClosed and
            // any code after the close never run. Application.Exit from the Exit menu raises this
            // same prompt.
            if (DialogResult.Cancel == MessageBox.Show(message, caption,
                                                      MessageBoxButtons.OKCancel,
                                                      MessageBoxIcon.Warning))
                e.Cancel = true;
            else
            {
                e.Cancel = false;
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Handler for scanning button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbScanEmails_Click(object sender, EventArgs e)
        {
            // Requires a selection without "PART:" before a scan starts; the menu and context menu
            // scan handlers repeat this same check.
            if (PartitionName.IndexOf("PART:") >= 0 || PartitionName == "" || PartitionName == null)
            {
                MessageBox.Show("Please select drive properly");
            }
            else
            {
                StartEmailFindScan();
            }
        }


        /// <summary>
        /// Handler for refresh drives button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbRefreshDrives_Click(object sender, EventArgs e)
        {
            ReloadDrives();
        }

        /// <summary>
        /// Handler for repair PST button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbRepairPST_Click(object sender, EventArgs e)
        {
            // The PST, DBX and address book commands, on the toolbar and in the menu, all lead to
            // the same OpenFile flow.
            OpenFile();
        }

        /// <summary>
        /// Handler for repair DBX button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbRepairDBX_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// Handler for repair address book button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbRepairWab_Click(object sender, EventArgs e)
        {
            OpenFile();
        }
        /// <summary>
        /// Refreshes all hardware and logical drives
        /// </summary>
        private void ReloadDrives()
        {
            try
            {
                // A new PhysicalDrive is constructed before the partition data structures are
                // reset and the drive tree is rebuilt.
                PhysicalDrive pd = new PhysicalDrive();
                _ObjDT = null;

                // The old drive tree panel is removed from the tab before the new cntrlDrivesTree
                // adds its own.
                tpDrives.Controls.Clear();
                Partition.ReSetDataStructures();

                _ObjDT = new cntrlDrivesTree(this);

                tpDrives.Controls.Add(_ObjDT.scDriveInfo);
                // populate data for scan all partitions
                LoadDrives("");
                // Disables the scan and refresh commands until the next list item click enables
                // them again. The context menu's refresh item is not touched, so it stays usable.
                UpdateCommands(false);

            }
            catch (Exception Ex)
            {
                if (IsDebug)
                {
                }
            }
        }


        /// <summary>
        /// Starts finding emails in the user specified partition
        /// </summary>
        private void StartEmailFindScan()
        {
            // Reset so that, once the modal progress dialog closes, a non-null value means the
            // scan produced a controller; the dialog receives this form and can set the public
            // field.
            _ObjCntrler = null;
            frmScannProgress spfrm = null;
            frmAdvanceScannProgress frmAdvance;
            var resources = new ResourceManager("GEmailRecovery.GUI.ErrorMessagesResources.resxErrorMessage", typeof(frmBrowser).Assembly);
            // The flag picks the advanced progress dialog; that branch goes straight to
            // ShowRecoveredFiles without the controller and cancel checks below.
            if (read_disk_flag)
            {
                // The file system is resolved from the selected partition and disk names, and a
                // fresh RecoveredFiles is passed by ref so the dialog can replace it.
                _ObjFS = _ObjFSM.SetFileSystem(this.PartitionName, this._Disk_name);
                _ObjRFs = new RecoveredFiles();
                frmAdvance = new frmAdvanceScannProgress(_ObjFS, ref _ObjRFs, this.PartitionName, this._Disk_name, this, read_disk_flag);
                frmAdvance.ShowDialog();
            }
            else
            {
                _ObjFS = _ObjFSM.SetFileSystem(this.PartitionName, this._Disk_name);
                _ObjRFs = new RecoveredFiles();
                spfrm = new frmScannProgress(_ObjFS, ref _ObjRFs, this.PartitionName, this._Disk_name, this, read_disk_flag);
                spfrm.ShowDialog();
                string message = resources.GetString("errorMessage", _cultureInfo);
                string caption = resources.GetString("MBox1Caption", _cultureInfo);
                // A missing controller and a cancelled scan both show the localized errorMessage
                // and return before any results are shown.
                if (_ObjCntrler != null)
                {
                    // Hands the controller the file system that the scan used.
                    _ObjCntrler._ObjFS = _ObjFS;
                }
                else
                {
                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                if (spfrm.Canceled)
                {

                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
             }
            
          
            ShowRecoveredFiles();
        }

        /// <summary>
        /// Opens the attached file
        /// </summary>
        private void OpenFile()
        {
            // Builds a new controller from the current disk and partition names with an empty
            // third argument, replacing any controller left by a previous scan.
            _ObjCntrler = new ParentFormController(_Disk_name, _Part_name, "", read_disk_flag);
            var resources = new ResourceManager("GEmailRecovery.GUI.frmPleaseWaitResources.resxfrmPleaseWait", typeof(frmBrowser).Assembly);

            string message = resources.GetString("lblMessage.Text", _cultureInfo);
            frmPleaseWait pw = new frmPleaseWait(message, _cultureInfo);
            // If the wait form is already cancelled once constructed, its dialog is never shown
            // and the method returns.
            if (pw.bln_cancel)
                return;
            pw.ShowDialog();
            // After the dialog closes, the wizard's file list becomes the controller's list, which
            // ShowRecoveredFiles then checks.
            _ObjCntrler._FilesList = pw.wizard.filesList;
            ShowRecoveredFiles();



        }

        private void ShowRecoveredFiles()
        {
            var resources = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);
            // A null list and an empty list show the same localized no-files message and return.
            if (_ObjCntrler._FilesList == null)
            {
                string message = resources.GetString("noFileFoundMsgText", _cultureInfo);
                string caption = resources.GetString("noFileFoundMsgCaption", _cultureInfo);
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else if (_ObjCntrler._FilesList.Count == 0)
            {
                string message = resources.GetString("noFileFoundMsgText", _cultureInfo);
                string caption = resources.GetString("noFileFoundMsgCaption", _cultureInfo);
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {

                // The browser hides while the modal emails form is open and reappears after it
                // closes; the emails form shares this form's imgListSmall and culture.
                frmEmails f = new frmEmails(_ObjCntrler, imgListSmall, _cultureInfo);
                this.Hide();
                f.Activate();
                f.ShowDialog();
                this.Show();
            }
        }

        private void lvDirectories_MouseClick(object sender, MouseEventArgs e)
        {
            // A click on empty space returns null and changes nothing; a hit makes that item's
            // Name the PartitionName and enables the scan commands.
            ListViewItem item = lvDirectories.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                // Every item click switches back to the normal progress dialog.
                read_disk_flag = false;
                UpdateCommands(true);
                PartitionName = item.Name;
            }

        }




        private void cmsiReloadDrives_Click(object sender, EventArgs e)
        {
            ReloadDrives();
        }

        private void cmsiScanEmails_Click(object sender, EventArgs e)
        {
            // Same selection check as the toolbar scan button.
            if (PartitionName.IndexOf("PART:") >= 0 || PartitionName == "" || PartitionName == null)
            {
                MessageBox.Show("Please select drive properly");
            }
            else
            {
                StartEmailFindScan();
            }
        }

        public void UpdateCommands(bool value)
        {
            // One flag drives both the scan and the refresh commands; the context menu scan item
            // is shown or hidden rather than enabled.
            tsmiFindEmails.Enabled = value;
            tsbNormalScan.Enabled = value;
            cmsiScanEmails.Visible = value;
            tsmiRefreshDrives.Enabled = value;
            tsbRefreshDrives.Enabled = value;
        }



        private void tsmiFindEmails_Click(object sender, EventArgs e)
        {
            if (PartitionName.IndexOf("PART:") >= 0 || PartitionName == "" || PartitionName == null)
            {
                MessageBox.Show("Please select drive properly");
            }
            else
            {
                StartEmailFindScan();
            }
        }

        private void tsmiOutlookExpress_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        private void tsmiOfficeOutlook_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        private void tsmiAddressBookFiles_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        private void tsmiReloadDrives_Click(object sender, EventArgs e)
        {
            ReloadDrives();
        }

        private void tsmiExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void tsmiEnglishLanguage_Click(object sender, EventArgs e)
        {
            // CultureInfo("") is the invariant culture, so lookups use the neutral resources. The
            // reload rebuilds groups and tooltips, which take their text from _cultureInfo.
            _cultureInfo = new CultureInfo("");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiChineseLanguage_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("zh-chs");
            ChangeLanguage();
            ReloadDrives();
        }

        private void linkLabel1_Click(object sender, EventArgs e)
        {
            try
            {
                LaunchSite("http://www.partner.example");
            }
            catch (Exception Ex)
            {

            }
        }

        /// <summary>
        /// Follows the same three steps as the English handler: set the culture, relabel, reload
        /// the drives.
        /// </summary>
        private void tsmiSpanish_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("es");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiGerman_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("de");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiItalian_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("it");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiFrench_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("fr");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiDutch_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("nl");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiKorean_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("ko");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiJapanese_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("ja");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiPolish_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("pl");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiPourtagese_Click(object sender, EventArgs e)
        {
            // The Russian menu item is wired to this handler, which sets "ru"; the Portuguese item
            // uses tsmiPourtageseLanguage_Click with "pt".
            _cultureInfo = new CultureInfo("ru");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiArabicLanguage_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("ar");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiPourtageseLanguage_Click(object sender, EventArgs e)
        {
            _cultureInfo = new CultureInfo("pt");
            ChangeLanguage();
            ReloadDrives();
        }

        private void tsmiIndex_Click(object sender, EventArgs e)
        {
            // Both help commands, in the menu and on the toolbar, open the same support page
            // through LaunchSite.
            LaunchSite("http://www.mailtools.example/support.html");
        }
        private void LoadHelpFile()
        {
            try
            {
                // Maps the culture name to a localized help file given by a relative file name.
                // CultureInfo("") has the name "" and gets Help.chm; a name not listed opens no
                // help.
                string culture = _cultureInfo.Name;
                if (culture == "zh-chs")
                {
                    Help.ShowHelp(this, "Help-zh-chs.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "fr")
                {
                    Help.ShowHelp(this, "Help-fr.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "de")
                {
                    Help.ShowHelp(this, "Help-de.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "it")
                {
                    Help.ShowHelp(this, "Help-it.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "ru")
                {
                    Help.ShowHelp(this, "Help-ru.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "pl")
                {
                    Help.ShowHelp(this, "Help-pl.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "nl")
                {
                    Help.ShowHelp(this, "Help-nl.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "ko")
                {
                    Help.ShowHelp(this, "Help-ko.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "ja")
                {
                    Help.ShowHelp(this, "Help-ja.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "es")
                {
                    Help.ShowHelp(this, "Help-es.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "ar")
                {
                    Help.ShowHelp(this, "Help-ar.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "pt")
                {
                    Help.ShowHelp(this, "Help-pt.chm", HelpNavigator.TableOfContents);
                }
                else if (culture == "")
                {
                    Help.ShowHelp(this, "Help.chm", HelpNavigator.TableOfContents);
                }
            }
            catch (Exception ex)
            {

            }
        }
        private void tsbHelp_Click(object sender, EventArgs e)
        {
            LaunchSite("http://www.mailtools.example/support.html");
        }

        private void tsmiRegister_Click(object sender, EventArgs e)
        {
            RegisterProduct();
        }

        private void tsbRegister_Click(object sender, EventArgs e)
        {
            RegisterProduct();
        }
        private void RegisterProduct()
        {
            // After the modal registration dialog closes, CheckLicense runs again, so a newly
            // valid license hides the register commands at once.
            RegistrationForm frmRegister = new RegistrationForm(_cultureInfo);
            frmRegister.ShowDialog();
            CheckLicense();
        }

        private void ChekExpiry()
        {
            // Expiry is measured from the creation time of Uninstall.exe beside the executable.
            // With creation on day 0, the check trips on day 360 and every day after.
            string path = Path.GetDirectoryName(Application.ExecutablePath);
            path += "\\Uninstall.exe";
            DateTime creationDate = File.GetCreationTime(path);
            DateTime lastWrite = File.GetLastWriteTime(path);
            DateTime currentDate = DateTime.Now;
            DateTime CreationtimeMonth = creationDate.AddDays(360);
            if (CreationtimeMonth <= currentDate)
            {
                // Disabling the form blocks all of its controls, and UpdateCommands also turns off
                // the scan and refresh commands.
                this.Enabled = false;
                UpdateCommands(false);
                MessageBox.Show("Your key has exipred please contct our support team www.mailtools.example");
            }
        }

        private void CheckLicense()
        {
            objLicKey = new LicenseKey();
            // Only a Valid result changes anything; any other value leaves the register commands
            // visible and the title unchanged.
            if (objLicKey.IsLicensedProduct() == LicenseKey.LicenseValues.Valid)
            {
                tsbRegister.Visible = tsmiRegister.Visible = false;
                // The title becomes ProductName followed by " Registered"; the third argument has
                // no placeholder in the format and is ignored.
                this.Text = string.Format("{0} Registered", ProductName, "ZenlaVia Recovery");
            }

        }
        #endregion Events
    }
}
