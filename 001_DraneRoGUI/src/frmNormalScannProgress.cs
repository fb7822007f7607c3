/*
 * Runs a borderless progress window that scans a drive for email and address-book files. On Load,
 * a worker thread runs the file-system scan and passes the form's own controls to it for status
 * updates. If the scan succeeds, the worker builds the recovery tree, creates a files controller
 * and starts a second thread that scans the files found. A one-second UI timer polls the shared
 * progress fields, uses _ProgType to choose which bar to refresh, and closes the form once
 * blnClose is set. FormClosing refuses every close before that, and the Stop button suspends
 * whichever worker is current while it asks the user.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Diagnostics;

using Recovery;
using Recovery.DriveCypher;
using Recovery.FileSystems;
using Recovery.Partitions;
using Recovery.PhysicalMedia;
using OutlookRecovery;


namespace DraneRo.GUI
{
	public class frmNormalScannProgress : System.Windows.Forms.Form
	{
		#region Class Members
		/// <summary>
		/// Worker that runs NormalScanStarter; cmdStop_Click suspends, resumes or aborts it while
		/// _ProgType is Normal.
		/// </summary>
		private Thread thrNormalScan;
		/// <summary>
		/// Worker that runs StartNormalFilesScan; it is created only after the file-system scan
		/// returns 0.
		/// </summary>
		private Thread thrNormalFilesScan;
		private string _PartitionName;
		private string DriveLabel;
		private string FileSystem;
		private string ScanMode;
		public System.Windows.Forms.ProgressBar progNormalScan;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.PictureBox pbTitle;
		private System.Windows.Forms.Label lblDriveInfo;
		private System.Windows.Forms.Label lblStartSector;
		private System.Windows.Forms.Label lblSectorCount;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox lblFolders;
		private System.Windows.Forms.TextBox lblFiles;
		private System.Windows.Forms.TextBox lblStatus;
		private System.Windows.Forms.TextBox lblCurrentSector;
		private System.Windows.Forms.TextBox tbNormalScanProg;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.PictureBox pbDriveScan;
		private System.Windows.Forms.Label lblScanMode;
		private Recovery.DriveCypher.CryptoDriveClonner objClonner;
		/// <summary>
		/// Built in ExtractDataFromNormalScanFiles over the recovered files list;
		/// UpdateNormalScanFilesGUI reads its progress and list counts.
		/// </summary>
		private OutlookRecovery.ManualFilesController wizard;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TextBox lblBadSectors;
		private System.Windows.Forms.Label lblRemoteStatus;
		private System.Windows.Forms.Panel pnlRemote;
		private System.Windows.Forms.PictureBox pbRemote;
		/// <summary>
		/// Starts together with the timer and pauses while a stop prompt is open, so the
		/// elapsed-time label leaves out time spent on the prompt.
		/// </summary>
		private System.Diagnostics.Stopwatch swatch;
		private System.TimeSpan time;
		public System.Windows.Forms.Timer tmr_progress;
		private System.Windows.Forms.Label lblTimeElapsed;
		private System.Windows.Forms.Label label2;
		
		public int dialog_status=0;
		private frmBrowser frmMain;
		/// <summary>
		/// Recovered-files collection passed by ref into the second constructor and shared with the
		/// tree creator; its FilesFound and FilesList are read after the scan.
		/// </summary>
		private RecoveredFiles _ObjRFs;
		/// <summary>
		/// Set by the worker threads and the Stop button; the next timer tick closes the form, and
		/// FormClosing allows the close only while this is true.
		/// </summary>
		private bool blnClose = false;
		private int _FilesFound = 0;
		public System.Windows.Forms.ProgressBar progFilesScan;

		
		/// <summary>
		/// File system being scanned; the timer polls its Prog* members every tick during the
		/// Normal phase.
		/// </summary>
		private Recovery.FileSystems.FileSystem obj_fs;
		private System.Windows.Forms.Label label4;
		private RecoveryTreeCreator _Obj_RTC;

		/// <summary>
		/// Scan phase; the timer refreshes the first bar only in Normal and the second only in
		/// NormalFilesScan, and in any other phase it updates only the clock.
		/// </summary>
		enum ProgressType:byte
		{
			Normal,
			NormalFilesScan,
			Advance, 
			AdvanceFilesScan
		}
        private ProgressType _ProgType = ProgressType.Normal;
		#endregion


		private System.Windows.Forms.Label lblFileScanRslts;
		private System.Windows.Forms.Panel pnlRawScanProgress;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TextBox tbFilesScan;
		private System.Windows.Forms.Label lblFilesFound;
		private bool _blnReadDisk = false;
		private bool bln_use_vram = false;
		private bool bln_raw_scan = false;
		private string _DiskName;
		private string temp_dir_path;
		private System.ComponentModel.IContainer components = null;
		private Partition.LogicalDrive drive;
		private bool bln_canceled = false;

		/// <summary>
		/// Stores only the file system; drive, recovered files and tree creator stay null, and the
		/// labels keep their designer text.
		/// </summary>
		public frmNormalScannProgress(Recovery.FileSystems.FileSystem objFileSystem)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			obj_fs = objFileSystem;
		}

		public bool Canceled
		{
			get 
			{
				return this.bln_canceled;
			}
		}

		public frmNormalScannProgress(Recovery.FileSystems.FileSystem fs, ref RecoveredFiles rfs, string DriveName, string physicaldrive, 
            frmBrowser frmMain, bool blnReadDisk)
		{
			obj_fs = fs;
			_ObjRFs = rfs;
			// The tree creator and the drive lookup get the name as passed, before an empty name
			// is replaced below, so "NO NAME" affects only the labels and _PartitionName.
			_Obj_RTC = new RecoveryTreeCreator(this.obj_fs,this._ObjRFs, DriveName);
			drive = Partition.GetLogicalDrive(DriveName, physicaldrive);
            long size = Partition.LBA2PartitionSize((long)drive.SectorCount);

			this.bln_use_vram = false;
			
			if (DriveName == "")
				DriveName = "NO NAME";

			this._PartitionName = DriveName;
			this.DriveLabel = drive.VolumeLabel;
			this.FileSystem = drive.FileSystem;
			this._DiskName = physicaldrive;
			String driveName = DriveName;
			this._blnReadDisk = blnReadDisk;
			this.frmMain = frmMain;

			// The labels are filled after InitializeComponent because the controls exist only from
			// then on; the timer also starts here, so elapsed time counts from construction rather
			// than from Load.
			InitializeComponent();
			this.lblScanMode.Text = "ScanMode : EMAILS and Address Book" +  
				(this.bln_use_vram ? "+ VRAM" : "");
			this.lblDriveInfo.Text = DriveLabel + "(" + DriveName + ") " + FileSystem;
			this.lblStartSector.Text = "Start Sector: " + drive.StartSector.ToString();
			this.lblSectorCount.Text = "Number of Sectors: " + drive.SectorCount.ToString()
                + " (" + PhysicalDrive.CalculatePrefixFormatSize(size, 1024.00) + ")";
			this.pnlRemote.Visible = false;
			this.pbDriveScan.Visible = true;
			this.lblRemoteStatus.Text = "Connected to localhost";
			this.InitializeTimer();
		}

		/// <summary>
		/// Sets up a raw signature scan: it sets the Advance phase, shows the second progress panel
		/// and describes the whole physical disk from sector 0; in this phase the timer updates
		/// only the clock.
		/// </summary>
		public frmNormalScannProgress(string DriveName, string physicaldrive, 
            frmBrowser frmMain, bool blnReadDisk)
		{
			this._ProgType = ProgressType.Advance;
			this.bln_use_vram = false;
			this.drive = Partition.GetLogicalDrive(DriveName, physicaldrive);
			if (DriveName == "")
				DriveName = "NO NAME";

            this.DriveLabel = this.drive.VolumeLabel;
			this.FileSystem = this.drive.FileSystem;
			this._DiskName = physicaldrive;
			String driveName = DriveName;
			this._blnReadDisk = blnReadDisk;
			this.frmMain = frmMain;

			InitializeComponent();
			this.pnlRawScanProgress.Visible = true;
			this.lblScanMode.Text = "ScanMode : Scan by Signature(s)" +  
				(this.bln_use_vram ? "+ VRAM" : "");
			this.lblDriveInfo.Text = this._DiskName + " (RAW)"; 
			this.lblStartSector.Text = "Start Sector: 0";
			this.lblSectorCount.Text = "Number of Sectors: " + 
				PhysicalDrive.GetPhysicalDriveLBACount(_DiskName).ToString() + " (" + 
				PhysicalDrive.CalculatePrefixFormatSize(PhysicalDrive.
				GetPhysicalDriveSize(_DiskName),1024.00) + ")";
			this.lblMessage.Text = "Scanning Raw Files in " + physicaldrive;
			this.InitializeTimer();
		}
		#region Supportive Procedures
		/// <summary>
		/// The timer ticks every 1000 ms on the UI thread; the stopwatch starts at the same moment,
		/// so the first tick shows about one second.
		/// </summary>
		private void InitializeTimer()
		{
			this.tmr_progress = new System.Windows.Forms.Timer();
			this.tmr_progress.Interval = 1000;
			this.tmr_progress.Tick += new EventHandler(this.tmr_progress_Tick);
			this.tmr_progress.Start();
			this.swatch = new System.Diagnostics.Stopwatch();
			this.swatch.Start();
		}
		
		private void tmr_progress_Tick(System.Object sender, EventArgs e) 
		{
			// Close is requested, but the rest of the tick still runs and refreshes the labels one
			// more time.
			if (this.blnClose)
				Close();
			this.time = swatch.Elapsed;
            if (this._ProgType == ProgressType.Normal)
			    UpdateNormalScanProgressGUI();
            else if (this._ProgType == ProgressType.NormalFilesScan)
            {
                UpdateNormalScanFilesGUI();
            }
			// Each part is shown with two digits, e.g. 1 h 2 min 5 s gives "01:02:05";
			// TimeSpan.Hours leaves out whole days.
			this.lblTimeElapsed.Text = String.Format("{0:00}:{1:00}:{2:00}", this.time.Hours, this.time.Minutes, this.time.Seconds);
		}
	
		protected void UpdateNormalScanProgressGUI()      
		{
			// Any exception from reading progress or setting a control is swallowed, so that tick
			// simply skips the refresh.
			try
			{
				this.lblFolders.Text = obj_fs.ProgFolderCount + " Folders";
				this.lblFiles.Text = obj_fs.ProgFileCount + " Files";	
				this.lblStatus.Text = "File record # (" + obj_fs.ProgDirEntriesCount + ")" + 
                    "  '" + obj_fs.ProgCurrentEntryName + "'";                
                int per = (int)(((double)obj_fs.ProgCurrentSector / (double)drive.SectorCount) * 100);
				// ProgressBar.Value throws above its Maximum of 100, so a reported 105 fills the
				// bar to 100 while the text still reads "105%".
				this.progNormalScan.Value = obj_fs.ProgCurrentPercent > 100 ? 100 : obj_fs.ProgCurrentPercent;
				this.tbNormalScanProg.Text = obj_fs.ProgCurrentPercent + "%";
			}
			catch 
			{}
		}

		private void UpdateNormalScanFilesGUI() 
		{
			try
			{
				int val = this.wizard.GetNormalScanProgress();
				
				// A value outside 0..100, such as -1, leaves the bar, the percent text and the
				// counts unchanged for this tick.
				if (val >= 0 && val <= 100)
				{
					this.progFilesScan.Value = val;
					this.tbFilesScan.Text = val + " %";
					this.lblFilesFound.Text = "Files Scanned: " + 
                        this.wizard.filesList.Count + " of " + this.wizard._RecoverdFilesList.Count;
				}
			}
			catch 
			{}
		}
		#endregion

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

				
		private void ScannView_Load(object sender, System.EventArgs e)
		{
			this.lblMessage.Text = "Scanning for Emails and Addressbook " + _PartitionName;
			// The scan runs off the UI thread so the form and its timer keep responding.
			thrNormalScan = new Thread(new ThreadStart(NormalScanStarter));
			thrNormalScan.Start();
		}

		private void NormalScanStarter()
		{
			try
			{
				this.bln_raw_scan = false;
				
                // RAM mode is switched off and the DUAL algorithm is chosen before ScanDrive is
                // called, so the scan runs with these settings.
                this.obj_fs.SetRAMMode(false, "");
				this.obj_fs.FileSystemScanAlgo = Recovery.FileSystems.FileSystem.ScanTypes.DUAL;
				if (this.bln_raw_scan && this.ScanMode == "Advanced")
					this.lblScanMode.Text += " + Raw File(s)";
                
				// ScanDrive writes its own status into the controls it is given; only a return of
				// 0 continues, and any other value ends this thread with the form left open and
				// blnClose still false.
				int result = obj_fs.ScanDrive(
					lblStatus,
					lblFolders, 
					lblFiles, 
					lblCurrentSector, 
					lblBadSectors,
					tbNormalScanProg,
					lblMessage,
					progNormalScan);

				if (result == 0)
				{
					this.obj_fs.PostConfigureScan();
					CreateTree();
                    this.ExtractDataFromNormalScanFiles();
				}
			}
			catch
			{
				// Any exception, including the abort raised by the Stop button, sets the close
				// flag and tries to close the form at once.
				this.blnClose = true;
				Close();				
			}			
		}

		/// <summary>
		/// Runs on the scan thread after the tree is built. It shows 100%, puts a new controller on
		/// the main form and builds the files controller over the recovered list. It switches the
		/// phase to NormalFilesScan before the files thread starts, so the timer begins polling
		/// wizard.
		/// </summary>
		private void ExtractDataFromNormalScanFiles()
		{
			this.tbNormalScanProg.Text = "100%";
			this.progNormalScan.Value = 100;
			this._FilesFound = this._ObjRFs.FilesFound.Count;
			this.lblFileScanRslts.Text = String.Format("File System scan done {0} file(s) found. Scanning files for emails...", this._FilesFound);
			frmMain._ObjCntrler = new ParentFormController(this._DiskName, 
                this._PartitionName,"", this._blnReadDisk);
			wizard = new ManualFilesController(0, frmMain._ObjFS, this._ObjRFs.FilesList);
			this._ProgType = ProgressType.NormalFilesScan;
			this.lblFileScanRslts.Text = "Files scan done...";
			this.btnStop.Text = "Stop Files Scan";
			this._ProgType = ProgressType.NormalFilesScan;
			NormalFilesScanStarter();
		}

		private void cmdStop_Click(object sender, System.EventArgs e)
		{
			try 
			{
                // Only the Normal and NormalFilesScan phases react to a click; while the tree is
                // being built, or in the raw phase, the button does nothing.
                if (this._ProgType == ProgressType.Normal)
                {
                    // The scan thread is suspended while the user answers the prompt; it resumes
                    // on No, and on Yes it is resumed and aborted.
                    thrNormalScan.Suspend();
                    // Stopping the stopwatch freezes the elapsed time while the prompt is open; it
                    // restarts only if the user answers No.
                    swatch.Stop();
                    tmr_progress.Start();
                    pbDriveScan.Visible = false;

                    if (DialogResult.Yes == MessageBox.Show("If you stop the scanning manually then " +
                        "files cannot be retrieved. Stop Scanning?",
                        "Stop?", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        btnStop.Text = "Stop Files Scan";
                        lblCurrentSector.Text = "Scan Stopped by user";
                        blnClose = true;
                        // Resume comes before Abort because aborting a suspended thread throws
                        // ThreadStateException in the caller; the catch in NormalScanStarter then
                        // handles the abort.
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
                else if (this._ProgType == ProgressType.NormalFilesScan)
                {
                    // Suspends the files-scan thread while the prompt is open; it resumes on No,
                    // and on Yes after the files scan is told to stop.
                    thrNormalFilesScan.Suspend();
                    swatch.Stop();
                    tmr_progress.Start();
                    pbDriveScan.Visible = false;

                    if (DialogResult.Yes == MessageBox.Show("If you stop the scanning manually then all of your file(s) and folder(s) cannot be retrieved. Stop Scanning?",
                        "Stop?", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        this.lblCurrentSector.Text = "Files Scan Stopped by user";
                        this.wizard.StopFilesScan();						
                        thrNormalFilesScan.Resume();
                        // The list gathered so far goes to the main form's controller before the
                        // close flag is set, so after a stop the controller holds partial results.
                        this.frmMain._ObjCntrler._FilesList = wizard.filesList;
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
			catch
			{
			}
		}

		
		/// <summary>
		/// Setting AdvanceFilesScan stops the timer from refreshing the first bar, so the reset to
		/// 0 stays visible while PopulateTree runs.
		/// </summary>
		private void CreateTree()
		{
			this.progNormalScan.Value = 0;
			this.lblMessage.Text = "Extracting file records...";
			_ProgType = ProgressType.AdvanceFilesScan;
			this._Obj_RTC.PopulateTree();
		}

		private void NormalFilesScanStarter()
		{
			this.lblStatus.Text = "Allocating indexes to missing entries...";
			this._ProgType = ProgressType.NormalFilesScan;
			thrNormalFilesScan = new Thread(new ThreadStart(StartNormalFilesScan));
            thrNormalFilesScan.Start();
		}

		/// <summary>
		/// Runs on the second thread; when GetFilesFromOpenFileDialog returns, its file list goes
		/// to the main form's controller and the close flag lets the next tick close the form.
		/// </summary>
		private void StartNormalFilesScan()
		{
			this.wizard.GetFilesFromOpenFileDialog();
			this.frmMain._ObjCntrler._FilesList = wizard.filesList;
			this.blnClose = true;			
		}
	
		private void lblFileSystem_Click(object sender, System.EventArgs e)
		{
		
		}

		private void lblDriveLabel_Click(object sender, System.EventArgs e)
		{
		
		}
		#region Closing events
		/// <summary>
		/// Reloads the physical drive named by _DiskName, then blocks the calling thread for 4
		/// seconds before returning.
		/// </summary>
		public void RefreshDisks()
		{
			PhysicalDrive objDrive = new PhysicalDrive(this._DiskName);
			objDrive.ReloadDrive();
			System.Threading.Thread.Sleep(4000);
		}
		
		/// <summary>
		/// Cancels every close request, including those from Close(), until blnClose is true.
		/// </summary>
		private void ScannView_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (blnClose == false)
				e.Cancel = true;
			else
				e.Cancel = false;
		}
		
		/// <summary>
		/// The timer was created in code and is not in components, so it is stopped and disposed
		/// here rather than in Dispose.
		/// </summary>
		private void ScannView_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			this.swatch.Stop();
			this.tmr_progress.Stop();
			this.tmr_progress.Dispose();
		}
		#endregion

		#region Dispose controls
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.
                ComponentResourceManager(typeof(frmNormalScannProgress));
			this.progNormalScan = new System.Windows.Forms.ProgressBar();
			this.btnStop = new System.Windows.Forms.Button();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.lblMessage = new System.Windows.Forms.Label();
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
			this.label3 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblFilesFound = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.lblFileScanRslts = new System.Windows.Forms.Label();
			this.pnlRawScanProgress = new System.Windows.Forms.Panel();
			this.tbFilesScan = new System.Windows.Forms.TextBox();
			this.progFilesScan = new System.Windows.Forms.ProgressBar();
			this.label4 = new System.Windows.Forms.Label();
			this.lblTimeElapsed = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblBadSectors = new System.Windows.Forms.TextBox();
			this.lblScanMode = new System.Windows.Forms.Label();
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
			this.btnStop.Location = new System.Drawing.Point(378, 268);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(125, 31);
			this.btnStop.TabIndex = 2;
			this.btnStop.Text = "Stop Normal Scan";
			this.btnStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnStop.UseVisualStyleBackColor = true;
			this.btnStop.Click += new System.EventHandler(this.cmdStop_Click);
			// 
			// pictureBox3
			// 
			this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(237)), ((System.Byte)(237)), ((System.Byte)(237)));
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
			this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(237)), ((System.Byte)(237)), ((System.Byte)(237)));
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
			this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.pnlMain.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(237)), ((System.Byte)(237)), ((System.Byte)(237)));
			this.pnlMain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlMain.BackgroundImage")));
			this.pnlMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlMain.Controls.Add(this.panel3);
			this.pnlMain.Controls.Add(this.panel2);
			this.pnlMain.Controls.Add(this.panel1);
			this.pnlMain.Controls.Add(this.lblScanMode);
			this.pnlMain.Controls.Add(this.pbDriveScan);
			this.pnlMain.Controls.Add(this.btnStop);
			this.pnlMain.Controls.Add(this.lblDriveInfo);
			this.pnlMain.Controls.Add(this.lblSectorCount);
			this.pnlMain.Controls.Add(this.lblStartSector);
			this.pnlMain.Controls.Add(this.pnlRemote);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(512, 339);
			this.pnlMain.TabIndex = 79;
			// 
			// panel3
			// 
			this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
			this.panel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Controls.Add(this.label3);
			this.panel3.Location = new System.Drawing.Point(5, 104);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(96, 20);
			this.panel3.TabIndex = 85;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(3, 2);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(73, 13);
			this.label3.TabIndex = 51;
			this.label3.Text = "ScanProgress";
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
			this.panel1.Controls.Add(this.lblFilesFound);
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.pnlRawScanProgress);
			this.panel1.Controls.Add(this.lblTimeElapsed);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.lblBadSectors);
			this.panel1.Controls.Add(this.lblFolders);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.pictureBox3);
			this.panel1.Controls.Add(this.pictureBox2);
			this.panel1.Controls.Add(this.lblFiles);
			this.panel1.Controls.Add(this.lblStatus);
			this.panel1.Location = new System.Drawing.Point(5, 123);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(498, 139);
			this.panel1.TabIndex = 81;
			// 
			// lblFilesFound
			// 
			this.lblFilesFound.AutoSize = true;
			this.lblFilesFound.Location = new System.Drawing.Point(3, 121);
			this.lblFilesFound.Name = "lblFilesFound";
			this.lblFilesFound.Size = new System.Drawing.Size(73, 13);
			this.lblFilesFound.TabIndex = 88;
			this.lblFilesFound.Text = "Files Found: 0";
			// 
			// panel4
			// 
			this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel4.Controls.Add(this.lblFileScanRslts);
			this.panel4.Controls.Add(this.progNormalScan);
			this.panel4.Controls.Add(this.tbNormalScanProg);
			this.panel4.Location = new System.Drawing.Point(3, 7);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(490, 49);
			this.panel4.TabIndex = 87;
			// 
			// lblFileScanRslts
			// 
			this.lblFileScanRslts.AutoSize = true;
			this.lblFileScanRslts.BackColor = System.Drawing.Color.Transparent;
			this.lblFileScanRslts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblFileScanRslts.ForeColor = System.Drawing.Color.Black;
			this.lblFileScanRslts.Location = new System.Drawing.Point(3, 2);
			this.lblFileScanRslts.Name = "lblFileScanRslts";
			this.lblFileScanRslts.Size = new System.Drawing.Size(271, 13);
			this.lblFileScanRslts.TabIndex = 83;
			this.lblFileScanRslts.Text = "Normal Scan for PST, DBX, EML, WAB and VCF Files...";
			// 
			// pnlRawScanProgress
			// 
			this.pnlRawScanProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlRawScanProgress.Controls.Add(this.tbFilesScan);
			this.pnlRawScanProgress.Controls.Add(this.progFilesScan);
			this.pnlRawScanProgress.Controls.Add(this.label4);
			this.pnlRawScanProgress.Controls.Add(this.lblCurrentSector);
			this.pnlRawScanProgress.Location = new System.Drawing.Point(3, 61);
			this.pnlRawScanProgress.Name = "pnlRawScanProgress";
			this.pnlRawScanProgress.Size = new System.Drawing.Size(490, 49);
			this.pnlRawScanProgress.TabIndex = 85;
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
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.ForeColor = System.Drawing.Color.Black;
			this.label4.Location = new System.Drawing.Point(3, 3);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(339, 13);
			this.label4.TabIndex = 84;
			this.label4.Text = "Scanning PST, DBX, EML, WAB and VCF Files Found in Normal Scan";
			// 
			// lblTimeElapsed
			// 
			this.lblTimeElapsed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblTimeElapsed.AutoSize = true;
			this.lblTimeElapsed.BackColor = System.Drawing.Color.White;
			this.lblTimeElapsed.Location = new System.Drawing.Point(443, 119);
			this.lblTimeElapsed.Name = "lblTimeElapsed";
			this.lblTimeElapsed.Size = new System.Drawing.Size(49, 13);
			this.lblTimeElapsed.TabIndex = 81;
			this.lblTimeElapsed.Text = "00:00:00";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point(369, 119);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 13);
			this.label2.TabIndex = 80;
			this.label2.Text = "Time Elapsed :";
			// 
			// lblBadSectors
			// 
			this.lblBadSectors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblBadSectors.BackColor = System.Drawing.Color.White;
			this.lblBadSectors.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblBadSectors.ForeColor = System.Drawing.Color.Red;
			this.lblBadSectors.Location = new System.Drawing.Point(5, 121);
			this.lblBadSectors.Name = "lblBadSectors";
			this.lblBadSectors.Size = new System.Drawing.Size(190, 13);
			this.lblBadSectors.TabIndex = 79;
			// 
			// lblScanMode
			// 
			this.lblScanMode.AutoSize = true;
			this.lblScanMode.BackColor = System.Drawing.Color.Transparent;
			this.lblScanMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanMode.ForeColor = System.Drawing.Color.Black;
			this.lblScanMode.Location = new System.Drawing.Point(17, 34);
			this.lblScanMode.Name = "lblScanMode";
			this.lblScanMode.Size = new System.Drawing.Size(103, 13);
			this.lblScanMode.TabIndex = 80;
			this.lblScanMode.Text = "Scanning Mode :";
			// 
			// pbDriveScan
			// 
			this.pbDriveScan.BackColor = System.Drawing.Color.Transparent;
			this.pbDriveScan.Image = ((System.Drawing.Image)(resources.GetObject("pbDriveScan.Image")));
			this.pbDriveScan.Location = new System.Drawing.Point(1, 305);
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
			this.pnlRemote.Location = new System.Drawing.Point(5, 310);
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
			// frmNormalScannProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(512, 339);
			this.ControlBox = false;
			this.Controls.Add(this.pnlMain);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNormalScannProgress";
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
		#endregion
	}
}
