using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OutlookRecovery.GUI;
using OutlookRecovery.PST;
using OutlookRecovery.Saving_Forms;

namespace OutlookRecovery
{
    /// <summary>
    /// The viewer of Outlook files: the files found or opened (checkboxes mark them), a PST's
    /// folder tree, and what is selected: mails (ucntrlEmails), appointments (ucntrlAppointments),
    /// contacts and tasks as rows, and an address book's or a card's contacts with the contact
    /// panel that VCFGUIController fills. Save opens the saving forms for the open address book or
    /// the marked files.
    /// </summary>
    public class Form1 : Form
    {
        public TextBox tbxDisplay, tbxFirstName, tbxMiddleName, tbxLastName, tbxTitle, tbxNickName, tbxGender, tbxBirthday,
            tbxAnniversary, tbxSpouse, tbxNotes, tbxHomeStreetAddress, tbxHomeCity, tbxHomeStateProvince, tbxHomeZipCode,
            tbxHomeCountry, tbxHomePhone, tbxHomeFax, tbxHomeMobile, tbxHomeWebPage, tbxBusCompany, tbxBusDepartment,
            tbxBusJobTitle, tbxBusOffice, tbxBusStreetAddress, tbxBusCity, tbxBusProvince, tbxBusZipCode, tbxBusCountry,
            tbxBusPhone, tbxBusFax, tbxBusPager, tbxBusIpphone, tbxBusWebPage;
        public Label lblName, lblEmail, lblCompanyName, lblDepartment, lblJobTitle, lblOffice, lblBusinessPhone, lblBusinessFax,
            lblPager, lblHomePhone, lblMobile, lblBusinessWebPage, lblPersonalWebPage;
        public ListView lvNameEmailAddresses = new ListView(), lvChildren = new ListView(), lvNetMeeting = new ListView();

        public ListView lvFiles = new ListView();
        public TreeView tvFolders = new TreeView();
        public ListView lvItems = new ListView();
        public ucntrlEmails ucEmails;
        public ucntrlAppointments ucAppointments;
        public SplitContainer scContacts = new SplitContainer();

        protected ParentFormController _controller;
        private VCFGUIController _vcfController = new VCFGUIController();
        private Panel pnlContent = new Panel();
        private ProgressBar pbOpen = new ProgressBar();
        private System.Windows.Forms.Timer tmrOpen = new System.Windows.Forms.Timer();
        private ManualFilesController _wizard;
        private PSTReader _pst;
        private string _fileType;
        private CultureInfo _cultureInfo;
        private MenuStrip menu = new MenuStrip();
        //The rows of an address book or a card (WABReader and VCFReader make them)
        private static readonly string[] ContactColumns = { "Name", "E-mail", "Business phone", "Home phone", "Created" };

        public Form1() : this(new ParentFormController("", "", "", false), null, CultureInfo.CurrentUICulture)
        {
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open...", null, (s, e) => OpenFiles());
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            menu.Items.Insert(0, file);
        }

        public Form1(ParentFormController controller, ImageList fileIcons, CultureInfo cultureInfo)
        {
            _controller = controller;
            _cultureInfo = cultureInfo;
            Text = "Outlook files";
            Size = new Size(1000, 700);
            if (fileIcons == null)
            {
                fileIcons = new ImageList();
                foreach (string type in new[] { "pst", "dbx", "wab", "eml", "vcf" })
                    fileIcons.Images.Add(type + ".png", new Bitmap(16, 16));
            }

            lvFiles.View = View.Details;
            lvFiles.CheckBoxes = true;
            lvFiles.ShowItemToolTips = true;
            lvFiles.HideSelection = false;
            lvFiles.MultiSelect = false;
            lvFiles.SmallImageList = fileIcons;
            lvFiles.Columns.Add("Files", 240);
            lvFiles.Dock = DockStyle.Fill;
            lvFiles.SelectedIndexChanged += (s, e) => { if (lvFiles.SelectedItems.Count > 0) ShowFile(lvFiles.SelectedItems[0]); };
            tvFolders.Dock = DockStyle.Fill;
            tvFolders.AfterSelect += (s, e) => ShowFolder(e.Node as CustomTreeNode);
            SplitContainer left = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            left.Panel1.Controls.Add(lvFiles);
            left.Panel2.Controls.Add(tvFolders);

            ucEmails = new ucntrlEmails(controller, cultureInfo);
            ucAppointments = new ucntrlAppointments(controller, cultureInfo);
            lvItems.View = View.Details;
            lvItems.FullRowSelect = true;
            lvItems.MultiSelect = false;
            lvItems.Dock = DockStyle.Fill;
            lvItems.SelectedIndexChanged += (s, e) => { if (lvItems.SelectedItems.Count > 0) ShowContact(lvItems.SelectedItems[0]); };
            scContacts.Dock = DockStyle.Fill;
            scContacts.Orientation = Orientation.Horizontal;
            scContacts.Panel1.Controls.Add(lvItems);
            scContacts.Panel2.Controls.Add(ContactPanel());
            pnlContent.Dock = DockStyle.Fill;
            pnlContent.Controls.AddRange(new Control[] { ucEmails, ucAppointments, scContacts });

            SplitContainer main = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            main.Panel1.Controls.Add(left);
            main.Panel2.Controls.Add(pnlContent);
            pbOpen.Dock = DockStyle.Bottom;
            pbOpen.Visible = false;
            Controls.Add(main);
            Controls.Add(pbOpen);
            main.SplitterDistance = 260;
            tmrOpen.Interval = 200;
            tmrOpen.Tick += (s, e) => OpenProgress();
            ShowContent(null);
            ShowFiles();

            ToolStripMenuItem save = new ToolStripMenuItem("&Save");
            save.DropDownItems.Add("&Address book as VCF files...", null, (s, e) => { if (_fileType == ".wab") new WABSavingWizard(_controller._WabObj, _cultureInfo).ShowDialog(this); });
            save.DropDownItems.Add("Marked &WAB files as VCF files...", null, (s, e) => SaveMarked(".wab", marked => new WABRecoverAll(ref _controller, _cultureInfo, marked)));
            save.DropDownItems.Add("Marked &VCF files...", null, (s, e) => SaveMarked(".vcf", marked => new VCFRecoverAll(ref _controller, _cultureInfo, marked)));
            save.DropDownItems.Add("Marked &EML files...", null, (s, e) => SaveMarked(".eml", marked => new EMLRecoverAll(ref _controller, _cultureInfo, marked)));
            menu.Items.Add(save);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        /// <summary>Opens a saving form for the marked files of a type (their indexes in the file list).</summary>
        private void SaveMarked(string type, Func<List<string>, Form> savingForm)
        {
            List<string> marked = new List<string>();
            foreach (ListViewItem row in lvFiles.CheckedItems)
                if (((string)row.Tag).ToLower() == type)
                    marked.Add(row.Name);
            if (marked.Count > 0)
                savingForm(marked).ShowDialog(this);
        }

        //A caption and a box for each detail of a contact, then its e-mails, children and conferencing addresses
        private Control ContactPanel()
        {
            TableLayoutPanel grid = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 4 };
            foreach (FieldInfo field in typeof(Form1).GetFields())
            {
                if (field.FieldType != typeof(TextBox) && field.FieldType != typeof(Label))
                    continue;
                Control box = (Control)Activator.CreateInstance(field.FieldType);
                box.Width = 200;
                field.SetValue(this, box);
                grid.Controls.Add(new Label { Text = field.Name.Substring(3), AutoSize = true });
                grid.Controls.Add(box);
            }
            foreach (ListView list in new[] { lvNameEmailAddresses, lvChildren, lvNetMeeting })
            {
                list.View = View.Details;
                list.Columns.Add(list == lvNameEmailAddresses ? "E-mail addresses" : list == lvChildren ? "Children" : "Conferencing", 200);
                list.Columns.Add("", 100);
                list.Height = 80;
                grid.Controls.Add(list);
                grid.SetColumnSpan(list, 2);
            }
            return grid;
        }

        private void ShowContent(Control content)
        {
            foreach (Control control in pnlContent.Controls)
                control.Visible = control == content;
        }

        /// <summary>Lists the controller's files: the type's icon, and the location as tooltip.</summary>
        public void ShowFiles()
        {
            lvFiles.Items.Clear();
            foreach (ListViewItem row in new ParentFormSubController(_controller._ObjFS).AddFilesInTreeView(_controller._FilesList))
            {
                row.ImageKey = ((string)row.Tag).TrimStart('.').ToLower() + ".png";
                lvFiles.Items.Add(row);
            }
        }

        /// <summary>Asks for files and parses them on a thread, with progress; then lists them.</summary>
        public void OpenFiles()
        {
            _wizard = new ManualFilesController();
            if (_wizard.bln_cancel)
                return;
            pbOpen.Value = 0;
            pbOpen.Visible = true;
            new Thread(_wizard.GetFilesFromOpenFileDialog).Start();
            tmrOpen.Start();
        }

        private void OpenProgress()
        {
            if (_wizard.totalFiles > 0)
                pbOpen.Value = Math.Min(100, _wizard.filesCounter * 100 / _wizard.totalFiles);
            if (!_wizard.finished)
                return;
            tmrOpen.Stop();
            pbOpen.Visible = false;
            _controller._CloseFileHandles();
            _controller._FilesList = _wizard.filesList;
            ShowFiles();
        }

        /// <summary>Shows a file of the list by its type.</summary>
        public void ShowFile(ListViewItem row)
        {
            Cursor = Cursors.WaitCursor;
            _controller._CloseFileHandles();
            tvFolders.Nodes.Clear();
            ShowContent(null);
            _fileType = ((string)row.Tag).ToLower();
            if (_fileType == ".pst")
            {
                CustomTreeNode root = _controller._GetPSTTree(row.Name);
                _pst = _controller._FilesList[int.Parse(row.Name)].pstFile.pstObj;
                if (root != null)
                    tvFolders.Nodes.Add(root);
            }
            else if (_fileType == ".dbx")
            {
                ShowContent(ucEmails);
                ucEmails._DBXEmailsLoading(_controller._GetDBXItemsFromFile(row.Name));
            }
            else if (_fileType == ".eml")
            {
                ShowContent(ucEmails);
                ucEmails._EMLEmailsLoading(_controller._GetEmailFromEmailFile(row.Name));
            }
            else if (_fileType == ".wab")
                ShowContacts(ContactColumns, _controller._GetWABItemsFromFile(row.Name).ToArray(), true);
            else if (_fileType == ".vcf")
                ShowContacts(ContactColumns, new[] { _controller._GetVCFItemFromFile(row.Name) }, true);
            Cursor = Cursors.Default;
        }

        /// <summary>Shows a PST folder's items by their kind.</summary>
        public void ShowFolder(CustomTreeNode node)
        {
            if (node == null || node.treeItem == null)
                return;
            List<CustomListItem> rows = _controller._GetPSTItems(_pst, node);
            if (node.itemsType == PSTItemType.Appointment)
            {
                ShowContent(ucAppointments);
                ucAppointments._PSTAppointmentLoading(rows);
            }
            else if (node.itemsType == PSTItemType.Contact)
                ShowContacts(new[] { "Name", "E-mail", "Company", "Business phone", "Home phone" }, rows.ToArray(), false);
            else if (node.itemsType == PSTItemType.Task)
                ShowContacts(new[] { "Start date", "Due date", "Subject", "Status" }, rows.ToArray(), false);
            else
            {
                ShowContent(ucEmails);
                ucEmails._PSTEmailsLoading(rows);
            }
        }

        private void ShowContacts(string[] columns, ListViewItem[] rows, bool withPanel)
        {
            lvItems.Items.Clear();
            lvItems.Columns.Clear();
            foreach (string column in columns)
                lvItems.Columns.Add(column, 150);
            lvItems.Items.AddRange(rows);
            scContacts.Panel2Collapsed = !withPanel;
            _vcfController.ClearRecordItems(this);
            ShowContent(scContacts);
            if (withPanel && rows.Length > 0)
                rows[0].Selected = true;
        }

        /// <summary>Fills the contact panel with an address book's or a card's contact.</summary>
        public void ShowContact(ListViewItem row)
        {
            if (_fileType != ".wab" && _fileType != ".vcf")
                return;
            _vcfController.ClearRecordItems(this);
            _vcfController.FillRecordItems(_fileType == ".wab" ? _controller._WabObj.GetVCFRecord(int.Parse(row.Name)) : _controller._VcfObj.GetVCFRecord(), this);
        }
    }
}
