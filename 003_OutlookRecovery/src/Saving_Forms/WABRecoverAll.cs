/*
 * Writes the address book contents of each selected file to VCF files in a folder the user picks,
 * and shows progress while it does. Clicking Start checks the demo gate, asks for the folder,
 * starts the progress timer and launches StartSaving on a worker thread. That thread loads each
 * file through the shared controller, then builds a SaveOutlookFiles for the loaded records and
 * saves them. The worker writes saveWizard and the saved-files count, and the timer reads them on
 * the UI thread. The stop button's text doubles as its state and decides whether a click suspends,
 * resumes or closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using OutlookRecovery.Saving;
using OutlookRecovery;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Globalization;

namespace OutlookRecovery.Saving_Forms
{
    public class WABRecoverAll : Form
    {
        /// <summary>
        /// Choices of what to save. rb1 is the only control that sets one, and it picks WABToVCF,
        /// which is also the default.
        /// </summary>
        private enum WABSavingOptions : byte
        {
            nothing = 0x00,
            WABToVCF = 0x01
        }

        /// <summary>
        /// The worker thread replaces this for each loaded file. It stays null until the first file
        /// loads, which keeps the timer from reading progress too early.
        /// </summary>
        private SaveOutlookFiles saveWizard;
        private WABSavingOptions savingOptions = WABSavingOptions.WABToVCF;
        private System.Windows.Forms.Timer tmr_progress;
        /// <summary>
        /// Target folder from the folder dialog. It is set before the worker thread starts and is
        /// read by that thread for every file.
        /// </summary>
        private string path;
        /// <summary>
        /// Number of files saved so far. The worker raises it and the timer shows it as "n of
        /// total".
        /// </summary>
        private int _filesSavedCounter = 0;
        /// <summary>
        /// Set by InitializeFile to tell StartSaving whether the current file loaded. It is reset
        /// to false before each load, so a failed load makes StartSaving skip that file.
        /// </summary>
        private bool _fileLoaded = false;
        private bool _stopTimer = false;
        private Thread thrSaving;
        private CultureInfo _cultureInfo; // variable for multi language

        /// <summary>
        /// StartSaving reads its _WabObj right after InitializeFile has called _GetWABItemsFromFile
        /// on it.
        /// </summary>
        private ParentFormController _controller; // variable for ParentForm Controller
        private List<string> _selectedFiles;

        private System.ComponentModel.IContainer components = null;
        private Button btnStart;
        private RadioButton rb1;
        private GroupBox gbMain;
        private GroupBox gbSaving;
        private ProgressBar pbProgress;
        private Label lblStaticProgress;
        private PictureBox animStatus;
        private PictureBox pictureBox2;
        private Panel panel1;
        private Panel panel2;
        private PictureBox pbTitle;
        private Label lblFormTitle;
        private Button btnStop;
        private Label lblStaticFilesSaved;

        /// <summary>
        /// ChangeText needs the culture, so _cultureInfo is set before ChangeText runs. The timer
        /// is created here but only starts when saving begins.
        /// </summary>
        public WABRecoverAll(ref ParentFormController _controller, CultureInfo _cultureInfo, List<string> _selectedFiles)
        {
            InitializeComponent();
            this._cultureInfo = _cultureInfo;
            ChangeText();
            this._controller = _controller;
            this._selectedFiles = _selectedFiles;
            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Tick += new EventHandler(tmr_progress_Tick);
            tmr_progress.Interval += 250;
        }
        #region ChangeTextonLF
        // changing text along with language files
        private void ChangeText()
        {
            // Each call builds a new ResourceManager over the shared saving-forms resource set and
            // looks up strings by key in the form's culture.
            System.Resources.ResourceManager currentResxFile =
                        new System.Resources.ResourceManager
                        ("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(WABSavingWizard).Assembly);

            lblFormTitle.Text = currentResxFile.GetString("wabRecoverAllFormTitle", _cultureInfo);
            gbMain.Text = currentResxFile.GetString("groupBox1HeadingText", _cultureInfo);
            rb1.Text = currentResxFile.GetString("wabRecoverAllOption1", _cultureInfo);
            gbSaving.Text = currentResxFile.GetString("groupBox2HeadingText", _cultureInfo);
            btnStop.Text = currentResxFile.GetString("closeButtonText", _cultureInfo);
            btnStart.Text = currentResxFile.GetString("btnStartSaving.Text", _cultureInfo);
            // The progress label starts at 0%, and the files-saved label shows only its caption
            // until the first timer tick.
            lblStaticProgress.Text = "0%" + currentResxFile.GetString("percentageDoneText", _cultureInfo);
            lblStaticFilesSaved.Text = currentResxFile.GetString("savedFilesCountText", _cultureInfo);
        }
        #endregion
        /// <summary>
        /// Timer Tick Activites
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tmr_progress_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread, so it may set controls directly. It polls the current file's
            // saver and updates only for values 1 to 100, so 0 or an out-of-range value leaves the
            // bar and labels as they were.
            if (saveWizard != null)
            {
                int value = saveWizard.GetSavingProgress();
                if (value > 0 && value <= 100)
                {
                    
                    this.pbProgress.Value = value;
#region ChangeTextonLF
                    // changing text along with language files
                    System.Resources.ResourceManager currentResxFile =
                      new System.Resources.ResourceManager
                      ("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(WABSavingWizard).Assembly);
                    // for name of lblStaticProgress.Text
                    lblStaticProgress.Text = value + "%" + currentResxFile.GetString("percentageDoneText", _cultureInfo);

                    // for lblStaticFilesSaved.Text
                    string savedFilesCountText = currentResxFile.GetString("savedFilesCountText", _cultureInfo);
                    string ofText = currentResxFile.GetString("ofText", _cultureInfo);


                    // For example, with 2 of 5 files done, the label reads the saved caption, then
                    // 2, then the "of" text, then 5.
                    this.lblStaticFilesSaved.Text = savedFilesCountText + " " + this._filesSavedCounter + " "
                        + ofText + " " + this._selectedFiles.Count;
#endregion
                }
            }
        }

        /// <summary>
        /// set radio button true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // Only one option exists, so any change of rb1 sets WABToVCF, even when rb1 becomes
            // unchecked.
            savingOptions = WABSavingOptions.WABToVCF;
        }
        /// <summary>
        /// Start saving data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // When the demo message is shown, the click does nothing more.
            if (Constants.ShowDemoMessage(_cultureInfo))
            {
                return;
            }
            if (savingOptions == WABSavingOptions.WABToVCF)
            {
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                // Cancelling the dialog returns before the timer, the animation or the thread is
                // started, so the form stays ready to start again.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    path = dlg.SelectedPath;
                }
                else
                {
                    return;
                }
            }
            tmr_progress.Start();
            animStatus.Visible = true;
            // Start is disabled so that a second worker thread cannot be launched while one is
            // running.
            this.btnStart.Enabled = false;

#region ChangeTextonLF
            // changing text along with language files
            System.Resources.ResourceManager currentResxFile =
                new System.Resources.ResourceManager
                ("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(WABSavingWizard).Assembly);
            string btnStopText = currentResxFile.GetString("btnStop.Text", _cultureInfo);
            // btnStop_Click compares against this stop text to decide what the next click means.
            this.btnStop.Text = btnStopText;

#endregion

            // Saving runs off the UI thread so that the form and the progress timer keep
            // responding.
            thrSaving = new Thread(new ThreadStart(StartSaving));
            thrSaving.Start();
        }

        private void StartSaving()
        {
            if (savingOptions == WABSavingOptions.WABToVCF)
            {
                // Each selected path is loaded in turn, and a file that failed to load is skipped
                // without being counted.
                for (int index = 0; index < this._selectedFiles.Count; index++)
                {
                    this.InitializeFile(this._selectedFiles[index]);
                    if (!this._fileLoaded)
                    {
                        continue;
                    }
                    // A fresh saver is made for each loaded file. It is sized by that file's
                    // record count and writes into the same folder.
                    saveWizard = new SaveOutlookFiles(path, (_controller._WabObj.GetRecordsCount()));
                    saveWizard.WABToVCFSaving(_controller._WabObj);
                    // Counts only files that InitializeFile loaded without error.
                    this._filesSavedCounter++;
                }
            }
#region ChangeTextonLF
            // changing text along with language files
            System.Resources.ResourceManager currentResxFile =
                new System.Resources.ResourceManager
                ("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(WABSavingWizard).Assembly);
            string btnStopText = currentResxFile.GetString("closeButtonText", _cultureInfo);
            // The worker changes controls only through Invoke, because they belong to the UI
            // thread. The button becomes Close, so the next click closes the form.
            this.Invoke((MethodInvoker)delegate { this.btnStop.Text = btnStopText; });

#endregion
            this.Invoke((MethodInvoker)delegate { animStatus.Visible = false; });
            this._stopTimer = true;
        }

        private void cmdDone_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            #region ChangeTextonLF
            // changing text along with language files
            System.Resources.ResourceManager currentResxFile =
                new System.Resources.ResourceManager
                ("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(WABSavingWizard).Assembly);
            // The three texts are looked up so the button's current text can be matched to a
            // state: stop, resume or close.
            string btnStopText = currentResxFile.GetString("btnStop.Text", _cultureInfo);
            string resumeButtonText = currentResxFile.GetString("resumeButtonText", _cultureInfo);
            string closeButtonText = currentResxFile.GetString("closeButtonText", _cultureInfo);


            #endregion
            
#region ChangeTextonLF
            // changing text along with language files
            if (this.btnStop.Text == btnStopText)
            {
                // Saving is paused while the confirmation box is open.
                thrSaving.Suspend();
                string stopSavingMessageText = currentResxFile.GetString("stopSavingMessageText", _cultureInfo);
                string stopSavingMessageCaption = currentResxFile.GetString("stopSavingMessageCaption", _cultureInfo);
                DialogResult res = MessageBox.Show(stopSavingMessageText, stopSavingMessageCaption, MessageBoxButtons.YesNo);
#endregion
               
                if (res == DialogResult.Yes)
                {
                    thrSaving.Suspend();
                    btnStop.Text = resumeButtonText;
                }
                else if (res == DialogResult.No)
                {
                    thrSaving.Resume();
                    thrSaving.Abort();
                    btnStop.Text = closeButtonText;
                    this._stopTimer = true;
                }
            }
            
            else if (this.btnStop.Text == resumeButtonText)
            {
                // Resuming puts back the stop text, so the next click asks again.
                btnStop.Text = btnStopText;
                thrSaving.Resume();
            }
            else if (this.btnStop.Text == closeButtonText)
            {
                // The close text appears once saving has ended or been stopped.
                this.Close();
            }
        }

        private void InitializeFile(string index)
        {
            // Any exception from the controller calls is shown to the user and swallowed.
            // _fileLoaded becomes true only after _GetWABItemsFromFile returns, so a failure
            // leaves it false and StartSaving skips the file.
            try
            {
                this._fileLoaded = false;
                this._controller._CloseFileHandles();
                this._controller._GetWABItemsFromFile(index);
                this._fileLoaded = true;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// Disposes the designer's components first, then lets Form release the rest.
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
        /// Builds the controls and their layout, and wires the Start, Stop and rb1 handlers.
        /// ChangeText later replaces the texts set here with the localized ones.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WABRecoverAll));
            this.btnStart = new System.Windows.Forms.Button();
            this.rb1 = new System.Windows.Forms.RadioButton();
            this.gbMain = new System.Windows.Forms.GroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.gbSaving = new System.Windows.Forms.GroupBox();
            this.lblStaticFilesSaved = new System.Windows.Forms.Label();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lblStaticProgress = new System.Windows.Forms.Label();
            this.animStatus = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnStop = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pbTitle = new System.Windows.Forms.PictureBox();
            this.lblFormTitle = new System.Windows.Forms.Label();
            this.gbMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.gbSaving.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.animStatus)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitle)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
            this.btnStart.Location = new System.Drawing.Point(49, 73);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(102, 31);
            this.btnStart.TabIndex = 7;
            this.btnStart.Text = "Start Saving";
            this.btnStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.button1_Click);
            // 
            // rb1
            // 
            this.rb1.AutoSize = true;
            this.rb1.Checked = true;
            this.rb1.Location = new System.Drawing.Point(49, 41);
            this.rb1.Name = "rb1";
            this.rb1.Size = new System.Drawing.Size(255, 17);
            this.rb1.TabIndex = 4;
            this.rb1.TabStop = true;
            this.rb1.Text = "Save Windows Address Book Files to VCF File(s)";
            this.rb1.UseVisualStyleBackColor = true;
            this.rb1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // gbMain
            // 
            this.gbMain.Controls.Add(this.pictureBox2);
            this.gbMain.Controls.Add(this.rb1);
            this.gbMain.Controls.Add(this.btnStart);
            this.gbMain.Location = new System.Drawing.Point(6, 36);
            this.gbMain.Name = "gbMain";
            this.gbMain.Size = new System.Drawing.Size(414, 112);
            this.gbMain.TabIndex = 17;
            this.gbMain.TabStop = false;
            this.gbMain.Text = "Select Saving Option";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox2.Location = new System.Drawing.Point(9, 35);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(28, 28);
            this.pictureBox2.TabIndex = 29;
            this.pictureBox2.TabStop = false;
            // 
            // gbSaving
            // 
            this.gbSaving.BackColor = System.Drawing.Color.Transparent;
            this.gbSaving.Controls.Add(this.lblStaticFilesSaved);
            this.gbSaving.Controls.Add(this.pbProgress);
            this.gbSaving.Controls.Add(this.lblStaticProgress);
            this.gbSaving.Location = new System.Drawing.Point(6, 154);
            this.gbSaving.Name = "gbSaving";
            this.gbSaving.Size = new System.Drawing.Size(414, 78);
            this.gbSaving.TabIndex = 22;
            this.gbSaving.TabStop = false;
            this.gbSaving.Text = "Saving Progress";
            // 
            // lblStaticFilesSaved
            // 
            this.lblStaticFilesSaved.AutoSize = true;
            this.lblStaticFilesSaved.Location = new System.Drawing.Point(6, 58);
            this.lblStaticFilesSaved.Name = "lblStaticFilesSaved";
            this.lblStaticFilesSaved.Size = new System.Drawing.Size(65, 13);
            this.lblStaticFilesSaved.TabIndex = 87;
            this.lblStaticFilesSaved.Text = "Files Saved:";
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(8, 27);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(339, 23);
            this.pbProgress.TabIndex = 1;
            // 
            // lblStaticProgress
            // 
            this.lblStaticProgress.AutoSize = true;
            this.lblStaticProgress.Location = new System.Drawing.Point(352, 33);
            this.lblStaticProgress.Name = "lblStaticProgress";
            this.lblStaticProgress.Size = new System.Drawing.Size(50, 13);
            this.lblStaticProgress.TabIndex = 0;
            this.lblStaticProgress.Text = "0% Done";
            // 
            // animStatus
            // 
            this.animStatus.Image = ((System.Drawing.Image)(resources.GetObject("animStatus.Image")));
            this.animStatus.Location = new System.Drawing.Point(6, 240);
            this.animStatus.Name = "animStatus";
            this.animStatus.Size = new System.Drawing.Size(107, 31);
            this.animStatus.TabIndex = 24;
            this.animStatus.TabStop = false;
            this.animStatus.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnStop);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.animStatus);
            this.panel1.Controls.Add(this.gbMain);
            this.panel1.Controls.Add(this.gbSaving);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(428, 280);
            this.panel1.TabIndex = 25;
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(318, 240);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(102, 31);
            this.btnStop.TabIndex = 86;
            this.btnStop.Text = "Close";
            this.btnStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.pbTitle);
            this.panel2.Controls.Add(this.lblFormTitle);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(428, 27);
            this.panel2.TabIndex = 84;
            // 
            // pbTitle
            // 
            this.pbTitle.BackColor = System.Drawing.Color.Transparent;
            this.pbTitle.Image = global::OutlookRecovery.Properties.Resources.AddressBook_save_copy;
            this.pbTitle.Location = new System.Drawing.Point(2, -1);
            this.pbTitle.Name = "pbTitle";
            this.pbTitle.Size = new System.Drawing.Size(28, 28);
            this.pbTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbTitle.TabIndex = 54;
            this.pbTitle.TabStop = false;
            // 
            // lblFormTitle
            // 
            this.lblFormTitle.AutoSize = true;
            this.lblFormTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblFormTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFormTitle.ForeColor = System.Drawing.Color.White;
            this.lblFormTitle.Location = new System.Drawing.Point(34, 8);
            this.lblFormTitle.Name = "lblFormTitle";
            this.lblFormTitle.Size = new System.Drawing.Size(173, 13);
            this.lblFormTitle.TabIndex = 51;
            this.lblFormTitle.Text = "Marked WABs Saving Wizard";
            // 
            // WABRecoverAll
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(428, 280);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WABRecoverAll";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Marked WABs Saving Wizard";
            this.gbMain.ResumeLayout(false);
            this.gbMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.gbSaving.ResumeLayout(false);
            this.gbSaving.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.animStatus)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitle)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
