/*
 * Shows a borderless progress dialog that runs a signature scan of a physical disk and then a
 * files scan over the results, each on its own worker thread. Load starts the first thread, which
 * runs the signature scan through frmMain._ObjCntrler and then marshals to the window's thread to
 * start the second thread, where the files scan runs through the wizard. A one-second WinForms
 * timer polls either the scan controller or the wizard, depending on _ProgType, to update the
 * bars, counters and elapsed time. The form can only close once a worker or the Stop button sets
 * blnClose, because FormClosing refuses every earlier request and the next timer tick then closes
 * it. _ProgType, blnClose, wizard and frmMain._ObjCntrler are shared between the window's thread
 * and the workers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Recovery;

using Recovery.Partitions;
using Recovery.PhysicalMedia;
using Recovery.DriveCypher;
using System.Text;

namespace DraneRo.GUI
{
	public class frmAdvanceScannProgress : Form
    {
        private string _PartitionName;
        private string DriveLabel;
        private string FileSystem;
        private string ScanMode;

        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.PictureBox pbTitle;
        private Label lblStaticDriveInfo;
        private Label lblStaticStartSector;
        private Label lblStaticSectorCount;
        private Label label1;
        private TextBox lblFolders;
        private TextBox lblFiles;
        private TextBox lblStatus;
        private TextBox lblCurrentSector;
		private Panel pnlMain;
		private PictureBox pbDriveScan;
		private Label lblStaticScanMode;
		/// <summary>
		/// Worker that runs AdvanceScan, covering the signature scan and the hand-off to the files
		/// scan; the Stop button suspends and resumes it while _ProgType is Advance.
		/// </summary>
		private Thread thrAdvanceScan;
		/// <summary>
		/// Worker for the files scan, started by AdvanceFilesScanStarter; the Stop button targets
		/// it once _ProgType is AdvanceFilesScan.
		/// </summary>
		private Thread thrAdvanceFilesScan;
		private Panel panel1;
        private Panel panel2;

        private System.Windows.Forms.TextBox lblBadSectors;
        private CryptoDriveClonner objClonner;
        private frmBrowser frmMain;
        private string _DiskName;
        private System.Windows.Forms.Label lblRemoteStatus;
        private System.Windows.Forms.Panel pnlRemote;
        private System.Windows.Forms.PictureBox pbRemote;
        private string temp_dir_path;
		private Partition.LogicalDrive drive;
        public int dialog_status ;
        public System.Windows.Forms.Timer tmr_progress;
        /// <summary>
        /// Measures elapsed scan time for the label; it is paused while a Stop confirmation is
        /// open, so that waiting time is not counted.
        /// </summary>
        private Stopwatch swatch;
        private TimeSpan time;
        private System.Windows.Forms.Label lblTimeElapsed;
        private System.Windows.Forms.Label lblStaticTimeElapsed;
        private Recovery.FileSystems.FileSystem obj_fs;
        private RecoveredFiles _ObjRFs;
        private RecoveryTreeCreator _Obj_RTC;
        private bool _blnReadDisk;
        /// <summary>
        /// Created in ExtractDataFromAdvanceScanFiles before the signature scan starts, then polled
        /// by the timer and used by the files scan and the Stop button.
        /// </summary>
        private OutlookRecovery.ManualFilesController wizard;
        public System.Windows.Forms.ProgressBar progAdvScan;
        private System.Windows.Forms.Label lblStaticAdvance;
        private System.Windows.Forms.Panel pnlRawScanProgress;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblStaticScanProgress;
        private System.Windows.Forms.TextBox tbAdvScan;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TextBox tbFilesScan;
        public System.Windows.Forms.ProgressBar progFilesScan;
        private System.Windows.Forms.Label lblStaticAdvanceScanHeading;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label lblStaticAdvanceFilesCounter;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Sole gate for closing: ScannView_FormClosing cancels every close while this is false,
        /// and tmr_progress_Tick calls Close once it is true.
        /// </summary>
        private bool blnClose = false;
        private bool bln_use_vram = false;
        private bool bln_raw_scan=false;
        /// <summary>
        /// Set only in AdvanceScan's catch block.
        /// </summary>
        private bool bln_canceled = false;

        private int _FilesFound;

        /// <summary>
        /// Selects which updater the timer runs and which thread the Stop button pauses; it moves
        /// from Normal to Advance to AdvanceFilesScan.
        /// </summary>
        private ProgressType _ProgType = ProgressType.Normal;

        /// <summary>
        /// Only builds the controls and stores the file system; it sets no drive, main form or
        /// timer, so the scan flow below depends on the other constructor.
        /// </summary>
        public frmAdvanceScannProgress(Recovery.FileSystems.FileSystem objFileSystem)
        {
            InitializeComponent();
            obj_fs = objFileSystem;
        }


        /// <summary>
        /// True only if the scan failed, so that nothing was found.
        /// </summary>
        public bool Canceled
        {
            get { return bln_canceled; }
        }


		/// <summary>
		/// The order matters here: drive and frmMain must be set before ChangeText reads them, and
		/// InitializeComponent must run before ChangeText and the lines after it write to controls.
		/// </summary>
		public frmAdvanceScannProgress(Recovery.FileSystems.FileSystem fs, ref RecoveredFiles rfs, string DriveName, string physicaldrive, frmBrowser frmMain, bool blnReadDisk)
		{
            obj_fs = fs;
            _ObjRFs = rfs;
            _Obj_RTC = new RecoveryTreeCreator(obj_fs, _ObjRFs, DriveName);
            drive = Partition.GetLogicalDrive(DriveName, physicaldrive);
            long _drivesize=PhysicalDrive.GetPhysicalDriveSize(physicaldrive);
            bln_use_vram = false;
			// The placeholder is applied after RecoveryTreeCreator and GetLogicalDrive have
			// already received the original name, so only _PartitionName, which is passed to the
			// scan controllers, carries it.
			if (DriveName == "") DriveName = "NO NAME";
			_PartitionName = DriveName;
            DriveLabel = drive.VolumeLabel;
            FileSystem = drive.FileSystem;
			_DiskName = physicaldrive;
			string str_use_ram = DriveName;
            _blnReadDisk = blnReadDisk;
			this.frmMain = frmMain;
            InitializeComponent();
            ChangeText();
            pnlRemote.Visible = false;
            pbDriveScan.Visible = true;
            lblRemoteStatus.Text = "Connected to localhost";
            // The timer and stopwatch start here, at construction, so the elapsed clock runs from
            // before Load and before the scan thread exists.
            InitializeTimer();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The form has no border or control box, so the Stop button and the blnClose logic are the
        /// only ways out. Several controls in panel1, such as lblFolders, lblFiles and lblStatus,
        /// sit at negative y, above the panel's visible area, yet still receive text updates.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdvanceScannProgress));
            this.btnStop = new System.Windows.Forms.Button();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pbTitle = new System.Windows.Forms.PictureBox();
            this.lblStaticDriveInfo = new System.Windows.Forms.Label();
            this.lblStaticStartSector = new System.Windows.Forms.Label();
            this.lblStaticSectorCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFolders = new System.Windows.Forms.TextBox();
            this.lblFiles = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.TextBox();
            this.lblCurrentSector = new System.Windows.Forms.TextBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblStaticScanProgress = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblStaticAdvanceFilesCounter = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.tbFilesScan = new System.Windows.Forms.TextBox();
            this.progFilesScan = new System.Windows.Forms.ProgressBar();
            this.lblStaticAdvanceScanHeading = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.pnlRawScanProgress = new System.Windows.Forms.Panel();
            this.tbAdvScan = new System.Windows.Forms.TextBox();
            this.progAdvScan = new System.Windows.Forms.ProgressBar();
            this.lblStaticAdvance = new System.Windows.Forms.Label();
            this.lblTimeElapsed = new System.Windows.Forms.Label();
            this.lblStaticTimeElapsed = new System.Windows.Forms.Label();
            this.lblBadSectors = new System.Windows.Forms.TextBox();
            this.lblStaticScanMode = new System.Windows.Forms.Label();
            this.pbDriveScan = new System.Windows.Forms.PictureBox();
            this.pnlRemote = new System.Windows.Forms.Panel();
            this.pbRemote = new System.Windows.Forms.PictureBox();
            this.lblRemoteStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitle)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.pnlRawScanProgress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveScan)).BeginInit();
            this.pnlRemote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRemote)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(368, 282);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(135, 31);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "Stop Advance Scan";
            this.btnStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.cmdStop_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(13, -50);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(17, 18);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 47;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(13, -28);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 17);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 46;
            this.pictureBox2.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.ForeColor = System.Drawing.Color.White;
            this.lblMessage.Location = new System.Drawing.Point(34, 8);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(221, 13);
            this.lblMessage.TabIndex = 51;
            this.lblMessage.Text = "Scanning for Emails and Addressbook";
            // 
            // pbTitle
            // 
            this.pbTitle.BackColor = System.Drawing.Color.Transparent;
            this.pbTitle.Image = ((System.Drawing.Image)(resources.GetObject("pbTitle.Image")));
            this.pbTitle.Location = new System.Drawing.Point(2, -1);
            this.pbTitle.Name = "pbTitle";
            this.pbTitle.Size = new System.Drawing.Size(28, 28);
            this.pbTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbTitle.TabIndex = 54;
            this.pbTitle.TabStop = false;
            // 
            // lblStaticDriveInfo
            // 
            this.lblStaticDriveInfo.AutoSize = true;
            this.lblStaticDriveInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticDriveInfo.Location = new System.Drawing.Point(17, 51);
            this.lblStaticDriveInfo.Name = "lblStaticDriveInfo";
            this.lblStaticDriveInfo.Size = new System.Drawing.Size(43, 13);
            this.lblStaticDriveInfo.TabIndex = 69;
            this.lblStaticDriveInfo.Text = "0 File(s)";
            // 
            // lblStaticStartSector
            // 
            this.lblStaticStartSector.AutoSize = true;
            this.lblStaticStartSector.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticStartSector.Location = new System.Drawing.Point(17, 67);
            this.lblStaticStartSector.Name = "lblStaticStartSector";
            this.lblStaticStartSector.Size = new System.Drawing.Size(43, 13);
            this.lblStaticStartSector.TabIndex = 70;
            this.lblStaticStartSector.Text = "0 File(s)";
            // 
            // lblStaticSectorCount
            // 
            this.lblStaticSectorCount.AutoSize = true;
            this.lblStaticSectorCount.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticSectorCount.Location = new System.Drawing.Point(17, 83);
            this.lblStaticSectorCount.Name = "lblStaticSectorCount";
            this.lblStaticSectorCount.Size = new System.Drawing.Size(43, 13);
            this.lblStaticSectorCount.TabIndex = 70;
            this.lblStaticSectorCount.Text = "0 File(s)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(168, -25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 73;
            this.label1.Text = "Scanning Sector :";
            // 
            // lblFolders
            // 
            this.lblFolders.BackColor = System.Drawing.Color.White;
            this.lblFolders.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblFolders.Location = new System.Drawing.Point(33, -46);
            this.lblFolders.Name = "lblFolders";
            this.lblFolders.ReadOnly = true;
            this.lblFolders.Size = new System.Drawing.Size(122, 13);
            this.lblFolders.TabIndex = 74;
            this.lblFolders.Text = "0 Folder(s)";
            // 
            // lblFiles
            // 
            this.lblFiles.BackColor = System.Drawing.Color.White;
            this.lblFiles.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblFiles.Location = new System.Drawing.Point(32, -25);
            this.lblFiles.Name = "lblFiles";
            this.lblFiles.ReadOnly = true;
            this.lblFiles.Size = new System.Drawing.Size(123, 13);
            this.lblFiles.TabIndex = 75;
            this.lblFiles.Text = "0 File(s)";
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.White;
            this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblStatus.Location = new System.Drawing.Point(169, -46);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.ReadOnly = true;
            this.lblStatus.Size = new System.Drawing.Size(310, 13);
            this.lblStatus.TabIndex = 76;
            this.lblStatus.Text = "Scanning...";
            // 
            // lblCurrentSector
            // 
            this.lblCurrentSector.BackColor = System.Drawing.Color.White;
            this.lblCurrentSector.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblCurrentSector.Location = new System.Drawing.Point(338, 3);
            this.lblCurrentSector.Name = "lblCurrentSector";
            this.lblCurrentSector.ReadOnly = true;
            this.lblCurrentSector.Size = new System.Drawing.Size(142, 13);
            this.lblCurrentSector.TabIndex = 77;
            this.lblCurrentSector.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
            this.pnlMain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlMain.BackgroundImage")));
            this.pnlMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.panel3);
            this.pnlMain.Controls.Add(this.panel2);
            this.pnlMain.Controls.Add(this.panel1);
            this.pnlMain.Controls.Add(this.lblStaticScanMode);
            this.pnlMain.Controls.Add(this.pbDriveScan);
            this.pnlMain.Controls.Add(this.btnStop);
            this.pnlMain.Controls.Add(this.lblStaticDriveInfo);
            this.pnlMain.Controls.Add(this.lblStaticSectorCount);
            this.pnlMain.Controls.Add(this.lblStaticStartSector);
            this.pnlMain.Controls.Add(this.pnlRemote);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(512, 346);
            this.pnlMain.TabIndex = 79;
            // 
            // panel3
            // 
            this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
            this.panel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.lblStaticScanProgress);
            this.panel3.Location = new System.Drawing.Point(5, 104);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(96, 20);
            this.panel3.TabIndex = 85;
            // 
            // lblStaticScanProgress
            // 
            this.lblStaticScanProgress.AutoSize = true;
            this.lblStaticScanProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticScanProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticScanProgress.ForeColor = System.Drawing.Color.White;
            this.lblStaticScanProgress.Location = new System.Drawing.Point(3, 2);
            this.lblStaticScanProgress.Name = "lblStaticScanProgress";
            this.lblStaticScanProgress.Size = new System.Drawing.Size(73, 13);
            this.lblStaticScanProgress.TabIndex = 51;
            this.lblStaticScanProgress.Text = "ScanProgress";
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.pbTitle);
            this.panel2.Controls.Add(this.lblMessage);
            this.panel2.Location = new System.Drawing.Point(-2, -1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(512, 27);
            this.panel2.TabIndex = 82;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblStaticAdvanceFilesCounter);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.pnlRawScanProgress);
            this.panel1.Controls.Add(this.lblTimeElapsed);
            this.panel1.Controls.Add(this.lblStaticTimeElapsed);
            this.panel1.Controls.Add(this.lblBadSectors);
            this.panel1.Controls.Add(this.lblFolders);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox3);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.lblFiles);
            this.panel1.Controls.Add(this.lblStatus);
            this.panel1.Location = new System.Drawing.Point(5, 123);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(498, 153);
            this.panel1.TabIndex = 81;
            // 
            // lblStaticAdvanceFilesCounter
            // 
            this.lblStaticAdvanceFilesCounter.AutoSize = true;
            this.lblStaticAdvanceFilesCounter.Location = new System.Drawing.Point(3, 133);
            this.lblStaticAdvanceFilesCounter.Name = "lblStaticAdvanceFilesCounter";
            this.lblStaticAdvanceFilesCounter.Size = new System.Drawing.Size(73, 13);
            this.lblStaticAdvanceFilesCounter.TabIndex = 87;
            this.lblStaticAdvanceFilesCounter.Text = "Files Found: 0";
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.tbFilesScan);
            this.panel4.Controls.Add(this.progFilesScan);
            this.panel4.Controls.Add(this.lblStaticAdvanceScanHeading);
            this.panel4.Controls.Add(this.textBox2);
            this.panel4.Location = new System.Drawing.Point(3, 71);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(490, 49);
            this.panel4.TabIndex = 86;
            // 
            // tbFilesScan
            // 
            this.tbFilesScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbFilesScan.BackColor = System.Drawing.Color.White;
            this.tbFilesScan.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbFilesScan.Location = new System.Drawing.Point(452, 25);
            this.tbFilesScan.Name = "tbFilesScan";
            this.tbFilesScan.ReadOnly = true;
            this.tbFilesScan.Size = new System.Drawing.Size(29, 13);
            this.tbFilesScan.TabIndex = 85;
            this.tbFilesScan.Text = "0%";
            // 
            // progFilesScan
            // 
            this.progFilesScan.Location = new System.Drawing.Point(2, 19);
            this.progFilesScan.MarqueeAnimationSpeed = 50;
            this.progFilesScan.Name = "progFilesScan";
            this.progFilesScan.Size = new System.Drawing.Size(447, 24);
            this.progFilesScan.Step = 1;
            this.progFilesScan.TabIndex = 82;
            // 
            // lblStaticAdvanceScanHeading
            // 
            this.lblStaticAdvanceScanHeading.AutoSize = true;
            this.lblStaticAdvanceScanHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticAdvanceScanHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticAdvanceScanHeading.ForeColor = System.Drawing.Color.Black;
            this.lblStaticAdvanceScanHeading.Location = new System.Drawing.Point(3, 3);
            this.lblStaticAdvanceScanHeading.Name = "lblStaticAdvanceScanHeading";
            this.lblStaticAdvanceScanHeading.Size = new System.Drawing.Size(279, 13);
            this.lblStaticAdvanceScanHeading.TabIndex = 84;
            this.lblStaticAdvanceScanHeading.Text = "Scanning PST and DBX Files Found in Advanced Scan...";
            // 
            // textBox2
            // 
            this.textBox2.BackColor = System.Drawing.Color.White;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox2.Location = new System.Drawing.Point(338, 3);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(142, 13);
            this.textBox2.TabIndex = 77;
            this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // pnlRawScanProgress
            // 
            this.pnlRawScanProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRawScanProgress.Controls.Add(this.tbAdvScan);
            this.pnlRawScanProgress.Controls.Add(this.progAdvScan);
            this.pnlRawScanProgress.Controls.Add(this.lblStaticAdvance);
            this.pnlRawScanProgress.Controls.Add(this.lblCurrentSector);
            this.pnlRawScanProgress.Location = new System.Drawing.Point(3, 17);
            this.pnlRawScanProgress.Name = "pnlRawScanProgress";
            this.pnlRawScanProgress.Size = new System.Drawing.Size(490, 49);
            this.pnlRawScanProgress.TabIndex = 85;
            // 
            // tbAdvScan
            // 
            this.tbAdvScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbAdvScan.BackColor = System.Drawing.Color.White;
            this.tbAdvScan.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbAdvScan.Location = new System.Drawing.Point(452, 25);
            this.tbAdvScan.Name = "tbAdvScan";
            this.tbAdvScan.ReadOnly = true;
            this.tbAdvScan.Size = new System.Drawing.Size(29, 13);
            this.tbAdvScan.TabIndex = 85;
            this.tbAdvScan.Text = "0%";
            // 
            // progAdvScan
            // 
            this.progAdvScan.Location = new System.Drawing.Point(2, 19);
            this.progAdvScan.MarqueeAnimationSpeed = 50;
            this.progAdvScan.Name = "progAdvScan";
            this.progAdvScan.Size = new System.Drawing.Size(447, 24);
            this.progAdvScan.Step = 1;
            this.progAdvScan.TabIndex = 82;
            // 
            // lblStaticAdvance
            // 
            this.lblStaticAdvance.AutoSize = true;
            this.lblStaticAdvance.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticAdvance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticAdvance.ForeColor = System.Drawing.Color.Black;
            this.lblStaticAdvance.Location = new System.Drawing.Point(3, 3);
            this.lblStaticAdvance.Name = "lblStaticAdvance";
            this.lblStaticAdvance.Size = new System.Drawing.Size(209, 13);
            this.lblStaticAdvance.TabIndex = 84;
            this.lblStaticAdvance.Text = "Advanced scan for PST, DBX signatures...";
            // 
            // lblTimeElapsed
            // 
            this.lblTimeElapsed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTimeElapsed.AutoSize = true;
            this.lblTimeElapsed.BackColor = System.Drawing.Color.White;
            this.lblTimeElapsed.Location = new System.Drawing.Point(441, 133);
            this.lblTimeElapsed.Name = "lblTimeElapsed";
            this.lblTimeElapsed.Size = new System.Drawing.Size(49, 13);
            this.lblTimeElapsed.TabIndex = 81;
            this.lblTimeElapsed.Text = "00:00:00";
            // 
            // lblStaticTimeElapsed
            // 
            this.lblStaticTimeElapsed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStaticTimeElapsed.AutoSize = true;
            this.lblStaticTimeElapsed.BackColor = System.Drawing.Color.White;
            this.lblStaticTimeElapsed.Location = new System.Drawing.Point(367, 133);
            this.lblStaticTimeElapsed.Name = "lblStaticTimeElapsed";
            this.lblStaticTimeElapsed.Size = new System.Drawing.Size(77, 13);
            this.lblStaticTimeElapsed.TabIndex = 80;
            this.lblStaticTimeElapsed.Text = "Time Elapsed :";
            // 
            // lblBadSectors
            // 
            this.lblBadSectors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblBadSectors.BackColor = System.Drawing.Color.White;
            this.lblBadSectors.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblBadSectors.ForeColor = System.Drawing.Color.Red;
            this.lblBadSectors.Location = new System.Drawing.Point(7, 134);
            this.lblBadSectors.Name = "lblBadSectors";
            this.lblBadSectors.ReadOnly = true;
            this.lblBadSectors.Size = new System.Drawing.Size(190, 13);
            this.lblBadSectors.TabIndex = 79;
            // 
            // lblStaticScanMode
            // 
            this.lblStaticScanMode.AutoSize = true;
            this.lblStaticScanMode.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticScanMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticScanMode.ForeColor = System.Drawing.Color.Black;
            this.lblStaticScanMode.Location = new System.Drawing.Point(17, 34);
            this.lblStaticScanMode.Name = "lblStaticScanMode";
            this.lblStaticScanMode.Size = new System.Drawing.Size(103, 13);
            this.lblStaticScanMode.TabIndex = 80;
            this.lblStaticScanMode.Text = "Scanning Mode :";
            // 
            // pbDriveScan
            // 
            this.pbDriveScan.BackColor = System.Drawing.Color.Transparent;
            this.pbDriveScan.Image = ((System.Drawing.Image)(resources.GetObject("pbDriveScan.Image")));
            this.pbDriveScan.Location = new System.Drawing.Point(1, 312);
            this.pbDriveScan.Name = "pbDriveScan";
            this.pbDriveScan.Size = new System.Drawing.Size(27, 28);
            this.pbDriveScan.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbDriveScan.TabIndex = 79;
            this.pbDriveScan.TabStop = false;
            this.pbDriveScan.Visible = false;
            // 
            // pnlRemote
            // 
            this.pnlRemote.BackColor = System.Drawing.Color.Transparent;
            this.pnlRemote.Controls.Add(this.pbRemote);
            this.pnlRemote.Controls.Add(this.lblRemoteStatus);
            this.pnlRemote.Location = new System.Drawing.Point(5, 317);
            this.pnlRemote.Name = "pnlRemote";
            this.pnlRemote.Size = new System.Drawing.Size(282, 24);
            this.pnlRemote.TabIndex = 84;
            this.pnlRemote.Visible = false;
            // 
            // pbRemote
            // 
            this.pbRemote.BackColor = System.Drawing.Color.Transparent;
            this.pbRemote.Image = ((System.Drawing.Image)(resources.GetObject("pbRemote.Image")));
            this.pbRemote.Location = new System.Drawing.Point(3, 0);
            this.pbRemote.Name = "pbRemote";
            this.pbRemote.Size = new System.Drawing.Size(80, 20);
            this.pbRemote.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbRemote.TabIndex = 80;
            this.pbRemote.TabStop = false;
            // 
            // lblRemoteStatus
            // 
            this.lblRemoteStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRemoteStatus.AutoSize = true;
            this.lblRemoteStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblRemoteStatus.Location = new System.Drawing.Point(84, 5);
            this.lblRemoteStatus.Name = "lblRemoteStatus";
            this.lblRemoteStatus.Size = new System.Drawing.Size(76, 13);
            this.lblRemoteStatus.TabIndex = 83;
            this.lblRemoteStatus.Text = "machine-name";
            // 
            // frmAdvanceScannProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(512, 346);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdvanceScannProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Scanning Drive";
            this.Load += new System.EventHandler(this.ScannView_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ScannView_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScannView_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitle)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.pnlRawScanProgress.ResumeLayout(false);
            this.pnlRawScanProgress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveScan)).EndInit();
            this.pnlRemote.ResumeLayout(false);
            this.pnlRemote.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRemote)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Fills the static labels with localized text from frmMain._cultureInfo and with data
        /// about the physical disk. Each resource string is joined directly to its number with no
        /// separator, so any spacing has to come from the resource text itself.
        /// </summary>
        private void ChangeText()
        {
            long _drivesize = PhysicalDrive.GetPhysicalDriveSize(_DiskName);
            System.Resources.ResourceManager objResManager = new System.Resources.ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            this.lblStaticScanMode.Text = objResManager.GetString("scanBySignatures", frmMain._cultureInfo);
			lblStaticAdvanceFilesCounter.Text = objResManager.GetString("lblStaticAdvanceFilesCounter.Text", frmMain._cultureInfo);
			lblStaticAdvance.Text = objResManager.GetString("lblStaticAdvance.Text", frmMain._cultureInfo);
			lblStaticScanProgress.Text = objResManager.GetString("lblStaticScanProgress.Text", frmMain._cultureInfo);
			lblStaticAdvanceScanHeading.Text = objResManager.GetString("lblStaticAdvanceScanHeading.Text", frmMain._cultureInfo);
            this.lblStaticStartSector.Text = objResManager.GetString("startSectorText1", frmMain._cultureInfo) + this.drive.StartSector;
            this.lblStaticSectorCount.Text = objResManager.GetString("numberOfSectorsText1", frmMain._cultureInfo) +
                PhysicalDrive.GetPhysicalDriveLBACount(this._DiskName).ToString() + " (" +
                PhysicalDrive.CalculatePrefixFormatSize(_drivesize,1024)+")";
			lblStaticTimeElapsed.Text = objResManager.GetString("lblStaticTimeElapsed.Text", frmMain._cultureInfo);
			lblStaticDriveInfo.Text = objResManager.GetString("scanDriveText", frmMain._cultureInfo) + this._DiskName;
        }
        /// <summary>
        /// The WinForms timer raises Tick on the window's thread, so tmr_progress_Tick can touch
        /// controls directly, unlike the worker threads.
        /// </summary>
        private void InitializeTimer()
        {
            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Interval = 1000;
            tmr_progress.Tick += new System.EventHandler(this.tmr_progress_Tick);
            tmr_progress.Start();
            swatch = new Stopwatch();
            swatch.Start();
        }
        /// <summary>
        /// Checks blnClose before updating, so the tick that closes the form still refreshes the
        /// labels once in the same call.
        /// </summary>
        private void tmr_progress_Tick(object sender, EventArgs e)
        {
            //if complete close the form
            if (blnClose) Close();
            //calculate time 
            time = swatch.Elapsed;
            //call methods depending upon Scan Type
            if (_ProgType == ProgressType.AdvanceFilesScan)
            {
                UpdateAdvanceScanFilesGUI();
            }
            else if (_ProgType == ProgressType.Advance)
                UpdateAdvancedScanGUI();

            // Example: an elapsed time of 3725 seconds gives Hours 1, Minutes 2, Seconds 5, shown
            // as "01:02:05".
            this.lblTimeElapsed.Text = String.Format("{0:00}:{1:00}:{2:00}",
                    time.Hours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Reads the signature-scan state from frmMain._ObjCntrler._ObjSPC. Any exception is
        /// swallowed, so a failed read leaves the previous values shown until the next tick.
        /// </summary>
        private void UpdateAdvancedScanGUI()
        {
            try
            {
                if (_ProgType == ProgressType.Advance)
                {
                    #region Show Advance Scan Progress
                    //display progress on UI
                    System.Resources.ResourceManager objResManager = new System.Resources.ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                    lblFolders.Text = objResManager.GetString("zeroFolders", frmMain._cultureInfo);
                    lblFiles.Text = frmMain._ObjCntrler._ObjSPC.GetFilesFound + " Files";
                    string str_file_found = objResManager.GetString("filesText", frmMain._cultureInfo);
                    lblFiles.Text = frmMain._ObjCntrler._ObjSPC.GetFilesFound + str_file_found;
                    // A ProgressBar throws above its Maximum, so values are capped: a reported 130
                    // sets the bar to 100, while the text on the next line still shows "130%".
                    progAdvScan.Value = frmMain._ObjCntrler._ObjSPC.GetProgress > 100 ? 100 : frmMain._ObjCntrler._ObjSPC.GetProgress;
					string str_sectors = objResManager.GetString("sectorsText", frmMain._cultureInfo);
					tbAdvScan.Text = frmMain._ObjCntrler._ObjSPC.GetProgress+"%";
                    lblCurrentSector.Text = str_sectors + frmMain._ObjCntrler._ObjSPC.GetCurrentSector.ToString();
                    string str_file = objResManager.GetString("filesFoundText", frmMain._cultureInfo);
                    this.lblStaticAdvanceFilesCounter.Text = str_file + frmMain._ObjCntrler._ObjSPC.GetFilesFound;
                    #endregion
                }
            }
            catch { }
        }

		private void UpdateAdvanceScanFilesGUI()
		{
            try
            {
                // Values outside 0 to 100 are ignored, so a reported -1 leaves the bar, the
                // percentage and the counter as they were.
                int progress = wizard.GetAdvanceScanProgress();
                if (progress >= 0 && progress <= 100)
                {
                    progFilesScan.Value = progress;
                    tbFilesScan.Text = progress + " %";
                    System.Resources.ResourceManager objResManager = new
                        System.Resources.ResourceManager(
                        "GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress"
                        , typeof(frmBrowser).Assembly);
                    string strFileScanned = objResManager.GetString("filesScannedText", frmMain._cultureInfo);
                    string strOf = objResManager.GetString("ofText", frmMain._cultureInfo);

					// Builds the counter as files scanned so far, then the "of" text, then the
					// total; spacing comes from the two resource strings.
					lblStaticAdvanceFilesCounter.Text = strFileScanned + wizard.filesList.Count + strOf + wizard.totalFiles ;	
                }
            }
            catch { }
		}

		
		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// The scan thread starts only when _blnReadDisk is true; otherwise this handler just sets
        /// the heading.
        /// </summary>
        private void ScannView_Load(object sender, EventArgs e)
        {
            System.Resources.ResourceManager objResManager = new System.Resources.ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            string drive_text = objResManager.GetString("lblMessageText1", frmMain._cultureInfo);
            lblMessage.Text = drive_text + _DiskName;
            if (_blnReadDisk)
            {
                thrAdvanceScan = new Thread(new ThreadStart(StartAdvance));
                thrAdvanceScan.Start();
            }
        }
        /// <summary>
        /// Thread entry point for thrAdvanceScan.
        /// </summary>
        protected void StartAdvance()
        {
            AdvanceScan();
        }
		private void AdvanceScanStarter()
		{
			try
			{
				StartAdvanceScan();
				swatch.Stop();
				tmr_progress.Stop();
				blnClose = true;
				this.Close();
			}
			catch (Exception eee)
			{
                if (frmBrowser.IsDebug) { }
				blnClose = true;
				this.Close();
			}

		}
		private void ExtractDataFromAdvanceScanFiles()
		{
			// A new controller replaces frmMain._ObjCntrler. _ProgType becomes Advance only after
			// this, so the timer never polls the previous controller's _ObjSPC.
			frmMain._ObjCntrler = new OutlookRecovery.ParentFormController(this._DiskName, this._PartitionName, "", _blnReadDisk);
			// The wizard is created before the scan because _StartScan receives it. Once _ProgType
			// changes, the timer and the files scan also use it.
			wizard = new OutlookRecovery.ManualFilesController(0,(object)frmMain._ObjFS , _ObjRFs.FilesList);
			_ProgType = ProgressType.Advance;
			frmMain._ObjCntrler._StartScan(_DiskName, _PartitionName, "", _blnReadDisk,wizard);
			// The scan call has returned by this point, so the bar is forced to full whatever the
			// last polled value was. The controls are set on the window's own thread (Mono's are
			// not safe across threads).
			Invoke((MethodInvoker)delegate {
			progAdvScan.Value = 100;
			tbAdvScan.Text = "100 %";
			System.Resources.ResourceManager objResManager = new
				System.Resources.ResourceManager(
				"GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress"
				, typeof(frmBrowser).Assembly);
			string strStopFileScan = objResManager.GetString("btnStopAdvanceFiles.Text", frmMain._cultureInfo);
			btnStop.Text = strStopFileScan;
			// Chains on to the files scan, which runs on a new thread.
			AdvanceFilesScanStarter();
			});
		}
		private void StartAdvanceScan()
		{
			_ProgType = ProgressType.Advance;
			frmMain._ObjCntrler = new OutlookRecovery.ParentFormController(this._DiskName, this._PartitionName, "",_blnReadDisk);
			frmMain._ObjCntrler._StartScan(this._DiskName,this._PartitionName,"", _blnReadDisk);
		}
		/// <summary>
		/// Runs entirely on thrAdvanceScan, so it must not touch controls directly except through
		/// Invoke.
		/// </summary>
		private void AdvanceScan()
		{
			try
			{
                bln_raw_scan = false;
                // The file system is put into non-RAM mode with file-scan as the algorithm before
                // any scanning begins.
                // A disk with no supported file system has none; its raw scan needs none.
                if (obj_fs != null)
                {
                    obj_fs.SetRAMMode(false, "");
                    this.obj_fs.FileSystemScanAlgo = Recovery.FileSystems.FileSystem.ScanTypes.FileScan;
                }
                System.Resources.ResourceManager objResManager = new 
                    System.Resources.ResourceManager(
                    "GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress"
                    , typeof(frmBrowser).Assembly);
                string strAdvance = objResManager.GetString("advanceText", frmMain._cultureInfo);
                string strRawFile = objResManager.GetString("rawFileText", frmMain._cultureInfo);
                if (bln_raw_scan && ScanMode == strAdvance)
                    this.lblStaticScanMode.Text += strRawFile;
				// Both the scan and the Invoke'd hand-off run inside this try. Control.Invoke
				// rethrows on this thread any exception from its delegate, so those failures also
				// reach the catch below.
				ExtractDataFromAdvanceScanFiles();
			}
			catch (Exception eee)
			{
                if (frmBrowser.IsDebug) { }
				// On any failure the dialog is allowed to close, so the user is not left with a
				// form that cannot be dismissed; the next tick, on the window's own thread,
				// closes it.
				bln_canceled = true;
				blnClose = true;
			}
		}
		/// <summary>
		/// Does nothing besides loading strings while _ProgType is Normal. In the two scan states
		/// it pauses the matching worker while the Yes/No question is open, then either stops the
		/// scan or resumes it.
		/// </summary>
		private void cmdStop_Click(object sender, System.EventArgs e)
		{
			try
			{
                System.Resources.ResourceManager objResManager = new System.Resources.ResourceManager(
                         "GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress"
                         , typeof(frmBrowser).Assembly);

                string str_scanStopedMsg = objResManager.GetString("scanStoppedMsgText", frmMain._cultureInfo);
                string str_scanStopedMsgCaption = objResManager.GetString("scanStoppedMsgCaption", frmMain._cultureInfo);

                if (_ProgType == ProgressType.Advance)
                {
                    // The worker is paused so the scan does not advance while the user decides.
                    thrAdvanceScan.Suspend();
                    swatch.Stop();
                    tmr_progress.Start();
                    pbDriveScan.Visible = false;

                    if (DialogResult.Yes == MessageBox.Show(
                        str_scanStopedMsg, str_scanStopedMsgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {

                        string strStopFileScan = objResManager.GetString("btnStopAdvanceFiles.Text", frmMain._cultureInfo);
                        btnStop.Text = strStopFileScan;
                        string strStopBtnText = objResManager.GetString("scanStoppedByUserText", frmMain._cultureInfo);
						lblCurrentSector.Text = strStopBtnText;

                        // A Yes ends the signature scan at the next sector; its thread goes on
                        // to the files scan with what has been found so far.
                        frmMain._ObjCntrler._ObjSPC.StopSearch();
                        thrAdvanceScan.Resume();
                    }
                    else
                    {
                        // No restores the indicator, the clock and the worker, and the scan
                        // continues from where it was paused.
                        pbDriveScan.Visible = true;
                        swatch.Start();
                        tmr_progress.Start();
                        thrAdvanceScan.Resume();
                    }
                   
                }
                else if (_ProgType == ProgressType.AdvanceFilesScan)
                {
                    thrAdvanceFilesScan.Suspend();
                    swatch.Stop();
                    tmr_progress.Start();
                    pbDriveScan.Visible = false;
                    if (DialogResult.Yes == MessageBox.Show(
                        str_scanStopedMsg, str_scanStopedMsgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        string str_file_scan_stopped = objResManager.GetString("filesScanStopped", frmMain._cultureInfo);
						lblCurrentSector.Text = str_file_scan_stopped;
                        
						// After the files scan is told to stop, the files collected so far are
						// copied to the controller. The form is then marked closable, and the next
						// tick closes it.
						wizard.StopFilesScan();
                        frmMain._ObjCntrler._FilesList = wizard.filesList;
                        blnClose = true;
                    }
                    else
                    {
                        pbDriveScan.Visible = true;
                        swatch.Start();
                        tmr_progress.Start();
                        thrAdvanceFilesScan.Resume();
                    }
                }
            }
			catch (Exception eee)
			{
                if (frmBrowser.IsDebug) { }
			}
		}
    


		/// <summary>
		/// This Method is Called after Advance Scan is Done
		/// and Advance Files Scan is Needed to the Done.
		/// </summary>
		private void AdvanceFilesScanStarter()
		{
            System.Resources.ResourceManager objResManager = new System.Resources.ResourceManager(
                       "GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress"
                       , typeof(frmBrowser).Assembly);
            string strAllocationText = objResManager.GetString("allocationText", frmMain._cultureInfo);
            string strAdvanceScanText = objResManager.GetString("advanceScanText", frmMain._cultureInfo);
            this.lblStaticScanMode.Text = strAdvanceScanText;
            lblStatus.Text = strAllocationText;
            // Switching the state here makes the next tick poll the wizard instead of _ObjSPC, and
            // makes Stop target the files-scan thread.
            _ProgType = ProgressType.AdvanceFilesScan;
			thrAdvanceFilesScan = new Thread(new ThreadStart(StartAdvanceFilesScan));
            thrAdvanceFilesScan.Start();
		}

		/// <summary>
		/// Runs the controller's _StopAdvanceScan with the wizard on thrAdvanceFilesScan. When it
		/// returns, blnClose lets the next timer tick close the form.
		/// </summary>
		private void StartAdvanceFilesScan()
		{
			frmMain._ObjCntrler._StopAdvanceScan(wizard);
            blnClose = true;
		}
		private void lblFileSystem_Click(object sender, EventArgs e)
		{

		}

		private void lblDriveLabel_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Reloads the physical disk named _DiskName, then blocks the calling thread for 4 seconds;
        /// called on the window's thread, this freezes the form for that time.
        /// </summary>
        public void RefreshDisks()
        {
            PhysicalDrive obj_drive = new PhysicalDrive(_DiskName);
            obj_drive.ReloadDrive();
            Thread.Sleep(4000);
        }
        private void ScannView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Refuses every close request, including Close() from the timer, until blnClose has
            // been set.
            e.Cancel = !blnClose;
        }

        /// <summary>
        /// Stops the clock and releases the timer, so no tick fires against the closed form.
        /// </summary>
        private void ScannView_FormClosed(object sender, FormClosedEventArgs e)
        {
            swatch.Stop();
            tmr_progress.Stop();
            tmr_progress.Dispose();
        }

		#region Progress Type
		/// <summary>
		/// _ProgType starts as Normal, and this form assigns only Advance and AdvanceFilesScan. In
		/// the Normal state the timer updates only the elapsed time.
		/// </summary>
		private enum ProgressType
		{
			Normal = 0,
			NormalFilesScan = 1,
			Advance = 2,
			AdvanceFilesScan = 3
		}
		#endregion

    }
}
