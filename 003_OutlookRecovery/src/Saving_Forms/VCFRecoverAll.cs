/*
 * Runs a saving wizard that writes each selected address-book record out as a VCF file into a
 * folder the user picks. The start click asks for the output folder, starts a UI timer and
 * launches a worker thread. The worker loads each file through the shared controller, saves the
 * record it exposes and bumps a counter that the timer reads to redraw the progress bar and
 * labels. The stop button's caption doubles as the wizard's state, moving between stop, resume and
 * close as the worker is paused, resumed, aborted or finishes. All visible text comes from one
 * resource set in the caller's culture.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Reflection;
using OutlookRecovery;
using OutlookRecovery.Saving;

namespace OutlookRecovery.Saving_Forms
{
    public partial class VCFRecoverAll : Form
    {

        /// <summary>
        /// Automatic Saving Wizard Enums
        /// </summary>
        private enum VCFSavingOptions : byte
        {
            nothing,
            VCFToVCF
        }

        #region Member Variables & Objects

        private System.Windows.Forms.Timer tmr_progress;
        SaveOutlookFiles saveWizard;
        /// <summary>
        /// Starts as VCFToVCF, so the folder prompt and the save loop run even if the radio button
        /// never changes.
        /// </summary>
        VCFSavingOptions savingOptions = VCFSavingOptions.VCFToVCF;
        string path;
        Thread thrSaving;

        CultureInfo _cultureInfo;

        ParentFormController _controller;           // instance of main frm to communicate with controller
        /// <summary>
        /// Paths handed to the controller one at a time; its Count is the denominator for every
        /// progress figure.
        /// </summary>
        List<string> _selectedFiles;

        /// <summary>
        /// Written only by the worker thread after each successful save and read by the timer tick;
        /// files that fail to load are never counted.
        /// </summary>
        private int _filesSavedCounter = 0;
        private bool _stopTimer = false;

        #endregion Member Variables & Objects

        /// <summary>
        /// Constructor Initialise form and timer
        /// </summary>
        public VCFRecoverAll(ref ParentFormController _controller, CultureInfo _cultureInfo, List<string> _selectedFiles)
        {
            this.InitializeComponent();

            this._controller = _controller;
            this._cultureInfo = _cultureInfo;

            // Runs after the culture is stored, because every lookup passes _cultureInfo; the
            // designer captions are replaced here.
            this.ChangeText();

            this._selectedFiles = _selectedFiles;

            // Initialize Timer
            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Tick += new EventHandler(tmr_progress_Tick);
            // Adds 250 ms to the timer's interval; with the Windows Forms default of 100 ms the
            // tick fires every 350 ms. The timer only starts once the user has picked a folder.
            tmr_progress.Interval += 250;
        }

        #region Change Display Language

        private void ChangeText()
        {
            ResourceManager resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(VCFRecoverAll).Assembly);

            this.lblFormTitle.Text = resManager.GetString("vcfRecoverAllFormTitle", _cultureInfo);
            this.gbMain.Text = resManager.GetString("groupBox1HeadingText", _cultureInfo);
            this.rb1.Text = resManager.GetString("vcfRecoverAllOption1", _cultureInfo);
            this.gbSaving.Text = resManager.GetString("groupBox2HeadingText", _cultureInfo);
            this.btnStop.Text = resManager.GetString("closeButtonText", _cultureInfo);

            this.btnStart.Text = resManager.GetString("btnStartSaving.Text", _cultureInfo);
            this.lblStaticProgress.Text = "0%" + resManager.GetString("percentageDoneText", _cultureInfo);
            this.lblStaticFilesSaved.Text = resManager.GetString("savedFilesCountText", _cultureInfo);
        }

        #endregion

        /// <summary>
        /// Timer Tick for Saving Status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmr_progress_Tick(object sender, EventArgs e)
        {
            ResourceManager resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(VCFRecoverAll).Assembly);

            // Integer percent, truncated: 3 of 7 files gives 300 / 7 = 42. Multiplying before
            // dividing keeps small fractions from collapsing to zero.
            int progressVar = _filesSavedCounter * 100 / _selectedFiles.Count;
            pbProgress.Value = progressVar;

            string lblFilesSavedText = resManager.GetString("savedFilesCountText", _cultureInfo);
            string lblOfText = resManager.GetString("ofText", _cultureInfo);
            // Builds "saved N of total" from localized words and the live counter.
            lblStaticFilesSaved.Text = lblFilesSavedText + " " + _filesSavedCounter + " " + lblOfText + " " + _selectedFiles.Count;

            string lblPercText = resManager.GetString("percentageDoneText", _cultureInfo);
            lblStaticProgress.Text = String.Format("{0}% " + lblPercText, progressVar);
        }


        /// <summary>
        /// Radio Button State Changed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            savingOptions = VCFSavingOptions.VCFToVCF;
        }

        /// <summary>
        /// Event for Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // When the demo notice is shown, the click does nothing else.
            if (Constants.ShowDemoMessage(_cultureInfo))
                return;

            if (savingOptions == VCFSavingOptions.VCFToVCF)
            {
                // Cancelling the folder picker returns before the timer, animation or thread are
                // touched, so the wizard can still be started.
                FolderBrowserDialog fd = new FolderBrowserDialog();
                // Get an Output Path
                if (fd.ShowDialog() == DialogResult.OK)
                    path = fd.SelectedPath;
                else
                    return;
            }

            tmr_progress.Start();
            animStatus.Visible = true;
            btnStart.Enabled = false;

            ResourceManager resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(VCFRecoverAll).Assembly);
            string btnStopText = resManager.GetString("btnStop.Text", _cultureInfo);
            // The stop button now carries the stop caption, which btnStop_Click compares against
            // to know a save is running.
            btnStop.Text = btnStopText;
            // Start the save thread
            thrSaving = new Thread(StartSaving);
            thrSaving.Start();
        }

        /// <summary>
        /// Start Saving thread
        /// </summary>
        private void StartSaving()
        {
            ResourceManager resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(VCFRecoverAll).Assembly);

            if (savingOptions == VCFSavingOptions.VCFToVCF)
            {
                saveWizard = new SaveOutlookFiles(path, 1);

                // Files are processed in list order; the controller holds only one loaded file at
                // a time.
                for (int fileCounter = 0; fileCounter < _selectedFiles.Count; fileCounter++)
                {
                    // Load errors are shown inside InitializeFile and then rethrown, so the loop
                    // skips this file without reading, saving or counting it.
                    try
                    {
                        InitializeFile(_selectedFiles[fileCounter]);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // Reads the record that InitializeFile just loaded into the controller, so
                    // this must come after a successful load.
                    VCF.VCFProperties vcfProp = _controller._VcfObj.GetVCFRecord();
                    saveWizard.VCFToVCFSaving(vcfProp);

                    _filesSavedCounter++;
                }
            }
            string btnStopText = resManager.GetString("closeButtonText", _cultureInfo);
            // Control changes go through Invoke because this method runs on the worker thread;
            // Invoke waits until the UI thread has applied them.
            this.Invoke((MethodInvoker)delegate
            {
                btnStop.Text = btnStopText;

                animStatus.Visible = false;
            });

            _stopTimer = true;
        }

        /// <summary>
        /// initialize i.e close old file's handles and get new file's items
        /// </summary>
        /// <param name="index"></param>
        private void InitializeFile(string index)
        {
            // Handles are closed before the next load so the controller moves from one file to the
            // next; the argument is an entry from _selectedFiles.
            try
            {
                _controller._CloseFileHandles();
                _controller._GetVCFItemFromFile(index);
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
                throw;
            }
        }

        private void cmdDone_Click(object sender, EventArgs e)
        {
            // Closes the form without touching the worker thread.
            this.Close();
        }

        #region Events

        private void btnStop_Click(object sender, EventArgs e)
        {
            ResourceManager resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(VCFRecoverAll).Assembly);

            string btnStopText = resManager.GetString("btnStop.Text", _cultureInfo);
            string btnResumeText = resManager.GetString("resumeButtonText", _cultureInfo);
            string btnCloseText = resManager.GetString("closeButtonText", _cultureInfo);

            // The button caption is the state: stop while running, resume while paused, close when
            // finished or aborted. If two resource strings were equal, the first matching branch
            // would win.
            if (btnStop.Text == btnStopText)
            {
                // The worker is paused before the question is shown, so no further files are saved
                // while the user decides.
                thrSaving.Suspend();

                string msgText = resManager.GetString("stopSavingMessageText", _cultureInfo);
                string msgCaption = resManager.GetString("stopSavingMessageCaption", _cultureInfo);
                DialogResult result = MessageBox.Show(msgText, msgCaption, MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    // Yes leaves the worker suspended and offers Resume.
                    btnStop.Text = btnResumeText;
                }
                else if (result == DialogResult.No)
                {
                    // No resumes the worker and then aborts it, ending the loop; the counter keeps
                    // the count reached so far.
                    thrSaving.Resume();
                    thrSaving.Abort();
                    btnStop.Text = btnCloseText;
                    _stopTimer = true;
                }
            }
            else if (btnStop.Text == btnResumeText)
            {
                // Caption goes back to stop before resuming, so the next click pauses again.
                btnStop.Text = btnStopText;
                thrSaving.Resume();
            }
            else if (btnStop.Text == btnCloseText)
            {
                // Close is reached after the worker finishes or is aborted.
                this.Close();
            }
        }
        #endregion Events
    }
}
