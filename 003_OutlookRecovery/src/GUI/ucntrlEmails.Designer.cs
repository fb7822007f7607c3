namespace OutlookRecovery.GUI
{
    partial class ucntrlEmails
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlDBX = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.lvDBX = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            this.panel3 = new System.Windows.Forms.Panel();
            this.scBodyAttachments = new System.Windows.Forms.SplitContainer();
            this.lvAttachments = new System.Windows.Forms.ListView();
            this.lblStaticAttachments = new System.Windows.Forms.Label();
            this.tbxHeader = new System.Windows.Forms.TextBox();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.pnlDBX.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.scBodyAttachments.Panel1.SuspendLayout();
            this.scBodyAttachments.Panel2.SuspendLayout();
            this.scBodyAttachments.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDBX
            // 
            this.pnlDBX.Controls.Add(this.splitContainer2);
            this.pnlDBX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDBX.Location = new System.Drawing.Point(0, 0);
            this.pnlDBX.Name = "pnlDBX";
            this.pnlDBX.Size = new System.Drawing.Size(696, 598);
            this.pnlDBX.TabIndex = 1;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.lvDBX);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.panel3);
            this.splitContainer2.Size = new System.Drawing.Size(696, 598);
            this.splitContainer2.SplitterDistance = 224;
            this.splitContainer2.SplitterWidth = 1;
            this.splitContainer2.TabIndex = 0;
            // 
            // lvDBX
            // 
            this.lvDBX.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lvDBX.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader13});
            this.lvDBX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvDBX.FullRowSelect = true;
            this.lvDBX.Location = new System.Drawing.Point(0, 0);
            this.lvDBX.Name = "lvDBX";
            this.lvDBX.Size = new System.Drawing.Size(696, 224);
            this.lvDBX.TabIndex = 0;
            this.lvDBX.UseCompatibleStateImageBehavior = false;
            this.lvDBX.View = System.Windows.Forms.View.Details;
            this.lvDBX.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvDBX_ColumnClick);
            this.lvDBX.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvDBX_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "From";
            this.columnHeader1.Width = 140;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "To";
            this.columnHeader2.Width = 145;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Subject";
            this.columnHeader3.Width = 167;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Sent Date";
            this.columnHeader4.Width = 120;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "Size";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.scBodyAttachments);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(696, 373);
            this.panel3.TabIndex = 0;
            // 
            // scBodyAttachments
            // 
            this.scBodyAttachments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scBodyAttachments.Location = new System.Drawing.Point(0, 0);
            this.scBodyAttachments.Name = "scBodyAttachments";
            this.scBodyAttachments.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scBodyAttachments.Panel1
            // 
            this.scBodyAttachments.Panel1.Controls.Add(this.lvAttachments);
            this.scBodyAttachments.Panel1.Controls.Add(this.lblStaticAttachments);
            this.scBodyAttachments.Panel1.Controls.Add(this.tbxHeader);
            // 
            // scBodyAttachments.Panel2
            // 
            this.scBodyAttachments.Panel2.Controls.Add(this.webBrowser);
            this.scBodyAttachments.Size = new System.Drawing.Size(696, 373);
            this.scBodyAttachments.SplitterDistance = 122;
            this.scBodyAttachments.SplitterWidth = 1;
            this.scBodyAttachments.TabIndex = 0;
            // 
            // lvAttachments
            // 
            this.lvAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvAttachments.Location = new System.Drawing.Point(3, 78);
            this.lvAttachments.Name = "lvAttachments";
            this.lvAttachments.Size = new System.Drawing.Size(690, 31);
            this.lvAttachments.TabIndex = 2;
            this.lvAttachments.UseCompatibleStateImageBehavior = false;
            this.lvAttachments.View = System.Windows.Forms.View.List;
            this.lvAttachments.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvAttachments_ItemSelectionChanged);
            // 
            // lblStaticAttachments
            // 
            this.lblStaticAttachments.AutoSize = true;
            this.lblStaticAttachments.Location = new System.Drawing.Point(0, 62);
            this.lblStaticAttachments.Name = "lblStaticAttachments";
            this.lblStaticAttachments.Size = new System.Drawing.Size(69, 13);
            this.lblStaticAttachments.TabIndex = 1;
            this.lblStaticAttachments.Text = "Attachments:";
            // 
            // tbxHeader
            // 
            this.tbxHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxHeader.BackColor = System.Drawing.SystemColors.MenuBar;
            this.tbxHeader.Location = new System.Drawing.Point(3, 0);
            this.tbxHeader.Multiline = true;
            this.tbxHeader.Name = "tbxHeader";
            this.tbxHeader.Size = new System.Drawing.Size(690, 59);
            this.tbxHeader.TabIndex = 0;
            // 
            // webBrowser
            // 
            this.webBrowser.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(696, 250);
            this.webBrowser.TabIndex = 100;
            this.webBrowser.TabStop = false;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            this.webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser_Navigating);
            this.webBrowser.NewWindow += new System.ComponentModel.CancelEventHandler(this.webBrowser_NewWindow);
            // 
            // ucntrlEmails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.pnlDBX);
            this.Name = "ucntrlEmails";
            this.Size = new System.Drawing.Size(696, 598);
            this.pnlDBX.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.scBodyAttachments.Panel1.ResumeLayout(false);
            this.scBodyAttachments.Panel1.PerformLayout();
            this.scBodyAttachments.Panel2.ResumeLayout(false);
            this.scBodyAttachments.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.Panel pnlDBX;
        private System.Windows.Forms.SplitContainer splitContainer2;
        /// <summary>
        /// ListView for emails; the clicked one is loaded through the controller
        /// </summary>
        public System.Windows.Forms.ListView lvDBX;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader13;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.SplitContainer scBodyAttachments;
        /// <summary>
        /// Fires when an attachment item is clicked and is loaded through the controller
        /// </summary>
        public System.Windows.Forms.ListView lvAttachments;
        private System.Windows.Forms.Label lblStaticAttachments;
        /// <summary>
        /// Header of the clicked email in lvDBX
        /// </summary>
        public System.Windows.Forms.TextBox tbxHeader;
        private System.Windows.Forms.WebBrowser webBrowser;

    }
}
