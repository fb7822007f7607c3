/*
 * Runs the main window of a mail recovery tool. It lists either the physical disks or the
 * partitions of one disk in a details list, records which disk or partition the user clicked, and
 * from there starts either a scan dialog or a file-opening wait dialog; both paths hand a
 * controller holding a file list to ShowRecoveredFiles, which opens the emails form. The
 * constructor fills the icon list, registers file-system names, applies the stored culture and
 * checks the license; Load then creates the helper objects and the drive tree and lists the
 * partitions of the default disk. Every language menu item swaps the culture, reapplies the
 * resource strings and rebuilds the list. Closing asks for confirmation and then ends the whole
 * process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using VTSafety;

namespace DraneRo.GUI
{
    public partial class frmBrowser : Form
    {
        /// <summary>
        /// Machine name that LoadDisks uses when it is given a null or empty name; comparing
        /// against it decides which filter and which icon keys apply to each disk.
        /// </summary>
        public const string CurrentMachine = "localhost";


        /// <summary>
        /// Rebuilt on each CheckLicense call, so it always reflects the most recent check,
        /// including the one that follows the registration dialog.
        /// </summary>
        LicenseKey objLicKey;
        private bool blndemoversion = true;
        /// <summary>
        /// Gates the empty blocks in the catch handlers; whatever its value, caught exceptions
        /// produce no message or log from this class.
        /// </summary>
        public static bool IsDebug = false;
        public static string ProductName = "DravoTo Outlook Recovery 1.0.0";
        public static string ProductVersion = "Product Version 1.0.0";

        //Properties
        public string DiskName
        {
            get { return _Disk_name; }
            set { _Disk_name = value; }
        }
        public string PartitionName
        {
            get { return _Part_name; }
            set { _Part_name = value; }
        }

        private string _Disk_name;
        private string _Part_name;
        /// <summary>
        /// Static and shared by every user of the class: lvDirectories_MouseClick sets it to true
        /// when a disk is clicked and to false when a partition is clicked. StartEmailFindScan uses
        /// it to choose the advanced or the normal scan dialog, and OpenFile passes it to the
        /// controller.
        /// </summary>
        public static bool read_disk_flag = false; // name indicates itself

        //For now we are supporting image files and local disks
        public static string PhysicalDiskForScan;
        /// <summary>
        /// Replaced on every ReloadDrives; its scDriveInfo control is the only content of the
        /// drives tab page.
        /// </summary>
        private cntrlDrivesTree _ObjDT;
        public ListViewManager _ObjLvm;
        private FileSystemManipulator _ObjFSM;
        public Recovery.FileSystems.FileSystem _ObjFS;
        public RecoveredFiles _ObjRFs;
        public IconManager _ObjIconManager;

        //controls the child forms of once again find emails
        public OutlookRecovery.ParentFormController _ObjCntrler;
        /// <summary>
        /// Culture used for every resource lookup in this form. The language handlers replace it
        /// and ChangeLanguage stores it back through Constants.SetCultureInfo.
        /// </summary>
        public System.Globalization.CultureInfo _cultureInfo;

        /// <summary>
        /// The order matters here. InitializeComponent must run first so that imgListSmall and the
        /// menu items exist before the icon manager fills the images and ChangeLanguage sets the
        /// texts. CheckLicense runs last so its registered title and hidden Activate commands are
        /// not overwritten by later steps.
        /// </summary>
        public frmBrowser()
        {

            InitializeComponent();
            _ObjIconManager = new IconManager(this);
            _ObjIconManager.GetFileTypesAndIcons(imgListSmall);
            AddFileSystems();
            _cultureInfo = Constants.GetCultureInfo();
            ChangeLanguage();
            CheckLicense();
        }

        /// <summary>
        /// Stores the culture globally, then reads each menu, button, tab and status text from the
        /// form's resource set for that culture. Items it does not touch, such as the Arabic and
        /// Portuguese language entries and the Home item, keep their designer text.
        /// </summary>
        private void ChangeLanguage()
        {
            Constants.SetCultureInfo(_cultureInfo);
            
            // A new ResourceManager on the same base name is created in most methods of this form;
            // all of them read the strings for the current _cultureInfo.
            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

            tpDrives.Text = res.GetString("tpDrives.Text", _cultureInfo);
            tsbNormalScan.Text = res.GetString("tsbNormalScan.Text", _cultureInfo);
            tsbNormalScan.ToolTipText = res.GetString("tsbNormalScan.ToolTipText", _cultureInfo);
            tsbRefreshDrives.Text = res.GetString("tsbRefreshDrives.Text", _cultureInfo);
            tsbRefreshDrives.ToolTipText = res.GetString("tsbRefreshDrives.ToolTipText", _cultureInfo);
            tsbRepairDBX.Text = res.GetString("tsbRepairDBX.Text", _cultureInfo);
            tsbRepairDBX.ToolTipText = res.GetString("tsbRepairDBX.ToolTipText", _cultureInfo);
            tsbRepairPST.Text = res.GetString("tsbRepairPST.Text", _cultureInfo); 
            tsbRepairPST.ToolTipText = res.GetString("tsbRepairPST.ToolTipText", _cultureInfo); 
            tsbRepairWab.Text = res.GetString("tsbRepairWab.Text", _cultureInfo);
            tsbRepairWab.ToolTipText = res.GetString("tsbRepairWAB.ToolTipText", _cultureInfo);
            tsmiAddressBookFiles.Text = res.GetString("tsmiAddressBookFiles.Text", _cultureInfo);
            tsmiExit.Text = res.GetString("tsmiExit.Text", _cultureInfo);
            tsmiFindEmails.Text = res.GetString("tsmiFindEmails.Text", _cultureInfo);
            tsmiOfficeOutlook.Text = res.GetString("tsmiOfficeOutlook.Text", _cultureInfo);
            tsmiOutlookExpress.Text = res.GetString("tsmiOutlookExpress.Text", _cultureInfo);
            tsmiRefreshDrives.Text = res.GetString("tsmiRefreshDrives.Text", _cultureInfo);
            tsslStatus.Text = res.GetString("tsslStatus.Text", _cultureInfo);
            // Overwrites the static ProductVersion, so after any language switch it holds the
            // translated string and not the initial literal.
            ProductVersion = res.GetString("productVersion", _cultureInfo);
            tsmiMailRecovery.Text = res.GetString("tsmiMailRecovery.Text", _cultureInfo);
            tsmiRepair.Text = res.GetString("tsmiRepair.Text", _cultureInfo);
            tsmiLanguages.Text = res.GetString("tsmiLanguages.Text", _cultureInfo);
            // The context menu items reuse the toolbar buttons' resource keys, so their text
            // always matches the corresponding toolbar button.
            cmsiScanEmails.Text = res.GetString("tsbNormalScan.Text", _cultureInfo);
            cmsiReloadDrives.Text = res.GetString("tsbRefreshDrives.Text", _cultureInfo);
            tsmiEnglishLanguage.Text = res.GetString("tsmiEnglishLanguage.Text", _cultureInfo);
            tsmiChineseLanguage.Text = res.GetString("tsmiChineseLanguage.Text", _cultureInfo);
            tsmiFrenchLanguage.Text = res.GetString("tsmiFrenchLanguage.Text", _cultureInfo);
            tsmiGermanLanguage.Text = res.GetString("tsmiGermanLanguage.Text", _cultureInfo);
            tsmiItalianLanguage.Text = res.GetString("tsmiItalianLanguage.Text", _cultureInfo);
            tsmiRussianLanguage.Text = res.GetString("tsmiRussianLanguage.Text", _cultureInfo);
            tsmiPolishLanguage.Text = res.GetString("tsmiPolishLanguage.Text", _cultureInfo);
            tsmiDutchLanguage.Text = res.GetString("tsmiDutchLanguage.Text", _cultureInfo);
            tsmiKoreanLanguage.Text = res.GetString("tsmiKoreanLanguage.Text", _cultureInfo);
            tsmiJapaneseLanguage.Text = res.GetString("tsmiJapaneseLanguage.Text", _cultureInfo);
            tsmiSpanishLanguage.Text = res.GetString("tsmiSpanishLanguage.Text", _cultureInfo);
            tsmiHelp.Text = res.GetString("tsmiHelp.Text", _cultureInfo);
            tsmiIndex.Text = res.GetString("tsmiIndex.Text", _cultureInfo);
            tsbHelp.Text = res.GetString("tsbHelp.Text", _cultureInfo);
            // The Activate menu item takes the toolbar button's tooltip key, not a key of its own.
            tsmiRegister.Text = res.GetString("tsbRegister.ToolTipText", _cultureInfo);
            tsbRegister.Text = res.GetString("tsbRegister.Text", _cultureInfo);
        }

        /// <summary>
        /// Runs after the constructor. InitializeObjects must come before LoadDrives because
        /// LoadDrives calls _ObjLvm.AddDriveColumns. If _ObjLvm were still null, the exception
        /// would be swallowed and the list would stay empty.
        /// </summary>
        private void frmBrowser_Load(object sender, EventArgs e)
        {
            string StartPath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            // StartPath is computed and not used afterwards.
            InitializeObjects();
            //Othrewise there will be runtime exception for thread-cross calls
            CheckForIllegalCrossThreadCalls = false;

            // The drive tree receives this form, and its scDriveInfo panel is placed on the drives
            // tab.
            _ObjDT = new cntrlDrivesTree(this);
            tpDrives.Controls.Add(_ObjDT.scDriveInfo);

            //loads the drives on start up
            LoadDrives(string.Empty);
        }

        /// <summary>
        /// adds the supported file sytems to a list so that images going to be generated
        /// from different file systems can be distinguished
        /// </summary>
        private void AddFileSystems()
        {
            // SupportedFileSystems is static, so each construction of a frmBrowser appends all
            // twelve names again.
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("NTFS");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("FAT12");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("FAT16");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("FAT32");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("FAT");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("Unknown");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("Encrypted");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("EXT2");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("EXT3");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("EXT4");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("JFS");
            Recovery.FileSystems.FileSystem.SupportedFileSystems.Add("REISERFS");
        }

        /// <summary>
        /// Creates the file-system setter used by StartEmailFindScan, the list manager bound to
        /// lvDirectories, and an initial empty RecoveredFiles that each scan replaces.
        /// </summary>
        private void InitializeObjects()
        {
            _ObjFSM = new FileSystemManipulator();
            _ObjLvm = new ListViewManager(this.lvDirectories);
            _ObjRFs = new RecoveredFiles();
        }

        /// <summary>
        /// loads all physical disk in to the current machine
        /// </summary>
        /// <param name="machine_name"></param>
        public void LoadDisks(string machine_name)
        {
            // Both null and empty fall back to the local machine.
            if (machine_name == null || machine_name == System.String.Empty)
                machine_name = CurrentMachine;
            try
            {

                lvDirectories.Items.Clear();
                lvDirectories.Groups.Clear();

                _ObjLvm.AddDiskColumns(this);

                // All disks of one machine go into a single group whose header comes from
                // Machine.GetMachineString.
                ListViewGroup lvGroup = new ListViewGroup(Recovery.FileSystems.Machine.GetMachineString(machine_name));

                // Add the above list view group to the ListView
                lvDirectories.Groups.Add(lvGroup);
                for (int i = 0; i < Recovery.PhysicalMedia.PhysicalDrive.PhysicalDrives.Count; i++)
                {
                    string key = Recovery.PhysicalMedia.PhysicalDrive.PhysicalDrives.GetKey(i).ToString();
                    // For a remote machine, only keys that start with that machine's name are
                    // listed. For the local machine, a key is kept if it contains "img" or starts
                    // with "PHYSICALDRIVE". For example, "PHYSICALDRIVE0" is kept and "X1" is
                    // skipped.
                    if (machine_name != CurrentMachine)
                    {
                        if (key.IndexOf(machine_name) != 0)
                            continue;
                    }
                    else
                        if (!key.Contains("img") && key.IndexOf("PHYSICALDRIVE") != 0)
                            continue;

                    //Now we have remote disks as well so we need to check that
                    bool blnIsRemote = Recovery.PhysicalMedia.PhysicalDrive.IsRemoteDisk(key);
                    bool blnIsOverSerial = Recovery.PhysicalMedia.PhysicalDrive.IsDiskOverSerial(key);

                    // Serial is checked after remote, so a disk that reports both is labelled
                    // Serial.
                    String remoteDisk = "local machine";
                    if (blnIsRemote) remoteDisk = "Network";
                    if (blnIsOverSerial) remoteDisk = "Serial";

                    Recovery.PhysicalMedia.PhysicalDrive.DriveInfo _objMasterDriveInfo = (Recovery.PhysicalMedia.PhysicalDrive.DriveInfo)Recovery.PhysicalMedia.PhysicalDrive.PhysicalDrives[key];
                    ListViewItem item = new ListViewItem(key);
                    item.Name = key;
                    item.SubItems.Add(_objMasterDriveInfo.Model);
                    item.SubItems.Add(_objMasterDriveInfo.SerialNumber);
                    item.SubItems.Add(Recovery.PhysicalMedia.PhysicalDrive.CalculatePrefixFormatSize(_objMasterDriveInfo.Size, 1000d));
                    item.SubItems.Add(_objMasterDriveInfo.SectorCount.ToString());
                    item.SubItems.Add(_objMasterDriveInfo.Cylinders.ToString());
                    item.SubItems.Add(_objMasterDriveInfo.Heads.ToString());
                    item.SubItems.Add(_objMasterDriveInfo.SecPerTrack.ToString());
                    item.SubItems.Add(remoteDisk);
                    // Local disks get the image-file icon or the plain physical icon; remote ones
                    // get the serial or the network variant. All four keys exist in imgListSmall
                    // after InitializeComponent.
                    if (machine_name == CurrentMachine)
                    {
                        bool blnIsFileImage = Recovery.PhysicalMedia.PhysicalDrive.IsDiskFromImageFile(key);
                        if (blnIsFileImage)
                            item.ImageKey = "IPhysical.png";
                        else
                            item.ImageKey = "Physical.png";
                    }
                    else
                        if (blnIsOverSerial)
                            item.ImageKey = "SPhysical.png";
                        else
                            item.ImageKey = "RPhysical.png";

                    lvDirectories.Items.Add(item);


                    // The group is assigned after the item is added to the list, which ListView
                    // accepts because the group is already in lvDirectories.Groups.
                    item.Group = lvGroup;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the listing silently and leaves the rows added so far in
                // place.
                if (IsDebug)
                {
                }
            }
        }

        /// <summary>
        /// loads the system drives
        /// </summary>
        /// <param name="physical_disk"></param>
        public void LoadDrives(string physical_disk)
        {
            // Null or empty asks PhysicalDrive for its first default disk, which is what Load and
            // ReloadDrives rely on.
            if (physical_disk == null || physical_disk == System.String.Empty)
                physical_disk = Recovery.PhysicalMedia.PhysicalDrive.GetFirstDefaultDisk();

            try
            {

                lvDirectories.Items.Clear();
                lvDirectories.Groups.Clear();

                _ObjLvm.AddDriveColumns(this);
                string fs_lover = "";

                String volume_label = "";
                String drive_label = "";

                string _frm_title;
                //********The reason for this loop is to get the master partition that is 
                //********currently being brebzed and act on it.

                for (int t = 0; t < Recovery.Partitions.Partition.MasterPartitionTable.Count; t++)
                {
                    string key = Recovery.Partitions.Partition.MasterPartitionTable.GetKey(t).ToString();
                    // Only the table whose key equals physical_disk is processed, so at most one
                    // group is ever built. Its Name is the disk key, which
                    // lvDirectories_MouseClick later reads back as DiskName.
                    if (key != physical_disk) continue;

                    //Now we have remote disks as well so we need to check that
                    bool blnIsRemote = Recovery.PhysicalMedia.PhysicalDrive.IsRemoteDisk(key);
                    bool blnIsOverSerial = Recovery.PhysicalMedia.PhysicalDrive.IsDiskOverSerial(key);

                    //Get all the info form the classes to form this string to give immediate info to the user
                    Recovery.PhysicalMedia.PhysicalDrive.DriveInfo _objMasterDriveInfo;
                    _objMasterDriveInfo = new Recovery.PhysicalMedia.PhysicalDrive.DriveInfo();
                    _objMasterDriveInfo = (Recovery.PhysicalMedia.PhysicalDrive.DriveInfo)Recovery.PhysicalMedia.PhysicalDrive.PhysicalDrives[key];
                    String physicalDiskName = _objMasterDriveInfo.Model + "]";
                    // The group header uses decimal units (1000-based), while partition sizes
                    // below use 1024-based units. For example, 1500000000 bytes shows as "1.5 GB"
                    // in the header, but the same size as a partition shows as "1.4 GB".
                    _frm_title = _objMasterDriveInfo.Model + "(" + _objMasterDriveInfo.SerialNumber + "): " + key + " : " + CalculatePrefixFormatSize(_objMasterDriveInfo.Size, 1000, 1000000, 1000000000);
                    SortedList partition_table = (SortedList)Recovery.Partitions.Partition.MasterPartitionTable[key];
                    Recovery.Partitions.Partition.LogicalDrive _ObjTreeNodeTag;
                    _ObjTreeNodeTag = new Recovery.Partitions.Partition.LogicalDrive();
                    ListViewGroup physicalDrive = new ListViewGroup(key, _frm_title);
                    lvDirectories.Groups.Add(physicalDrive);
                    // Each partition's byte size is SectorCount times this per-sector size. With
                    // 512 bytes per sector, 2048 sectors give 1048576 bytes, which is shown as "1
                    // MB".
                    long ulSectorSize = Recovery.PhysicalMedia.PhysicalDrive.bytes_per_sector;

                    //FOR EACH PARTITION TABLE OF THE ENUMERATED DRIVE
                    String driveType = "";
                    for (int c = 0; c < partition_table.Count; c++)
                    {
                        try
                        {


                            _ObjTreeNodeTag = (Recovery.Partitions.Partition.LogicalDrive)partition_table[partition_table.GetKey(c)];
                            // Partitions whose file system fails FileSystem.IsValidFileSystem are
                            // skipped without a row. The names registered in AddFileSystems are
                            // added to the static list in the constructor, before Load reaches
                            // this loop.
                            if (!Recovery.FileSystems.FileSystem.IsValidFileSystem(_ObjTreeNodeTag.FileSystem))
                                continue;//exbezt out of the loop for improperly formed and invalid drives and partitions. which otherwise lead to crash
                            #region backed
                            long driveSize = _ObjTreeNodeTag.SectorCount * ulSectorSize;
                            driveType = GetDrivePrefixFormatSize(driveSize);
                            drive_label = " (" + _ObjTreeNodeTag.DriveLetter + ")";

                            // Unlabelled partitions are named from their index in the table. For
                            // example, the third entry (c = 2) becomes "LogicalDisk2".
                            if (_ObjTreeNodeTag.VolumeLabel == null || _ObjTreeNodeTag.VolumeLabel == "")
                                volume_label = "LogicalDisk" + c;
                            else
                                volume_label = _ObjTreeNodeTag.VolumeLabel;
                            ListViewItem item = new ListViewItem(volume_label, physicalDrive);
                            // The drive letter becomes the item's Name; lvDirectories_MouseClick
                            // stores it as PartitionName, and StartEmailFindScan passes it to
                            // SetFileSystem.
                            item.Name = _ObjTreeNodeTag.DriveLetter;
                            if (_ObjTreeNodeTag.FileSystem == "FAT32")
                            {
                                fs_lover = "2";
                            }
                            else if (_ObjTreeNodeTag.FileSystem.Contains("EXT"))
                            {
                                fs_lover = "2";
                            }
                            else if (_ObjTreeNodeTag.FileSystem == "FAT")
                                fs_lover = "0";
                            else if (_ObjTreeNodeTag.FileSystem == "NTFS")
                                fs_lover = "5";

                            // The item is passed by ref, but the method only appends to its
                            // tooltip and does not replace the reference.
                            SetPartitionListItemAttributes(ref item, _ObjTreeNodeTag, c, key);
                            // The designer sets the view to Details, so the extra columns are
                            // normally filled in the order that AddDriveColumns is expected to
                            // define.
                            if (lvDirectories.View != View.Tile)
                            {
                                item.SubItems.Add(drive_label);
                                item.SubItems.Add(_ObjTreeNodeTag.FileSystem);
                                item.SubItems.Add(driveType);
                                item.SubItems.Add(_ObjTreeNodeTag.StartSector.ToString());
                                item.SubItems.Add(_ObjTreeNodeTag.SectorCount.ToString());
                                item.SubItems.Add(_ObjTreeNodeTag.Priority.ToString());
                            }

                            // Drive A: takes the floppy icon and encrypted partitions take the
                            // locked icon. Otherwise the key is built from the Priority value, so
                            // priority 1 gives "Fixed1.png", "RFixed1.png" or "SFixed1.png".
                            // imgListSmall holds these keys for priorities 0 to 2.
                            if (_ObjTreeNodeTag.DriveLetter == "A:")
                                item.ImageKey = "Floppy.png";
                            else
                            {
                                if (_ObjTreeNodeTag.Encrypted == 1)
                                    item.ImageKey = "Fixedbl.png";
                                else
                                {
                                    if (!blnIsRemote)
                                        item.ImageKey = "Fixed" + (int)_ObjTreeNodeTag.Priority + ".png";
                                    else
                                        if (!blnIsOverSerial)
                                            item.ImageKey = "RFixed" + (int)_ObjTreeNodeTag.Priority + ".png";
                                        else
                                            item.ImageKey = "SFixed" + (int)_ObjTreeNodeTag.Priority + ".png";
                                }
                            }

                            lvDirectories.Items.Add(item);
#endregion
                        }
                        catch
                        {
                            // Reports a failure for this one partition and then continues with the
                            // next one. volume_label holds this partition's label, or the previous
                            // one's if the failure happened before the label was set.
                            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);
                            string _MsgBoxTxt1 = res.GetString("MBox1Text", _cultureInfo);
                            string _MsgBoxCap1 = res.GetString("MBox1Caption", _cultureInfo);
                            MessageBox.Show(_MsgBoxTxt1 + volume_label, _MsgBoxCap1, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);


                        }


                    }

                }
            }
            catch (Exception ex)
            {
                if (IsDebug)
                {
                }
            }
        }

        /// <summary>
        /// Appends one "\n"-prefixed tooltip line per property, so the tooltip text starts with a
        /// newline. disk_number is the partition's index in its table, not a disk index.
        /// </summary>
        private void SetPartitionListItemAttributes(ref ListViewItem item, Recovery.Partitions.Partition.LogicalDrive drive, int disk_number, string disk_name)
        {
            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);
            if (item == null)
                return;
            long ulVolSectorSize = Recovery.PhysicalMedia.PhysicalDrive.bytes_per_sector;
            String fs_lover = "";
            String volume_name;
            long ulClusterSize = drive.SectorCount * ulVolSectorSize;
            String disk_size = GetDrivePrefixFormatSize(ulClusterSize);

            if (drive.VolumeLabel == null || drive.VolumeLabel == "")
            {
                string _ToolTipText1 = res.GetString("toolTipLogicalDisk", _cultureInfo);
                volume_name = _ToolTipText1 + disk_number;
            }
            else
                volume_name = drive.VolumeLabel;

            string _ToolTipText2 = res.GetString("toolTipPhysicalDisk", _cultureInfo);
            // The resource strings act as prefixes and the values are concatenated directly after
            // them, without a separator.
            item.ToolTipText += "\n" + _ToolTipText2 + disk_name;

            string _ToolTipText3 = res.GetString("toolTipDriveLetter", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText3 + drive.DriveLetter;

            string _ToolTipText4 = res.GetString("toolTipDriveType", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText4;

            string _ToolTipText5 = res.GetString("toolTipSectorCount", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText5 + drive.SectorCount.ToString("###,###,###,###");

            string _ToolTipText6 = res.GetString("toolTipDriveName", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText6 + disk_number;

            // Maps FAT32 to "2", FAT to "0" and NTFS to "5"; any other file system leaves the last
            // tooltip value empty.
            if (drive.FileSystem == "FAT32")
            {
                fs_lover = "2";
            }
            else if (drive.FileSystem == "FAT")
                fs_lover = "0";
            else if (drive.FileSystem == "NTFS")
                fs_lover = "5";

            string _ToolTipText7 = res.GetString("toolTipDriveFormat", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText7 + drive.FileSystem;

            string _ToolTipText8 = res.GetString("toolTipTotalSpace", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText8 + disk_size;

            string _ToolTipText9 = res.GetString("toolTipStartingSector", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText9 + drive.StartSector;

            string _ToolTipText10 = res.GetString("toolTipRootDirectory", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText10 + fs_lover;

        }

        /// <summary>
        /// Hands the string to Process.Start, which opens it through the shell; any exception is
        /// swallowed, so a failure shows nothing to the user.
        /// </summary>
        public static void LaunchSite(string Url)
        {
            try
            {
                Process.Start(Url);
            }
            catch (System.Exception ex)
            {

                if (IsDebug)
                {

                }
            }
        }

        /// <summary>
        /// Builds the same tooltip lines as SetPartitionListItemAttributes, but for a TreeNode. Its
        /// checks and mapping match that method, so a change to one usually needs the same change
        /// in the other.
        /// </summary>
        public void SetPartitionNodeAttributes(ref TreeNode item, Recovery.Partitions.Partition.LogicalDrive drive, int disk_number, string disk_name)
        {
            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);
            if (item == null)
                return;
            long ulVolSectorSize = Recovery.PhysicalMedia.PhysicalDrive.bytes_per_sector;
            String fs_lover = "";
            String volume_name;
            long ulClusterSize = drive.SectorCount * ulVolSectorSize;
            String disk_size = GetDrivePrefixFormatSize(ulClusterSize);

            if (drive.VolumeLabel == null || drive.VolumeLabel == "")
            {
                string _ToolTipText1 = res.GetString("toolTipLogicalDisk", _cultureInfo);
                volume_name = "\n" + _ToolTipText1 + disk_number;
            }
            else
                volume_name = drive.VolumeLabel;

            string _ToolTipText2 = res.GetString("toolTipPhysicalDisk", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText2 + disk_name;
            
            string _ToolTipText3 = res.GetString("toolTipDriveLetter", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText3 + drive.DriveLetter;
            
            string _ToolTipText4 = res.GetString("toolTipDriveType", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText4;
            
            string _ToolTipText5 = res.GetString("toolTipSectorCount", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText5 + drive.SectorCount.ToString("###,###,###,###");

            string _ToolTipText6 = res.GetString("toolTipDriveName", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText6 + disk_number;

            if (drive.FileSystem == "FAT32")
            {
                fs_lover = "2";
            }
            else if (drive.FileSystem == "FAT")
                fs_lover = "0";
            else if (drive.FileSystem == "NTFS")
                fs_lover = "5";

            string _ToolTipText7 = res.GetString("toolTipDriveFormat", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText7 + drive.FileSystem;

            string _ToolTipText8 = res.GetString("toolTipTotalSpace", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText8 + disk_size;

            string _ToolTipText9 = res.GetString("toolTipStartingSector", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText9 + drive.StartSector;

            string _ToolTipText10 = res.GetString("toolTipRootDirectory", _cultureInfo);
            item.ToolTipText += "\n" + _ToolTipText10 + fs_lover;
        }

        /// <summary>
        /// calculates and returns the prefix format of a bye size
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static string GetDrivePrefixFormatSize(long size)
        {
            // Uses 1024-based units. GetDrivePrefixFormatSizeBase2 below produces the same
            // results.
            double KB = 1024;
            double MB = 1048576;
            double GB = 1073741824;


            return CalculatePrefixFormatSize(size, KB, MB, GB);
        }
        public static string GetDrivePrefixFormatSizeBase2(long size)
        {
            double KB = 1024;
            double MB = 1048576;
            double GB = 1073741824;
            return CalculatePrefixFormatSize(size, KB, MB, GB);
        }
        /// <summary>
        /// Uses decimal units. For example, 1500000 bytes gives 1.5 MB here and "1.43 MB" through
        /// the 1024-based helpers.
        /// </summary>
        private string GetPrefixFormatSize(long size)
        {
            double KB = 1000;
            double MB = 1000000;
            double GB = 1000000000;

            return CalculatePrefixFormatSize(size, KB, MB, GB);
        }




        /// <summary>
        /// Picks the largest unit that is not larger than the size and divides by it. With
        /// 1024-based units, 1536 gives "1.5 KB", 1000 stays "1000 Bytes", and 3221225472 gives "3
        /// GB". Sizes of a GB or more always stay in GB, so very large values show as many GB.
        /// </summary>
        public static string CalculatePrefixFormatSize(long size, double KBSize, double MBSize, double GBSize)
        {
            double size_int = 0;

            String _new_size = " byte(s)";

            // A negative size also falls into this branch and is shown as-is in Bytes.
            if (size < KBSize)
            {
                size_int = size;
                _new_size = "Bytes";
            }
            else if (size >= KBSize && size < MBSize)
            {
                size_int = size / KBSize;
                _new_size = "KB";
            }
            else
                if (size >= MBSize && size < GBSize)
                {
                    size_int = size / MBSize;
                    _new_size = "MB";
                }
                else
                {
                    size_int = size / GBSize;
                    _new_size = "GB";
                }

            // The "#.##" format rounds to two decimals and drops trailing zeros; it would print an
            // empty string for zero, so zero is written out explicitly as "0".
            string formated_size = size_int == 0 ? "0" : size_int.ToString("#.##");
            String _final_size = formated_size + " " + _new_size;

            return _final_size;
        }

        private void frmBrowser_FormClosed(object sender, FormClosedEventArgs e)
        {

        }
        /// <summary>
        /// Both the Exit menu item (through Application.Exit) and the window's close button reach
        /// this handler. Cancel keeps the window open; OK ends the process at once, so FormClosed
        /// and any later cleanup do not run.
        /// </summary>
        private void frmBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

            string _ExitMBoxText = res.GetString("ExitMBoxText", _cultureInfo);
            string _ExitMBoxCaption = res.GetString("ExitMBoxCaption", _cultureInfo);

            if (DialogResult.Cancel == MessageBox.Show(_ExitMBoxText, _ExitMBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                e.Cancel = true;
            else
            {
                e.Cancel = false;

                // The kill goes to this process only, even if several copies are running.
                Process.GetCurrentProcess().Kill();

            }
        }

        private void tsbScanEmails_Click(object sender, EventArgs e)
        {
            StartEmailFindScan();
        }

        private void tsbRefreshDrives_Click(object sender, EventArgs e)
        {
            ReloadDrives();
        }

        private void tsbRepairPST_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        private void tsbRepairDBX_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

        private void tsbRepairWab_Click(object sender, EventArgs e)
        {
            OpenFile();
        }

         
        /// <summary>
        /// Rebuilds the drive tree and the partition list from fresh data, then disables the scan
        /// and refresh commands. The toolbar and menu refresh commands stay disabled until a list
        /// item is clicked, but the context-menu refresh is not affected by UpdateCommands and
        /// stays available.
        /// </summary>
        void ReloadDrives()
        {
            try
            {


                // A new PhysicalDrive instance is created before the partition tables are reset
                // and the list is rebuilt; _ObjPC is not used afterwards.
                Recovery.PhysicalMedia.PhysicalDrive _ObjPC = new Recovery.PhysicalMedia.PhysicalDrive();
                _ObjDT = null;
                tpDrives.Controls.Clear();
                Recovery.Partitions.Partition.ReSetDataStructures();

                _ObjDT = new cntrlDrivesTree(this);
                tpDrives.Controls.Add(_ObjDT.scDriveInfo);
                LoadDrives(string.Empty);
                UpdateCommands(false);


            }
            catch (Exception ex)
            {

                if (IsDebug)
                {
                }
            }
        }

        /// <summary>
        ///starts the find emails based on the options passed
        /// </summary>
        void StartEmailFindScan()
        {
            // Cleared first so that a controller left from an earlier scan or from OpenFile cannot
            // be mistaken for this scan's result. Nothing in this method assigns it, so it is
            // non-null afterwards only if something set it while the dialog ran.
            _ObjCntrler = null;
            frmScannProgress frm = null;
            frmAdvanceScannProgress ex;
            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.ErrorMessagesResources.resxErrorMessage", typeof(frmBrowser).Assembly);

            // When a whole disk was clicked, the advanced dialog runs and its result goes straight
            // to ShowRecoveredFiles, without the controller and cancel checks of the partition
            // path.
            if (read_disk_flag)
            {
                _ObjFS = _ObjFSM.SetFileSystem(PartitionName, _Disk_name);

                //if we are reloading the recovery then create a new recoveredfile recovery object
                _ObjRFs = new RecoveredFiles();
                ex = new frmAdvanceScannProgress(_ObjFS, ref _ObjRFs, PartitionName, _Disk_name, this, read_disk_flag);
                ex.ShowDialog();
            }
            else
            { 
            // Each scan gets a file system for the recorded partition and disk and a fresh
            // RecoveredFiles, which the dialog receives by ref.
            _ObjFS = _ObjFSM.SetFileSystem(PartitionName, _Disk_name);

            //if we are reloading the recovery then create a new recoveredfile recovery object
            _ObjRFs = new RecoveredFiles();
            frm = new frmScannProgress(_ObjFS, ref _ObjRFs, PartitionName, _Disk_name, this, read_disk_flag);
            frm.ShowDialog();
           
            string _errorMessage = res.GetString("errorMessage", _cultureInfo);
            string _MsgBoxCaption = res.GetString("MBox1Caption", _cultureInfo);

            // On success, the controller receives the file system used for this scan; a missing
            // controller is reported with the error message, and the method returns.
            if (_ObjCntrler != null)
            {
                _ObjCntrler._ObjFS = _ObjFS;
            }
            else
            {
                MessageBox.Show(_errorMessage, _MsgBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }
            // A cancelled scan shows the same error message and skips the results form.
            if (frm.Canceled)
            {
                MessageBox.Show(_errorMessage, _MsgBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }
        }
            

            ShowRecoveredFiles();

        }

        /// <summary>
        /// Shared by all repair buttons and repair menu items. It builds a controller for the
        /// current selection with an empty third argument, runs the wait dialog, copies the dialog
        /// wizard's file list into the controller and shows the results.
        /// </summary>
        void OpenFile()
        {
            _ObjCntrler = new OutlookRecovery.ParentFormController(_Disk_name, _Part_name, "", read_disk_flag);

            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.frmPleaseWaitResources.resxfrmPleaseWait", typeof(frmBrowser).Assembly);
            string _ToolTipText1 = res.GetString("lblMessage.Text", _cultureInfo);

            // bln_cancel is read before ShowDialog, so this check sees only the state the dialog
            // had right after construction.
            frmPleaseWait scanning_proggress = new frmPleaseWait(_ToolTipText1, _cultureInfo);

            //within the scanning, check if it was cancelled
            if (scanning_proggress.bln_cancel)
                return;
            scanning_proggress.ShowDialog();


            _ObjCntrler._FilesList = scanning_proggress.wizard.filesList;
            ShowRecoveredFiles();


        }

        /// <summary>
        /// A null list and an empty list both lead to the same "no files found" message. Otherwise
        /// this form is hidden while the emails form runs modally and is shown again when that form
        /// closes. The method needs _ObjCntrler to be set before it is called.
        /// </summary>
        void ShowRecoveredFiles()
        {
            ResourceManager res = new ResourceManager("GEmailRecovery.GUI.frmBrowserResources.resxfrmBrowser", typeof(frmBrowser).Assembly);

            if (_ObjCntrler._FilesList == null)
            {
                string _ToolTipText1 = res.GetString("noFileFoundMsgText", _cultureInfo);
                string _ToolTipText2 = res.GetString("noFileFoundMsgCaption", _cultureInfo);

                MessageBox.Show(_ToolTipText1, _ToolTipText2, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
        if (_ObjCntrler._FilesList.Count == 0)
            {
                string _ToolTipText1 = res.GetString("noFileFoundMsgText", _cultureInfo);
                string _ToolTipText2 = res.GetString("noFileFoundMsgCaption", _cultureInfo);


                MessageBox.Show(_ToolTipText1, _ToolTipText2, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                OutlookRecovery.GUI.frmEmails frm = new OutlookRecovery.GUI.frmEmails(_ObjCntrler, imgListSmall, _cultureInfo);
                this.Hide();
                frm.Activate();
                frm.ShowDialog();
                this.Show();
            }
        }





        /// <summary>
        /// A click on an empty area leaves the current selection and command state as they are. A
        /// click on a partition switches back to normal scan mode and records that item's name,
        /// which is the drive letter, as the partition, on the disk its group lists; a click on a
        /// disk (the list shows disks) selects that disk for a whole-disk scan.
        /// </summary>
        private void lvDirectories_MouseClick(object sender, MouseEventArgs e)
        {
            ListViewItem _ObjLvi = lvDirectories.GetItemAt(e.X, e.Y);
            if (_ObjLvi != null)
            {
                read_disk_flag = ListViewManager.ViewMode == ListViewManager.Mode.Disks;
                UpdateCommands(true);
                if (read_disk_flag)
                    DiskName = _ObjLvi.Name;
                else
                {
                    DiskName = _ObjLvi.Group.Name;
                    PartitionName = _ObjLvi.Name;
                }

            }

        }

        private void cmsiReloadDrives_Click(object sender, EventArgs e)
        {
            ReloadDrives();
        }

        private void cmsiScanEmails_Click(object sender, EventArgs e)
        {
            StartEmailFindScan();
        }

        /// <summary>
        /// One flag drives both the scan commands and the toolbar and menu refresh commands. The
        /// scan entry in the context menu is hidden, not disabled.
        /// </summary>
        public void UpdateCommands(bool value)
        {
            tsmiFindEmails.Enabled = value;
            tsbNormalScan.Enabled = value;
            cmsiScanEmails.Visible = value;

            tsmiRefreshDrives.Enabled = value;
            tsbRefreshDrives.Enabled = value;


        }

        private void tsmiFindEmails_Click(object sender, EventArgs e)
        {
            StartEmailFindScan();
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

        /// <summary>
        /// Goes through FormClosing, so the user is asked for confirmation here as well.
        /// </summary>
        private void tsmiExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// The language handlers all follow the same steps: set the culture, reapply the strings,
        /// then reload the drives so that group headers and tooltips are rebuilt in the new
        /// language. Reloading also disables the scan commands until the next click. English uses
        /// the invariant culture, whose Name is empty.
        /// </summary>
        private void tsmiEnglishLanguage_Click(object sender, EventArgs e)
        {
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
                LaunchSite("http://www.partner-site.example");
            }
            catch (System.Exception ex)
            {
            }
        }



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

        /// <summary>
        /// This handler sets Russian ("ru"); the Russian menu item is wired to it.
        /// </summary>
        private void tsmiPourtagese_Click(object sender, EventArgs e)
        {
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
            LaunchSite("http://www.dravoto.com/support.html");
        }

        /// <summary>
        /// Picks a compiled help file by exact, case-sensitive comparison with the culture name. A
        /// name that matches no branch opens nothing, and any error from Help.ShowHelp is
        /// swallowed.
        /// </summary>
        void LoadHelpFile()
        {

            try
            {
                string local = _cultureInfo.Name;
                if (local == "zh-chs")
                {
                    Help.ShowHelp(this, "Help-zh-chs.chm", HelpNavigator.TableOfContents);
                }
                else if (local == "fr")
                {
                    Help.ShowHelp(this, "Help-fr.chm", HelpNavigator.TableOfContents);
                }
                else if (local == "de")
                {
                    Help.ShowHelp(this, "Help-de.chm", HelpNavigator.TableOfContents);
                }
                else if (local == "it")
                {
                    Help.ShowHelp(this, "Help-it.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "ru")
                {
                    Help.ShowHelp(this, "Help-ru.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "pl")
                {
                    Help.ShowHelp(this, "Help-pl.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "nl")
                {
                    Help.ShowHelp(this, "Help-nl.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "ko")
                {
                    Help.ShowHelp(this, "Help-ko.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "ja")
                {
                    Help.ShowHelp(this, "Help-ja.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "es")
                {
                    Help.ShowHelp(this, "Help-es.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "ar")
                {
                    Help.ShowHelp(this, "Help-ar.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "pt")
                {
                    Help.ShowHelp(this, "Help-pt.chm", HelpNavigator.TableOfContents);

                }
                else if (local == "")
                {
                    Help.ShowHelp(this, "Help.chm", HelpNavigator.TableOfContents);

                }
            }
            catch
            {
            }

        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            LaunchSite("http://www.dravoto.com/support.html");
        }

        private void tsmiRegister_Click(object sender, EventArgs e)
        {
            RegisterProduct();
        }

        private void tsbRegister_Click(object sender, EventArgs e)
        {
            RegisterProduct();
        }

        /// <summary>
        /// The license is checked again after the registration dialog closes, so a successful
        /// activation takes effect without a restart.
        /// </summary>
        void RegisterProduct()
        {
            RegistrationForm frm = new RegistrationForm(_cultureInfo);
            frm.ShowDialog();
            CheckLicense();
        }

        /// <summary>
        /// Only the Lic_OK result changes anything: it hides both Activate commands, marks the
        /// title as registered and runs the expiry check. Any other result leaves the form as it
        /// is.
        /// </summary>
        void CheckLicense()
        {
            objLicKey = new LicenseKey();

            if (objLicKey.IsLicensedProduct() == LicenseKey.LicenseValues.Lic_OK)
            {
                this.tsbRegister.Visible = this.tsmiRegister.Visible = false;
                // The format string has only {0}, so the title becomes ProductName followed by "
                // Registered"; the extra argument does not appear.
                this.Text = string.Format("{0} Registered", ProductName, "DravoTo");
                ChekExpiry();

            }
            else
            {
            }
        }
        /// <summary>
        /// Writes the current time to log.txt in the executable's folder. CreateText truncates an
        /// existing file, so both branches leave a file holding a single timestamp; logpath is not
        /// used.
        /// </summary>
        void createLogFiles()
        {

            string StartPath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            StartPath += "\\log.txt";
            string logpath = StartPath + "\\log.txt";

            if (!System.IO.File.Exists(StartPath))
            {
                using (System.IO.StreamWriter sw = System.IO.File.CreateText(StartPath))
                {
                    sw.WriteLine(DateTime.Now);
                }
            }
            else
                if (System.IO.File.Exists(StartPath))
                {
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(StartPath))
                    {
                        sw.WriteLine(DateTime.Now);
                        sw.Close();
                    }
                }





        }
        /// <summary>
        /// Expiry is measured from the creation time of Uninstall.exe in the executable's folder.
        /// Once 360 days have passed, the form is disabled. If that file is missing,
        /// File.GetCreationTime returns a far-past time, so the check disables the form.
        /// </summary>
        void ChekExpiry()
        {
            String sSecurePath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath),
                                  "Uninstall.exe");
            DateTime dt = System.IO.File.GetCreationTime(sSecurePath);
            DateTime dt1 = System.IO.File.GetLastWriteTime(sSecurePath);

            DateTime getCurrentDate = System.DateTime.Now;

            // For example, a file created 400 days ago gives a limit 40 days in the past, so the
            // comparison below is true and the form is locked.
            DateTime dt2 = dt.AddDays(360);

            if (dt2 <= getCurrentDate)
            {
                // Disabling the whole form blocks all input, including the commands that
                // UpdateCommands would otherwise enable later.
                this.Enabled = false;
                UpdateCommands(false);
                MessageBox.Show("Your key has exipred please contct our support team www.Dravoto.com");
            }


        }

        private void tsmiHelp_Click(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void cmsiReloadDrives_MouseDown(object sender, MouseEventArgs e)
        {

        }

        void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            LaunchSite("http://www.dravoto.com/");
        }
    }
}
