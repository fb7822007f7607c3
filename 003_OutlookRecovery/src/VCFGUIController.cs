/*
 * Moves one VCF contact record between its data object and the main form's controls.
 * ClearRecordItems blanks the text boxes and summary labels and empties three list views.
 * FillRecordItems copies the record's fields into the same controls and fills those list views
 * through three helpers. The helpers append rows without clearing first. So a caller that shows
 * another record must call ClearRecordItems before FillRecordItems, or the lists keep rows from
 * earlier records.
 */
using System;
using System.Collections.Generic;
using OutlookRecovery.VCF;
using System.Windows.Forms;
using OutlookRecovery;
using OutlookRecovery.Saving;
using OutlookRecovery.Saving_Forms;


namespace OutlookRecovery
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of records and forms.
    /// </summary>
    public class VCFGUIController
    {
        /// <summary>
        /// Blanks the text boxes and labels that FillRecordItems sets and empties the three list
        /// views it appends to.
        /// </summary>
        public void ClearRecordItems(Form1 mainForm)
        {
            mainForm.tbxAnniversary.Text = String.Empty;
            mainForm.tbxBirthday.Text = String.Empty;
            mainForm.tbxBusCity.Text = String.Empty;
            mainForm.tbxBusCompany.Text = String.Empty;
            mainForm.tbxBusCountry.Text = String.Empty;
            mainForm.tbxBusDepartment.Text = String.Empty;
            mainForm.tbxBusFax.Text = String.Empty;
            mainForm.tbxBusIpphone.Text = String.Empty;
            mainForm.tbxBusJobTitle.Text = String.Empty;
            mainForm.tbxBusOffice.Text = String.Empty;
            mainForm.tbxBusPager.Text = String.Empty;
            mainForm.tbxBusPhone.Text = String.Empty;
            mainForm.tbxBusProvince.Text = String.Empty;
            mainForm.tbxBusStreetAddress.Text = String.Empty;
            mainForm.tbxBusWebPage.Text = String.Empty;
            mainForm.tbxBusZipCode.Text = String.Empty;

            mainForm.tbxDisplay.Text = String.Empty;
            // Setting the list view's Text leaves its rows in place. The Items.Clear calls below
            // are what remove them.
            mainForm.lvNameEmailAddresses.Text = String.Empty;
            mainForm.tbxFirstName.Text = String.Empty;
            mainForm.tbxGender.Text = String.Empty;
            mainForm.tbxHomeCity.Text = String.Empty;
            mainForm.tbxHomeCountry.Text = String.Empty;
            mainForm.tbxHomeFax.Text = String.Empty;
            mainForm.tbxHomeMobile.Text = String.Empty;
            mainForm.tbxHomePhone.Text = String.Empty;
            mainForm.tbxHomeStateProvince.Text = String.Empty;
            mainForm.tbxHomeStreetAddress.Text = String.Empty;
            mainForm.tbxHomeWebPage.Text = String.Empty;
            mainForm.tbxHomeZipCode.Text = String.Empty;
            mainForm.tbxLastName.Text = String.Empty;
            mainForm.tbxMiddleName.Text = String.Empty;
            mainForm.tbxNickName.Text = String.Empty;
            mainForm.tbxNotes.Text = String.Empty;
            mainForm.tbxSpouse.Text = String.Empty;
            mainForm.tbxTitle.Text = String.Empty;
            mainForm.lblBusinessFax.Text = String.Empty;
            mainForm.lblBusinessPhone.Text = String.Empty;
            mainForm.lblBusinessWebPage.Text = String.Empty;
            mainForm.lblCompanyName.Text = String.Empty;
            mainForm.lblDepartment.Text = String.Empty;
            mainForm.lblEmail.Text = String.Empty;
            mainForm.lblHomePhone.Text = String.Empty;
            mainForm.lblJobTitle.Text = String.Empty;
            mainForm.lblMobile.Text = String.Empty;
            mainForm.lblName.Text = String.Empty;
            mainForm.lblOffice.Text = String.Empty;
            mainForm.lblPager.Text = String.Empty;
            mainForm.lblPersonalWebPage.Text = String.Empty;
            // The rows have to be cleared here because the Add helpers only append.
            mainForm.lvChildren.Items.Clear();
            mainForm.lvNameEmailAddresses.Items.Clear();
            mainForm.lvNetMeeting.Items.Clear();

        }

        /// <summary>
        /// Each text box shows the field of the same meaning from the record. The labels below
        /// repeat a subset of those values as a summary.
        /// </summary>
        public void FillRecordItems(VCFProperties record, Form1 mainForm)
        {
            mainForm.tbxAnniversary.Text = record.PersonalAnniversary;
            mainForm.tbxBirthday.Text = record.PersonaBirthDay;
            mainForm.tbxBusCity.Text = record.BusinessCity;
            mainForm.tbxBusCompany.Text = record.BusinessCompany;
            mainForm.tbxBusCountry.Text = record.BusinessCountry;
            mainForm.tbxBusDepartment.Text = record.BusinessDepartment;
            mainForm.tbxBusPhone.Text = record.BusinessPhone;
            mainForm.tbxBusFax.Text = record.BusinessFax;
            mainForm.tbxBusIpphone.Text = record.BusinessIpPhone;
            mainForm.tbxBusJobTitle.Text = record.BusinessJobTitle;
            mainForm.tbxBusOffice.Text = record.BusinessOffice;
            mainForm.tbxBusPager.Text = record.BusinessPager;
            mainForm.tbxBusPhone.Text = record.BusinessPhone;
            mainForm.tbxBusProvince.Text = record.BusinessProvince;
            mainForm.tbxBusStreetAddress.Text = record.BusinessStreetAddress;
            mainForm.tbxBusWebPage.Text = record.BusinessWebPage;
            mainForm.tbxBusZipCode.Text = record.BusinessZipCode;

            mainForm.tbxDisplay.Text = record.NameDisplayName;
            mainForm.tbxFirstName.Text = record.NameFirstName;
            mainForm.tbxGender.Text = record.PersonalGender;
            mainForm.tbxHomeCity.Text = record.HomeCity;
            mainForm.tbxHomeCountry.Text = record.HomeCountry;
            mainForm.tbxHomeFax.Text = record.HomeFax;
            mainForm.tbxHomeMobile.Text = record.HomeMobile;
            mainForm.tbxHomePhone.Text = record.HomePhone;
            mainForm.tbxHomeStateProvince.Text = record.HomeProvince;
            mainForm.tbxHomeStreetAddress.Text = record.HomeAddress;
            mainForm.tbxHomeWebPage.Text = record.HomeWebPage;
            mainForm.tbxHomeZipCode.Text = record.HomeZipCode;
            mainForm.tbxLastName.Text = record.NameLastName;
            mainForm.tbxMiddleName.Text = record.NameMiddleName;
            mainForm.tbxNickName.Text = record.NameNickName;
            mainForm.tbxNotes.Text = record.OthersNotes;
            mainForm.tbxSpouse.Text = record.PersonalSpouse;
            mainForm.tbxTitle.Text = record.NameTitleName;
            // These three calls append rows to lists that are not cleared here. ClearRecordItems
            // is what empties them.
            this.AddNameEmails(mainForm.lvNameEmailAddresses, record.nameEmail);
            this.AddChildrens(mainForm.lvChildren, record.PersonalChildren);
            this.AddNetMeetingAddresses(mainForm.lvNetMeeting, record.ConferencingAddress);
            mainForm.lblBusinessFax.Text = record.BusinessFax;
            mainForm.lblBusinessPhone.Text = record.BusinessPhone;
            mainForm.lblBusinessWebPage.Text = record.BusinessWebPage;
            mainForm.lblCompanyName.Text = record.BusinessCompany;
            mainForm.lblDepartment.Text = record.BusinessDepartment;
            // lblEmail takes SummaryEmail rather than an entry from nameEmail, and lblName below
            // shows the first name, not the display name.
            mainForm.lblEmail.Text = record.SummaryEmail;
            mainForm.lblHomePhone.Text = record.HomePhone;
            mainForm.lblJobTitle.Text = record.BusinessJobTitle;
            mainForm.lblMobile.Text = record.HomeMobile;
            mainForm.lblName.Text = record.NameFirstName;
            mainForm.lblOffice.Text = record.BusinessOffice;
            mainForm.lblPager.Text = record.BusinessPager;
            mainForm.lblPersonalWebPage.Text = record.HomeWebPage;
        }

        /// <summary>
        /// Adds each address as one row, in list order. A null or empty list adds nothing.
        /// </summary>
        private void AddNameEmails(ListView lvNameEmailAddresses, List<string> emailIDs)
        {
            if (emailIDs != null && emailIDs.Count >= 1)
            {
                for (int index = 0; index < emailIDs.Count; index++)
                {
                    // Only the first address in the list is the default; the readers have tagged it
                    // " ( Default Email ) " already. For example, ["p ( Default Email ) ", "q"]
                    // shows both as they are.
                    if (index == 0)
                    {
                        string temp = emailIDs[0];
                        lvNameEmailAddresses.Items.Add(temp);
                    }
                    else
                    {
                        lvNameEmailAddresses.Items.Add(emailIDs[index]);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each child as its own row, in list order. A null or empty list adds nothing.
        /// </summary>
        private void AddChildrens(ListView lvChildren, List<string> childrenList)
        {
            if (childrenList != null && childrenList.Count >= 1)
            {
                for (int i = 0; i < childrenList.Count; i++)
                {
                    lvChildren.Items.Add(childrenList[i]);
                }
            }
        }
        private void AddNetMeetingAddresses(ListView lvNetMeeting, List<string> conferencingAddresses)
        {
            string[] tempStr;
            // A null or empty list adds nothing. An address with fewer than two parts still gets a
            // row; for example, "a" gives a row with two empty columns.
            if (conferencingAddresses != null && conferencingAddresses.Count >= 1)
            {
                for (int index = 0; index < conferencingAddresses.Count; index++)
                {
                    // Each address is split on "/" with empty parts dropped, and the second and
                    // third parts become the two columns. For example, "a/b/c" and "a//b/c" both
                    // give "b" and "c". A column whose part is missing is left empty.
                    tempStr = conferencingAddresses[index].Split(new string[] { @"/" }, StringSplitOptions.RemoveEmptyEntries);
                    // Parts after the third are ignored; for example, "a/b/c/d" gives "b" and "c".
                    lvNetMeeting.Items.Add(new ListViewItem(new string[] { tempStr.Length > 1 ? tempStr[1] : String.Empty, tempStr.Length > 2 ? tempStr[2] : String.Empty }));
                }
            }
        }
    }
}
