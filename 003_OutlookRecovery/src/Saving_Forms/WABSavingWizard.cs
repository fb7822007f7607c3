/*
 * Form that exports a Windows Address Book to VCF files on a background thread while showing
 * progress. The constructor builds the controls, localizes their text and creates a WinForms
 * timer. The start button asks for a target folder, starts the timer, arms btnStop as a stop
 * button and runs StartSaving on a new thread; that thread creates a SaveOutlookFiles, runs
 * WABToVCFSaving, then marshals back through Invoke to turn btnStop into a close button. The timer
 * polls the saver's progress on the UI thread. btnStop acts as a three-state stop/resume/close
 * control, its mode read from its current localized text.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using OutlookRecovery.Saving;
using OutlookRecovery.WAB;
using System.Resources;

namespace OutlookRecovery.Saving_Forms
{
    public partial class WABSavingWizard : Form
    {
        #region Initializations
        /// <summary>
        /// Culture passed to every resource lookup in this form.
        /// </summary>
        CultureInfo _cultureInfo;
        public WABSavingWizard(WABReader wabObj,CultureInfo _cultureInfo)
        {
            InitializeComponent();
            this._cultureInfo = _cultureInfo;

            // Must follow InitializeComponent, since it overwrites the text of controls the
            // designer creates.
            ChangeText();
            this.wabObj = wabObj;
            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Tick += new System.EventHandler(this.tmr_progress_Tick);
            // Adds 250 ms to the timer's default interval; a WinForms timer ticks on the UI
            // thread, so the handler can touch controls directly.
            tmr_progress.Interval += 250;
        }
        /// <summary>
        /// this function changes the text in this form
        /// </summary>
        private void ChangeText()
        {
            ResourceManager resDirManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
                   typeof(OutlookRecovery.Saving_Forms.WABSavingWizard).Assembly);

            // GetString returns null for a missing key, leaving that control's text empty.
            this.lblFormTitle.Text = resDirManager.GetString("wabFormTitle", _cultureInfo);

            this.gbMain.Text = resDirManager.GetString("groupBox1HeadingText", _cultureInfo);
            this.rb1.Text = resDirManager.GetString("wabtovcfSavingOptionText", _cultureInfo);

            this.gbSaving.Text = resDirManager.GetString("groupBox2HeadingText", _cultureInfo);
            this.btnStop.Text = resDirManager.GetString("closeButtonText", _cultureInfo);
            this.btnStart.Text = resDirManager.GetString("btnStartSaving.Text", _cultureInfo);
            
            this.lblStaticProgress.Text = "0%" + resDirManager.GetString("percentageDoneText", _cultureInfo);
        }
        #endregion Initializations
        
        #region Progress Update Timer

        /// <summary>
        /// This timer updates the progress bar of saving form
        /// </summary>
        private void tmr_progress_Tick(object sender, EventArgs e)
        {

            // saveWizard is assigned on the worker thread in StartSaving, so ticks before that do
            // nothing.
            if (saveWizard != null)
            {
                int percent = saveWizard.GetSavingProgress();

                // Only 1..100 is applied, within the progress bar's default 0–100 range. Example:
                // 0 leaves the bar as is; 45 sets it to 45 and the label to "45%" plus the
                // localized done text.
                if (percent > 0 && percent <= 100)
                {
                    pbProgress.Value = percent;
                    ResourceManager resDirManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
              typeof(OutlookRecovery.Saving_Forms.WABSavingWizard).Assembly);

                    this.lblStaticProgress.Text = percent + "%" + resDirManager.GetString("percentageDoneText", _cultureInfo);

                }
            }

        }
        #endregion

        #region radioButton1_CheckedChanged
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // WABToVCF is the only saving option, so any change of the radio button selects it.
            savingOptions = WABSavingOptions.WABToVCF;
            
        }
        #endregion radioButton1_CheckedChanged

        //start saving
        #region StartWizard_SButtonClick

        private void button1_Click(object sender, EventArgs e)
        {
            //check for demo
            if (Constants.ShowDemoMessage(_cultureInfo))
                return;
            // Cancelling the folder picker returns before the timer starts or the button is
            // disabled.
            if (savingOptions == WABSavingOptions.WABToVCF)
            {
                FolderBrowserDialog fbdialog = new FolderBrowserDialog();
                if (fbdialog.ShowDialog() == DialogResult.OK)
                    path = fbdialog.SelectedPath;
                else
                    return;
            }
            tmr_progress.Start();
            animStatus.Visible = true;
            btnStart.Enabled = false;
            ResourceManager resDirManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
               typeof(OutlookRecovery.Saving_Forms.WABSavingWizard).Assembly);
            // Setting btnStop to the localized stop text makes btnStop_Click take its stop branch.
            string buttonText = resDirManager.GetString("btnStop.Text", _cultureInfo);
            btnStop.Text = buttonText;


            // Saving runs off the UI thread so the form and progress timer stay responsive.
            thrSaving = new Thread(new ThreadStart(this.StartSaving));
            thrSaving.Start();

        }
        #endregion StartWizard_SButtonClick
        #region StartSaving
        private void StartSaving()
        {
            if (savingOptions == WABSavingOptions.WABToVCF)
            {
                // The record count is passed so the saver can report progress as a percentage.
                saveWizard = new SaveOutlookFiles(path, wabObj.GetRecordsCount());
                saveWizard.WABToVCFSaving(wabObj);
            }
  
            ResourceManager resDirManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
                  typeof(OutlookRecovery.Saving_Forms.WABSavingWizard).Assembly);
            string buttonText = resDirManager.GetString("closeButtonText", _cultureInfo);
            // Control updates from the worker thread go through Invoke to run on the UI thread;
            // afterwards btnStop shows the close text, so the next click closes the form.
            this.Invoke((MethodInvoker)delegate
            {
                btnStop.Text = buttonText;
                animStatus.Visible = false;
            });

            _stopTimer = true;
                   
        }
        #endregion StartSaving
        #region wizControl_FinishButtonClick
        private void cmdDone_Click(object sender, EventArgs e)
        {
            this.Close();

            
        }
        #endregion wizControl_FinishButtonClick
        #region btnStop_Click
        private void btnStop_Click(object sender, EventArgs e)
        {
            // Button behavior is chosen by comparing its text with these three localized strings,
            // so they must stay distinct in each culture.
            ResourceManager resDirManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal",
               typeof(OutlookRecovery.Saving_Forms.WABSavingWizard).Assembly);
            string stopButtonText = resDirManager.GetString("btnStop.Text", _cultureInfo);
            string resumeButtonText = resDirManager.GetString("resumeButtonText", _cultureInfo);
            string closeButtonText = resDirManager.GetString("closeButtonText", _cultureInfo);
            if (btnStop.Text == stopButtonText)
            {
                // Pauses the worker while the confirmation is shown so saving does not advance
                // meanwhile.
                thrSaving.Suspend();
                string stopSavingMessageText = resDirManager.GetString("stopSavingMessageText", _cultureInfo);
                string stopSavingMessageCaption = resDirManager.GetString("stopSavingMessageCaption", _cultureInfo);

                DialogResult dr = MessageBox.Show(stopSavingMessageText, stopSavingMessageCaption,
                       MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    // Yes keeps the worker paused and relabels the button so the next click
                    // resumes it.
                    thrSaving.Suspend();
                    btnStop.Text = resumeButtonText;//"Resume"
                }
                else if (dr == DialogResult.No)
                {
                    // The thread is resumed before Abort because aborting a suspended thread
                    // throws ThreadStateException in the caller instead of stopping it; the button
                    // then offers Close.
                    thrSaving.Resume();
                    thrSaving.Abort();
                    btnStop.Text = closeButtonText;
                    _stopTimer = true;
                }

            }
            else if (btnStop.Text == resumeButtonText)
            {
                // Restores the stop text so the next click asks again, then lets the worker
                // continue.
                btnStop.Text = stopButtonText;
                thrSaving.Resume();

            }
            else if (btnStop.Text == closeButtonText)
            {
                // Reached only after saving finished or was aborted.
                this.Close();
            }

       }
        #endregion btnStop_Click
    }
}
