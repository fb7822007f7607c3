namespace DraneRo.GUI
{
    partial class frmBrowser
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBrowser));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsmiMailRecovery = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFindEmails = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRefreshDrives = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRepair = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOutlookExpress = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOfficeOutlook = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddressBookFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLanguages = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEnglishLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChineseLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSpanishLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGermanLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItalianLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFrenchLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDutchLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiKoreanLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiJapaneseLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPolishLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRussianLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiArabicLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPourtageseLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRegister = new System.Windows.Forms.ToolStripMenuItem();
            this.tsTools = new System.Windows.Forms.ToolStrip();
            this.tsbRefreshDrives = new System.Windows.Forms.ToolStripButton();
            this.tsbNormalScan = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbRepairPST = new System.Windows.Forms.ToolStripButton();
            this.tsbRepairDBX = new System.Windows.Forms.ToolStripButton();
            this.tsbRepairWab = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.tsbRegister = new System.Windows.Forms.ToolStripButton();
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpDrives = new System.Windows.Forms.TabPage();
            this.cmsDrive = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsiReloadDrives = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsiScanEmails = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlDrives = new System.Windows.Forms.Panel();
            this.lvDirectories = new System.Windows.Forms.ListView();
            this.imgListSmall = new System.Windows.Forms.ImageList(this.components);
            this.txtMain = new System.Windows.Forms.TextBox();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.tsslStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslContext = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssbStatus = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.tsTools.SuspendLayout();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.tcMain.SuspendLayout();
            this.cmsDrive.SuspendLayout();
            this.pnlDrives.SuspendLayout();
            this.ssMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMailRecovery,
            this.tsmiRepair,
            this.tsmiLanguages,
            this.tsmiHelp});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(783, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // tsmiMailRecovery
            // 
            this.tsmiMailRecovery.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFindEmails,
            this.tsmiRefreshDrives,
            this.tsmiExit});
            this.tsmiMailRecovery.Name = "tsmiMailRecovery";
            this.tsmiMailRecovery.Size = new System.Drawing.Size(93, 20);
            this.tsmiMailRecovery.Text = "Mail Recovery";
            // 
            // tsmiFindEmails
            // 
            this.tsmiFindEmails.Enabled = false;
            this.tsmiFindEmails.Image = ((System.Drawing.Image)(resources.GetObject("tsmiFindEmails.Image")));
            this.tsmiFindEmails.Name = "tsmiFindEmails";
            this.tsmiFindEmails.Size = new System.Drawing.Size(154, 22);
            this.tsmiFindEmails.Text = "Scan for Emails";
            this.tsmiFindEmails.Click += new System.EventHandler(this.tsmiFindEmails_Click);
            // 
            // tsmiRefreshDrives
            // 
            this.tsmiRefreshDrives.Image = ((System.Drawing.Image)(resources.GetObject("tsmiRefreshDrives.Image")));
            this.tsmiRefreshDrives.Name = "tsmiRefreshDrives";
            this.tsmiRefreshDrives.Size = new System.Drawing.Size(154, 22);
            this.tsmiRefreshDrives.Text = "Refresh Drives";
            this.tsmiRefreshDrives.Click += new System.EventHandler(this.tsmiReloadDrives_Click);
            // 
            // tsmiExit
            // 
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new System.Drawing.Size(154, 22);
            this.tsmiExit.Text = "Exit";
            this.tsmiExit.Click += new System.EventHandler(this.tsmiExit_Click);
            // 
            // tsmiRepair
            // 
            this.tsmiRepair.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiOutlookExpress,
            this.tsmiOfficeOutlook,
            this.tsmiAddressBookFiles});
            this.tsmiRepair.Name = "tsmiRepair";
            this.tsmiRepair.Size = new System.Drawing.Size(52, 20);
            this.tsmiRepair.Text = "Repair";
            // 
            // tsmiOutlookExpress
            // 
            this.tsmiOutlookExpress.Image = ((System.Drawing.Image)(resources.GetObject("tsmiOutlookExpress.Image")));
            this.tsmiOutlookExpress.Name = "tsmiOutlookExpress";
            this.tsmiOutlookExpress.Size = new System.Drawing.Size(178, 22);
            this.tsmiOutlookExpress.Text = "Outlook(.pst)";
            this.tsmiOutlookExpress.Visible = false;
            this.tsmiOutlookExpress.Click += new System.EventHandler(this.tsmiOutlookExpress_Click);
            // 
            // tsmiOfficeOutlook
            // 
            this.tsmiOfficeOutlook.Image = ((System.Drawing.Image)(resources.GetObject("tsmiOfficeOutlook.Image")));
            this.tsmiOfficeOutlook.Name = "tsmiOfficeOutlook";
            this.tsmiOfficeOutlook.Size = new System.Drawing.Size(178, 22);
            this.tsmiOfficeOutlook.Text = "Office Outlook Files";
            this.tsmiOfficeOutlook.Click += new System.EventHandler(this.tsmiOfficeOutlook_Click);
            // 
            // tsmiAddressBookFiles
            // 
            this.tsmiAddressBookFiles.Image = ((System.Drawing.Image)(resources.GetObject("tsmiAddressBookFiles.Image")));
            this.tsmiAddressBookFiles.Name = "tsmiAddressBookFiles";
            this.tsmiAddressBookFiles.Size = new System.Drawing.Size(178, 22);
            this.tsmiAddressBookFiles.Text = "Address Book Files";
            this.tsmiAddressBookFiles.Visible = false;
            this.tsmiAddressBookFiles.Click += new System.EventHandler(this.tsmiAddressBookFiles_Click);
            // 
            // tsmiLanguages
            // 
            this.tsmiLanguages.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiEnglishLanguage,
            this.tsmiChineseLanguage,
            this.tsmiSpanishLanguage,
            this.tsmiGermanLanguage,
            this.tsmiItalianLanguage,
            this.tsmiFrenchLanguage,
            this.tsmiDutchLanguage,
            this.tsmiKoreanLanguage,
            this.tsmiJapaneseLanguage,
            this.tsmiPolishLanguage,
            this.tsmiRussianLanguage,
            this.tsmiArabicLanguage,
            this.tsmiPourtageseLanguage});
            this.tsmiLanguages.Name = "tsmiLanguages";
            this.tsmiLanguages.Size = new System.Drawing.Size(76, 20);
            this.tsmiLanguages.Text = "Languages";
            this.tsmiLanguages.Visible = false;
            // 
            // tsmiEnglishLanguage
            // 
            this.tsmiEnglishLanguage.Name = "tsmiEnglishLanguage";
            this.tsmiEnglishLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiEnglishLanguage.Text = "English";
            this.tsmiEnglishLanguage.Click += new System.EventHandler(this.tsmiEnglishLanguage_Click);
            // 
            // tsmiChineseLanguage
            // 
            this.tsmiChineseLanguage.Name = "tsmiChineseLanguage";
            this.tsmiChineseLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiChineseLanguage.Text = "Chinese";
            this.tsmiChineseLanguage.Click += new System.EventHandler(this.tsmiChineseLanguage_Click);
            // 
            // tsmiSpanishLanguage
            // 
            this.tsmiSpanishLanguage.Name = "tsmiSpanishLanguage";
            this.tsmiSpanishLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiSpanishLanguage.Text = "Spanish";
            this.tsmiSpanishLanguage.Click += new System.EventHandler(this.tsmiSpanish_Click);
            // 
            // tsmiGermanLanguage
            // 
            this.tsmiGermanLanguage.Name = "tsmiGermanLanguage";
            this.tsmiGermanLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiGermanLanguage.Text = "German";
            this.tsmiGermanLanguage.Click += new System.EventHandler(this.tsmiGerman_Click);
            // 
            // tsmiItalianLanguage
            // 
            this.tsmiItalianLanguage.Name = "tsmiItalianLanguage";
            this.tsmiItalianLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiItalianLanguage.Text = "Italian";
            this.tsmiItalianLanguage.Click += new System.EventHandler(this.tsmiItalian_Click);
            // 
            // tsmiFrenchLanguage
            // 
            this.tsmiFrenchLanguage.Name = "tsmiFrenchLanguage";
            this.tsmiFrenchLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiFrenchLanguage.Text = "French";
            this.tsmiFrenchLanguage.Click += new System.EventHandler(this.tsmiFrench_Click);
            // 
            // tsmiDutchLanguage
            // 
            this.tsmiDutchLanguage.Name = "tsmiDutchLanguage";
            this.tsmiDutchLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiDutchLanguage.Text = "Dutch";
            this.tsmiDutchLanguage.Click += new System.EventHandler(this.tsmiDutch_Click);
            // 
            // tsmiKoreanLanguage
            // 
            this.tsmiKoreanLanguage.Name = "tsmiKoreanLanguage";
            this.tsmiKoreanLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiKoreanLanguage.Text = "Korean";
            this.tsmiKoreanLanguage.Click += new System.EventHandler(this.tsmiKorean_Click);
            // 
            // tsmiJapaneseLanguage
            // 
            this.tsmiJapaneseLanguage.Name = "tsmiJapaneseLanguage";
            this.tsmiJapaneseLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiJapaneseLanguage.Text = "Japanese";
            this.tsmiJapaneseLanguage.Click += new System.EventHandler(this.tsmiJapanese_Click);
            // 
            // tsmiPolishLanguage
            // 
            this.tsmiPolishLanguage.Name = "tsmiPolishLanguage";
            this.tsmiPolishLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiPolishLanguage.Text = "Polish";
            this.tsmiPolishLanguage.Click += new System.EventHandler(this.tsmiPolish_Click);
            // 
            // tsmiRussianLanguage
            // 
            this.tsmiRussianLanguage.Name = "tsmiRussianLanguage";
            this.tsmiRussianLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiRussianLanguage.Text = "Russian";
            this.tsmiRussianLanguage.Click += new System.EventHandler(this.tsmiPourtagese_Click);
            // 
            // tsmiArabicLanguage
            // 
            this.tsmiArabicLanguage.Name = "tsmiArabicLanguage";
            this.tsmiArabicLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiArabicLanguage.Text = "Arabic";
            this.tsmiArabicLanguage.Click += new System.EventHandler(this.tsmiArabicLanguage_Click);
            // 
            // tsmiPourtageseLanguage
            // 
            this.tsmiPourtageseLanguage.Name = "tsmiPourtageseLanguage";
            this.tsmiPourtageseLanguage.Size = new System.Drawing.Size(152, 22);
            this.tsmiPourtageseLanguage.Text = "Pourtagese";
            this.tsmiPourtageseLanguage.Click += new System.EventHandler(this.tsmiPourtageseLanguage_Click);
            // 
            // tsmiHelp
            // 
            this.tsmiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.tsmiIndex,
            this.tsmiRegister});
            this.tsmiHelp.Name = "tsmiHelp";
            this.tsmiHelp.Size = new System.Drawing.Size(44, 20);
            this.tsmiHelp.Text = "Help";
            this.tsmiHelp.Click += new System.EventHandler(this.tsmiHelp_Click);
            // 
            // tsmiIndex
            // 
            this.tsmiIndex.Image = ((System.Drawing.Image)(resources.GetObject("tsmiIndex.Image")));
            this.tsmiIndex.Name = "tsmiIndex";
            this.tsmiIndex.Size = new System.Drawing.Size(152, 22);
            this.tsmiIndex.Text = "Support";
            this.tsmiIndex.Click += new System.EventHandler(this.tsmiIndex_Click);
            // 
            // tsmiRegister
            // 
            this.tsmiRegister.Image = ((System.Drawing.Image)(resources.GetObject("tsmiRegister.Image")));
            this.tsmiRegister.Name = "tsmiRegister";
            this.tsmiRegister.Size = new System.Drawing.Size(152, 22);
            this.tsmiRegister.Text = "Activate";
            this.tsmiRegister.Click += new System.EventHandler(this.tsmiRegister_Click);
            // 
            // tsTools
            // 
            this.tsTools.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.tsTools.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.tsTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRefreshDrives,
            this.tsbNormalScan,
            this.toolStripSeparator3,
            this.tsbRepairPST,
            this.tsbRepairDBX,
            this.tsbRepairWab,
            this.toolStripSeparator1,
            this.tsbHelp,
            this.tsbRegister});
            this.tsTools.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.tsTools.Location = new System.Drawing.Point(0, 24);
            this.tsTools.Name = "tsTools";
            this.tsTools.Size = new System.Drawing.Size(783, 35);
            this.tsTools.TabIndex = 1;
            // 
            // tsbRefreshDrives
            // 
            this.tsbRefreshDrives.Image = ((System.Drawing.Image)(resources.GetObject("tsbRefreshDrives.Image")));
            this.tsbRefreshDrives.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefreshDrives.Name = "tsbRefreshDrives";
            this.tsbRefreshDrives.Size = new System.Drawing.Size(113, 32);
            this.tsbRefreshDrives.Text = "Refresh Drives";
            this.tsbRefreshDrives.Click += new System.EventHandler(this.tsbRefreshDrives_Click);
            // 
            // tsbNormalScan
            // 
            this.tsbNormalScan.Enabled = false;
            this.tsbNormalScan.Image = ((System.Drawing.Image)(resources.GetObject("tsbNormalScan.Image")));
            this.tsbNormalScan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNormalScan.Name = "tsbNormalScan";
            this.tsbNormalScan.Size = new System.Drawing.Size(147, 32);
            this.tsbNormalScan.Text = "Recover Deleted PST";
            this.tsbNormalScan.Click += new System.EventHandler(this.tsbScanEmails_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 35);
            this.toolStripSeparator3.Visible = false;
            // 
            // tsbRepairPST
            // 
            this.tsbRepairPST.Image = ((System.Drawing.Image)(resources.GetObject("tsbRepairPST.Image")));
            this.tsbRepairPST.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRepairPST.Name = "tsbRepairPST";
            this.tsbRepairPST.Size = new System.Drawing.Size(95, 32);
            this.tsbRepairPST.Text = "Repair PST";
            this.tsbRepairPST.Click += new System.EventHandler(this.tsbRepairPST_Click);
            // 
            // tsbRepairDBX
            // 
            this.tsbRepairDBX.Image = ((System.Drawing.Image)(resources.GetObject("tsbRepairDBX.Image")));
            this.tsbRepairDBX.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRepairDBX.Name = "tsbRepairDBX";
            this.tsbRepairDBX.Size = new System.Drawing.Size(97, 32);
            this.tsbRepairDBX.Text = "Repair DBX";
            this.tsbRepairDBX.Visible = false;
            this.tsbRepairDBX.Click += new System.EventHandler(this.tsbRepairDBX_Click);
            // 
            // tsbRepairWab
            // 
            this.tsbRepairWab.Image = ((System.Drawing.Image)(resources.GetObject("tsbRepairWab.Image")));
            this.tsbRepairWab.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRepairWab.Name = "tsbRepairWab";
            this.tsbRepairWab.Size = new System.Drawing.Size(147, 32);
            this.tsbRepairWab.Text = "Repair Address Book";
            this.tsbRepairWab.Visible = false;
            this.tsbRepairWab.Click += new System.EventHandler(this.tsbRepairWab_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 35);
            // 
            // tsbHelp
            // 
            this.tsbHelp.Image = ((System.Drawing.Image)(resources.GetObject("tsbHelp.Image")));
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new System.Drawing.Size(64, 32);
            this.tsbHelp.Text = "Help";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // tsbRegister
            // 
            this.tsbRegister.Image = ((System.Drawing.Image)(resources.GetObject("tsbRegister.Image")));
            this.tsbRegister.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRegister.Name = "tsbRegister";
            this.tsbRegister.Size = new System.Drawing.Size(82, 32);
            this.tsbRegister.Text = "Activate";
            this.tsbRegister.Click += new System.EventHandler(this.tsbRegister_Click);
            // 
            // scMain
            // 
            this.scMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scMain.Location = new System.Drawing.Point(2, 75);
            this.scMain.Name = "scMain";
            // 
            // scMain.Panel1
            // 
            this.scMain.Panel1.Controls.Add(this.tcMain);
            // 
            // scMain.Panel2
            // 
            this.scMain.Panel2.Controls.Add(this.pnlDrives);
            this.scMain.Size = new System.Drawing.Size(781, 432);
            this.scMain.SplitterDistance = 260;
            this.scMain.SplitterWidth = 2;
            this.scMain.TabIndex = 2;
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpDrives);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(260, 432);
            this.tcMain.TabIndex = 0;
            // 
            // tpDrives
            // 
            this.tpDrives.ContextMenuStrip = this.cmsDrive;
            this.tpDrives.Location = new System.Drawing.Point(4, 22);
            this.tpDrives.Name = "tpDrives";
            this.tpDrives.Padding = new System.Windows.Forms.Padding(3);
            this.tpDrives.Size = new System.Drawing.Size(252, 406);
            this.tpDrives.TabIndex = 0;
            this.tpDrives.Text = "Drives/Partitions";
            this.tpDrives.UseVisualStyleBackColor = true;
            // 
            // cmsDrive
            // 
            this.cmsDrive.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsiReloadDrives,
            this.cmsiScanEmails});
            this.cmsDrive.Name = "cmsDrive";
            this.cmsDrive.Size = new System.Drawing.Size(155, 48);
            // 
            // cmsiReloadDrives
            // 
            this.cmsiReloadDrives.Image = ((System.Drawing.Image)(resources.GetObject("cmsiReloadDrives.Image")));
            this.cmsiReloadDrives.Name = "cmsiReloadDrives";
            this.cmsiReloadDrives.Size = new System.Drawing.Size(154, 22);
            this.cmsiReloadDrives.Text = "Refresh Drives";
            this.cmsiReloadDrives.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmsiReloadDrives_MouseDown);
            this.cmsiReloadDrives.Click += new System.EventHandler(this.cmsiReloadDrives_Click);
            // 
            // cmsiScanEmails
            // 
            this.cmsiScanEmails.Image = ((System.Drawing.Image)(resources.GetObject("cmsiScanEmails.Image")));
            this.cmsiScanEmails.Name = "cmsiScanEmails";
            this.cmsiScanEmails.Size = new System.Drawing.Size(154, 22);
            this.cmsiScanEmails.Text = "Scan for Emails";
            this.cmsiScanEmails.Visible = false;
            this.cmsiScanEmails.Click += new System.EventHandler(this.cmsiScanEmails_Click);
            // 
            // pnlDrives
            // 
            this.pnlDrives.Controls.Add(this.lvDirectories);
            this.pnlDrives.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDrives.Location = new System.Drawing.Point(0, 0);
            this.pnlDrives.Name = "pnlDrives";
            this.pnlDrives.Size = new System.Drawing.Size(519, 432);
            this.pnlDrives.TabIndex = 5;
            // 
            // lvDirectories
            // 
            this.lvDirectories.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvDirectories.ContextMenuStrip = this.cmsDrive;
            this.lvDirectories.Location = new System.Drawing.Point(3, 2);
            this.lvDirectories.Name = "lvDirectories";
            this.lvDirectories.Size = new System.Drawing.Size(514, 426);
            this.lvDirectories.SmallImageList = this.imgListSmall;
            this.lvDirectories.TabIndex = 0;
            this.lvDirectories.UseCompatibleStateImageBehavior = false;
            this.lvDirectories.View = System.Windows.Forms.View.Details;
            this.lvDirectories.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvDirectories_MouseClick);
            // 
            // imgListSmall
            // 
            this.imgListSmall.Images.AddStrip(new System.Drawing.Bitmap(16 * 18, 16));
            this.imgListSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListSmall.Images.SetKeyName(0, "BitLocked.png");
            this.imgListSmall.Images.SetKeyName(1, "Computer.png");
            this.imgListSmall.Images.SetKeyName(2, "Disk.png");
            this.imgListSmall.Images.SetKeyName(3, "ErrorDisk.png");
            this.imgListSmall.Images.SetKeyName(4, "File.png");
            this.imgListSmall.Images.SetKeyName(5, "Fixed0.png");
            this.imgListSmall.Images.SetKeyName(6, "Fixed2.png");
            this.imgListSmall.Images.SetKeyName(7, "Fixedbl.png");
            this.imgListSmall.Images.SetKeyName(8, "Floppy.png");
            this.imgListSmall.Images.SetKeyName(9, "Folder.png");
            this.imgListSmall.Images.SetKeyName(10, "Partitions.png");
            this.imgListSmall.Images.SetKeyName(11, "Physical.png");
            this.imgListSmall.Images.SetKeyName(12, "Removable.png");
            this.imgListSmall.Images.SetKeyName(13, "wab.png");
            this.imgListSmall.Images.SetKeyName(14, "vcf.png");
            this.imgListSmall.Images.SetKeyName(15, "pst.png");
            this.imgListSmall.Images.SetKeyName(16, "eml.png");
            this.imgListSmall.Images.SetKeyName(17, "dbx.png");
            foreach (string key in new[] { "Fixed1.png", "IPhysical.png", "RPhysical.png", "SPhysical.png", "RFixed0.png", "RFixed1.png", "RFixed2.png", "SFixed0.png", "SFixed1.png", "SFixed2.png", "Error" })
                this.imgListSmall.Images.Add(key, new System.Drawing.Bitmap(16, 16));
            // 
            // txtMain
            // 
            this.txtMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMain.BackColor = System.Drawing.Color.White;
            this.txtMain.Location = new System.Drawing.Point(0, 55);
            this.txtMain.Name = "txtMain";
            this.txtMain.ReadOnly = true;
            this.txtMain.Size = new System.Drawing.Size(783, 20);
            this.txtMain.TabIndex = 3;
            // 
            // ssMain
            // 
            this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslStatus,
            this.tsslContext,
            this.tssbStatus});
            this.ssMain.Location = new System.Drawing.Point(0, 510);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new System.Drawing.Size(783, 22);
            this.ssMain.TabIndex = 4;
            this.ssMain.Text = "statusStrip1";
            // 
            // tsslStatus
            // 
            this.tsslStatus.AutoSize = false;
            this.tsslStatus.Name = "tsslStatus";
            this.tsslStatus.Size = new System.Drawing.Size(240, 17);
            this.tsslStatus.Text = "Mail recovery initiated";
            this.tsslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslContext
            // 
            this.tsslContext.AutoSize = false;
            this.tsslContext.Name = "tsslContext";
            this.tsslContext.Size = new System.Drawing.Size(280, 17);
            this.tsslContext.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tssbStatus
            // 
            this.tssbStatus.AutoSize = false;
            this.tssbStatus.Name = "tssbStatus";
            this.tssbStatus.Size = new System.Drawing.Size(100, 16);
            this.tssbStatus.Visible = false;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem1.Image")));
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItem1.Text = "Home";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // frmBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.ClientSize = new System.Drawing.Size(783, 532);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.txtMain);
            this.Controls.Add(this.scMain);
            this.Controls.Add(this.tsTools);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmBrowser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DravoTo Outlook Recovery 1.0.0";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmBrowser_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmBrowser_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmBrowser_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tsTools.ResumeLayout(false);
            this.tsTools.PerformLayout();
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            this.scMain.ResumeLayout(false);
            this.tcMain.ResumeLayout(false);
            this.cmsDrive.ResumeLayout(false);
            this.pnlDrives.ResumeLayout(false);
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiMailRecovery;
        private System.Windows.Forms.ToolStripMenuItem tsmiLanguages;
        private System.Windows.Forms.ToolStripMenuItem tsmiFindEmails;
        private System.Windows.Forms.ToolStripMenuItem tsmiRefreshDrives;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.ToolStripMenuItem tsmiEnglishLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiChineseLanguage;
        private System.Windows.Forms.ToolStrip tsTools;
        private System.Windows.Forms.ToolStripButton tsbNormalScan;
        private System.Windows.Forms.SplitContainer scMain;
        private System.Windows.Forms.TextBox txtMain;
        private System.Windows.Forms.StatusStrip ssMain;
        private System.Windows.Forms.ToolStripStatusLabel tsslStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsslContext;
        private System.Windows.Forms.ToolStripProgressBar tssbStatus;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpDrives;
        public System.Windows.Forms.ImageList imgListSmall;
        private System.Windows.Forms.ListView lvDirectories;
        private System.Windows.Forms.Panel pnlDrives;
        private System.Windows.Forms.ToolStripButton tsbRefreshDrives;
        private System.Windows.Forms.ToolStripMenuItem tsmiRepair;
        private System.Windows.Forms.ToolStripMenuItem tsmiOutlookExpress;
        private System.Windows.Forms.ToolStripMenuItem tsmiOfficeOutlook;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddressBookFiles;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tsbRepairPST;
        private System.Windows.Forms.ToolStripButton tsbRepairDBX;
        private System.Windows.Forms.ToolStripButton tsbRepairWab;
        public System.Windows.Forms.ContextMenuStrip cmsDrive;
        private System.Windows.Forms.ToolStripMenuItem cmsiScanEmails;
        private System.Windows.Forms.ToolStripMenuItem cmsiReloadDrives;
        private System.Windows.Forms.ToolStripMenuItem tsmiSpanishLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiGermanLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiItalianLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiFrenchLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiDutchLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiKoreanLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiJapaneseLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiPolishLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiRussianLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiArabicLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiPourtageseLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmiIndex;
        private System.Windows.Forms.ToolStripMenuItem tsmiRegister;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbHelp;
        private System.Windows.Forms.ToolStripButton tsbRegister;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    }
}
