/*
 * Shows recovered emails from PST, DBX or EML sources in a list view, and for the selected email
 * fills the header box, the attachment list and an HTML body in the embedded browser, asking the
 * controller for each part. The loading methods clear the view and add the items; DBX and EML
 * loads also display an email at once. Later selections are routed by the item's Name ("PST") or
 * by the stored _clickedType. Browser navigation away from the loaded text is cancelled and new
 * windows are refused. Column clicks toggle the sort order and install a ListViewItemsComparer
 * that sorts the fourth column as dates, the fifth as integers and the others as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using OutlookRecovery.PST;
using System.Resources;
using System.Globalization;


namespace OutlookRecovery.GUI
{
    public partial class ucntrlEmails: UserControl
    {
        /// <summary>
        /// Source of every header, attachment list and body shown here; set once in the constructor
        /// and used by all loading and selection handlers.
        /// </summary>
        private ParentFormController _controller;
        // To check which kind of file the listed items come from
        private string _clickedType;
        /// <summary>
        /// Item highlighted by the last selection; the next selection paints it white again before
        /// colouring the new one. It stays null until the first selection.
        /// </summary>
        private ListViewItem _lastSelectedItem;

        public ucntrlEmails(ParentFormController controller, CultureInfo _cultureInfo)
        {
            // Must run before ChangeText, which replaces the designer's columns and relabels a
            // designer-created label.
            InitializeComponent();

            // Change the text fields as per the current language
            ChangeText(_cultureInfo);

            this.Dock = DockStyle.Fill;

            // Assigned after ChangeText, which does not use the controller.
            _controller = controller;
        }

        // Columns sorting
        int sortColumn = -1;

        /// <summary>
        /// Relabels the attachments label and rebuilds the email list columns from culture-specific
        /// resource strings, so the headers match the language of the item values.
        /// </summary>
        private void ChangeText(CultureInfo _cultureInfo)
        {
            ResourceManager resxSet = new ResourceManager("OutlookRecovery.GUI.ucntrlEmailsResources.resxucntrlEmails", typeof(ucntrlEmails).Assembly);

            // Change text of fields according to current culture            
            lblStaticAttachments.Text = resxSet.GetString("attachmentLabel", _cultureInfo);

            // Change text in email listview columns, as it need to uniform with item kind of values too
            string[] columnString = resxSet.GetString("listViewColumns", _cultureInfo).Replace("\"","").Split(',');
            // Fixed widths by position; the resource string must list no more than five column
            // names, because each name reads its width from this array by the same index.
            int[] decColumnWidth = new int[] { 150, 150, 250, 150, 100 };
            // Assign columns text
            lvDBX.Columns.Clear();
            // One header is built per name, after quotes are removed and the string is split on
            // commas.
            int countHeader = columnString.Length;
            ColumnHeader[] listViewHeader = new ColumnHeader[countHeader];

            for (int cnt = 0; cnt < countHeader; cnt++)
            {
                ColumnHeader columnListViewHeader = new ColumnHeader();
                columnListViewHeader.Width = decColumnWidth[cnt];
                // Display order follows the resource order, so index 3 is the date column and 4
                // the size column that lvDBX_ColumnClick sorts specially.
                columnListViewHeader.DisplayIndex = cnt;
                columnListViewHeader.Text = columnString[cnt];
                listViewHeader[cnt] = columnListViewHeader;
            }

            lvDBX.Columns.AddRange(listViewHeader);
            lvDBX.Refresh();
        }

        /// <summary>
        /// Display PST emails in the list view
        /// </summary>
        /// <param name="pstItems"></param>
        public void _PSTEmailsLoading(List<CustomListItem> pstItems)
        {
           // Unlike the DBX and EML loads, this neither sets _clickedType nor clears the header or
           // attachments; the selection handler recognises PST items by their Name instead.
           _ClearListView();
            
                for (int count = 0; count < pstItems.Count; count++)
                {
                    // Items are added as CustomListItem objects so the selection handler can cast
                    // them back to reach their email data.
                    lvDBX.Items.Add(pstItems[count]);
                }
        }

        public void _DBXEmailsLoading(List<ListViewItem> dbxItems)
        {
            // Set before any item is added so that later selections in the list are routed to the
            // DBX loader.
            _clickedType = "DBX";
         
            _ClearListView();
            _ClearFields();
            // Resets the body with the controller's empty page before the first email is shown.
            DisplayEmailBody(_controller.emptyHTMLString);

            for (int count = 0; count < dbxItems.Count; count++)
            {
                lvDBX.Items.Add(dbxItems[count]);
            }

            // Load first DBX email
            if (dbxItems.Count > 0)
                LoadDBXEmail(lvDBX.Items[0]);           
        }

        /// <summary>
        /// An EML source is a single email, so the list holds only this item and it is displayed
        /// immediately.
        /// </summary>
        public void _EMLEmailsLoading(ListViewItem emlItem)
        {
            _clickedType = "EML";
            _ClearFields();
            _ClearListView();
            lvDBX.Items.Add(emlItem);
            // Takes no item; header, attachments and body come from whatever EML the controller
            // currently holds.
            LoadEML();
        }

        /// <summary>
        /// Load each email with attachments
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvDBX_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // The event fires for both selection and deselection; only the newly selected item
                // is acted on.
                if (e.IsSelected)
                {
                    _ClearFields();
                    ListViewItem clickedItem = e.Item;

                    // Clicked rows are coloured by hand through BackColor, so the previous one
                    // must be reset to white first.
                    if (_lastSelectedItem != null)
                    {
                        lvDBX.FocusedItem = _lastSelectedItem;
                        lvDBX.FocusedItem.BackColor = Constants.WhiteColor;
                    }
                    lvDBX.FocusedItem = clickedItem;
                    lvDBX.FocusedItem.BackColor = Constants.SelectedColor;
                    _lastSelectedItem = lvDBX.FocusedItem;

                    // Checked before _clickedType, so an item named "PST" is always treated as a
                    // PST email whatever source was loaded last.
                    if (clickedItem.Name == "PST")
                    {
                        CustomListItem pstEmailItem = (CustomListItem)e.Item;
                        tbxHeader.Text = _controller._GetPSTEmailHeader(pstEmailItem._EmailItem);

                        // The attachment items are added as returned, keeping their
                        // CustomAttachmentItem type for lvAttachments_ItemSelectionChanged.
                        List<CustomAttachmentItem> lstAttachment = _controller._GetPSTEmailAttachments(pstEmailItem._EmailItem);
                        for (int cnt = 0; cnt < lstAttachment.Count; cnt++)
                            lvAttachments.Items.Add(lstAttachment[cnt]);

                        String htmlBody = _controller._GetPSTEmailBody(pstEmailItem._EmailItem);
                        DisplayEmailBody(htmlBody);
                    }
                    else if (_clickedType == "DBX")
                    {
                        LoadDBXEmail(clickedItem);
                    }
                    else if (_clickedType == "EML")
                    {
                        LoadEML();
                    }                  
                }
            }
            catch (Exception excep)
            {
                // Any failure in loading is shown as a message rather than escaping the event
                // handler.
                Constants.ShowExceptionMessage(excep);
            }
        }

        /// <summary>
        /// Only the header call is given the item; the attachment and body calls that follow take
        /// no argument.
        /// </summary>
        private void LoadDBXEmail(ListViewItem clickedItem)
        {
            try
            {
                tbxHeader.Text = _controller._GetDBXEmailHeader(clickedItem);

                List<String> lstAttachment = _controller._GetDBXEmailAttachments();
                for (int cnt = 0; cnt < lstAttachment.Count; cnt++)
                {
                    ListViewItem lvItem = new ListViewItem(lstAttachment[cnt]);
                    // Each attachment is named by its position, e.g. the third one gets "2"; it is
                    // never "PST", so a click on it goes to _LoadDBXAttachment.
                    lvItem.Name = cnt.ToString();
                    lvAttachments.Items.Add(lvItem);
                }

                String htmlBody = _controller._GetDBXEmailBody();
                DisplayEmailBody(htmlBody);
            }
            catch (Exception excep)
            {
                Constants.ShowExceptionMessage(excep);
            }
        }

        private void LoadEML()
        {
            try
            {
                tbxHeader.Text = _controller._GetEMLEmailHeader();

                List<String> lstAttachment = _controller._GetEMLEmailAttachments();
                for (int cnt = 0; cnt < lstAttachment.Count; cnt++)
                {
                    ListViewItem lvItem = new ListViewItem(lstAttachment[cnt]);
                    // Named the same way as DBX attachments, so clicks on EML attachments are also
                    // handled by _LoadDBXAttachment.
                    lvItem.Name = cnt.ToString();
                    lvAttachments.Items.Add(lvItem);
                }

                String htmlBody = _controller._GetEMLEmailBody();
                DisplayEmailBody(htmlBody);
            }
            catch (Exception excep)
            {
                Constants.ShowExceptionMessage(excep);
            }
        }


        /// <summary>
        /// This function displays the HTML body in the browser
        /// </summary> 
        private void DisplayEmailBody(String htmlBody)
        {                            
            if (webBrowser.Document != null)
            {                
                webBrowser.DocumentText = htmlBody;
            }
            else
            {
                webBrowser.DocumentText = htmlBody;
            }         
        }

        private void lvAttachments_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                if (e.IsSelected)
                {
                    // Marks an attachment that has been opened; the colour is not reset by later
                    // selections in this list.
                    e.Item.BackColor = Color.WhiteSmoke;
                    // PST attachment items carry the name "PST" and are CustomAttachmentItem
                    // objects, which makes the cast below valid.
                    if (e.Item.Name == "PST")
                    {
                        CustomAttachmentItem pstAttachItem = (CustomAttachmentItem)e.Item;
                        _controller._LoadPSTAttachment(pstAttachItem);
                    }
                    else
                    {
                        ListViewItem attachItem = e.Item;
                        _controller._LoadDBXAttachment(attachItem);
                    }
                }
            }
            catch (Exception excep)
            {
                Constants.ShowExceptionMessage(excep);
            }
        }

        /// <summary>
        /// Intializes controls (textboxes and attachment) on this control for fresh load
        /// </summary>
        public void _ClearFields()
        {
            // Clear attachments and header of the email
            lvAttachments.Items.Clear();
            // Leaves the email list and the browser body untouched; _ClearAllFields also clears
            // those.
            tbxHeader.Text = "";
        }


        /// <summary>
        /// Resets everything the control shows: attachments, header, email list and body.
        /// </summary>
        public void _ClearAllFields()
        {
            // Clear attachments and inner body of the email
            lvAttachments.Items.Clear();
            tbxHeader.Text = "";
            _ClearListView();
            DisplayEmailBody("<HTML></HTML>\0");
        }

        /// <summary>
        /// Clear list view
        /// </summary>
        public void _ClearListView()
        {
            // Clear emails            
            lvDBX.Items.Clear();
        }
               

        private void webBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            // Refuses any attempt by the displayed email to open a new browser window.
            e.Cancel = true;
        }

        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Setting DocumentText loads the page as about:blank, whose path is "blank", so the
            // control's own loads pass while link clicks and other navigations are cancelled.
            if (e.Url.AbsolutePath != "blank")
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Columns sorting and separate for dates, so that it sorts date properly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvDBX_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {           
                // Determine if clicked column is already the column that is being sorted.
                if (e.Column != sortColumn)
                {
                    // A newly clicked column always starts ascending.
                    sortColumn = e.Column;
                    lvDBX.Sorting = SortOrder.Ascending;
                }
                else
                {
                    // A repeated click on the same column flips the order, e.g. Subject clicked
                    // twice gives ascending then descending.
                    if (lvDBX.Sorting == SortOrder.Ascending)
                        lvDBX.Sorting = SortOrder.Descending;
                    else
                        lvDBX.Sorting = SortOrder.Ascending;
                }
                
                // Sent date and size columns need separate sorts
                // Sent Date column for dates, Size column for numbers
                if (sortColumn == 3)
                {
                    // Mode 0 compares the cells as dates.
                    lvDBX.ListViewItemSorter = new ListViewItemsComparer(e.Column, lvDBX.Sorting, 0);
                }
                else if (sortColumn == 4)
                {
                    // Mode 1 compares the cells as whole numbers.
                    lvDBX.ListViewItemSorter = new ListViewItemsComparer(e.Column, lvDBX.Sorting, 1);                    
                }
                else
                {
                    // Mode -1 compares the cells as plain text.
                    lvDBX.ListViewItemSorter = new ListViewItemsComparer(e.Column, lvDBX.Sorting, -1);
                }          
            }
            catch (Exception excep)
            {
                Constants.ShowExceptionMessage(excep);
            }
        }
    }

    /// <summary>
    /// Compares two list view items by the text of one subitem, as dates, integers or text
    /// depending on the mode given, and negates the result for descending order.
    /// </summary>
    public class ListViewItemsComparer : IComparer
    {
        private readonly int _col;
        private readonly SortOrder _sortedOrder;
        /// <summary>
        /// Mode switch: 0 for dates, 1 for integers, any other value for text.
        /// </summary>
        private readonly int _comparisionNumber = -1;

        /// <summary>
        /// Defaults to text comparison of the first column in ascending order.
        /// </summary>
        public ListViewItemsComparer()
        {
            _col = 0;
            _sortedOrder = SortOrder.Ascending;
        }

        public ListViewItemsComparer(int column, SortOrder order, int comparisionNumber)
        {
            _col = column;
            _sortedOrder = order;
            _comparisionNumber = comparisionNumber;
        }

        public int Compare(object x, object y)
        {
            int compareResult = 0;
            // Both items must have a subitem at _col, or the indexing throws.
            string itemTextX = ((ListViewItem)x).SubItems[_col].Text;
            string itemTextY = ((ListViewItem)y).SubItems[_col].Text;

            if (_comparisionNumber == 0)
            {
                try
                {
                    // An empty cell against a date compares as text, so the empty cell comes first
                    // in ascending order.
                    if (itemTextX != "" && itemTextY != "")
                    {
                        // Parsing uses the current culture's date formats.
                        DateTime inputX = DateTime.Parse(itemTextX);
                        DateTime inputY = DateTime.Parse(itemTextY);
                        compareResult = DateTime.Compare(inputX, inputY);
                    }
                    else
                    {
                        compareResult = String.Compare(itemTextX, itemTextY);
                    }
                }
                catch  // exception can be there if the column does not contain dates
                {
                    // Reached when either cell is not a date under the current culture; such rows
                    // then sort as text.
                    compareResult = String.Compare(itemTextX, itemTextY);     
                }

                if (_sortedOrder == SortOrder.Descending)
                    compareResult *= -1;                            
            }
            else if (_comparisionNumber == 1)  // sorting actual size field as Int, so that its not alphabetical sorting
            {
                // If either cell is empty the result stays 0, so an empty size counts as equal to
                // any other.
                if (itemTextX != "" && itemTextY != "")
                {
                    Int32 inputX = Int32.Parse(itemTextX);
                    Int32 inputY = Int32.Parse(itemTextY);
                    // Numeric comparison puts "9" before "10", where text order would put "10"
                    // first.
                    compareResult = inputX.CompareTo(inputY);
                }
                if (_sortedOrder == SortOrder.Descending)
                    compareResult *= -1;            
            }
            else   // alphabetical sorting
            {
                // Two empty cells count as equal; otherwise an empty cell sorts before any text in
                // ascending order.
                if (itemTextX != "" || itemTextY != "")
                {
                    compareResult = String.Compare(itemTextX, itemTextY);
                    if (_sortedOrder == SortOrder.Descending)
                        compareResult *= -1;
                }
            }
            // Negative when x comes first, positive when y comes first, zero when the two count as
            // equal.
            return compareResult;
        }       
    }
}
