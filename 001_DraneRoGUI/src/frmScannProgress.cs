/*
 * Runs a drive scan for the PST, DBX, WAB and VCF files named in its labels, as a chain of four
 * stages behind a borderless progress window. The stages are a file-system scan, extraction from
 * the files it found, a sector-by-sector signature scan, and extraction from what that scan found.
 * Each stage runs on its own worker thread, and a one-second Windows Forms timer on the window's
 * thread reads _ProgType to choose which progress panel to refresh. The stages hand off through
 * shared fields: NormalScanStarter marshals into ExtractDataFromNormalScanFiles,
 * StartNormalFilesScan sets _ScanFinishedType so the timer starts the signature thread, and that
 * thread marshals into AdvanceFilesScanStarter. The window closes only once blnClose is set, by
 * the last stage, a failure or the stop button, and the next tick then closes it.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Resources;
using System.ComponentModel;
using System.Reflection;
using Recovery;
using Recovery.FileSystems;
using Recovery.Partitions;
using Recovery.DriveCypher;
using OutlookRecovery;


namespace DraneRo.GUI
{
    /// <summary>
    /// This class is used to recover lost files from the drive
    /// </summary>
    public class frmScannProgress : System.Windows.Forms.Form
    {
        #region "ENUMERATION AND STRUCTURE"
        /// <summary>
        /// This enumerator is used to store states of the current scanning process
        /// </summary>
        private enum ScanFinishedType : byte 
        { 
            /// <summary>
            /// Only NormalFinished and NormalScanFilesFinished are assigned in this form; the timer
            /// treats NormalScanFilesFinished as the signal that the normal file-extraction thread
            /// has finished.
            /// </summary>
            NormalFinished = 0, 
            NormalScanFilesFinished = 1,
            AdvanceFinished = 2,
            AdvanceScanFilesFinished = 3
        }

        /// <summary>
        /// Written by worker threads and read by the timer tick. StartNormalFilesScan sets it to
        /// NormalScanFilesFinished to hand control back to the window's thread.
        /// </summary>
        private ScanFinishedType _ScanFinishedType = ScanFinishedType.NormalFinished;

        /// <summary>
        /// This enumeration is used to store the type of progress status while
        /// recovery process 
        /// </summary>
        private enum ProgressType :byte
        { 
            /// <summary>
            /// Values are listed in the order the stages usually run, though CreateTree sets
            /// AdvanceFilesScan for a while during tree building in the normal stage.
            /// </summary>
            Normal = 0,
            NormalFilesScan = 1,
            Advance = 2,
            AdvanceFilesScan=3
        }

        /// <summary>
        /// The current stage. The tick uses it to pick the panel to refresh, and cmdStop_Click uses
        /// it to pick which thread to suspend. Both worker threads and the window's thread write it
        /// without locking.
        /// </summary>
        private ProgressType _ProgType = ProgressType.Normal;
        #endregion

        #region "GLOBAL AND DECLARATIONS"
        private IContainer components = null;
        public System.Windows.Forms.ProgressBar progNormalScan;
        private Button btnStop;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private Label lblTitle;
        private PictureBox pbTitle;
        private Label lblDriveInfo;
        private Label lblStartSector;
        private Label lblSectorCount;
        private Label label1;
        private TextBox lblFolders;
        private TextBox lblFiles;
        private TextBox lblStatus;
        private TextBox lblCurrentSector;
        private TextBox tbNormalScanProg;
        private Panel pnlMain;
        private PictureBox pbDriveScan;
        private Label lblStaticScanMode;
        private Panel panel1;
        private Panel panel2;
        private TextBox lblBadSectors;
        private Label lblRemoteStatus;
        private Panel pnlRemote;
        private PictureBox pbRemote;
        private Label lblTimeElapsed;
        private Label lblStaticTimeElapsed;
        public System.Windows.Forms.ProgressBar progAdvanceScan;
        private Label lblStaticAdvance;
        private Label lblStaticNormalScan;
        private Panel pnlRawScanProgress;
        private Panel pnlFileScanProgress;
        public System.Windows.Forms.ProgressBar progNormalFilesScan;
        private Label lblFileScanMessage;
        private TextBox tbNormalScanFilesProg;
        private Panel panel3;
        private Label lblStaticScanProgress;
        private Panel panel4;
        private TextBox tbAdvanceScanProg;
        private Panel panel5;
        private TextBox tbAdvanceScanFilesProg;
        public System.Windows.Forms.ProgressBar progAdvanceScanFiles;
        private Label lblStaticAdvanceScanHeading;
        private Label lblStaticAdvanceFilesCounter;
        private Label lblNormalFilesCounter;
        /// <summary>
        /// Gate for closing. ScannView_FormClosing refuses every close while this is false, and the
        /// tick calls Close once it is true, so worker threads end the window by setting this flag
        /// rather than touching the form.
        /// </summary>
        private bool blnClose = false;
        private bool bln_use_vram = false;
        private bool bln_raw_scan = false;


        /// <summary>
        /// _PartitionName holds the drive name from the constructor, with an empty name replaced by
        /// "NO NAME"; it feeds the title and both ParentFormController calls.
        /// </summary>
        string _PartitionName,DriveLabel, FileSystem,ScanMode;
        CryptoDriveClonner objClonner;
        frmBrowser frmMain;
        /// <summary>
        /// Physical drive name passed on to ParentFormController and to _StartScan.
        /// </summary>
        string _DiskName;
        string temp_dir_path;
        Partition.LogicalDrive drive;
        public int dialog_status;

        /// <summary>
        /// One thread per stage; cmdStop_Click suspends and resumes whichever one matches
        /// _ProgType.
        /// </summary>
        Thread thrNormalScan,thrNormalFilesScan, thrAdvanceScan,thrAdvanceFilesScan,thrAdjustTree;
        public System.Windows.Forms.Timer tmr_progress;
        /// <summary>
        /// Measures elapsed scan time. It pauses while the stop prompt is open and restarts if the
        /// user declines.
        /// </summary>
        Stopwatch swatch;
        TimeSpan time;
        Recovery.FileSystems.FileSystem obj_fs;
        /// <summary>
        /// The caller's RecoveredFiles. Its FilesFound count and FilesList feed the extraction
        /// stages.
        /// </summary>
        RecoveredFiles _ObjRFs;
        RecoveryTreeCreator _Obj_RTC;
        bool _blnReadDisk;
        /// <summary>
        /// Created in ExtractDataFromNormalScanFiles and used by both extraction stages and the
        /// signature scan. Until then, updaters that touch it throw, and their empty catch blocks
        /// absorb the exception.
        /// </summary>
        ManualFilesController wizard;
        int _FilesFound;

        bool bln_canceled = false;

        #endregion

        #region "INITIALIZE AND DISPOSE"
        /// <summary>
        /// This function overrides default dispose function so that objects used in 
        /// this class could be disposed properly 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the borderless window without a control box: four stacked stage panels inside
        /// panel1 (file-system scan, its extraction, signature scan, its extraction), plus drive
        /// labels and the stop button. It wires Load, FormClosing, FormClosed and the stop button's
        /// Click. Controls placed at negative Y inside panel1, such as lblFolders, lblFiles,
        /// lblStatus and label1, sit above its top edge, so their updates are out of view.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmScannProgress));
            this.progNormalScan = new System.Windows.Forms.ProgressBar();
            this.btnStop = new System.Windows.Forms.Button();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pbTitle = new System.Windows.Forms.PictureBox();
            this.lblDriveInfo = new System.Windows.Forms.Label();
            this.lblStartSector = new System.Windows.Forms.Label();
            this.lblSectorCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFolders = new System.Windows.Forms.TextBox();
            this.lblFiles = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.TextBox();
            this.lblCurrentSector = new System.Windows.Forms.TextBox();
            this.tbNormalScanProg = new System.Windows.Forms.TextBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblStaticScanProgress = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lblStaticAdvanceFilesCounter = new System.Windows.Forms.Label();
            this.tbAdvanceScanFilesProg = new System.Windows.Forms.TextBox();
            this.progAdvanceScanFiles = new System.Windows.Forms.ProgressBar();
            this.lblStaticAdvanceScanHeading = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblStaticNormalScan = new System.Windows.Forms.Label();
            this.pnlFileScanProgress = new System.Windows.Forms.Panel();
            this.lblNormalFilesCounter = new System.Windows.Forms.Label();
            this.tbNormalScanFilesProg = new System.Windows.Forms.TextBox();
            this.progNormalFilesScan = new System.Windows.Forms.ProgressBar();
            this.lblFileScanMessage = new System.Windows.Forms.Label();
            this.pnlRawScanProgress = new System.Windows.Forms.Panel();
            this.tbAdvanceScanProg = new System.Windows.Forms.TextBox();
            this.progAdvanceScan = new System.Windows.Forms.ProgressBar();
            this.lblStaticAdvance = new System.Windows.Forms.Label();
            this.lblTimeElapsed = new System.Windows.Forms.Label();
            this.lblStaticTimeElapsed = new System.Windows.Forms.Label();
            this.lblStaticScanMode = new System.Windows.Forms.Label();
            this.pbDriveScan = new System.Windows.Forms.PictureBox();
            this.lblBadSectors = new System.Windows.Forms.TextBox();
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
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.pnlFileScanProgress.SuspendLayout();
            this.pnlRawScanProgress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveScan)).BeginInit();
            this.pnlRemote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRemote)).BeginInit();
            this.SuspendLayout();
            // 
            // progNormalScan
            // 
            this.progNormalScan.Location = new System.Drawing.Point(2, 19);
            this.progNormalScan.MarqueeAnimationSpeed = 50;
            this.progNormalScan.Name = "progNormalScan";
            this.progNormalScan.Size = new System.Drawing.Size(447, 24);
            this.progNormalScan.Step = 1;
            this.progNormalScan.TabIndex = 1;
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(365, 367);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(138, 31);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "Stop Normal Scan";
            this.btnStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.cmdStop_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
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
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(13, -28);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 17);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 46;
            this.pictureBox2.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(34, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(221, 13);
            this.lblTitle.TabIndex = 51;
            this.lblTitle.Text = "Scanning for Emails and Addressbook";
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
            // lblDriveInfo
            // 
            this.lblDriveInfo.AutoSize = true;
            this.lblDriveInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblDriveInfo.Location = new System.Drawing.Point(17, 51);
            this.lblDriveInfo.Name = "lblDriveInfo";
            this.lblDriveInfo.Size = new System.Drawing.Size(43, 13);
            this.lblDriveInfo.TabIndex = 69;
            this.lblDriveInfo.Text = "0 File(s)";
            // 
            // lblStartSector
            // 
            this.lblStartSector.AutoSize = true;
            this.lblStartSector.BackColor = System.Drawing.Color.Transparent;
            this.lblStartSector.Location = new System.Drawing.Point(17, 67);
            this.lblStartSector.Name = "lblStartSector";
            this.lblStartSector.Size = new System.Drawing.Size(43, 13);
            this.lblStartSector.TabIndex = 70;
            this.lblStartSector.Text = "0 File(s)";
            // 
            // lblSectorCount
            // 
            this.lblSectorCount.AutoSize = true;
            this.lblSectorCount.BackColor = System.Drawing.Color.Transparent;
            this.lblSectorCount.Location = new System.Drawing.Point(17, 83);
            this.lblSectorCount.Name = "lblSectorCount";
            this.lblSectorCount.Size = new System.Drawing.Size(43, 13);
            this.lblSectorCount.TabIndex = 70;
            this.lblSectorCount.Text = "0 File(s)";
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
            this.lblCurrentSector.Size = new System.Drawing.Size(142, 13);
            this.lblCurrentSector.TabIndex = 77;
            // 
            // tbNormalScanProg
            // 
            this.tbNormalScanProg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbNormalScanProg.BackColor = System.Drawing.Color.White;
            this.tbNormalScanProg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbNormalScanProg.Location = new System.Drawing.Point(452, 25);
            this.tbNormalScanProg.Name = "tbNormalScanProg";
            this.tbNormalScanProg.Size = new System.Drawing.Size(29, 13);
            this.tbNormalScanProg.TabIndex = 78;
            this.tbNormalScanProg.Text = "0%";
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.pnlMain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlMain.BackgroundImage")));
            this.pnlMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.panel3);
            this.pnlMain.Controls.Add(this.panel2);
            this.pnlMain.Controls.Add(this.panel1);
            this.pnlMain.Controls.Add(this.lblStaticScanMode);
            this.pnlMain.Controls.Add(this.pbDriveScan);
            this.pnlMain.Controls.Add(this.lblBadSectors);
            this.pnlMain.Controls.Add(this.btnStop);
            this.pnlMain.Controls.Add(this.lblDriveInfo);
            this.pnlMain.Controls.Add(this.lblSectorCount);
            this.pnlMain.Controls.Add(this.lblStartSector);
            this.pnlMain.Controls.Add(this.pnlRemote);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(512, 431);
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
            this.panel2.Controls.Add(this.lblTitle);
            this.panel2.Location = new System.Drawing.Point(-2, -1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(512, 27);
            this.panel2.TabIndex = 82;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.panel5);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.pnlFileScanProgress);
            this.panel1.Controls.Add(this.pnlRawScanProgress);
            this.panel1.Controls.Add(this.lblTimeElapsed);
            this.panel1.Controls.Add(this.lblStaticTimeElapsed);
            this.panel1.Controls.Add(this.lblFolders);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox3);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.lblFiles);
            this.panel1.Controls.Add(this.lblStatus);
            this.panel1.Location = new System.Drawing.Point(5, 123);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(498, 234);
            this.panel1.TabIndex = 81;
            // 
            // panel5
            // 
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel5.Controls.Add(this.lblStaticAdvanceFilesCounter);
            this.panel5.Controls.Add(this.tbAdvanceScanFilesProg);
            this.panel5.Controls.Add(this.progAdvanceScanFiles);
            this.panel5.Controls.Add(this.lblStaticAdvanceScanHeading);
            this.panel5.Location = new System.Drawing.Point(3, 168);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(490, 43);
            this.panel5.TabIndex = 88;
            // 
            // lblStaticAdvanceFilesCounter
            // 
            this.lblStaticAdvanceFilesCounter.AutoSize = true;
            this.lblStaticAdvanceFilesCounter.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticAdvanceFilesCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticAdvanceFilesCounter.ForeColor = System.Drawing.Color.Black;
            this.lblStaticAdvanceFilesCounter.Location = new System.Drawing.Point(4, 25);
            this.lblStaticAdvanceFilesCounter.Name = "lblStaticAdvanceFilesCounter";
            this.lblStaticAdvanceFilesCounter.Size = new System.Drawing.Size(73, 13);
            this.lblStaticAdvanceFilesCounter.TabIndex = 86;
            this.lblStaticAdvanceFilesCounter.Text = "Files Found: 0";
            // 
            // tbAdvanceScanFilesProg
            // 
            this.tbAdvanceScanFilesProg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbAdvanceScanFilesProg.BackColor = System.Drawing.Color.White;
            this.tbAdvanceScanFilesProg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbAdvanceScanFilesProg.Location = new System.Drawing.Point(452, 7);
            this.tbAdvanceScanFilesProg.Name = "tbAdvanceScanFilesProg";
            this.tbAdvanceScanFilesProg.ReadOnly = true;
            this.tbAdvanceScanFilesProg.Size = new System.Drawing.Size(29, 13);
            this.tbAdvanceScanFilesProg.TabIndex = 85;
            this.tbAdvanceScanFilesProg.Text = "0%";
            // 
            // progAdvanceScanFiles
            // 
            this.progAdvanceScanFiles.Location = new System.Drawing.Point(293, 5);
            this.progAdvanceScanFiles.MarqueeAnimationSpeed = 50;
            this.progAdvanceScanFiles.Name = "progAdvanceScanFiles";
            this.progAdvanceScanFiles.Size = new System.Drawing.Size(156, 18);
            this.progAdvanceScanFiles.Step = 1;
            this.progAdvanceScanFiles.TabIndex = 82;
            // 
            // lblStaticAdvanceScanHeading
            // 
            this.lblStaticAdvanceScanHeading.AutoSize = true;
            this.lblStaticAdvanceScanHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticAdvanceScanHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticAdvanceScanHeading.ForeColor = System.Drawing.Color.Black;
            this.lblStaticAdvanceScanHeading.Location = new System.Drawing.Point(4, 4);
            this.lblStaticAdvanceScanHeading.Name = "lblStaticAdvanceScanHeading";
            this.lblStaticAdvanceScanHeading.Size = new System.Drawing.Size(279, 13);
            this.lblStaticAdvanceScanHeading.TabIndex = 84;
            this.lblStaticAdvanceScanHeading.Text = "Scanning PST and DBX Files Found in Advanced Scan...";
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.lblStaticNormalScan);
            this.panel4.Controls.Add(this.progNormalScan);
            this.panel4.Controls.Add(this.tbNormalScanProg);
            this.panel4.Location = new System.Drawing.Point(3, 7);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(490, 49);
            this.panel4.TabIndex = 87;
            // 
            // lblStaticNormalScan
            // 
            this.lblStaticNormalScan.AutoSize = true;
            this.lblStaticNormalScan.BackColor = System.Drawing.Color.Transparent;
            this.lblStaticNormalScan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStaticNormalScan.ForeColor = System.Drawing.Color.Black;
            this.lblStaticNormalScan.Location = new System.Drawing.Point(3, 2);
            this.lblStaticNormalScan.Name = "lblStaticNormalScan";
            this.lblStaticNormalScan.Size = new System.Drawing.Size(267, 13);
            this.lblStaticNormalScan.TabIndex = 83;
            this.lblStaticNormalScan.Text = "FileSystems Scan Progress for PST, DBX, WAB, VCF...";
            // 
            // pnlFileScanProgress
            // 
            this.pnlFileScanProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlFileScanProgress.Controls.Add(this.lblNormalFilesCounter);
            this.pnlFileScanProgress.Controls.Add(this.tbNormalScanFilesProg);
            this.pnlFileScanProgress.Controls.Add(this.progNormalFilesScan);
            this.pnlFileScanProgress.Controls.Add(this.lblFileScanMessage);
            this.pnlFileScanProgress.Location = new System.Drawing.Point(3, 63);
            this.pnlFileScanProgress.Name = "pnlFileScanProgress";
            this.pnlFileScanProgress.Size = new System.Drawing.Size(490, 43);
            this.pnlFileScanProgress.TabIndex = 86;
            // 
            // lblNormalFilesCounter
            // 
            this.lblNormalFilesCounter.AutoSize = true;
            this.lblNormalFilesCounter.BackColor = System.Drawing.Color.Transparent;
            this.lblNormalFilesCounter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNormalFilesCounter.ForeColor = System.Drawing.Color.Black;
            this.lblNormalFilesCounter.Location = new System.Drawing.Point(3, 25);
            this.lblNormalFilesCounter.Name = "lblNormalFilesCounter";
            this.lblNormalFilesCounter.Size = new System.Drawing.Size(73, 13);
            this.lblNormalFilesCounter.TabIndex = 86;
            this.lblNormalFilesCounter.Text = "Files Found: 0";
            // 
            // tbNormalScanFilesProg
            // 
            this.tbNormalScanFilesProg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbNormalScanFilesProg.BackColor = System.Drawing.Color.White;
            this.tbNormalScanFilesProg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbNormalScanFilesProg.Location = new System.Drawing.Point(452, 7);
            this.tbNormalScanFilesProg.Name = "tbNormalScanFilesProg";
            this.tbNormalScanFilesProg.ReadOnly = true;
            this.tbNormalScanFilesProg.Size = new System.Drawing.Size(29, 13);
            this.tbNormalScanFilesProg.TabIndex = 85;
            this.tbNormalScanFilesProg.Text = "0%";
            // 
            // progNormalFilesScan
            // 
            this.progNormalFilesScan.Location = new System.Drawing.Point(293, 5);
            this.progNormalFilesScan.MarqueeAnimationSpeed = 50;
            this.progNormalFilesScan.Name = "progNormalFilesScan";
            this.progNormalFilesScan.Size = new System.Drawing.Size(156, 18);
            this.progNormalFilesScan.Step = 1;
            this.progNormalFilesScan.TabIndex = 82;
            // 
            // lblFileScanMessage
            // 
            this.lblFileScanMessage.AutoSize = true;
            this.lblFileScanMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblFileScanMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFileScanMessage.ForeColor = System.Drawing.Color.Black;
            this.lblFileScanMessage.Location = new System.Drawing.Point(4, 4);
            this.lblFileScanMessage.Name = "lblFileScanMessage";
            this.lblFileScanMessage.Size = new System.Drawing.Size(106, 13);
            this.lblFileScanMessage.TabIndex = 84;
            this.lblFileScanMessage.Text = "Files scan progress...";
            // 
            // pnlRawScanProgress
            // 
            this.pnlRawScanProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRawScanProgress.Controls.Add(this.tbAdvanceScanProg);
            this.pnlRawScanProgress.Controls.Add(this.progAdvanceScan);
            this.pnlRawScanProgress.Controls.Add(this.lblStaticAdvance);
            this.pnlRawScanProgress.Controls.Add(this.lblCurrentSector);
            this.pnlRawScanProgress.Location = new System.Drawing.Point(3, 112);
            this.pnlRawScanProgress.Name = "pnlRawScanProgress";
            this.pnlRawScanProgress.Size = new System.Drawing.Size(490, 49);
            this.pnlRawScanProgress.TabIndex = 85;
            // 
            // tbAdvanceScanProg
            // 
            this.tbAdvanceScanProg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbAdvanceScanProg.BackColor = System.Drawing.Color.White;
            this.tbAdvanceScanProg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbAdvanceScanProg.Location = new System.Drawing.Point(452, 25);
            this.tbAdvanceScanProg.Name = "tbAdvanceScanProg";
            this.tbAdvanceScanProg.ReadOnly = true;
            this.tbAdvanceScanProg.Size = new System.Drawing.Size(29, 13);
            this.tbAdvanceScanProg.TabIndex = 85;
            this.tbAdvanceScanProg.Text = "0%";
            // 
            // progAdvanceScan
            // 
            this.progAdvanceScan.Location = new System.Drawing.Point(2, 19);
            this.progAdvanceScan.MarqueeAnimationSpeed = 50;
            this.progAdvanceScan.Name = "progAdvanceScan";
            this.progAdvanceScan.Size = new System.Drawing.Size(447, 24);
            this.progAdvanceScan.Step = 1;
            this.progAdvanceScan.TabIndex = 82;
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
            this.lblTimeElapsed.Location = new System.Drawing.Point(430, 214);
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
            this.lblStaticTimeElapsed.Location = new System.Drawing.Point(356, 214);
            this.lblStaticTimeElapsed.Name = "lblStaticTimeElapsed";
            this.lblStaticTimeElapsed.Size = new System.Drawing.Size(77, 13);
            this.lblStaticTimeElapsed.TabIndex = 80;
            this.lblStaticTimeElapsed.Text = "Time Elapsed :";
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
            this.pbDriveScan.Location = new System.Drawing.Point(1, 399);
            this.pbDriveScan.Name = "pbDriveScan";
            this.pbDriveScan.Size = new System.Drawing.Size(27, 28);
            this.pbDriveScan.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbDriveScan.TabIndex = 79;
            this.pbDriveScan.TabStop = false;
            this.pbDriveScan.Visible = false;
            // 
            // lblBadSectors
            // 
            this.lblBadSectors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblBadSectors.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.lblBadSectors.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblBadSectors.ForeColor = System.Drawing.Color.Red;
            this.lblBadSectors.Location = new System.Drawing.Point(7, 367);
            this.lblBadSectors.Name = "lblBadSectors";
            this.lblBadSectors.Size = new System.Drawing.Size(190, 13);
            this.lblBadSectors.TabIndex = 79;
            // 
            // pnlRemote
            // 
            this.pnlRemote.BackColor = System.Drawing.Color.Transparent;
            this.pnlRemote.Controls.Add(this.pbRemote);
            this.pnlRemote.Controls.Add(this.lblRemoteStatus);
            this.pnlRemote.Location = new System.Drawing.Point(5, 404);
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
            // frmScannProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(512, 431);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmScannProgress";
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
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.pnlFileScanProgress.ResumeLayout(false);
            this.pnlFileScanProgress.PerformLayout();
            this.pnlRawScanProgress.ResumeLayout(false);
            this.pnlRawScanProgress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveScan)).EndInit();
            this.pnlRemote.ResumeLayout(false);
            this.pnlRemote.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRemote)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// This constructor overrides default constructor and accepts single parameter
        /// </summary>
        /// <param name="objFileSystem"></param>
        public frmScannProgress(Recovery.FileSystems.FileSystem objFileSystem)
        {
            // This constructor sets only the controls and the file system; drive, frmMain and the
            // timer stay unset.
            InitializeComponent();

            obj_fs = objFileSystem;
        }
        #endregion



        /// <summary>
        /// Returns value indicating wether user has hit the cancel button or not?
        /// </summary>
        public bool Canceled 
        { 
            // Set when the user stops the file-system stage, or the scan fails, so nothing is
            // found.
            get { return bln_canceled; } 
        }
        

        /// <summary>
        /// This constructor overloads default constructor and accepts various parameters
        /// </summary>
        /// <param name="fs">object of FileSystem class</param>
        /// <param name="rfs">object of RecoverFiles class</param>
        /// <param name="DriveName">Name of drive/partition</param>
        /// <param name="physicaldrive">physical drive name</param>
        /// <param name="frmMain">parent window</param>
        /// <param name="blnReadDisk">indicates wether to read entire disk or not</param>
        public frmScannProgress(Recovery.FileSystems.FileSystem fs, ref RecoveredFiles rfs, string DriveName, string physicaldrive, frmBrowser frmMain, bool blnReadDisk)
        {
            // fs, rfs and DriveName reach RecoveryTreeCreator and GetLogicalDrive before the
            // empty-name substitution below, so both receive the name as given.
            obj_fs = fs;
            _ObjRFs = rfs;
            _Obj_RTC = new RecoveryTreeCreator(obj_fs, _ObjRFs, DriveName);

            // drive supplies the sector range, volume label and file-system name shown in the
            // labels.
            drive = Partition.GetLogicalDrive(DriveName, physicaldrive);
            long BytesInPart = Partition.LBA2PartitionSize(drive.SectorCount);
            bln_use_vram = false;    // by default set it to false

            // Only later uses see "NO NAME": _PartitionName, the title, lblDriveInfo,
            // ParentFormController and _StartScan.
            if (DriveName == "")
                DriveName = "NO NAME";

            _PartitionName = DriveName;
            DriveLabel = drive.VolumeLabel;
            FileSystem = drive.FileSystem;
            _DiskName = physicaldrive;

            _blnReadDisk = blnReadDisk;
            // frmMain must be set before ChangeText, which reads frmMain._cultureInfo for every
            // string it loads.
            this.frmMain = frmMain;

            InitializeComponent();

          
            ChangeText();

            lblDriveInfo.Text = DriveLabel + "(" + DriveName + ") " + FileSystem;

            pnlRemote.Visible = false;
            pbDriveScan.Visible = true;

            // The timer and stopwatch start in the constructor, before the form is shown, so
            // elapsed time counts from construction.
            InitializeTimer();
        }
        
        /// <summary>
        /// Changes text for designated language program
        /// </summary>
        private void ChangeText()
        {
            // BytesInPart is computed from the sector count and later formatted by
            // CalculatePrefixFormatSize with 1024 as the base.
            long BytesInPart = Partition.LBA2PartitionSize(drive.SectorCount);

            // Strings come from this resource set in the assembly that holds frmBrowser, looked up
            // with frmMain._cultureInfo; every method here builds its own manager the same way.
            ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);

            this.lblStaticScanMode.Text = _rm.GetString("lblStaticScanMode.Text", frmMain._cultureInfo);
            this.lblStaticNormalScan.Text = _rm.GetString("lblStaticNormalScan.Text", frmMain._cultureInfo);
            this.lblFileScanMessage.Text = _rm.GetString("lblFileScanMessage.Text", frmMain._cultureInfo);
            this.lblNormalFilesCounter.Text = _rm.GetString("lblNormalFilesCounter.Text", frmMain._cultureInfo);
            this.lblStaticAdvanceFilesCounter.Text = _rm.GetString("lblStaticAdvanceFilesCounter.Text", frmMain._cultureInfo);

            this.lblStaticAdvance.Text = _rm.GetString("lblStaticAdvance.Text", frmMain._cultureInfo);

            this.lblStaticScanProgress.Text = _rm.GetString("lblStaticScanProgress.Text", frmMain._cultureInfo);
            this.lblStaticAdvanceScanHeading.Text = _rm.GetString("lblStaticAdvanceScanHeading.Text", frmMain._cultureInfo);

            // This lookup replaces the text that was set from lblStaticScanMode.Text a few lines
            // above.
            this.lblStaticScanMode.Text = _rm.GetString("scanModeText1", frmMain._cultureInfo);
            // Numbers are appended to localized prefixes. For example, a start sector of 2048
            // appends "2048" to the startSectorText1 string, and the sector count is followed by
            // the formatted byte size in parentheses.
            this.lblStartSector.Text = _rm.GetString("startSectorText1", frmMain._cultureInfo) + drive.StartSector.ToString();
            this.lblSectorCount.Text = _rm.GetString("numberOfSectorsText1", frmMain._cultureInfo) + drive.SectorCount + " (" + Recovery.PhysicalMedia.PhysicalDrive.CalculatePrefixFormatSize(BytesInPart, 1024d) + ")";
            this.lblStaticTimeElapsed.Text = _rm.GetString("lblStaticTimeElapsed.Text", frmMain._cultureInfo);
        }

        /// <summary>
        /// Initilizes stop watch timer for showing progress
        /// </summary>
        private void InitializeTimer()
        {
            // A Windows Forms timer ticks on the window's thread, so tmr_progress_Tick may set
            // controls directly; 1000 ms gives one refresh per second.
            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Interval = 1000;
            tmr_progress.Tick += new EventHandler(tmr_progress_Tick);
            tmr_progress.Start();
            swatch = new Stopwatch();
            swatch.Start();
        }

        /// <summary>
        /// This WinForm event is used to update progression of the operaiton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmr_progress_Tick(object sender, EventArgs e)
        {
            // Close runs the FormClosing check, which now passes because blnClose is true; the
            // rest of this tick still runs afterwards.
            if (blnClose)
                this.Close();

            // Elapsed is read on every tick, even while swatch is stopped for the stop prompt, so
            // the shown time freezes during the prompt.
            time = swatch.Elapsed;

            if (_ProgType == ProgressType.Normal)
            {
                UpdateNormalScanProgressGUI();
            }
            else if (_ProgType == ProgressType.NormalFilesScan)
            {
                // StartNormalFilesScan sets this flag on its own thread; checking it here lets the
                // signature scan start from the window's thread.
                if (_ScanFinishedType == ScanFinishedType.NormalScanFilesFinished)
                {
                    ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                    lblStaticScanMode.Text = _rm.GetString("scanBySignatures", frmMain._cultureInfo);
                    // The stage moves on at once, so that the next tick does not start it again.
                    _ProgType = ProgressType.Advance;
                    thrAdvanceScan = new Thread(StartAdvance);
                    thrAdvanceScan.Start();
                }
                // The files panel is refreshed again in the same tick, so it shows the final count
                // of the finished stage.
                UpdateNormalScanFilesGUI();
            }
            else if (_ProgType == ProgressType.Advance)
            {
                UpdateAdvancedScanGUI();
            }
            else if (_ProgType == ProgressType.AdvanceFilesScan)
            {
                UpdateAdvanceScanFilesGUI();
            }

            // Hours is the TimeSpan hour component. For example, 1 h 2 min 5 s shows 01:02:05, and
            // whole days are not shown.
            lblTimeElapsed.Text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// This function updates progress bar and different text controls during Advanced Scanning
        /// </summary>
        private void UpdateAdvancedScanGUI()
        {
            // Counters come from frmMain._ObjCntrler._ObjSPC, which the signature thread updates
            // while _StartScan runs; any failure while reading them is absorbed.
            try
            {
                if (_ProgType == ProgressType.Advance)
                {
                    ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                    // The signature scan has no folders, so the folder count is set to the
                    // zeroFolders string.
                    lblFolders.Text = _rm.GetString("zeroFolders", frmMain._cultureInfo);

                    String filesText = _rm.GetString("filesText", frmMain._cultureInfo);
                    lblFiles.Text = frmMain._ObjCntrler._ObjSPC.GetFilesFound + filesText;

                    // ProgressBar.Value rejects values above its default maximum of 100, so the
                    // bar is capped while the text shows the raw number. For example, 103 gives a
                    // full bar and "103%".
                    progAdvanceScan.Value = (frmMain._ObjCntrler._ObjSPC.GetProgress > 100) ? 100 : frmMain._ObjCntrler._ObjSPC.GetProgress;
                    tbAdvanceScanProg.Text = frmMain._ObjCntrler._ObjSPC.GetProgress + "%";

                    String sectorsText = _rm.GetString("sectorsText", frmMain._cultureInfo);
                    lblCurrentSector.Text = sectorsText + frmMain._ObjCntrler._ObjSPC.GetCurrentSector.ToString();

                    String filesFoundText = _rm.GetString("filesFoundText", frmMain._cultureInfo);
                    lblStaticAdvanceFilesCounter.Text = filesFoundText + frmMain._ObjCntrler._ObjSPC.GetFilesFound;
                }
            }
            catch { }
        }

        /// <summary>
        /// This function updates text files on UI about progress of file scanning
        /// </summary>
        private void UpdateAdvanceScanFilesGUI()
        {
            try
            {
                // Values outside 0 to 100 are skipped, leaving the previous bar, text and counter
                // in place.
                int val = wizard.GetAdvanceScanProgress();
                if (val >= 0 && val <= 100)
                {
                    progAdvanceScanFiles.Value = val;
                    tbAdvanceScanFilesProg.Text = val + " %";

                    ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                    String filesScannedText = _rm.GetString("filesScannedText", frmMain._cultureInfo);
                    String ofText = _rm.GetString("ofText", frmMain._cultureInfo);

                    // Shows filesList.Count minus _RecoverdFilesList.Count, then totalFiles. For
                    // example, lists of 12 and 4 with 20 total give 8 of 20.
                    lblStaticAdvanceFilesCounter.Text = filesScannedText + (wizard.filesList.Count- wizard._RecoverdFilesList.Count) + ofText + wizard.totalFiles;
                }
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// This function updates text files on UI about progress of normal scanning
        /// </summary>
        protected void UpdateNormalScanProgressGUI()
        {
            try
            {
                ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                String foldersText = _rm.GetString("foldersText", frmMain._cultureInfo);

                // Counts are read from obj_fs while its ScanDrive runs on the scan thread.
                lblFolders.Text = obj_fs.ProgFolderCount + foldersText;

                String filesText = _rm.GetString("filesText", frmMain._cultureInfo);

                lblFiles.Text = obj_fs.ProgFileCount + filesText;

                String fileRecordNumber = _rm.GetString("fileRecordNumber", frmMain._cultureInfo);

                lblStatus.Text = fileRecordNumber + "(" + obj_fs.ProgDirEntriesCount + ")  '" + obj_fs.ProgCurrentEntryName + "'";

                int prog = (int)(((double)obj_fs.ProgCurrentSector / (double)drive.SectorCount) * 100);
                // The bar uses ProgCurrentPercent capped at 100 and the text the raw percent, as
                // in the signature stage.
                progNormalScan.Value = (obj_fs.ProgCurrentPercent > 100) ? 100 : obj_fs.ProgCurrentPercent;
                tbNormalScanProg.Text = obj_fs.ProgCurrentPercent + "%";
            }
            catch
            {

            }
        }

        private void UpdateNormalScanFilesGUI()
        {
            try
            {
                // Same range guard as the signature files panel: a value outside 0 to 100 changes
                // nothing.
                int val =  wizard.GetNormalScanProgress();
                if (val >= 0 && val <= 100)
                {
                    progNormalFilesScan.Value = val;
                    tbNormalScanFilesProg.Text = val + " %";

                    ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                    String filesScannedText = _rm.GetString("filesScannedText", frmMain._cultureInfo);
                    String ofText = _rm.GetString("ofText", frmMain._cultureInfo);

                    // Here the counter shows filesList.Count, then _RecoverdFilesList.Count.
                    lblNormalFilesCounter.Text = filesScannedText + wizard.filesList.Count + ofText + wizard._RecoverdFilesList.Count;
                }
            }
            catch 
            { 
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e){}
       
        /// <summary>
        /// This WinForm event is used to load data in Form and perform operation using UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScannView_Load(object sender, EventArgs e)
        {
            ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            String title = _rm.GetString("formTitle.Text", frmMain._cultureInfo);
            // The title is the localized prefix followed by the partition name, which is "NO NAME"
            // for an empty name.
            this.lblTitle.Text = title + _PartitionName;

            // This condtion checks if user has selected entire physical disk for scanning, 
            // Not an individual partition
            if (_blnReadDisk)
            {
            }
            else 
            {
                // For a partition, the file-system stage starts on its own thread so the window
                // keeps painting. When _blnReadDisk is true nothing starts here, and only the
                // timer and stopwatch run.
                thrNormalScan = new Thread(NormalScanStarter);
                thrNormalScan.Start();
            }
        }


        /// <summary>
        /// Entry point of thrAdvanceScan, which the timer tick starts once normal extraction has
        /// finished.
        /// </summary>
        protected void StartAdvance()
        {
            AdvanceScan();
        }

        private void cmdStop_Click(object sender, EventArgs e)
        {
            try
            {
                // Each branch below pauses the current stage's thread and the stopwatch, then asks
                // Yes or No. No resumes both; Yes ends the stage in its own way. Any exception in
                // this handler is caught and dropped.
                ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                String messageText = _rm.GetString("scanStoppedMsgText", frmMain._cultureInfo);
                String messageCaption = _rm.GetString("scanStoppedMsgCaption", frmMain._cultureInfo);
                
                if (_ProgType == ProgressType.Advance)
                {
                    thrAdvanceScan.Suspend();
                    swatch.Stop();
                    // Start on a running timer leaves it running, so progress keeps refreshing
                    // behind the prompt.
                    tmr_progress.Start();
                    pbDriveScan.Visible = false;

                    if (DialogResult.Yes == MessageBox.Show(messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        String msgText = _rm.GetString("btnStopAdvanceFiles.Text", frmMain._cultureInfo);
                        btnStop.Text = msgText;

                        String statusText = _rm.GetString("scanStoppedByUserText", frmMain._cultureInfo);
                        lblCurrentSector.Text = statusText;

                        // The signature scan ends at the next sector, and its thread goes on to
                        // extract what it found so far
                        frmMain._ObjCntrler._ObjSPC.StopSearch();
                        thrAdvanceScan.Resume();
                    }
                    else 
                    {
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

                    if (DialogResult.Yes == MessageBox.Show(messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        String stsTxt = _rm.GetString("filesScanStopped", frmMain._cultureInfo);
                        lblCurrentSector.Text = stsTxt;

                        // The wizard's scan is stopped while its thread stays suspended; the files
                        // gathered so far are handed to the controller before the close flag is
                        // set.
                        wizard.StopFilesScan();

                        frmMain._ObjCntrler._FilesList = wizard.filesList;
                        this.blnClose = true;
                    }
                    else
                    {
                        pbDriveScan.Visible = true;
                        swatch.Start();
                        tmr_progress.Start();

                        thrAdvanceFilesScan.Resume();
                    }
                }
                else if (_ProgType == ProgressType.Normal)
                {
                    thrNormalScan.Suspend();
                    swatch.Stop();
                    tmr_progress.Start();
                    pbDriveScan.Visible = false;

                    if (DialogResult.Yes == MessageBox.Show(messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        btnStop.Text = "Stop Files Scan";
                        String buttonText = _rm.GetString("scanStoppedByUserText", frmMain._cultureInfo);
                        lblCurrentSector.Text = buttonText;

                        // Stopping the file-system stage closes the form directly. No extraction
                        // or signature stage follows it: the engine has no stop of its own, so its
                        // thread is let go and aborted.
                        bln_canceled = true;
                        this.blnClose = true;
                        thrNormalScan.Resume();
                        thrNormalScan.Abort();
                    }
                    else
                    {
                        pbDriveScan.Visible = true;
                        swatch.Start();
                        tmr_progress.Start();

                        thrNormalScan.Resume();
                    }
                }
                else if (_ProgType == ProgressType.NormalFilesScan)
                {
                    thrNormalFilesScan.Suspend();
                    swatch.Stop();
                    tmr_progress.Start();
                    pbDriveScan.Visible = false;

                    if (DialogResult.Yes == MessageBox.Show(messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        String stsTxt = _rm.GetString("filesScanStopped", frmMain._cultureInfo);
                        lblCurrentSector.Text = stsTxt;

                        wizard.StopFilesScan();

                        frmMain._ObjCntrler._FilesList = wizard.filesList;
                        this.blnClose = true;
                    }
                    else
                    {
                        pbDriveScan.Visible = true;
                        swatch.Start();
                        tmr_progress.Start();

                        thrNormalFilesScan.Resume();
                    }
                }
                
            }
            catch (Exception)
            {
                if (frmBrowser.IsDebug)
                {
                }
            }
        }

        /// <summary>
        /// This function creates file system tree from recovered files records header
        /// </summary>
        private void CreateTree()
        {
            // Invoke blocks the scan thread until the window's thread has reset the bar and set
            // the title.
            Invoke((MethodInvoker)delegate {
            progNormalScan.Value = 0;

            ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            String treeCreatorText = _rm.GetString("extractFileRecords", frmMain._cultureInfo);
            lblTitle.Text = treeCreatorText;
            });

            // While PopulateTree runs, ticks take the AdvanceFilesScan branch;
            // ExtractDataFromNormalScanFiles later sets NormalFilesScan.
            _ProgType = ProgressType.AdvanceFilesScan;
            _Obj_RTC.PopulateTree();
        }

        private void lblFileSystem_Click(object sender, EventArgs e){}

        private void lblDriveLabel_Click(object sender, EventArgs e){}

        /// <summary>
        /// This WinForm event is used to handle file closing event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScannView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close attempt, including the system close keys, is cancelled until blnClose is
            // true.
            e.Cancel = !blnClose;
        }

        /// <summary>
        /// This WinForm event is called after scan is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScannView_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The timer is stopped and disposed here so no further tick reaches the closed form.
            swatch.Stop();
            tmr_progress.Stop();
            tmr_progress.Dispose();
        }

        /// <summary>
        /// This function extracts data from records found using advanced record by record scanning
        /// </summary>
        private void ExtractDataFromAdvanceScanFiles()
        {
            _FilesFound = _ObjRFs.FilesFound.Count;
            _ProgType = ProgressType.AdvanceFilesScan;
            // The second assignment wins, so ticks show signature-scan progress while _StartScan
            // runs on this thread; _StartScan blocks here until it returns.
            _ProgType = ProgressType.Advance;
            frmMain._ObjCntrler._StartScan( _DiskName, this._PartitionName,"", _blnReadDisk, wizard);

            // The controls are set on the window's own thread (Mono's are not safe across threads)
            Invoke((MethodInvoker)delegate {
            progAdvanceScan.Value = 100;
            tbAdvanceScanProg.Text = "100 %";

            ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            String buttonText = _rm.GetString("btnStopAdvanceFiles.Text", frmMain._cultureInfo);

            btnStop.Text = buttonText;

            String filesScannedText = _rm.GetString("filesScannedText", frmMain._cultureInfo);
            String ofText = _rm.GetString("ofText", frmMain._cultureInfo);

            // Both numbers come from _RecoverdFilesList.Count, so the normal files counter reads N
            // of N, for example 5 of 5.
            lblNormalFilesCounter.Text = filesScannedText + (wizard._RecoverdFilesList.Count) + ofText + wizard._RecoverdFilesList.Count;

            string str = _rm.GetString("advanceScanText", frmMain._cultureInfo);
            lblStaticScanMode.Text = str;
            

            // AdvanceFilesScanStarter runs inside this delegate, on the window's thread, which is
            // why it may set lblStatus directly.
            AdvanceFilesScanStarter();
            });
        }


        /// <summary>
        ///  This function initiates extraction if data from files found using record by record algorithm
        /// </summary>
        private void AdvanceFilesScanStarter()
        {
            ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            String text = _rm.GetString("allocationText", frmMain._cultureInfo);
            lblStatus.Text = text;

            // The stage is set before the thread starts, so the next tick already refreshes the
            // last panel.
            _ProgType = ProgressType.AdvanceFilesScan;
            thrAdvanceFilesScan = new Thread(new ThreadStart(StartAdvanceFilesScan));
            thrAdvanceFilesScan.Start();
        }

        // extract data from files found using advanced method
        private void StartAdvanceFilesScan()
        {
            // Runs the controller's final extraction with wizard, then sets blnClose so the next
            // tick closes the window.
            frmMain._ObjCntrler._StopFullAdvanceScan(wizard);
            
            blnClose = true;
        }



        /// <summary>
        /// This function performs operation for advanced scanning using raw bytes found on sector by sector scan of disk
        /// </summary>
        private void AdvanceScan()
        {
            try
            {
                bln_raw_scan = false;
                // RAM mode is turned off and the exhaustive scan type is set on the shared file
                // system before the stage starts.
                obj_fs.SetRAMMode(false, "");
                obj_fs.FileSystemScanAlgo = Recovery.FileSystems.FileSystem.ScanTypes.ST_EXHAUSTED;

                ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                String str1 = _rm.GetString("advanceText", frmMain._cultureInfo);
                String str2 = _rm.GetString("rawFileText", frmMain._cultureInfo);
                if (bln_raw_scan && ScanMode == str1) lblStaticScanMode.Text += str2;

                ExtractDataFromAdvanceScanFiles();
            }
            catch (Exception)
            {
                if (frmBrowser.IsDebug)
                {
                }
                // On any failure the flag is set, so the FormClosing handler lets the next tick,
                // on the window's own thread, close the form.
                blnClose = true;
            }
        }


        /// <summary>
        /// THis function initiates the scan for scanning disk using normal system based scan
        /// </summary>
        private void NormalScanStarter()
        {
            try
            {
                bln_raw_scan = false;
                // Runs on thrNormalScan. The same settings as in AdvanceScan are applied before
                // ScanDrive, which receives the window's controls and updates them itself.
                obj_fs.SetRAMMode(false, "");
                obj_fs.FileSystemScanAlgo = Recovery.FileSystems.FileSystem.ScanTypes.ST_EXHAUSTED;

                ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
                String str1 = _rm.GetString("advanceText", frmMain._cultureInfo);
                String str2 = _rm.GetString("rawFileText", frmMain._cultureInfo);

                if (bln_raw_scan && ScanMode == str1) lblStaticScanMode.Text += str2;

                // A status of 0 is the only result that continues to tree building and extraction.
                // Any other value ends the scan as cancelled, and the next tick closes the form.
                int status = obj_fs.ScanDrive(lblStatus, lblFolders, lblFiles, lblCurrentSector, lblBadSectors, tbNormalScanProg, lblTitle, progNormalScan);

                _ScanFinishedType = ScanFinishedType.NormalFinished;
                if (status == 0)
                {
                    obj_fs.PostConfigureScan();
                    // CreateTree blocks this thread until PopulateTree returns; extraction starts
                    // only afterwards.
                    this.CreateTree();
                    // On the window's own thread: it sets the controls
                    this.Invoke((MethodInvoker)this.ExtractDataFromNormalScanFiles);
                }
                else
                {
                    bln_canceled = true;
                    blnClose = true;
                }
            }
            catch (Exception)
            {
                if (frmBrowser.IsDebug)
                {
                }
                // The next tick, on the window's own thread, closes the form.
                bln_canceled = true;
                blnClose = true;
            }
        }


        /// <summary>
        /// This function initiates scan for extracting data from files found using 
        /// normal scanning which is file system based 
        /// </summary>
        private void ExtractDataFromNormalScanFiles()
        {
            // Runs on the window's thread through Invoke from NormalScanStarter, so it sets
            // controls directly.
            tbNormalScanProg.Text = "100%";
            progNormalScan.Value = 100;

            _FilesFound = _ObjRFs.FilesFound.Count;
            ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            String str = _rm.GetString("fileScanDoneText", frmMain._cultureInfo);
            // fileScanDoneText is used as a format string with the count as {0}; the
            // fileSystemScanDone lookup below replaces this text.
            lblStaticNormalScan.Text = string.Format(str, _FilesFound);

            // A new ParentFormController replaces frmMain._ObjCntrler for this drive; the
            // signature stage later calls _StartScan and _StopFullAdvanceScan on it.
            frmMain._ObjCntrler = new ParentFormController(_DiskName,_PartitionName,"", _blnReadDisk);
            
            // wizard is built over frmMain._ObjFS and the file list found by the normal scan.
            wizard = new ManualFilesController(0, frmMain._ObjFS, _ObjRFs.FilesList);
            // NormalFilesScan is set here, again below, and in NormalFilesScanStarter; from the
            // first of these, ticks refresh the files panel.
            _ProgType = ProgressType.NormalFilesScan;
            
            String str3 = _rm.GetString("fileSystemFileScanText", frmMain._cultureInfo);
            lblStaticScanMode.Text = str3;

            String str4 = _rm.GetString("fileSystemScanDone", frmMain._cultureInfo);
            lblStaticNormalScan.Text = str4;

            btnStop.Text = _rm.GetString("btnStopNormalFiles.Text", frmMain._cultureInfo);
            _ProgType = ProgressType.NormalFilesScan;
            NormalFilesScanStarter();       // start scan of progress found from normal scanning process
        }

        /// <summary>
        /// This function prepares environment to start extraction of data from files found by scan
        /// </summary>
        private void NormalFilesScanStarter()
        {
            ResourceManager _rm = new ResourceManager("GEmailRecovery.GUI.frmScanProgressResources.resxfrmScannProgress", typeof(frmBrowser).Assembly);
            String text = _rm.GetString("allocationText", frmMain._cultureInfo);
            lblStatus.Text = text;

            _ProgType = ProgressType.NormalFilesScan;
            thrNormalFilesScan = new Thread(new ThreadStart(this.StartNormalFilesScan));
            // The extraction thread is started from the window's thread, and the Invoke in
            // NormalScanStarter returns once this method does.
            thrNormalFilesScan.Start();
        }

        /// <summary>
        /// This function extracts data from files found by normal scan process
        /// </summary>
        private void StartNormalFilesScan()
        {
            // Blocks this thread until the wizard finishes. The list is published before the
            // finished flag, so the tick that sees the flag finds _FilesList already set.
            wizard.GetFilesFromOpenFileDialog();
            frmMain._ObjCntrler._FilesList = wizard.filesList;
            this._ScanFinishedType = ScanFinishedType.NormalScanFilesFinished;
        }
    }
}
