/*
 * Parses a vCard file into one VCFProperties record, which it hands out either as that object or
 * as a list-view row. The FileReader constructor reads the whole stream, decodes it as UTF-8 and
 * splits it into non-empty lines. It passes those lines to PopulateVCFAddressBookFields, which
 * matches each line's name against the constant keys and fills the record. SetNameValues handles
 * the structured N property. All parsing happens during construction, so GetVCFRecord and
 * GetVCFPropertyItem only have data when the instance was built with a FileReader.
 */
using System;
using System.Windows.Forms;
using OutlookRecovery.BinaryReader;

namespace OutlookRecovery.VCF
{
    public class VCFReader
    {
        #region Member Variables

        private string vcardFileData;
        /// <summary>
        /// Source of the raw bytes, read once in the constructor from offset zero up to its Length.
        /// </summary>
        private FileReader reader;
        /// <summary>
        /// The one record this reader fills. Every line of the file writes into it, so when a file
        /// holds several BEGIN/END blocks, single-valued fields keep the last card's value while
        /// the e-mail list gathers addresses from all of them.
        /// </summary>
        private VCFProperties abPropertiesObj;

        #endregion

        #region Private Properties

        private string GetSetVCFData
        {
            get { return vcardFileData; }
            set { vcardFileData = value; }
        }
        #endregion

        #region Constant Names
        /// <summary>
        /// The BEGIN, VERSION and END lines split to keys that no branch of
        /// PopulateVCFAddressBookFields tests, so they fall through and card boundaries are not
        /// tracked.
        /// </summary>
        private string StartString = "BEGIN:VCARD";
        private string Version = "VERSION:2.1";
        private string EndString = "END:VCARD";

        #region Name Info
        private string Name = "N";
        private string FullName = "FN";
        private string NickName = "NICKNAME";
        #endregion

        #region Corporate Info
        private string ORG = "ORG";
        private string Title = "TITLE";
        private string Note = "NOTE";
        /// <summary>
        /// Keys are compared with ==, so a match is exact and case-sensitive on the whole text
        /// before the first colon, parameters included: TEL;WORK;VOICE:555 matches this key, but
        /// TEL;VOICE;WORK:555 or tel;work;voice:555 matches nothing and is skipped.
        /// </summary>
        private string TelWork = "TEL;WORK;VOICE";
        private string TelHome = "TEL;HOME;VOICE";
        private string TelCell = "TEL;CELL;VOICE";
        private string TelPager = "TEL;PAGER;VOICE";
        private string WorkFax = "TEL;WORK;FAX";
        private string HomeFax = "TEL;HOME;FAX";
        #endregion

        #region Address Information
        private string WorkAddress = "ADR;WORK";
        private string HomeAddress = "ADR;HOME";
        #endregion

        #region Email Information
        private string DefaultEmail = "EMAIL;PREF;INTERNET";
        private string NameEmail = "EMAIL;INTERNET";
        private string REV = "REV";
        #endregion

        #region Other information
        private string Gender = "X-WAB-GENDER";
        private string URLHome = "URL;HOME";
        private string URLWork = "URL;WORK";
        private string Role = "ROLE";
        private string BirthDay = "BDAY";
        #endregion
        #endregion

        private string recordDelimiter = "\r\n";
        private string semicolon = ";";
        private string colon = ":";
        /// <summary>
        /// Splitting on both characters with empty entries removed treats CRLF, a bare LF and blank
        /// lines alike, with no empty items between lines.
        /// </summary>
        private char[] delimiter = { '\r', '\n' };

        #region Public Methods

        /// <summary>
        /// Leaves abPropertiesObj null, so after this constructor GetVCFRecord returns null and
        /// GetVCFPropertyItem dereferences null.
        /// </summary>
        public VCFReader()
        { }

        public ListViewItem GetVCFPropertyItem()
        {
            VCFProperties abProperties = abPropertiesObj;

            // Cells are positional: display name, summary e-mail, business phone, home phone, then
            // creation time.
            string[] properties = new string[] {
                                                abProperties.NameDisplayName,
                                                abProperties.SummaryEmail,
                                                abProperties.BusinessPhone,
                                                abProperties.HomePhone,
                                                abProperties.CreationTime
                                            };

            ListViewItem item = new ListViewItem(properties);
            // The key is the fixed string "0" for every item, matching the single record a reader
            // holds.
            item.Name = "0";

            return item;
        }

        public VCFProperties GetVCFRecord()
        {
            // Returns the same object the reader filled, so changes the caller makes to it show up
            // in later calls to GetVCFPropertyItem.
            return abPropertiesObj;
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        public VCFReader(FileReader reader)
        {
            this.reader = reader;
            ReadVCFAddressBook(); //READING FILE DATA IN String
        }

        #endregion


        private void ReadVCFAddressBook()
        {
            //creating array of FileData
            byte[] data = new byte[reader.Length];
            // Reads the whole stream in one call into a buffer sized from reader.Length.
            reader.Read(ref data, 0, data.Length);
            byte[] ByFileData = new byte[data.Length];

            for (int k = 0; k < data.Length; k++)
            {
                // Copies byte for byte, so ByFileData ends up equal to data.
                ByFileData[k] = Convert.ToByte(data[k]);
            }

            string unicodeString = System.Text.Encoding.UTF8.GetString(ByFileData);
            string[] parts = unicodeString.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

            PopulateVCFAddressBookFields(parts);
        }

        private void PopulateVCFAddressBookFields(string[] parts)
        {
            // A fresh record is made on each call, which drops anything parsed before.
            abPropertiesObj = new VCFProperties();

            for (int i = 0; i < parts.Length; i++)
            {
                string text = parts[i];
                // Splitting at the first colon only keeps later colons in the value: NOTE:Call at
                // 9:30 gives key NOTE and value Call at 9:30. A value continued on the next
                // physical line is parsed as if that line were its own property.
                string[] splittedText = text.Split(new char[] { ':' }, 2);

                if (splittedText[0] == Name)
                {
                    // N:Doe;John;Q;Dr splits to four fields, which SetNameValues takes as last,
                    // first, middle and title.
                    string propertyValue = splittedText[1];
                    string[] nameFields = propertyValue.Split(new char[] { ';' });

                    SetNameValues(nameFields);
                }

                else if (splittedText[0] == FullName)
                { abPropertiesObj.NameDisplayName = splittedText[1]; }
                else if (splittedText[0] == NickName)
                { abPropertiesObj.NameNickName = splittedText[1]; }
                else if (splittedText[0] == ORG)
                {
                    // ORG:Acme;Sales gives company Acme and department Sales, and ORG:Acme gives
                    // only the company. A value with three or more fields sets neither.
                    string[] businessNameFields = splittedText[1].Split(new char[] { ';' });

                    if (businessNameFields.Length == 2)
                    {
                        abPropertiesObj.BusinessCompany = businessNameFields[0];
                        abPropertiesObj.BusinessDepartment = businessNameFields[1];
                    }
                    else if (businessNameFields.Length == 1)
                    { abPropertiesObj.BusinessCompany = businessNameFields[0]; }
                }
                else if (splittedText[0] == Title)
                { abPropertiesObj.BusinessJobTitle = splittedText[1]; }
                else if (splittedText[0] == Note)
                { abPropertiesObj.OthersNotes = splittedText[1]; }
                else if (splittedText[0] == TelWork)
                { abPropertiesObj.BusinessPhone = splittedText[1]; }
                else if (splittedText[0] == TelHome)
                { abPropertiesObj.HomePhone = splittedText[1]; }
                else if (splittedText[0] == TelCell)
                { abPropertiesObj.HomeMobile = splittedText[1]; }
                else if (splittedText[0] == TelPager)
                { abPropertiesObj.BusinessPager = splittedText[1]; }
                else if (splittedText[0] == WorkFax)
                { abPropertiesObj.BusinessFax = splittedText[1]; }
                else if (splittedText[0] == HomeFax)
                { abPropertiesObj.HomeFax = splittedText[1]; }
                else if (splittedText[0] == WorkAddress)
                {
                    // Fields follow the ADR order. Field 0 is skipped and fields 1 to 6 go to
                    // office, street, city, province, zip code and country, so the value must
                    // split into at least seven fields. Example: ;Suite 5;1 Main
                    // St;Springfield;IL;62701;USA gives office Suite 5 and city Springfield.
                    string[] businessAddressComponets = splittedText[1].Split(new char[] { ';' });
                    abPropertiesObj.BusinessOffice = businessAddressComponets[1];
                    abPropertiesObj.BusinessStreetAddress = businessAddressComponets[2];
                    abPropertiesObj.BusinessCity = businessAddressComponets[3];
                    abPropertiesObj.BusinessProvince = businessAddressComponets[4];
                    abPropertiesObj.BusinessZipCode = businessAddressComponets[5];
                    abPropertiesObj.BusinessCountry = businessAddressComponets[6];
                }
                else if (splittedText[0] == HomeAddress)
                {
                    // Same layout as the work address, but fields 0 and 1 are both skipped and the
                    // street starts at field 2. At least seven fields are needed here too.
                    string[] homeAddressComponets = splittedText[1].Split(new char[] { ';' });
                    abPropertiesObj.HomeAddress = homeAddressComponets[2];
                    abPropertiesObj.HomeCity = homeAddressComponets[3];
                    abPropertiesObj.HomeProvince = homeAddressComponets[4];
                    abPropertiesObj.HomeZipCode = homeAddressComponets[5];
                    abPropertiesObj.HomeCountry = homeAddressComponets[6];
                }
                else if (splittedText[0] == BirthDay)
                {
                    if (splittedText[1] != "")
                    {
                        // BDAY given as a bare digit run such as 19800315 goes through the
                        // " ####-##-##" format to become " 1980-03-15", which Convert.ToDateTime
                        // then parses. Any other value is passed to Convert.ToDateTime as written,
                        // and nothing in this branch catches a failure there.
                        long digits;
                        string y = long.TryParse(splittedText[1], out digits) ? string.Format("{0: ####-##-##}", digits) : splittedText[1];
                        DateTime dateObject = Convert.ToDateTime(y);
                        abPropertiesObj.PersonaBirthDay = dateObject.ToString();
                    }
                }
                else if (splittedText[0] == DefaultEmail)
                {
                    // The preferred address goes into the e-mail list with the " ( Default Email ) "
                    // suffix that the address book reader gives it, and also becomes the unsuffixed summary address used in the list
                    // row.
                    abPropertiesObj.NameEmail.Add(splittedText[1].ToString() + " ( Default Email ) ");
                    abPropertiesObj.SummaryEmail = splittedText[1];
                }
                else if (splittedText[0] == REV)
                {
                    // The revision stamp is kept as the raw text, without parsing.
                    abPropertiesObj.GetorSetREV = splittedText[1];
                }
                else if (splittedText[0] == Gender)
                {
                    try
                    {
                        // A non-numeric value throws here; the catch reports it through
                        // Constants.ShowExceptionMessage and the loop moves on to the next line.
                        // Numbers other than 1 and 2 leave the gender unset.
                        int index = Convert.ToInt32(splittedText[1]);

                        if (index == 1)
                        { abPropertiesObj.PersonalGender = "Female"; }

                        else if (index == 2)
                        { abPropertiesObj.PersonalGender = "Male"; }
                    }
                    catch (Exception exception)
                    { Constants.ShowExceptionMessage(exception); }
                }
                else if (splittedText[0] == URLHome)
                { abPropertiesObj.HomeWebPage = splittedText[1]; }
                else if (splittedText[0] == URLWork)
                { abPropertiesObj.BusinessWebPage = splittedText[1]; }
                else if (splittedText[0] == Role)
                { abPropertiesObj.BusinessProfession = splittedText[1]; }
                else if (splittedText[0] == NameEmail)
                { abPropertiesObj.NameEmail.Add(splittedText[1]); }
            }
        }

        /// <summary>
        /// Fields are taken in order as last, first, middle and title. Fields beyond the fourth
        /// are ignored, and an empty value splits to one empty field, not zero.
        /// </summary>
        private void SetNameValues(string[] list)
        {
            if (list.Length == 0)
            { return; }
            else if (list.Length == 1)
            { abPropertiesObj.NameLastName = list[0]; }
            else if (list.Length == 2)
            {
                abPropertiesObj.NameLastName = list[0];
                abPropertiesObj.NameFirstName = list[1];
            }
            else if (list.Length == 3)
            {
                abPropertiesObj.NameLastName = list[0];
                abPropertiesObj.NameFirstName = list[1];
                abPropertiesObj.NameMiddleName = list[2];
            }
            else if (list.Length >= 4)
            {
                abPropertiesObj.NameLastName = list[0];
                abPropertiesObj.NameFirstName = list[1];
                abPropertiesObj.NameMiddleName = list[2];
                abPropertiesObj.NameTitleName = list[3];
            }
        }
    }
}
