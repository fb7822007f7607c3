using System;
using System.Windows.Forms;
using OutlookRecovery.Saving;
namespace OutlookRecovery.Saving_Forms
{
    partial class WABSavingWizard
    {
         private enum WABSavingOptions : byte
         {
             nothing,
             WABToVCF
         }
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WABSavingWizard));
            this.btnStart = new System.Windows.Forms.Button();
            this.rb1 = new System.Windows.Forms.RadioButton();
            this.gbMain = new System.Windows.Forms.GroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.gbSaving = new System.Windows.Forms.GroupBox();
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
            this.rb1.Size = new System.Drawing.Size(231, 17);
            this.rb1.TabIndex = 4;
            this.rb1.TabStop = true;
            this.rb1.Text = "Save Windows Address Book to VCF File(s)";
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
            this.gbSaving.Controls.Add(this.pbProgress);
            this.gbSaving.Controls.Add(this.lblStaticProgress);
            this.gbSaving.Location = new System.Drawing.Point(6, 154);
            this.gbSaving.Name = "gbSaving";
            this.gbSaving.Size = new System.Drawing.Size(414, 68);
            this.gbSaving.TabIndex = 22;
            this.gbSaving.TabStop = false;
            this.gbSaving.Text = "Saving Progress";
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
            this.animStatus.Location = new System.Drawing.Point(6, 228);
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
            this.panel1.Size = new System.Drawing.Size(428, 270);
            this.panel1.TabIndex = 25;
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(318, 228);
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
            this.lblFormTitle.Size = new System.Drawing.Size(121, 13);
            this.lblFormTitle.TabIndex = 51;
            this.lblFormTitle.Text = "WAB Saving Wizard";
            // 
            // WABSavingWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(428, 270);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WABSavingWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WAB Saving Wizard";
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

        #endregion
        WABSavingOptions savingOptions = WABSavingOptions.WABToVCF;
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
        WAB.WABReader wabObj;
        private SaveOutlookFiles saveWizard;
        private System.Windows.Forms.Timer tmr_progress;
        private string path;
        private System.Threading.Thread thrSaving;
        bool _stopTimer = false;
    }
}
