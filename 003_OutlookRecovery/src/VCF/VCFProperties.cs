/*
 * Holds one contact's details as plain text fields and string lists, and turns them into a vCard
 * 2.1 text block. Callers fill the fields directly or through the matching properties, then call
 * CreateVCFFileData, which reads them in a fixed order and writes one NAME[;params]:value line per
 * field, each ended by CRLF. BEGIN, VERSION, N, FN and END lines are always written, while every
 * other line appears only when its source value is non-empty. Any exception during building is
 * reported through Constants.ShowExceptionMessage, and the text built up to that point is
 * returned.
 */
using System;
using System.Collections.Generic;

namespace OutlookRecovery.VCF
{
    public class VCFProperties
    {
        #region MemberDeclaration
        /// <summary>
        /// First, middle, last and title names go into the N line in last;first;middle;title order,
        /// and any unset part comes out as an empty component.
        /// </summary>
        public string nameFirstName;
        public string nameMiddleName;
        public string nameLastName;
        public string nameTitleName;
        /// <summary>
        /// Written as the FN line, which is always emitted, so a null value yields a bare FN: line.
        /// </summary>
        public string nameDisplayName;

        /// <summary>
        /// Written as a NICKNAME line only when non-empty.
        /// </summary>
        public string nameNickName;
        /// <summary>
        /// Created empty by the constructor; the first entry becomes the preferred EMAIL line and
        /// each later entry a plain EMAIL line, in list order.
        /// </summary>
        public List<string> nameEmail;

        /// <summary>
        /// Address, city, province, zip and country fill the ADR;HOME components after two empty
        /// leading slots; phone, fax, mobile and web page each get their own line.
        /// </summary>
        public string homeAddress;
        public string homeCity;
        public string homeProvince;
        public string homeZipCode;
        public string homeCountry;
        public string homePhone;
        public string homeFax;
        public string homeMobile;
        public string homeWebPage;

        /// <summary>
        /// Company and department share the ORG line, and office, street, city, province, zip and
        /// country fill ADR;WORK; job title, phone, fax, pager, web page and profession map to
        /// TITLE, TEL, URL and ROLE lines.
        /// </summary>
        public string businessCompany;
        public string businessStreetAddress;
        public string businessCity;
        public string businessProvince;
        public string businessZipCode;
        public string businessCountry;
        public string businessJobTitle;
        public string businessDepartment;
        public string businessOffice;
        public string businessPhone;
        public string businessFax;
        public string businessPager;
        public string businessIpPhone;
        public string businessWebPage;
        public string businessProfession;

        /// <summary>
        /// Of the personal fields, only personalGender and personalBirthDay are read when the vCard
        /// text is built.
        /// </summary>
        public string personalSpouse;
        public List<string> personalChildren;
        public string personalGender;
        /// <summary>
        /// Kept as text; CreateVCFFileData parses it as a date and leaves BDAY out when parsing
        /// fails.
        /// </summary>
        public string personalBirthDay;
        public string personalAnniversary;

        /// <summary>
        /// Notes containing CR or LF are written quoted-printable; any other notes are copied as
        /// is.
        /// </summary>
        public string othersNotes;
        public string othersGroupMemebership;
        public string othersFolderLocation;

        public string conferencingServer;
        /// <summary>
        /// The constructor does not create this list, so it is null until one is assigned through
        /// ConferencingAddress.
        /// </summary>
        public List<string> conferencingAddresses;

        /// <summary>
        /// Copied verbatim into a REV line when non-empty; read and written through GetorSetREV.
        /// </summary>
        public string REV;
        public string lastModificationTime;
        public string creationTime;
        public bool deletedFlag;

        public string summaryEmail;
        #endregion MemberDeclaration

        /// <summary>
        /// Only the email and children lists are created here; every string field starts null,
        /// which the IsNullOrEmpty checks in CreateVCFFileData treat the same as empty.
        /// </summary>
        public VCFProperties()
        {
            nameEmail = new List<string>();
            personalChildren = new List<string>();
        }

        #region GetAndSetVCFproperties

        /// <summary>
        /// Get And Set NameFirstName
        /// </summary>
        public string NameFirstName
        {
            get { return nameFirstName; }
            set { nameFirstName = value; }
        }

        /// <summary>
        /// Get And Set NameMiddleName
        /// </summary>
        public string NameMiddleName
        {
            get { return nameMiddleName; }
            set { nameMiddleName = value; }
        }

        /// <summary>
        /// Get And Set NameLastName
        /// </summary>
        public string NameLastName
        {
            get { return nameLastName; }
            set { nameLastName = value; }
        }

        /// <summary>
        /// Get And Set NameTitleName
        /// </summary>
        public string NameTitleName
        {
            get { return nameTitleName; }
            set { nameTitleName = value; }
        }

        /// <summary>
        /// Get And Set NameDisplayName
        /// </summary>
        public string NameDisplayName
        {
            get { return nameDisplayName; }
            set { nameDisplayName = value; }
        }

        /// <summary>
        /// Get And Set NameNickName
        /// </summary>
        public string NameNickName
        {
            get { return nameNickName; }
            set { nameNickName = value; }
        }
        /// <summary>
        /// Get And Set NameEmail
        /// </summary>
        public List<string> NameEmail
        {
            // The setter stores the caller's list reference in place of the one the constructor
            // created; a null list here would make the email Count checks throw inside
            // CreateVCFFileData.
            get { return nameEmail; }
            set { nameEmail = value; }
        }

        /// <summary>
        /// Get And Set HomeAddress
        /// </summary>
        public string HomeAddress
        {
            get { return homeAddress; }
            set { homeAddress = value; }
        }

        /// <summary>
        /// Get And Set HomeCity 
        /// </summary>
        public string HomeCity
        {
            get { return homeCity; }
            set { homeCity = value; }
        }

        /// <summary>
        /// Get And Set HomeProvince
        /// </summary>
        public string HomeProvince
        {
            get { return homeProvince; }
            set { homeProvince = value; }
        }

        /// <summary>
        /// Get And Set HomeZipCode 
        /// </summary>
        public string HomeZipCode
        {
            get { return homeZipCode; }
            set { homeZipCode = value; }
        }

        /// <summary>
        /// Get And Set HomeCountry
        /// </summary>
        public string HomeCountry
        {
            get { return homeCountry; }
            set { homeCountry = value; }
        }

        /// <summary>
        /// Get And Set HomePhone
        /// </summary>
        public string HomePhone
        {
            get { return homePhone; }
            set { homePhone = value; }
        }

        /// <summary>
        /// Get And Set HomeFax 
        /// </summary>
        public string HomeFax
        {
            get { return homeFax; }
            set { homeFax = value; }
        }

        /// <summary>
        /// Get And Set HomeMobile
        /// </summary>
        public string HomeMobile
        {
            get { return homeMobile; }
            set { homeMobile = value; }
        }

        /// <summary>
        /// Get And Set HomeWebPage
        /// </summary>
        public string HomeWebPage
        {
            get { return homeWebPage; }
            set { homeWebPage = value; }
        }

        /// <summary>
        /// Get And Set BusinessCompany
        /// </summary>
        public string BusinessCompany
        {
            get { return businessCompany; }
            set { businessCompany = value; }
        }

        /// <summary>
        /// Get And Set BusinessStreetAddress
        /// </summary>
        public string BusinessStreetAddress
        {
            get { return businessStreetAddress; }
            set { businessStreetAddress = value; }
        }

        /// <summary>
        /// Get And Set BusinessCity 
        /// </summary>
        public string BusinessCity
        {
            get { return businessCity; }
            set { businessCity = value; }
        }

        /// <summary>
        /// Get And Set BusinessProvince
        /// </summary>
        public string BusinessProvince
        {
            get { return businessProvince; }
            set { businessProvince = value; }
        }

        /// <summary>
        /// Get And Set BusinessZipCode
        /// </summary>
        public string BusinessZipCode
        {
            get { return businessZipCode; }
            set { businessZipCode = value; }
        }

        /// <summary>
        /// Get And Set BusinessCountry
        /// </summary>
        public string BusinessCountry
        {
            get { return businessCountry; }
            set { businessCountry = value; }
        }

        /// <summary>
        /// Get And Set BusinessJobTitle
        /// </summary>
        public string BusinessJobTitle
        {
            get { return businessJobTitle; }
            set { businessJobTitle = value; }
        }

        /// <summary>
        /// Get And Set BusinessDepartment 
        /// </summary>
        public string BusinessDepartment
        {
            get { return businessDepartment; }
            set { businessDepartment = value; }
        }

        /// <summary>
        /// Get And Set BusinessOffice 
        /// </summary>
        public string BusinessOffice
        {
            get { return businessOffice; }
            set { businessOffice = value; }
        }
        /// <summary>
        /// Get And Set BusinessPhone 
        /// </summary>
        public string BusinessPhone
        {
            get { return businessPhone; }
            set { businessPhone = value; }
        }


        /// <summary>
        /// Get And Set BusinessFax 
        /// </summary>
        public string BusinessFax
        {
            get { return businessFax; }
            set { businessFax = value; }
        }

        /// <summary>
        /// Get And Set BusinessPager
        /// </summary>
        public string BusinessPager
        {
            get { return businessPager; }
            set { businessPager = value; }
        }

        /// <summary>
        /// Get And Set BusinessIpPhone
        /// </summary>
        public string BusinessIpPhone
        {
            get { return businessIpPhone; }
            set { businessIpPhone = value; }
        }

        /// <summary>
        /// Get And Set BusinessWebPage 
        /// </summary>
        public string BusinessWebPage
        {
            get { return businessWebPage; }
            set { businessWebPage = value; }
        }

        /// <summary>
        /// Get And Set BusinessProfession 
        /// </summary>
        public string BusinessProfession
        {
            get { return businessProfession; }
            set { businessProfession = value; }
        }

        /// <summary>
        /// Get And Set PersonalSpouse
        /// </summary>
        public string PersonalSpouse
        {
            get { return personalSpouse; }
            set { personalSpouse = value; }
        }

        /// <summary>
        /// Get And Set PersonalChildren
        /// </summary>
        public List<string> PersonalChildren
        {
            get { return personalChildren; }
            set { personalChildren = value; }
        }

        /// <summary>
        /// Get And Set PersonalGender
        /// </summary>
        public string PersonalGender
        {
            get { return personalGender; }
            set { personalGender = value; }
        }

        /// <summary>
        /// Get And Set PersonaBirthDay
        /// </summary>
        public string PersonaBirthDay
        {
            // Named PersonaBirthDay but backed by personalBirthDay; CreateVCFFileData reads this
            // property for the BDAY line.
            get { return personalBirthDay; }
            set { personalBirthDay = value; }
        }

        /// <summary>
        /// Get And Set PersonalAnniversary
        /// </summary>
        public string PersonalAnniversary
        {
            get { return personalAnniversary; }
            set { personalAnniversary = value; }
        }

        /// <summary>
        /// Get and Set OthersNotes
        /// </summary>
        public string OthersNotes
        {
            get { return othersNotes; }
            set { othersNotes = value; }
        }

        /// <summary>
        /// Get and Set OthersGroupMemberShip
        /// </summary>
        public string OthersGroupMemberShip
        {
            // Backed by the field othersGroupMemebership, spelled differently from the property.
            get { return othersGroupMemebership; }
            set { othersGroupMemebership = value; }
        }

        /// <summary>
        /// Get And Set OthersFolderLocation 
        /// </summary>
        public string OthersFolderLocation
        {
            get { return othersFolderLocation; }
            set { othersFolderLocation = value; }
        }

        /// <summary>
        /// Get and Set ConferencingServer
        /// </summary>
        public string ConferencingServer
        {
            get { return conferencingServer; }
            set { conferencingServer = value; }
        }

        /// <summary>
        ///  Get and Set ConferencingAddress
        /// </summary>
        public List<string> ConferencingAddress
        {
            // Returns null until a list is assigned, since the constructor does not create one.
            get { return conferencingAddresses; }
            set { conferencingAddresses = value; }
        }

        /// <summary>
        ///  Get and Set GetorSetREV
        /// </summary>
        public string GetorSetREV
        {
            // Reads and writes the REV field that feeds the REV line.
            get { return REV; }
            set { REV = value; }
        }

        /// <summary>
        /// Get and Set LastModificationTime
        /// </summary>
        public string LastModificationTime
        {
            get { return lastModificationTime; }
            set { lastModificationTime = value; }
        }

        /// <summary>
        /// Get And Set CreationTime
        /// </summary>
        public string CreationTime
        {
            get { return creationTime; }
            set { creationTime = value; }
        }

        /// <summary>
        /// Get and Set DeletedFlag
        /// </summary>
        public bool DeletedFlag
        {
            get { return deletedFlag; }
            set { deletedFlag = value; }
        }

        /// <summary>
        /// Get and set SummaryEmail
        /// </summary>
        public string SummaryEmail
        {
            get { return summaryEmail; }
            set { summaryEmail = value; }
        }
        #endregion GetAndSetVCFproperties

        #region CreateVCF
        /// <summary>
        /// Create VCF File
        /// </summary>
        /// <returns>VCF string</returns>
        public string CreateVCFFileData()
        {
            // Property names, with any type parameters after semicolons, that start each output
            // line; the splitter separates name from value and the separator divides structured
            // values into components.
            string VCF_BEGIN = "BEGIN:VCARD";
            string VCF_VERSION = "VERSION:2.1";
            string VCF_END = "END:VCARD";
            string VCF_PARAMETER_NEW_LINE = "\r\n";
            string VCF_PARAMETER_SEPARATOR = ";";
            string VCF_PARAMETER_VALUE_SPLITTER = ":";
            string VCF_PARAMETER_NAME = "N";
            string VCF_PARAMETER_FULL_NAME = "FN";
            string VCF_PARAMETER_NICK_NAME = "NICKNAME";

            string VCF_PARAMETER_ORGANISATION = "ORG";
            string VCF_PARAMETER_JOB_TITLE = "TITLE";
            string VCF_PARAMETER_NOTES = "NOTE";
            string VCF_PARAMETER_PHONE_WORK = "TEL;WORK;VOICE";
            string VCF_PARAMETER_PHONE_HOME = "TEL;HOME;VOICE";
            string VCF_PARAMETER_PHONE_MOBLE = "TEL;CELL;VOICE";
            string VCF_PARAMETER_PHONE_PAGER = "TEL;PAGER;VOICE";
            string VCF_PARAMETER_PHONE_WORK_FAX = "TEL;WORK;FAX";
            string VCF_PARAMETER_PHONE_HOME_FAX = "TEL;HOME;FAX";
            string VCF_PARAMETER_ADDRESS_WORK = "ADR;WORK";
            string VCF_PARAMETER_ADDRESS_HOME = "ADR;HOME";
            string VCF_PARAMETER_EMAIL = "EMAIL;PREF;INTERNET";
            string VCF_PARAMTETER_OTHER_EMAIL = "EMAIL;INTERNET";
            string VCF_PARAMETER_REV = "REV";
            string VCF_PARAMETER_GENDER = "X-WAB-GENDER";
            string VCF_PARAMETER_WEB_HOME = "URL;HOME";
            string VCF_PARAMETER_WEB_WORK = "URL;WORK";
            string VCF_PARAMETER_ROLE = "ROLE";
            string VCF_PARAMETER_BIRTHDAY = "BDAY";

            // Starts as null; concatenating a string onto null gives just that string, so the
            // first append yields BEGIN:VCARD plus CRLF.
            string vcfData = null;
            // Each step appends to vcfData, so if anything throws, the text built so far, without
            // END:VCARD, is what gets returned.
            try
            {
                vcfData += VCF_BEGIN + VCF_PARAMETER_NEW_LINE;
                vcfData += VCF_VERSION + VCF_PARAMETER_NEW_LINE;
                // The N line is written even when every name part is empty.
                vcfData += VCF_PARAMETER_NAME + VCF_PARAMETER_VALUE_SPLITTER;
                // Null parts concatenate as empty text; with last name L, first name F and nothing
                // else set, the line reads N:L;F;;.
                vcfData += this.NameLastName + VCF_PARAMETER_SEPARATOR + this.NameFirstName + VCF_PARAMETER_SEPARATOR + this.NameMiddleName + VCF_PARAMETER_SEPARATOR + this.NameTitleName + VCF_PARAMETER_NEW_LINE;
                // FN carries the display name, not a name assembled from the parts above.
                vcfData += VCF_PARAMETER_FULL_NAME + VCF_PARAMETER_VALUE_SPLITTER;
                vcfData += this.NameDisplayName + VCF_PARAMETER_NEW_LINE;

                // Tests the backing field, which holds the same value the NameNickName property
                // returns.
                if (System.String.IsNullOrEmpty(this.nameNickName) == false)
                {
                    vcfData += VCF_PARAMETER_NICK_NAME + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.NameNickName + VCF_PARAMETER_NEW_LINE;
                }

                // Written when either company or department is set; with only department Sales
                // set, the line reads ORG:;Sales.
                if ((System.String.IsNullOrEmpty(this.businessCompany) == false) || (System.String.IsNullOrEmpty(this.BusinessDepartment) == false))
                {
                    vcfData += VCF_PARAMETER_ORGANISATION + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.BusinessCompany + VCF_PARAMETER_SEPARATOR + this.BusinessDepartment + VCF_PARAMETER_NEW_LINE;
                }
                // TITLE carries the job title; profession goes to ROLE further down.
                if (System.String.IsNullOrEmpty(this.businessJobTitle) == false)
                {
                    vcfData += VCF_PARAMETER_JOB_TITLE + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.BusinessJobTitle + VCF_PARAMETER_NEW_LINE;
                }
                if (System.String.IsNullOrEmpty(this.othersNotes) == false)
                {
                    string notes = this.OthersNotes;
                    if (notes.IndexOf('\r') >= 0 || notes.IndexOf('\n') >= 0)
                    {
                        // Line breaks are kept inside the one NOTE line by quoted-printable encoding.
                        vcfData += VCF_PARAMETER_NOTES + ";ENCODING=QUOTED-PRINTABLE" + VCF_PARAMETER_VALUE_SPLITTER;
                        // Equals signs are escaped first so the =0D and =0A sequences added next
                        // are not escaped again; for example a=b, CR, LF, c becomes a=3Db=0D=0Ac.
                        vcfData += notes.Replace("=", "=3D").Replace("\r", "=0D").Replace("\n", "=0A") + VCF_PARAMETER_NEW_LINE;
                    }
                    else
                    {
                        // Single-line notes need no encoding parameter and are copied unchanged.
                        vcfData += VCF_PARAMETER_NOTES + VCF_PARAMETER_VALUE_SPLITTER;
                        vcfData += this.OthersNotes + VCF_PARAMETER_NEW_LINE;
                    }
                }
                // The telephone lines follow in a fixed order: work, home, cell, pager, work fax,
                // home fax, each only when its value is non-empty.
                if (System.String.IsNullOrEmpty(this.businessPhone) == false)
                {
                    vcfData += VCF_PARAMETER_PHONE_WORK + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.BusinessPhone + VCF_PARAMETER_NEW_LINE;
                }
                if (System.String.IsNullOrEmpty(this.homePhone) == false)
                {
                    vcfData += VCF_PARAMETER_PHONE_HOME + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.HomePhone + VCF_PARAMETER_NEW_LINE;
                }
                if (System.String.IsNullOrEmpty(this.HomeMobile) == false)
                {
                    vcfData += VCF_PARAMETER_PHONE_MOBLE + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.HomeMobile + VCF_PARAMETER_NEW_LINE;
                }
                if (System.String.IsNullOrEmpty(this.businessPager) == false)
                {
                    vcfData += VCF_PARAMETER_PHONE_PAGER + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.BusinessPager + VCF_PARAMETER_NEW_LINE;
                }

                if (System.String.IsNullOrEmpty(this.businessFax) == false)
                {
                    vcfData += VCF_PARAMETER_PHONE_WORK_FAX + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.BusinessFax + VCF_PARAMETER_NEW_LINE;
                }

                if (System.String.IsNullOrEmpty(this.HomeFax) == false)
                {
                    vcfData += VCF_PARAMETER_PHONE_HOME_FAX + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.HomeFax + VCF_PARAMETER_NEW_LINE;
                }

                // The work address is written whole as soon as any one of its six parts is set,
                // with the unset parts left as empty components.
                if (System.String.IsNullOrEmpty(this.businessOffice) == false ||
                    System.String.IsNullOrEmpty(this.BusinessStreetAddress) == false ||
                    System.String.IsNullOrEmpty(this.BusinessCity) == false ||
                    System.String.IsNullOrEmpty(this.BusinessProvince) == false ||
                    System.String.IsNullOrEmpty(this.BusinessZipCode) == false ||
                    System.String.IsNullOrEmpty(this.BusinessCountry) == false)
                {
                    vcfData += VCF_PARAMETER_ADDRESS_WORK + VCF_PARAMETER_VALUE_SPLITTER;
                    // This leading separator leaves the first component empty, so office lands in
                    // the second slot and street in the third, giving
                    // ADR;WORK:;Office;Street;City;Province;Zip;Country.
                    vcfData += VCF_PARAMETER_SEPARATOR;
                    vcfData += this.BusinessOffice + VCF_PARAMETER_SEPARATOR + this.BusinessStreetAddress + VCF_PARAMETER_SEPARATOR + this.BusinessCity + VCF_PARAMETER_SEPARATOR + this.BusinessProvince + VCF_PARAMETER_SEPARATOR + this.BusinessZipCode + VCF_PARAMETER_SEPARATOR + this.BusinessCountry + VCF_PARAMETER_NEW_LINE;
                }

                // Any set home part triggers the whole ADR;HOME line.
                if (System.String.IsNullOrEmpty(this.homeAddress) == false ||
                    System.String.IsNullOrEmpty(this.HomeProvince) == false ||
                    System.String.IsNullOrEmpty(this.HomeCity) == false ||
                    System.String.IsNullOrEmpty(this.HomeProvince) == false ||
                    System.String.IsNullOrEmpty(this.HomeZipCode) == false ||
                    System.String.IsNullOrEmpty(this.HomeCountry) == false)
                {
                    vcfData += VCF_PARAMETER_ADDRESS_HOME + VCF_PARAMETER_VALUE_SPLITTER;
                    // Two leading separators leave the first two components empty, so the address
                    // text sits in the third slot; with only city X set, the line reads
                    // ADR;HOME:;;;X;;;.
                    vcfData += VCF_PARAMETER_SEPARATOR;
                    vcfData += VCF_PARAMETER_SEPARATOR;
                    vcfData += this.HomeAddress + VCF_PARAMETER_SEPARATOR + this.HomeCity + VCF_PARAMETER_SEPARATOR + this.HomeProvince + VCF_PARAMETER_SEPARATOR + this.homeZipCode + VCF_PARAMETER_SEPARATOR + this.HomeCountry + VCF_PARAMETER_NEW_LINE;
                }

                // The birthday text is parsed rather than copied; text not readable as a date
                // leaves the BDAY line out.
                // DateTime.TryParse reads the text using the current culture.
                DateTime dtPBirthDay;
                if (System.String.IsNullOrEmpty(this.PersonaBirthDay) == false && DateTime.TryParse(this.PersonaBirthDay, out dtPBirthDay))
                {
                    vcfData += VCF_PARAMETER_BIRTHDAY + VCF_PARAMETER_VALUE_SPLITTER;
                    // Year is an int, but adding it to the string from Month.ToString makes this
                    // string concatenation, not arithmetic; #00 pads month and day to two digits,
                    // so 5 March 1980 becomes 19800305.
                    vcfData += dtPBirthDay.Year + dtPBirthDay.Month.ToString("#00") + dtPBirthDay.Day.ToString("#00") + VCF_PARAMETER_NEW_LINE;
                }
              
                // Only the first list entry is marked PREF.
                if (this.NameEmail.Count > 0)
                {
                    vcfData += VCF_PARAMETER_EMAIL + VCF_PARAMETER_VALUE_SPLITTER;
                    // The literal " ( Default Email ) " marker is cut out wherever it appears.
                    // Nothing else around it is trimmed.
                    vcfData += this.NameEmail[0].Replace(" ( Default Email ) ", "") + VCF_PARAMETER_NEW_LINE;
                }

                // The remaining entries are written in list order, each as its own EMAIL;INTERNET
                // line.
                if (this.NameEmail.Count > 1)
                {
                    for (int i = 1; i < this.NameEmail.Count; i++)
                    {
                        vcfData += VCF_PARAMTETER_OTHER_EMAIL + VCF_PARAMETER_VALUE_SPLITTER;
                        vcfData += this.NameEmail[i].Replace(" ( Default Email ) ", "") + VCF_PARAMETER_NEW_LINE;
                    }
                }

                // REV text is not parsed or reformatted here.
                if (System.String.IsNullOrEmpty(this.GetorSetREV) == false)
                {
                    vcfData += VCF_PARAMETER_REV + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.GetorSetREV + VCF_PARAMETER_NEW_LINE;
                }
                // Only exactly Female and Male, compared case-sensitively, map to 1 and 2; any
                // other non-empty value still writes the X-WAB-GENDER line, with an empty value.
                if (System.String.IsNullOrEmpty(this.PersonalGender) == false)
                {
                    vcfData += VCF_PARAMETER_GENDER + VCF_PARAMETER_VALUE_SPLITTER;
                    string gender = "";
                    if (this.PersonalGender == "Female")
                    {
                        gender = "1";
                    }
                    else if (this.PersonalGender == "Male")
                    {
                        gender = "2";
                    }
                    vcfData += gender + VCF_PARAMETER_NEW_LINE;
                }
                // The home and work web pages go to separate URL lines, home first.
                if (System.String.IsNullOrEmpty(this.homeWebPage) == false)
                {
                    vcfData += VCF_PARAMETER_WEB_HOME + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.HomeWebPage + VCF_PARAMETER_NEW_LINE;
                }

                if (System.String.IsNullOrEmpty(this.businessWebPage) == false)
                {
                    vcfData += VCF_PARAMETER_WEB_WORK + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.BusinessWebPage + VCF_PARAMETER_NEW_LINE;
                }
                // Profession is written as the ROLE line.
                if (System.String.IsNullOrEmpty(this.businessProfession) == false)
                {
                    vcfData += VCF_PARAMETER_ROLE + VCF_PARAMETER_VALUE_SPLITTER;
                    vcfData += this.BusinessProfession + VCF_PARAMETER_NEW_LINE;
                }
                // END:VCARD closes the block with no trailing CRLF.
                vcfData += VCF_END;
            }
            catch(Exception ex)
            {
                // The exception is reported here instead of being rethrown, so callers get the
                // partial text and must not rely on END:VCARD being present.
                Constants.ShowExceptionMessage(ex);
            }
            // vcfData is non-null whenever the first append succeeded, and only a run that
            // completes ends with END:VCARD.
            return vcfData;
        }
        #endregion CreateVCF
    }
}
