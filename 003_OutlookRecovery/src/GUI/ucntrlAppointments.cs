/*
 * Lists recovered appointments in a sortable list view and shows the fields of the chosen one in a
 * detail tab below it. Callers fill the list through _PSTAppointmentLoading with CustomListItem
 * rows, each carrying a PSTAppointmentReader. The first row's details appear at once, and later
 * clicks go through the ItemSelectionChanged handler. Both paths end in _UpdatePSTAppointmentGUI,
 * which blanks every detail field first so nothing from an earlier appointment stays behind. At
 * construction, the column headers are rebuilt from a localized resource string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;
using OutlookRecovery.PST;

namespace OutlookRecovery.GUI
{
    public class ucntrlAppointments : UserControl
    {
        #region Variables

        #region COMPONENTS
        private IContainer components = null;
        #endregion

        /// <summary>
        /// -1 matches no column index, so the first click on any column starts a fresh ascending
        /// sort rather than reversing one.
        /// </summary>
        private int sortColumn = -1;
        #region PARENT_CONTROLLER
        private ParentFormController _Controller = null;
        #endregion

        /// <summary>
        /// Row currently painted with Constants.SelectedColor; on the next selection it is
        /// repainted with Constants.WhiteColor.
        /// </summary>
        private ListViewItem _lastSelectedItem;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TextBox tbAppointmentNotes;
        private TextBox tbAppointmentEndHour;
        private TextBox tbAppointmentStartHour;
        private Label lblStaticEndTime;
        private TextBox tbAppointmentEndTime;
        private Label lblStaticStartTime;
        private TextBox tbAppointmentStartTime;
        private Label lblStaticLocation;
        private TextBox tbAppointmentLocation;
        private Label lblStaticSubject;
        private TextBox tbAppointmentSubject;
        private SplitContainer scMain;
        private ListView lvAppointment;
        private ColumnHeader chStartTime;
        private ColumnHeader chEndTime;
        private ColumnHeader chModified;
        private ColumnHeader chSubject;
        private ColumnHeader chLocation;
        private TextBox tbAppointmentLabel;
        private Label lblStaticLabel;
        private Label lblStaticShowTimeAs;
        private TextBox tbAppointmentShowTimeAs;
        private Label lblStaticReminder;
        private TextBox tbAppointmentReminder;
        private Label lbAppointmentRecurrence;
        private Label lblStaticRecurrence;
        #endregion

        #region Methods

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor.
        /// </summary>
        public ucntrlAppointments(ParentFormController _controller, CultureInfo _cultureInfo)
        {
            // Must run first, because ChangeText and _ClearAppointmentFields use the controls
            // created here and would hit null fields otherwise.
            InitializeComponent();

            ChangeText(_cultureInfo);

            this.Dock = DockStyle.Fill;
            // The designer sets each text box's text to its own name, so this blanks those
            // placeholders before anything is loaded.
            _ClearAppointmentFields();
            _Controller = _controller;
        }
        #endregion

        #region CONFIGURE_CONTROLS
        private void ChangeText(CultureInfo _cultureInfo)
        {
            ResourceManager _resourceManager = new ResourceManager("OutlookRecovery.GUI.ucntrlAppointmentsResources.resxucntrlAppointments",
                typeof(ucntrlAppointments).Assembly);

            // The resource holds comma-separated header names; quotes are stripped before
            // splitting, so "A","B" becomes A,B and then the two headers A and B.
            string _columnHeaderString = _resourceManager.GetString("listViewColumns", _cultureInfo).Replace("\"", "");
            string[] _colmnHeaders = _columnHeaderString.Split(',');
            // make it dynamic
            string[] _ar = _colmnHeaders;
            // Widths are matched to headers by position, so the resource may list at most five
            // names, since entry i reads _columnWidth[i].
            int[] _columnWidth = new int[] { 110, 110, 300, 150, 100 };                    
            // remove and add colummn headers
            lvAppointment.Columns.Clear();

            int count = _ar.Length;
            ColumnHeader[] _arrar = new ColumnHeader[count];

            for (int i = 0; i < count; i++)
            {
                ColumnHeader columnHeaders = new ColumnHeader();
                columnHeaders.Width = _columnWidth[i];
                columnHeaders.DisplayIndex = i;
                columnHeaders.Text = _ar[i];
                _arrar[i] = columnHeaders;   
            }
            // The designer's chStartTime…chModified headers were cleared above, so only these
            // resource-built headers remain in the list.
            lvAppointment.Columns.AddRange(_arrar);
            lvAppointment.Refresh();
        }
        #endregion

        #region PST_CONTROL
        /// <summary>
        /// Replaces every row. The first row's appointment is shown without being selected or
        /// highlighted. A failed cast or date parse is reported through
        /// Constants.ShowExceptionMessage rather than thrown to the caller.
        /// </summary>
        public void _PSTAppointmentLoading(List<CustomListItem> pstItems)
        {
            lvAppointment.Items.Clear();
            for (int i = 0; i < pstItems.Count; i++)
            {
                lvAppointment.Items.Add(pstItems[i]);
            }
            if (lvAppointment.Items.Count > 0)
            {
                try
                {
                    // Assumes every row added above is a CustomListItem.
                    CustomListItem listItem = (CustomListItem)lvAppointment.Items[0];
                    _UpdatePSTAppointmentGUI(listItem._Appointment);
                }
                catch (Exception ex)
                {
                    Constants.ShowExceptionMessage(ex);
                }
            }
        }

        private void lvAppointment_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // ItemSelectionChanged also fires for the row losing selection; only the gaining
                // row is handled, so deselection leaves the details untouched.
                if (e.IsSelected)
                {
                    _ClearAppointmentFields();
                    CustomListItem _selectedLSTItem = (CustomListItem)e.Item;

                    if (_lastSelectedItem != null)
                    {
                        // Focus moves to the old row only to reset its colour; the next lines move
                        // focus to the new row and highlight it.
                        lvAppointment.FocusedItem = _lastSelectedItem;
                        lvAppointment.FocusedItem.BackColor = Constants.WhiteColor;
                    }

                    lvAppointment.FocusedItem = _selectedLSTItem;
                    lvAppointment.FocusedItem.BackColor = Constants.SelectedColor;
                    _lastSelectedItem = lvAppointment.FocusedItem;

                    _UpdatePSTAppointmentGUI(_selectedLSTItem._Appointment);
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// An empty date string leaves its two boxes blank. A non-empty one is parsed with the
        /// current culture and shown as the short time plus "abbreviated weekday, short date". An
        /// unparseable string throws FormatException, which both callers catch and display.
        /// </summary>
        private void _UpdatePSTAppointmentGUI(PSTAppointmentReader cal)
        {
            _ClearAppointmentFields();

            if (cal.GetAppointmentEndDate != "")
            {
                DateTime _endTime = DateTime.Parse(cal.GetAppointmentEndDate);
                tbAppointmentEndHour.Text = _endTime.ToShortTimeString();
                tbAppointmentEndTime.Text = _endTime.ToString("ddd") + ", " + _endTime.ToShortDateString();
            }

            tbAppointmentLocation.Text = cal.GetAppointmentLocation;
            tbAppointmentNotes.Text = cal.GetAppointmentNotes;

            if (cal.GetAppointmentStartDate != "")
            {
                DateTime _startTime = DateTime.Parse(cal.GetAppointmentStartDate);
                tbAppointmentStartHour.Text = _startTime.ToShortTimeString();
                tbAppointmentStartTime.Text = _startTime.ToString("ddd") + ", " + _startTime.ToShortDateString();
            }
            tbAppointmentSubject.Text = cal.GetAppointmentSubject;
            tbAppointmentLabel.Text = cal.GetAppointmentLabelGUI;
            tbAppointmentShowTimeAs.Text = cal.GetBusyStatusGUI;
            tbAppointmentReminder.Text = cal.GetReminderValueGUI;
            lbAppointmentRecurrence.Text = cal.GetAppointmentRecurrence;
        }

        #region CLEAR_APPOINTMENT_FIELDS
        /// <summary>
        /// Resets every detail box and the recurrence label. It is called on construction, before
        /// each refresh and when the list is emptied.
        /// </summary>
        private void _ClearAppointmentFields()
        {
            tbAppointmentEndHour.Text = string.Empty;
            tbAppointmentEndTime.Text = string.Empty;
            tbAppointmentLabel.Text = string.Empty;
            tbAppointmentLocation.Text = string.Empty;
            tbAppointmentNotes.Text = string.Empty;
            tbAppointmentReminder.Text = string.Empty;
            tbAppointmentShowTimeAs.Text = string.Empty;
            tbAppointmentStartHour.Text = string.Empty;
            tbAppointmentStartTime.Text = string.Empty;
            tbAppointmentSubject.Text = string.Empty;
            lbAppointmentRecurrence.Text = string.Empty;
        }
        #endregion

        #region PST_CLEAR_APPOINTMENT_ITEMS
        /// <summary>
        /// Empties both the list and the detail pane.
        /// </summary>
        public void _ClearPSTAppointmentItems()
        {
            lvAppointment.Items.Clear();
            _ClearAppointmentFields();
        }
        #endregion

        /// <summary>
        /// Clicking the same column twice flips the direction. For example, a first click on column
        /// 2 sets sortColumn to 2 in ascending order, and a second click makes it descending.
        /// Clicking a different column always restarts in ascending order.
        /// </summary>
        private void lvAppointment_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if the clicked column is already the column that
            // is being sorted.
            if (e.Column == sortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvAppointment.Sorting == SortOrder.Ascending)
                    lvAppointment.Sorting = SortOrder.Descending;
                else
                    lvAppointment.Sorting = SortOrder.Ascending;
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                sortColumn = e.Column;
                lvAppointment.Sorting = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            if (sortColumn == 0 || sortColumn == 1 || sortColumn == 4)
            {
                // Assigning ListViewItemSorter makes the list view re-sort immediately. Columns 0,
                // 1 and 4 get a comparer built with a third argument of 0; all other columns get
                // -1.
                lvAppointment.ListViewItemSorter = new ListViewItemsComparer(e.Column, lvAppointment.Sorting, 0);
            }
            else
            {
                lvAppointment.ListViewItemSorter = new ListViewItemsComparer(e.Column, lvAppointment.Sorting, -1);
            }
        }
        #endregion

        #endregion

        #region COMPONENTS
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-held components only on an explicit Dispose; the base class
            // disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a horizontal split with the list on top (splitter at 218) and the detail tab
        /// below. The constructor later replaces the list's headers and clears the placeholder
        /// texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.lbAppointmentRecurrence = new System.Windows.Forms.Label();
            this.lblStaticRecurrence = new System.Windows.Forms.Label();
            this.lblStaticShowTimeAs = new System.Windows.Forms.Label();
            this.tbAppointmentShowTimeAs = new System.Windows.Forms.TextBox();
            this.lblStaticReminder = new System.Windows.Forms.Label();
            this.tbAppointmentReminder = new System.Windows.Forms.TextBox();
            this.tbAppointmentLabel = new System.Windows.Forms.TextBox();
            this.lblStaticLabel = new System.Windows.Forms.Label();
            this.tbAppointmentNotes = new System.Windows.Forms.TextBox();
            this.tbAppointmentEndHour = new System.Windows.Forms.TextBox();
            this.tbAppointmentStartHour = new System.Windows.Forms.TextBox();
            this.lblStaticEndTime = new System.Windows.Forms.Label();
            this.tbAppointmentEndTime = new System.Windows.Forms.TextBox();
            this.lblStaticStartTime = new System.Windows.Forms.Label();
            this.tbAppointmentStartTime = new System.Windows.Forms.TextBox();
            this.lblStaticLocation = new System.Windows.Forms.Label();
            this.tbAppointmentLocation = new System.Windows.Forms.TextBox();
            this.lblStaticSubject = new System.Windows.Forms.Label();
            this.tbAppointmentSubject = new System.Windows.Forms.TextBox();
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.lvAppointment = new System.Windows.Forms.ListView();
            this.chStartTime = new System.Windows.Forms.ColumnHeader();
            this.chEndTime = new System.Windows.Forms.ColumnHeader();
            this.chSubject = new System.Windows.Forms.ColumnHeader();
            this.chLocation = new System.Windows.Forms.ColumnHeader();
            this.chModified = new System.Windows.Forms.ColumnHeader();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(782, 571);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lbAppointmentRecurrence);
            this.tabPage1.Controls.Add(this.lblStaticRecurrence);
            this.tabPage1.Controls.Add(this.lblStaticShowTimeAs);
            this.tabPage1.Controls.Add(this.tbAppointmentShowTimeAs);
            this.tabPage1.Controls.Add(this.lblStaticReminder);
            this.tabPage1.Controls.Add(this.tbAppointmentReminder);
            this.tabPage1.Controls.Add(this.tbAppointmentLabel);
            this.tabPage1.Controls.Add(this.lblStaticLabel);
            this.tabPage1.Controls.Add(this.tbAppointmentNotes);
            this.tabPage1.Controls.Add(this.tbAppointmentEndHour);
            this.tabPage1.Controls.Add(this.tbAppointmentStartHour);
            this.tabPage1.Controls.Add(this.lblStaticEndTime);
            this.tabPage1.Controls.Add(this.tbAppointmentEndTime);
            this.tabPage1.Controls.Add(this.lblStaticStartTime);
            this.tabPage1.Controls.Add(this.tbAppointmentStartTime);
            this.tabPage1.Controls.Add(this.lblStaticLocation);
            this.tabPage1.Controls.Add(this.tbAppointmentLocation);
            this.tabPage1.Controls.Add(this.lblStaticSubject);
            this.tabPage1.Controls.Add(this.tbAppointmentSubject);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(774, 545);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Appointment";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // lbAppointmentRecurrence
            // 
            this.lbAppointmentRecurrence.AutoSize = true;
            this.lbAppointmentRecurrence.Location = new System.Drawing.Point(78, 176);
            this.lbAppointmentRecurrence.Name = "lbAppointmentRecurrence";
            this.lbAppointmentRecurrence.Size = new System.Drawing.Size(130, 13);
            this.lbAppointmentRecurrence.TabIndex = 18;
            this.lbAppointmentRecurrence.Text = "lbAppointmentRecurrence";
            // 
            // lblStaticRecurrence
            // 
            this.lblStaticRecurrence.AutoSize = true;
            this.lblStaticRecurrence.Location = new System.Drawing.Point(6, 176);
            this.lblStaticRecurrence.Name = "lblStaticRecurrence";
            this.lblStaticRecurrence.Size = new System.Drawing.Size(66, 13);
            this.lblStaticRecurrence.TabIndex = 17;
            this.lblStaticRecurrence.Text = "Recurrence:";
            // 
            // lblStaticShowTimeAs
            // 
            this.lblStaticShowTimeAs.AutoSize = true;
            this.lblStaticShowTimeAs.Location = new System.Drawing.Point(205, 147);
            this.lblStaticShowTimeAs.Name = "lblStaticShowTimeAs";
            this.lblStaticShowTimeAs.Size = new System.Drawing.Size(73, 13);
            this.lblStaticShowTimeAs.TabIndex = 16;
            this.lblStaticShowTimeAs.Text = "Show time as:";
            // 
            // tbAppointmentShowTimeAs
            // 
            this.tbAppointmentShowTimeAs.Location = new System.Drawing.Point(284, 144);
            this.tbAppointmentShowTimeAs.Name = "tbAppointmentShowTimeAs";
            this.tbAppointmentShowTimeAs.Size = new System.Drawing.Size(128, 20);
            this.tbAppointmentShowTimeAs.TabIndex = 15;
            this.tbAppointmentShowTimeAs.Text = "tbAppointmentShowTimeAs";
            // 
            // lblStaticReminder
            // 
            this.lblStaticReminder.AutoSize = true;
            this.lblStaticReminder.Location = new System.Drawing.Point(7, 147);
            this.lblStaticReminder.Name = "lblStaticReminder";
            this.lblStaticReminder.Size = new System.Drawing.Size(55, 13);
            this.lblStaticReminder.TabIndex = 14;
            this.lblStaticReminder.Text = "Reminder:";
            // 
            // tbAppointmentReminder
            // 
            this.tbAppointmentReminder.Location = new System.Drawing.Point(68, 144);
            this.tbAppointmentReminder.Name = "tbAppointmentReminder";
            this.tbAppointmentReminder.Size = new System.Drawing.Size(129, 20);
            this.tbAppointmentReminder.TabIndex = 13;
            this.tbAppointmentReminder.Text = "tbAppointmentReminder";
            // 
            // tbAppointmentLabel
            // 
            this.tbAppointmentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAppointmentLabel.Location = new System.Drawing.Point(620, 42);
            this.tbAppointmentLabel.Name = "tbAppointmentLabel";
            this.tbAppointmentLabel.Size = new System.Drawing.Size(148, 20);
            this.tbAppointmentLabel.TabIndex = 12;
            this.tbAppointmentLabel.Text = "tbAppointmentLabel";
            // 
            // lblStaticLabel
            // 
            this.lblStaticLabel.AutoSize = true;
            this.lblStaticLabel.Location = new System.Drawing.Point(584, 45);
            this.lblStaticLabel.Name = "lblStaticLabel";
            this.lblStaticLabel.Size = new System.Drawing.Size(36, 13);
            this.lblStaticLabel.TabIndex = 11;
            this.lblStaticLabel.Text = "Label:";
            // 
            // tbAppointmentNotes
            // 
            this.tbAppointmentNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAppointmentNotes.Location = new System.Drawing.Point(11, 201);
            this.tbAppointmentNotes.Multiline = true;
            this.tbAppointmentNotes.Name = "tbAppointmentNotes";
            this.tbAppointmentNotes.Size = new System.Drawing.Size(757, 338);
            this.tbAppointmentNotes.TabIndex = 10;
            this.tbAppointmentNotes.Text = "tbAppointmentNotes";
            // 
            // tbAppointmentEndHour
            // 
            this.tbAppointmentEndHour.Location = new System.Drawing.Point(203, 113);
            this.tbAppointmentEndHour.Name = "tbAppointmentEndHour";
            this.tbAppointmentEndHour.Size = new System.Drawing.Size(75, 20);
            this.tbAppointmentEndHour.TabIndex = 9;
            this.tbAppointmentEndHour.Text = "tbAppointmentEndHour";
            // 
            // tbAppointmentStartHour
            // 
            this.tbAppointmentStartHour.Location = new System.Drawing.Point(203, 87);
            this.tbAppointmentStartHour.Name = "tbAppointmentStartHour";
            this.tbAppointmentStartHour.Size = new System.Drawing.Size(75, 20);
            this.tbAppointmentStartHour.TabIndex = 8;
            this.tbAppointmentStartHour.Text = "tbAppointmentStartHour";
            // 
            // lblStaticEndTime
            // 
            this.lblStaticEndTime.AutoSize = true;
            this.lblStaticEndTime.Location = new System.Drawing.Point(7, 116);
            this.lblStaticEndTime.Name = "lblStaticEndTime";
            this.lblStaticEndTime.Size = new System.Drawing.Size(55, 13);
            this.lblStaticEndTime.TabIndex = 7;
            this.lblStaticEndTime.Text = "End Time:";
            // 
            // tbAppointmentEndTime
            // 
            this.tbAppointmentEndTime.Location = new System.Drawing.Point(69, 113);
            this.tbAppointmentEndTime.Name = "tbAppointmentEndTime";
            this.tbAppointmentEndTime.Size = new System.Drawing.Size(128, 20);
            this.tbAppointmentEndTime.TabIndex = 6;
            this.tbAppointmentEndTime.Text = "tbAppointmentEndTime";
            // 
            // lblStaticStartTime
            // 
            this.lblStaticStartTime.AutoSize = true;
            this.lblStaticStartTime.Location = new System.Drawing.Point(7, 90);
            this.lblStaticStartTime.Name = "lblStaticStartTime";
            this.lblStaticStartTime.Size = new System.Drawing.Size(58, 13);
            this.lblStaticStartTime.TabIndex = 5;
            this.lblStaticStartTime.Text = "Start Time:";
            // 
            // tbAppointmentStartTime
            // 
            this.tbAppointmentStartTime.Location = new System.Drawing.Point(69, 87);
            this.tbAppointmentStartTime.Name = "tbAppointmentStartTime";
            this.tbAppointmentStartTime.Size = new System.Drawing.Size(128, 20);
            this.tbAppointmentStartTime.TabIndex = 4;
            this.tbAppointmentStartTime.Text = "tbAppointmentStartTime";
            // 
            // lblStaticLocation
            // 
            this.lblStaticLocation.AutoSize = true;
            this.lblStaticLocation.Location = new System.Drawing.Point(7, 45);
            this.lblStaticLocation.Name = "lblStaticLocation";
            this.lblStaticLocation.Size = new System.Drawing.Size(51, 13);
            this.lblStaticLocation.TabIndex = 3;
            this.lblStaticLocation.Text = "Location:";
            // 
            // tbAppointmentLocation
            // 
            this.tbAppointmentLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAppointmentLocation.Location = new System.Drawing.Point(69, 42);
            this.tbAppointmentLocation.Name = "tbAppointmentLocation";
            this.tbAppointmentLocation.Size = new System.Drawing.Size(509, 20);
            this.tbAppointmentLocation.TabIndex = 2;
            this.tbAppointmentLocation.Text = "tbAppointmentLocation";
            // 
            // lblStaticSubject
            // 
            this.lblStaticSubject.AutoSize = true;
            this.lblStaticSubject.Location = new System.Drawing.Point(7, 19);
            this.lblStaticSubject.Name = "lblStaticSubject";
            this.lblStaticSubject.Size = new System.Drawing.Size(46, 13);
            this.lblStaticSubject.TabIndex = 1;
            this.lblStaticSubject.Text = "Subject:";
            // 
            // tbAppointmentSubject
            // 
            this.tbAppointmentSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAppointmentSubject.Location = new System.Drawing.Point(69, 16);
            this.tbAppointmentSubject.Name = "tbAppointmentSubject";
            this.tbAppointmentSubject.Size = new System.Drawing.Size(699, 20);
            this.tbAppointmentSubject.TabIndex = 0;
            this.tbAppointmentSubject.Text = "tbAppointmentSubject";
            // 
            // scMain
            // 
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.Location = new System.Drawing.Point(0, 0);
            this.scMain.Name = "scMain";
            this.scMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scMain.Panel1
            // 
            this.scMain.Panel1.Controls.Add(this.lvAppointment);
            // 
            // scMain.Panel2
            // 
            this.scMain.Panel2.AutoScroll = true;
            this.scMain.Panel2.Controls.Add(this.tabControl1);
            this.scMain.Size = new System.Drawing.Size(788, 799);
            this.scMain.SplitterDistance = 218;
            this.scMain.TabIndex = 3;
            // 
            // lvAppointment
            // 
            this.lvAppointment.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chStartTime,
            this.chEndTime,
            this.chSubject,
            this.chLocation,
            this.chModified});
            this.lvAppointment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvAppointment.FullRowSelect = true;
            this.lvAppointment.Location = new System.Drawing.Point(0, 0);
            this.lvAppointment.Name = "lvAppointment";
            this.lvAppointment.Size = new System.Drawing.Size(788, 218);
            this.lvAppointment.TabIndex = 0;
            this.lvAppointment.UseCompatibleStateImageBehavior = false;
            this.lvAppointment.View = System.Windows.Forms.View.Details;
            this.lvAppointment.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvAppointment_ColumnClick);
            this.lvAppointment.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvAppointment_ItemSelectionChanged);
            // 
            // chStartTime
            // 
            this.chStartTime.Text = "Start Time";
            this.chStartTime.Width = 110;
            // 
            // chEndTime
            // 
            this.chEndTime.Text = "End Time";
            this.chEndTime.Width = 105;
            // 
            // chSubject
            // 
            this.chSubject.Text = "Subject";
            this.chSubject.Width = 272;
            // 
            // chLocation
            // 
            this.chLocation.Text = "Location";
            this.chLocation.Width = 183;
            // 
            // chModified
            // 
            this.chModified.Text = "Modified";
            this.chModified.Width = 106;
            // 
            // ucntrlAppointments
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.scMain);
            this.Name = "ucntrlAppointments";
            this.Size = new System.Drawing.Size(788, 799);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            this.scMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
