namespace OutlookRecovery.Saving_Forms
{
    partial class VCFRecoverAll
    {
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VCFRecoverAll));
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
            this.btnStart.TabIndex = 9;
            this.btnStart.Text = "Start Saving";
            this.btnStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.button1_Click);
            // 
            // rb1
            // 
            this.rb1.AutoSize = true;
            this.rb1.Checked = true;
            this.rb1.Location = new System.Drawing.Point(41, 36);
            this.rb1.Name = "rb1";
            this.rb1.Size = new System.Drawing.Size(269, 17);
            this.rb1.TabIndex = 8;
            this.rb1.TabStop = true;
            this.rb1.Text = "Save Address Book Record (VCF) Files to VCF Files";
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
            this.gbMain.Size = new System.Drawing.Size(414, 116);
            this.gbMain.TabIndex = 15;
            this.gbMain.TabStop = false;
            this.gbMain.Text = "Select Saving Option";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox2.Location = new System.Drawing.Point(6, 31);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(28, 28);
            this.pictureBox2.TabIndex = 30;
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
            this.gbSaving.Size = new System.Drawing.Size(414, 79);
            this.gbSaving.TabIndex = 22;
            this.gbSaving.TabStop = false;
            this.gbSaving.Text = "Saving Progress";
            // 
            // lblStaticFilesSaved
            // 
            this.lblStaticFilesSaved.AutoSize = true;
            this.lblStaticFilesSaved.Location = new System.Drawing.Point(5, 58);
            this.lblStaticFilesSaved.Name = "lblStaticFilesSaved";
            this.lblStaticFilesSaved.Size = new System.Drawing.Size(65, 13);
            this.lblStaticFilesSaved.TabIndex = 55;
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
            this.animStatus.TabIndex = 25;
            this.animStatus.TabStop = false;
            this.animStatus.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnStop);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.gbMain);
            this.panel1.Controls.Add(this.gbSaving);
            this.panel1.Controls.Add(this.animStatus);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(428, 280);
            this.panel1.TabIndex = 26;
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStop.Location = new System.Drawing.Point(318, 240);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(102, 31);
            this.btnStop.TabIndex = 87;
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
            this.panel2.Location = new System.Drawing.Point(-1, -1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(428, 27);
            this.panel2.TabIndex = 85;
            // 
            // pbTitle
            // 
            this.pbTitle.BackColor = System.Drawing.Color.Transparent;
            this.pbTitle.Image = global::OutlookRecovery.Properties.Resources.vcf_save_copy;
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
            this.lblFormTitle.Size = new System.Drawing.Size(168, 13);
            this.lblFormTitle.TabIndex = 51;
            this.lblFormTitle.Text = "Marked VCFs Saving Wizard";
            // 
            // VCFRecoverAll
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(428, 280);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VCFRecoverAll";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Marked VCFs Saving Wizard";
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

        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.RadioButton rb1;
        private System.Windows.Forms.GroupBox gbMain;
        private System.Windows.Forms.GroupBox gbSaving;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Label lblStaticProgress;
        private System.Windows.Forms.PictureBox animStatus;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pbTitle;
        private System.Windows.Forms.Label lblFormTitle;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label lblStaticFilesSaved;
    }
}
