/*
 * Shows a borderless wait dialog in one of two modes. The scanning constructor starts a background
 * thread running the controller's file scan. A one-second timer then polls the controller's
 * finished flag, file list and counter to close the form, show elapsed time and fill the progress
 * bar and label. The timed constructor simply shows a message and closes itself when its timer
 * first fires. Title and progress texts come from a resource set looked up with the supplied
 * culture.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using OutlookRecovery;

namespace DraneRo.GUI
{
    public class frmPleaseWait : Form
    {
        public System.Windows.Forms.Timer tmr_progress;
        private Stopwatch swatch;
        private TimeSpan time;
        public ManualFilesController wizard;
        public bool bln_cancel;
        private CultureInfo _cultureInfo;
        private Panel pnlMain;
        private Panel panel1;
        private Label lblTitle;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private Label lblMessage;
        private System.Windows.Forms.Timer tmrWait;
        private Label lblTimeElapsed;
        private Label lblProgress;
        private ProgressBar pbStatus;
        private IContainer components = null;

        public frmPleaseWait(string message, CultureInfo _cultureInfo)
        {
            InitializeComponent();
            lblMessage.Text = message;
            this._cultureInfo = _cultureInfo;
            ChangeText();

            // If the controller already reports a cancel, the constructor returns before any
            // timer, stopwatch or scan starts, and callers can read bln_cancel to tell that
            // nothing was started.
            this.wizard = new ManualFilesController();
            this.bln_cancel = wizard.bln_cancel;
            if (this.bln_cancel)
            {
                return;
            }

            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Interval = 1000;
            tmr_progress.Tick += new EventHandler(this.tmr_progress_Tick);
            tmr_progress.Start();

            swatch = new Stopwatch();
            swatch.Start();
            StartFilesScan();
        }

        private void ChangeText()
        {
            ResourceManager rm = new ResourceManager("GEmailRecovery.GUI.frmPleaseWaitResources.resxfrmPleaseWait", typeof(frmBrowser).Assembly);
            lblTitle.Text = rm.GetString("lblTitle", _cultureInfo);
        }

        void StartFilesScan()
        {
            // The scan runs off the UI thread; the form only reads the controller's fields from
            // the timer tick, which runs on the UI thread.
            Thread thr = new Thread(wizard.GetFilesFromOpenFileDialog);
            thr.Start();
        }

        private void tmr_progress_Tick(object sender, EventArgs e)
        {
            if (this.wizard.finished)
            {
                this.Close();
            }

            time = swatch.Elapsed;
            this.lblTimeElapsed.Text = String.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            SetProgress();
        }

        void SetProgress()
        {
            if (this.wizard.fileNames.Length > 0)
            {
                int totalFiles = wizard.fileNames.Length;
                // Example: 3 of 8 files gives 37.5, truncated to 37; a value outside 0 to 100 is
                // shown as 0, which keeps it within the progress bar's default range.
                int per = (int)(((double)wizard.filesCounter / (double)totalFiles) * 100);
                per = (per < 0 || per > 100) ? 0 : per;
                ResourceManager rm = new ResourceManager("GEmailRecovery.GUI.frmPleaseWaitResources.resxfrmPleaseWait", typeof(frmBrowser).Assembly);
                string progressFormat = rm.GetString("lblProgress.Text", _cultureInfo);
                // The resource format receives the counter, the total and the percentage as
                // arguments 0, 1 and 2.
                this.lblProgress.Text = String.Format(progressFormat, wizard.filesCounter, totalFiles, per);
                this.pbStatus.Value = per;
            }
        }

        //sec indicates Millisecond.  e.g 5000 ms = 5 sec
        public frmPleaseWait(string message, int millisecond)
        {
            InitializeComponent();
            lblMessage.Text = message;
            // Replaces the 5000 ms designer interval; tmrWait_Tick closes the form on the first
            // tick.
            tmrWait.Interval = millisecond;
            tmrWait.Start();
        }

        private void tmrWait_Tick(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmPleaseWait));
            this.pnlMain = new Panel();
            this.pbStatus = new ProgressBar();
            this.lblProgress = new Label();
            this.lblTimeElapsed = new Label();
            this.lblMessage = new Label();
            this.pictureBox2 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.panel1 = new Panel();
            this.lblTitle = new Label();
            this.tmrWait = new System.Windows.Forms.Timer(this.components);
            this.pnlMain.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackgroundImage = ((Image)(resources.GetObject("pnlMain.BackgroundImage")));
            this.pnlMain.BackgroundImageLayout = ImageLayout.Stretch;
            this.pnlMain.BorderStyle = BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.pbStatus);
            this.pnlMain.Controls.Add(this.lblProgress);
            this.pnlMain.Controls.Add(this.lblTimeElapsed);
            this.pnlMain.Controls.Add(this.lblMessage);
            this.pnlMain.Controls.Add(this.pictureBox2);
            this.pnlMain.Controls.Add(this.pictureBox1);
            this.pnlMain.Controls.Add(this.panel1);
            this.pnlMain.Dock = DockStyle.Fill;
            this.pnlMain.Location = new Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new Size(451, 163);
            this.pnlMain.TabIndex = 0;
            this.pnlMain.TabStop = true;
            // 
            // pbStatus
            // 
            this.pbStatus.Location = new Point(8, 132);
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new Size(100, 22);
            this.pbStatus.TabIndex = 74;
            // 
            // lblProgress
            // 
            this.lblProgress.BackColor = Color.Transparent;
            this.lblProgress.Location = new Point(68, 100);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new Size(228, 13);
            this.lblProgress.TabIndex = 73;
            this.lblProgress.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTimeElapsed
            // 
            this.lblTimeElapsed.AutoSize = true;
            this.lblTimeElapsed.BackColor = Color.Transparent;
            this.lblTimeElapsed.Location = new Point(283, 141);
            this.lblTimeElapsed.Name = "lblTimeElapsed";
            this.lblTimeElapsed.Size = new Size(49, 13);
            this.lblTimeElapsed.TabIndex = 72;
            this.lblTimeElapsed.Text = "00:00:00";
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.BackColor = Color.Transparent;
            this.lblMessage.Font = new Font("Arial", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.Location = new Point(65, 77);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(231, 14);
            this.lblMessage.TabIndex = 71;
            this.lblMessage.Text = "Please wait! System is scanning drives...";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pictureBox2.BackColor = Color.Transparent;
            this.pictureBox2.Image = ((Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new Point(344, 132);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(102, 28);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 70;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(28, 66);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(32, 32);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 68;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = ImageLayout.Stretch;
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Location = new Point(0, -1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(450, 23);
            this.panel1.TabIndex = 67;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(5, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(98, 14);
            this.lblTitle.TabIndex = 62;
            this.lblTitle.Text = "Please Wait...";
            // 
            // tmrWait
            // 
            this.tmrWait.Interval = 5000;
            this.tmrWait.Tick += new EventHandler(this.tmrWait_Tick);
            // 
            // frmPleaseWait
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(451, 163);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmPleaseWait";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Please Wait";
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
