/*
 * Runs a dialog that saves the email files named in _selectedFiles either into a new PST file or
 * into the local Outlook Express store, one file at a time on a worker thread. The start button
 * checks that the target program is installed, asks for a PST path when one is needed, then starts
 * both a worker thread and a UI timer. For each file, the worker has the controller load its
 * email, then hands it to a fresh SaveOutlookFiles. The timer polls that object and the shared
 * file counter to refresh the progress bar and labels. The stop button's current text decides
 * whether it pauses, resumes or closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using OutlookRecovery.DBX;
using OutlookRecovery.PST;
using OutlookRecovery.Saving;
using OutlookRecovery.Properties;

namespace OutlookRecovery.Saving_Forms
{
    public class EMLRecoverAll : Form
    {
        #region Components
        private Button btnStart;
        private RadioButton rb1;
        private RadioButton rb3;
        private GroupBox gbMain;
        private GroupBox gbSaving;
        private ProgressBar pbProgress;
        private Label lblStaticProgress;
        private PictureBox animStatus;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private Panel panel1;
        private Panel panel2;
        private PictureBox pbTitle;
        private Label lblFormTitle;
        private Button btnStop;
        private Label lblStaticFilesSaved; 
        #endregion

        private IContainer components = null;

        private string fileName;
        /// <summary>
        /// Replaced for every file by StartSaving; the timer reads progress from whichever instance
        /// is current, and does nothing while it is still null.
        /// </summary>
        private SaveOutlookFiles savingWizard;
        
        #region Variable Declarations
        /// <summary>
        /// Target PST path, set only when the new-PST option is chosen.
        /// </summary>
        private string path;
        Thread thrSaving;
        private PSTReader _pstObj;
        private CultureInfo _cultureInfo;
        private ParentFormController _controller;
        private List<string> _selectedFiles;

        private CustomTreeNode pstTree;

        /// <summary>
        /// Matches rb1, which the designer checks by default.
        /// </summary>
        private EMLSavingOptions savingOptions = EMLSavingOptions.EmlToNewPst;
        #endregion

        /// <summary>
        /// Filled only by GetTotalCount.
        /// </summary>
        private int totalCount = 0;
        /// <summary>
        /// Written by the worker thread and read by the UI timer to show how many files are done.
        /// </summary>
        private int _filesSavedCounter = 0;
        private System.Windows.Forms.Timer tmr_progress;
        /// <summary>
        /// Raised when saving ends or is aborted.
        /// </summary>
        private bool _stopTimer = false;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMLRecoverAll));
            this.btnStart = new System.Windows.Forms.Button();
            this.rb1 = new System.Windows.Forms.RadioButton();
            this.rb3 = new System.Windows.Forms.RadioButton();
            this.gbMain = new System.Windows.Forms.GroupBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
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
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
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
            this.btnStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStart.Location = new System.Drawing.Point(40, 96);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(102, 31);
            this.btnStart.TabIndex = 11;
            this.btnStart.Text = "Start Saving";
            this.btnStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.button1_Click);
            // 
            // rb1
            // 
            this.rb1.AutoSize = true;
            this.rb1.Checked = true;
            this.rb1.Location = new System.Drawing.Point(40, 24);
            this.rb1.Name = "rb1";
            this.rb1.Size = new System.Drawing.Size(223, 17);
            this.rb1.TabIndex = 10;
            this.rb1.TabStop = true;
            this.rb1.Text = "Save PST Files to New PST Outlook Files";
            this.rb1.UseVisualStyleBackColor = true;
            this.rb1.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // rb3
            // 
            this.rb3.AutoSize = true;
            this.rb3.Location = new System.Drawing.Point(40, 60);
            this.rb3.Name = "rb3";
            this.rb3.Size = new System.Drawing.Size(262, 17);
            this.rb3.TabIndex = 9;
            this.rb3.Text = "Save PST Files to Local Outlook Express Account";
            this.rb3.UseVisualStyleBackColor = true;
            this.rb3.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // gbMain
            // 
            this.gbMain.BackColor = System.Drawing.Color.Transparent;
            this.gbMain.Controls.Add(this.pictureBox3);
            this.gbMain.Controls.Add(this.pictureBox2);
            this.gbMain.Controls.Add(this.rb3);
            this.gbMain.Controls.Add(this.rb1);
            this.gbMain.Controls.Add(this.btnStart);
            this.gbMain.Location = new System.Drawing.Point(6, 36);
            this.gbMain.Name = "gbMain";
            this.gbMain.Size = new System.Drawing.Size(414, 135);
            this.gbMain.TabIndex = 13;
            this.gbMain.TabStop = false;
            this.gbMain.Text = "Select Saving Option";
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.BackgroundImage")));
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox3.Location = new System.Drawing.Point(5, 19);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(28, 28);
            this.pictureBox3.TabIndex = 26;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox2.Location = new System.Drawing.Point(4, 56);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(28, 28);
            this.pictureBox2.TabIndex = 25;
            this.pictureBox2.TabStop = false;
            // 
            // gbSaving
            // 
            this.gbSaving.BackColor = System.Drawing.Color.Transparent;
            this.gbSaving.Controls.Add(this.lblStaticFilesSaved);
            this.gbSaving.Controls.Add(this.pbProgress);
            this.gbSaving.Controls.Add(this.lblStaticProgress);
            this.gbSaving.Location = new System.Drawing.Point(6, 175);
            this.gbSaving.Name = "gbSaving";
            this.gbSaving.Size = new System.Drawing.Size(414, 81);
            this.gbSaving.TabIndex = 14;
            this.gbSaving.TabStop = false;
            this.gbSaving.Text = "Saving Progress";
            // 
            // lblStaticFilesSaved
            // 
            this.lblStaticFilesSaved.AutoSize = true;
            this.lblStaticFilesSaved.Location = new System.Drawing.Point(5, 60);
            this.lblStaticFilesSaved.Name = "lblStaticFilesSaved";
            this.lblStaticFilesSaved.Size = new System.Drawing.Size(65, 13);
            this.lblStaticFilesSaved.TabIndex = 2;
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
            this.animStatus.Location = new System.Drawing.Point(6, 262);
            this.animStatus.Name = "animStatus";
            this.animStatus.Size = new System.Drawing.Size(107, 31);
            this.animStatus.TabIndex = 16;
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
            this.panel1.Size = new System.Drawing.Size(428, 305);
            this.panel1.TabIndex = 17;
            this.panel1.Tag = "l";
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(318, 262);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(102, 31);
            this.btnStop.TabIndex = 85;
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
            this.panel2.Location = new System.Drawing.Point(0, -1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(428, 27);
            this.panel2.TabIndex = 84;
            // 
            // pbTitle
            // 
            this.pbTitle.BackColor = System.Drawing.Color.Transparent;
            this.pbTitle.Image = global::OutlookRecovery.Properties.Resources.Email_Save;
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
            this.lblFormTitle.Size = new System.Drawing.Size(170, 13);
            this.lblFormTitle.TabIndex = 51;
            this.lblFormTitle.Text = "Marked EMLs Saving Wizard";
            // 
            // EMLRecoverAll
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(428, 305);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EMLRecoverAll";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Marked EMLs Saving Wizard";
            this.gbMain.ResumeLayout(false);
            this.gbMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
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

        #endregion

        /// <summary>
        /// InitializeComponent must run first, because ChangeText writes to the controls it
        /// creates.
        /// </summary>
        public EMLRecoverAll(ref ParentFormController _controller, CultureInfo _cultureInfo, List<string> _selectedFiles)
        {
            InitializeComponent();
            this._cultureInfo = _cultureInfo;
            this._controller = _controller;
            this._selectedFiles = _selectedFiles;
            _filesSavedCounter = 0;
            ChangeText();
            fileName = fileName;
            _pstObj = _pstObj;
            // Timer is built here rather than in the designer; adding 250 to the default 100 ms
            // interval gives a tick every 350 ms.
            tmr_progress = new System.Windows.Forms.Timer();
            this.tmr_progress.Tick += new System.EventHandler(this.tmr_progress_Tick);
            this.tmr_progress.Interval += 250;
        } 

        /// <summary>
        /// Replaces the designer's English texts with strings for _cultureInfo, taken from the
        /// saving-forms resource set in the assembly that holds PSTSavingWizard.
        /// </summary>
        private void ChangeText()
        {
            ResourceManager res_man = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
               typeof(PSTSavingWizard).Assembly);
          

            this.lblFormTitle.Text = res_man.GetString("emlRecoverAllFormTitle", this._cultureInfo);
            this.gbMain.Text = res_man.GetString("groupBox1HeadingText", this._cultureInfo);
            this.rb1.Text = res_man.GetString("emlRecoverAllOption1", this._cultureInfo);
            this.rb3.Text = res_man.GetString("emlRecoverAllOption2", this._cultureInfo);
            this.gbSaving.Text = res_man.GetString("groupBox2HeadingText", this._cultureInfo);
            this.btnStop.Text = res_man.GetString("closeButtonText", this._cultureInfo);
            this.btnStart.Text = res_man.GetString("btnStartSaving.Text", this._cultureInfo);
            this.lblStaticProgress.Text = "0%" + res_man.GetString("percentageDoneText", this._cultureInfo);
            this.lblStaticFilesSaved.Text = res_man.GetString("savedFilesCountText", this._cultureInfo);
        }

        private void tmr_progress_Tick(object sender, EventArgs e)
        {
            ResourceManager res_man = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
               typeof(PSTSavingWizard).Assembly);
            if (savingWizard == null) return;
            int percentage = savingWizard.GetSavingProgress();
            // Out-of-range values show as 0; a reported 120 displays "0%".
            percentage = (percentage < 0 || percentage > 100) ? 0 : percentage;
            string percText = res_man.GetString("percentageDoneText", this._cultureInfo);
            lblStaticProgress.Text = string.Format("{0}% " + percText, percentage);
            // Bar shows whole files done, not the current file's progress; integer division
            // truncates, so 3 of 8 files gives 37.
            pbProgress.Value = (_filesSavedCounter * 100) / (_selectedFiles.Count);
            string filesSavedText = res_man.GetString("savedFilesCountText", this._cultureInfo);
            string ofText = res_man.GetString("ofText", this._cultureInfo);
            lblStaticFilesSaved.Text = filesSavedText + " " + _filesSavedCounter + " " +ofText +" "+ _selectedFiles.Count;
            if(_stopTimer)
            {
      
            }
           
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to rb3. CheckedChanged fires for the button being cleared as well, so the option
        /// is set only when rb3 becomes checked.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (rb3.Checked)
                savingOptions = EMLSavingOptions.EmlToDbx;
        }

        /// <summary>
        /// Wired to rb1; same guard as for rb3.
        /// </summary>
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            if (rb1.Checked)
                savingOptions = EMLSavingOptions.EmlToNewPst;
        }

        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // DEMO VERSION...
            #region DEMO
            if (Constants.ShowDemoMessage(this._cultureInfo)) return;
            #endregion DEMO
           

            #region Offcie Check Check

            // Each target needs its own mail program; a missing one shows a message and nothing
            // starts.
            if (savingOptions == EMLSavingOptions.EmlToDbx)
            {
                if (!Constants.IsOutlookExpressInstalled())
                {
                    Constants.OutlookExpressInstallationMessage(_cultureInfo);
                    return;
                }

            }
            if (savingOptions == EMLSavingOptions.EmlToNewPst)
            {
                if (!Constants.IsOutlookInstalled())
                {
                    Constants.OutlookInstallationMessage(_cultureInfo);
                    return;
                }
            } 
            #endregion

            #region File Folder Path Selection

            if (savingOptions == EMLSavingOptions.EmlToNewPst)
            {
                // Cancelling the dialog returns before the timer or thread start, so the form
                // stays ready for another try.
                SaveFileDialog saveFile = new SaveFileDialog();
                saveFile.Filter = "PST File|*.pst";
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    path = saveFile.FileName;
                }
                else
                    return;
            } 
            #endregion

            tmr_progress.Start();
            animStatus.Visible = true;
            btnStart.Enabled = false;

            ResourceManager res_man = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
               typeof(PSTSavingWizard).Assembly);
             
            // Setting the stop text is what makes btnStop_Click treat the next click as a pause
            // request.
            string bStopText = res_man.GetString("btnStop.Text", this._cultureInfo);
            btnStop.Text = bStopText;

            thrSaving = new System.Threading.Thread(this.StartSaving);
            thrSaving.Start();
        }

        /// <summary>
        /// Runs on thrSaving. Each entry of _selectedFiles is an index string; InitializeFile has
        /// the controller load that file into _EmailObj, which the new SaveOutlookFiles then
        /// writes. An exception ends the whole loop, so files after the failing one are not saved.
        /// </summary>
        private void StartSaving()
        {
            _filesSavedCounter = 0;
            bool f = true;
            try
            {
                if (savingOptions == EMLSavingOptions.EmlToDbx)
                {
                    for (int i = 0; i < _selectedFiles.Count; i++)
                    {
                        // In the DBX branch the string must parse as an integer, since it also
                        // indexes the controller's _FilesList.
                        int index = Convert.ToInt32(_selectedFiles[i]);
                        InitializeFile(_selectedFiles[i]);
                        savingWizard = new SaveOutlookFiles(1); 
                        string name = _controller._FilesList[index].filename;
                        string ext = Path.GetExtension(name);
                        string newName = name.Replace(ext,".dbx");
                        savingWizard.EMLToDBXSaving(_controller._EmailObj);
                        _filesSavedCounter++;
                    }
                }
                else if (savingOptions == EMLSavingOptions.EmlToNewPst)
                {
                    for (int i = 0; i < _selectedFiles.Count; i++)
                    {
                        InitializeFile(_selectedFiles[i]);
                        savingWizard = new SaveOutlookFiles(1); 
                        savingWizard.EMLToNewPSTFileSaving(_controller._EmailObj, path);
                        _filesSavedCounter++;
                    }
                }

 
            }
            catch (System.Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            finally
            {
                // Runs even after an exception, so the buttons are always reset.
                ResourceManager res_man = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
               typeof(PSTSavingWizard).Assembly);
              
                string closeText = res_man.GetString("closeButtonText", this._cultureInfo);
                // Controls belong to the UI thread, so the update is posted with BeginInvoke; with
                // f true, the second branch hides the animation, shows the close text and raises
                // _stopTimer.
                this.BeginInvoke((MethodInvoker)delegate
                {
                    if (!f)
                    {
                        btnStart.Enabled = true;
                        btnStop.Text = closeText;
                    }
                    else
                    { 
                        animStatus.Visible = false;
                        btnStop.Text = closeText;
                        _stopTimer = true;
                    }
                });
            }
        }

        private void cmdDone_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The button's text serves as its state: stop text pauses the worker and asks the user,
        /// resume text continues it, and close text closes the form.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            ResourceManager res_man = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
               typeof(PSTSavingWizard).Assembly);
         
            string btnStopText = res_man.GetString("btnStop.Text", this._cultureInfo);
            string btnResumeText = res_man.GetString("resumeButtonText", this._cultureInfo);
            string btnCloseText = res_man.GetString("closeButtonText", this._cultureInfo);

            if(btnStop.Text == btnStopText) 
            {
                thrSaving.Suspend();

                string confirmString = res_man.GetString("stopSavingMessageText", this._cultureInfo);
                string confirmCaption = res_man.GetString("stopSavingMessageCaption", this._cultureInfo);

                DialogResult ret = MessageBox.Show(confirmString, confirmCaption, MessageBoxButtons.YesNo);
                // Yes leaves the thread paused and offers resume.
                if(ret == DialogResult.Yes) 
                {
                    thrSaving.Suspend();
                    btnStop.Text = btnResumeText;
                }
                else if(ret == DialogResult.No) 
                {
                    // The thread is resumed before Abort because aborting a suspended thread
                    // throws in the caller.
                    thrSaving.Resume();
                    thrSaving.Abort();
                    btnStop.Text = btnCloseText;
                    _stopTimer = true;
                }
            }
            else if(btnStop.Text == btnResumeText) 
            {
                btnStop.Text = btnStopText;
                thrSaving.Resume();
            }
            else if(btnStop.Text == btnCloseText) Close();
               

        }

        /// <summary>
        /// Closes the controller's open file handles before loading the next email, so each file is
        /// read alone; failures are only shown, and the caller's loop goes on.
        /// </summary>
        private void InitializeFile(string index)
        {
            try
            {
                _controller._CloseFileHandles();
                _controller._GetEmailFromEmailFile(index);
             
            }
            catch (System.Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Reads the number in the last parentheses: "Inbox (42)" yields "(42)", then 42. A name
        /// with no '(' gives -1, and Substring then throws.
        /// </summary>
        private void GetTotalCount(string fileName) 
        {
            int s = fileName.LastIndexOf('(');
            string tmp = fileName.Substring(s);
            totalCount = Convert.ToInt32(tmp.Replace("(","").Replace(")",""));
        }

        private enum EMLSavingOptions : byte { Nothing, EmlToDbx, EmlToNewPst }
    }
           
}
