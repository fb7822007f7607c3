/*
 * Exposes the fields of one contact item read from a PST file as read-only properties. Each
 * property looks up an integer property id in the bcTableItems dictionary of the EmailStructure
 * passed to the constructor. Every read goes back to the dictionary through GetStringValue,
 * GetNameStringValue or GetDateTimeValue, so nothing is cached and getters can be called in any
 * order. Some getters try a chain of ids and return the first non-empty text. Gender and the two
 * NetMeeting getters parse or map the text. For most getters a missing id yields null rather than
 * an exception.
 */
using System;
using System.Collections.Generic;
using Studio = OutlookRecovery.PST;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Class to fetch and store contacts' properties in variables.
    /// </summary>
    public class PSTContactReader
    {
        /// <summary>
        /// Holds the parsed item whose bcTableItems dictionary every lookup helper reads. It is
        /// public and can be replaced after construction, and later reads then see the new item.
        /// </summary>
        public EmailStructure emailStruct;

        /// <summary>
        /// Nothing is read here, so a null item only shows up when a getter runs. GetStringValue
        /// and GetNameStringValue then catch the failure, report it and return null.
        /// GetDateTimeValue returns null without reporting it.
        /// </summary>
        public PSTContactReader(EmailStructure emailStruct)
        {
            this.emailStruct = emailStruct;
        }

        /// <summary>
        /// Enumeration members and raw hex ids are both cast to int and used as keys of the same
        /// dictionary, so the two styles are interchangeable. The result is the cleaned text, or
        /// null when the id is absent.
        /// </summary>
        public string Account
        {
            get
            {
                string Account = GetStringValue((int)pst_property_Enumeration.PR_ACCOUNT);
                return Account;
            }
        }

        /// <summary>
        /// Goes through GetDateTimeValue, so the value is the string that
        /// StaticPST.GetDateTimeValue produces from the raw table bytes. Any failure during
        /// conversion gives null and shows no message.
        /// </summary>
        public string Anniversary
        {
            get
            {
                string Anniversary = GetDateTimeValue((int)pst_property_Enumeration.PR_WEDDING_ANNIVERSARY);
                return Anniversary;
            }
        }

        public string AssistantName
        {
            get
            {
                string AssistantName = GetStringValue((int)pst_property_Enumeration.PR_ASSISTANT);
                return AssistantName;
            }
        }

        public string AssistantTelephoneNumber
        {
            get
            {
                string AssistantTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_ASSISTANT_TELEPHONE_NUMBER);
                return AssistantTelephoneNumber;
            }
        }

        /// <summary>
        /// Raw ids such as this one have no enumeration member. Keep the literal exactly as
        /// written, because a different number quietly reads another field or returns null.
        /// </summary>
        public string BillingInformation
        {
            get
            {
                string BillingInformation = GetStringValue(0x8535);
                return BillingInformation;
            }
        }

        /// <summary>
        /// Returns null both when the id is absent and when conversion throws, so callers cannot
        /// tell the two cases apart.
        /// </summary>
        public string Birthday
        {
            get
            {
                return GetDateTimeValue((int)pst_property_Enumeration.PR_BIRTHDAY);
            }
        }

        /// <summary>
        /// Read through the text path like any short field. No length limit or formatting is
        /// applied here.
        /// </summary>
        public string Body
        {
            get
            {
                string Body = GetStringValue(0x9100);
                return Body;
            }
        }

        /// <summary>
        /// Combines two lookups with a fallback rather than reading a single id.
        /// </summary>
        public string BusinessFullAddress
        {
            get
            {
                string BusinessFullAddress = GetStringValue((int)pst_property_Enumeration.PR_POSTAL_ADDRESS);

                // The fallback to raw id 0x8028 runs only when the postal address is null or
                // empty. For example, a postal address of "" with 0x8028 holding text returns that
                // text. If both are empty, the second lookup's null or "" is returned.
                if (string.IsNullOrEmpty(BusinessFullAddress))
                    BusinessFullAddress = GetStringValue(0x8028);

                return BusinessFullAddress;
            }
        }

        public string Business2TelephoneNumber
        {
            get
            {
                string Business2TelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_BUSINESS2_TELEPHONE_NUMBER);
                return Business2TelephoneNumber;
            }
        }

        public string BusinessAddress
        {
            get
            {
                string BusinessAddress = GetStringValue(0x801B);
                return BusinessAddress;
            }
        }

        /// <summary>
        /// The business address parts read separate raw ids and are never combined here. An address
        /// with only some parts stored returns null for the missing ones.
        /// </summary>
        public string BusinessAddressCity
        {
            get
            {
                string BusinessAddressCity = GetStringValue(0x8046);
                return BusinessAddressCity;
            }
        }

        public string BusinessAddressCountry
        {
            get
            {
                string BusinessAddressCountry = GetStringValue(0x8049);
                return BusinessAddressCountry;
            }
        }

        public string BusinessAddressPostalCode
        {
            get
            {
                string BusinessAddressPostalCode = GetStringValue(0x8048);
                return BusinessAddressPostalCode;
            }
        }

        public string BusinessAddressPostOfficeBox
        {
            get
            {
                string BusinessAddressPostOfficeBox = GetStringValue(0x804A);
                return BusinessAddressPostOfficeBox;
            }
        }

        public string BusinessAddressState
        {
            get
            {
                string BusinessAddressState = GetStringValue(0x8047);
                return BusinessAddressState;
            }
        }

        public string BusinessAddressStreet
        {
            get
            {
                string BusinessAddressStreet = GetStringValue(0x8045);
                return BusinessAddressStreet;
            }
        }

        public string BusinessFaxNumber
        {
            get
            {
                string BusinessFaxNumber = GetStringValue(0x3A24);
                return BusinessFaxNumber;
            }
        }

        public string BusinessHomePage
        {
            get
            {
                string BusinessHomePage = GetStringValue(0x3A51);
                return BusinessHomePage;
            }
        }

        public string BusinessTelephoneNumber
        {
            get
            {
                string BusinessTelephoneNumber = GetStringValue(0x3A08);
                return BusinessTelephoneNumber;
            }
        }

        public string CallbackTelephoneNumber
        {
            get
            {
                // Members with and without the _W suffix are used side by side. Here they differ
                // only in the integer key they supply.
                string CallbackTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_CALLBACK_TELEPHONE_NUMBER_W);
                return CallbackTelephoneNumber;
            }
        }

        public string CarTelephoneNumber
        {
            get
            {
                string CarTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_CAR_TELEPHONE_NUMBER);
                return CarTelephoneNumber;
            }
        }

        /// <summary>
        /// Returned as the single string stored in the table. No splitting into separate categories
        /// happens here.
        /// </summary>
        public string Categories
        {
            get
            {
                string Categories = GetStringValue(0x9001);
                return Categories;
            }
        }

        /// <summary>
        /// Returned as stored text. No list parsing is done, even if the item holds several values.
        /// </summary>
        public string Children
        {
            get
            {
                string Children = GetStringValue(0x800C);
                return Children;
            }
        }

        public string Companies
        {
            get
            {
                string Companies = GetStringValue(0x853B);
                return Companies;
            }
        }

        /// <summary>
        /// These display-format strings are read as stored, not built from the name parts. They can
        /// therefore differ from FirstName or LastName when the stored item differs.
        /// </summary>
        public string CompanyAndFullName
        {
            get
            {
                string CompanyAndFullName = GetStringValue(0x8018);
                return CompanyAndFullName;
            }
        }

        public string CompanyLastFirstNoSpace
        {
            get
            {
                string CompanyLastFirstNoSpace = GetStringValue(0x8032);
                return CompanyLastFirstNoSpace;
            }
        }

        public string CompanyLastFirstSpaceOnly
        {
            get
            {
                string CompanyLastFirstSpaceOnly = GetStringValue(0x8033);
                return CompanyLastFirstSpaceOnly;
            }
        }

        public string CompanyMainTelephoneNumber
        {
            get
            {
                string CompanyMainTelephoneNumber = GetStringValue(0x3A57);
                return CompanyMainTelephoneNumber;
            }
        }

        public string CompanyName
        {
            get
            {
                string CompanyName = GetStringValue((int)pst_property_Enumeration.PR_COMPANY_NAME_W);
                return CompanyName;
            }
        }

        public string ComputerNetworkName
        {
            get
            {
                string ComputerNetworkName = GetStringValue((int)pst_property_Enumeration.PR_COMPUTER_NETWORK_NAME_W);
                return ComputerNetworkName;
            }
        }

        /// <summary>
        /// Decoded by the same text path as other fields, so the result depends on how
        /// TableItemName.GetTableItemName renders the entry's stored data type.
        /// </summary>
        public string ConversationIndex
        {
            get
            {
                string ConversationIndex = GetStringValue(0xFAC0);
                return ConversationIndex;
            }
        }

        public string ConversationTopic
        {
            get
            {
                string ConversationTopic = GetStringValue((int)pst_property_Enumeration.PR_CONVERSATION_TOPIC_W);
                return ConversationTopic;
            }
        }

        /// <summary>
        /// Uses the date path, so the value is a formatted string or null, never a DateTime.
        /// </summary>
        public string CreationTime
        {
            get
            {
                return GetDateTimeValue((int)pst_property_Enumeration.PidTagCreationTime);
            }
        }

        public string CustomerID
        {
            get
            {
                string CustomerID = GetStringValue((int)pst_property_Enumeration.PR_CUSTOMER_ID);
                return CustomerID;
            }
        }

        public string Department
        {
            get
            {
                string Department = GetStringValue((int)pst_property_Enumeration.PR_DEPARTMENT_NAME_W);
                return Department;
            }
        }

        /// <summary>
        /// Tries up to four raw ids in a fixed order and returns the first value that is neither
        /// null nor empty.
        /// </summary>
        public string Email1Address
        {
            get
            {
                // This is the first choice. The chain moves on only when the value is null or
                // empty, so any non-empty text stops it.
                string Email1Address = GetStringValue(0x804B);

                if (!string.IsNullOrEmpty(Email1Address))
                {
                    return Email1Address;
                }
                else
                {
                    // Read only when 0x804B gave nothing. For example, if 0x804B is missing and
                    // 0x8045 holds text, that text is returned and 0x8014 and 0x8046 are never
                    // read.
                    Email1Address = GetStringValue(0x8045);

                    if (!string.IsNullOrEmpty(Email1Address))
                    {
                        return Email1Address;
                    }
                    else
                    {
                        // Third try, reached only when both earlier ids are missing or empty.
                        Email1Address = GetStringValue(0x8014);

                        if (!string.IsNullOrEmpty(Email1Address))
                        {
                            return Email1Address;
                        }
                        else
                        {
                            // Last id in the chain.
                            Email1Address = GetStringValue(0x8046);

                            // When every id is missing or empty, the caller gets the last lookup's
                            // value: null if 0x8046 is absent, or an empty string if it holds
                            // empty text.
                            if (!string.IsNullOrEmpty(Email1Address))
                            {
                                return Email1Address;
                            }
                            else
                                return Email1Address;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returned as decoded text. The type is not checked against the address returned by
        /// Email1Address.
        /// </summary>
        public string Email1AddressType
        {
            get
            {
                string Email1AddressType = GetStringValue(0x8082);

                return Email1AddressType;
            }
        }

        public string DisplayAs
        {
            get
            {
                string DisplayAs = GetStringValue(0x8048);
                return DisplayAs;
            }
        }

        /// <summary>
        /// Read as decoded text like any other field. No parsing of the entry id happens here.
        /// </summary>
        public string Email1EntryID
        {
            get
            {
                string Email1EntryID = GetStringValue(0x8085);

                return Email1EntryID;
            }
        }

        /// <summary>
        /// Same first-non-empty rule as Email1Address, but over three raw ids: 0x800E, then 0x8013,
        /// then 0x8046.
        /// </summary>
        public string Email2Address
        {
            get
            {
                string Email2Address = GetStringValue(0x800E);

                if (!string.IsNullOrEmpty(Email2Address))
                {
                    return Email2Address;
                }
                else
                {
                    // Reached only when 0x800E is null or empty.
                    Email2Address = GetStringValue(0x8013);

                    if (!string.IsNullOrEmpty(Email2Address))
                    {
                        return Email2Address;
                    }
                    else
                    {
                        // Final fallback. If it is also empty, its own null or empty result is
                        // returned unchanged.
                        Email2Address = GetStringValue(0x8046);

                        if (!string.IsNullOrEmpty(Email2Address))
                        {
                            return Email2Address;
                        }
                        else
                            return Email2Address;
                    }
                }
            }
        }

        public string Email2AddressType
        {
            get
            {
                string Email2AddressType = GetStringValue(0x8092);
                return Email2AddressType;
            }
        }

        public string Email2DisplayName
        {
            get
            {
                string Email2DisplayName = GetStringValue(0x803D);

                return Email2DisplayName;
            }
        }

        public string Email2EntryID
        {
            get
            {
                string Email2EntryID = GetStringValue(0x8095);

                return Email2EntryID;
            }
        }

        /// <summary>
        /// Shorter chain of two ids: 0x8010, then 0x8012. If both are empty, the second lookup's
        /// null or empty string is returned.
        /// </summary>
        public string Email3Address
        {
            get
            {
                string Email3Address = GetStringValue(0x8010);

                if (!string.IsNullOrEmpty(Email3Address))
                {
                    return Email3Address;
                }
                else
                {
                    // Read only when 0x8010 gave null or empty text.
                    Email3Address = GetStringValue(0x8012);

                    if (!string.IsNullOrEmpty(Email3Address))
                    {
                        return Email3Address;
                    }
                    else
                        return Email3Address;
                }
            }
        }

        public string Email3AddressType
        {
            get
            {
                string Email3AddressType = GetStringValue(0x80A2);
                return Email3AddressType;
            }
        }

        public string Email3DisplayName
        {
            get
            {
                string Email3DisplayName = GetStringValue(0x8041);

                return Email3DisplayName;
            }
        }

        public string Email3EntryID
        {
            get
            {
                string Email3EntryID = GetStringValue(0x80A5);

                return Email3EntryID;
            }
        }

        public string FileAs
        {
            get
            {
                string FileAs = GetStringValue(0x8016);
                return FileAs;
            }
        }

        /// <summary>
        /// Uses GetNameStringValue, which returns the decoded text without running it through
        /// Constants._ClearUnwantedString as most other getters do.
        /// </summary>
        public string FirstName
        {
            get
            {
                string FirstName = GetNameStringValue((int)pst_property_Enumeration.PR_GIVEN_NAME_W);
                return FirstName;
            }
        }

        public string FTPSite
        {
            get
            {
                string FTPSite = GetStringValue((int)pst_property_Enumeration.PR_FTP_SITE_W);
                return FTPSite;
            }
        }

        /// <summary>
        /// Name helper as well, so the display name keeps its decoded text unmodified.
        /// </summary>
        public string FullName
        {
            get
            {
                string FullName = GetNameStringValue((int)pst_property_Enumeration.PR_DISPLAY_NAME_W);
                return FullName;
            }
        }

        public string FullNameAndCompany
        {
            get
            {
                string FullNameAndCompany = GetStringValue(0x8019);
                return FullNameAndCompany;
            }
        }

        /// <summary>
        /// Compares the decoded text, not a number. Only exactly "1" maps to female and exactly "2"
        /// to male. Null, empty or any other text, including "0", gives olUnspecified.
        /// </summary>
        public Outlook.OlGender Gender
        {
            get
            {
                string _gender = GetStringValue((int)pst_property_Enumeration.PR_GENDER);

                if (_gender == "1")
                    return Outlook.OlGender.olFemale;
                else if (_gender == "2")
                    return Outlook.OlGender.olMale;
                else
                    return Outlook.OlGender.olUnspecified;
            }
        }

        public string GovernmentIDNumber
        {
            get
            {
                string GovernmentIDNumber = GetStringValue((int)pst_property_Enumeration.PR_GOVERNMENT_ID_NUMBER_W);
                return GovernmentIDNumber;
            }
        }

        //Hobbies
        public string Hobby
        {
            get
            {
                string Hobby = GetStringValue((int)pst_property_Enumeration.PR_HOBBIES_W);
                return Hobby;
            }
        }

        /// <summary>
        /// Reads a single raw id with no fallback, unlike BusinessFullAddress.
        /// </summary>
        public string HomeFullAddress
        {
            get
            {
                string HomeFullAddress = GetStringValue(0x8027);
                return HomeFullAddress;
            }
        }

        public string Home2TelephoneNumber
        {
            get
            {
                string Home2TelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_HOME2_TELEPHONE_NUMBER);
                return Home2TelephoneNumber;
            }
        }

        public string HomeAddress
        {
            get
            {
                string HomeAddress = GetStringValue(0x8027);
                return HomeAddress;
            }
        }

        /// <summary>
        /// The home address parts come from enumeration members. Each is independent, and a missing
        /// part is null.
        /// </summary>
        public string HomeAddressCity
        {
            get
            {
                string HomeAddressCity = GetStringValue((int)pst_property_Enumeration.PR_HOME_ADDRESS_CITY_W);
                return HomeAddressCity;
            }
        }

        public string HomeAddressCountry
        {
            get
            {
                string HomeAddressCountry = GetStringValue((int)pst_property_Enumeration.PR_HOME_ADDRESS_COUNTRY_W);
                return HomeAddressCountry;
            }
        }

        public string HomeAddressPostalCode
        {
            get
            {
                string HomeAddressPostalCode = GetStringValue((int)pst_property_Enumeration.PR_HOME_ADDRESS_POSTAL_CODE_W);
                return HomeAddressPostalCode;
            }
        }

        public string HomeAddressPostOfficeBox
        {
            get
            {
                string HomeAddressPostOfficeBox = GetStringValue((int)pst_property_Enumeration.PR_HOME_ADDRESS_POST_OFFICE_BOX_W);
                return HomeAddressPostOfficeBox;
            }
        }

        public string HomeAddressState
        {
            get
            {
                string HomeAddressState = GetStringValue((int)pst_property_Enumeration.PR_HOME_ADDRESS_STATE_OR_PROVINCE_W);
                return HomeAddressState;
            }
        }

        public string HomeAddressStreet
        {
            get
            {
                string HomeAddressStreet = GetStringValue((int)pst_property_Enumeration.PR_HOME_ADDRESS_STREET_W);
                return HomeAddressStreet;
            }
        }

        public string HomeFaxNumber
        {
            get
            {
                string HomeFaxNumber = GetStringValue((int)pst_property_Enumeration.PR_HOME_FAX_NUMBER);
                return HomeFaxNumber;
            }
        }

        public string HomeTelephoneNumber
        {
            get
            {
                string HomeTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_HOME_TELEPHONE_NUMBER_W);
                return HomeTelephoneNumber;
            }
        }

        /// <summary>
        /// Read as plain text, with no protocol prefix handling such as the NetMeeting getters
        /// apply.
        /// </summary>
        public string IMAddress
        {
            get
            {
                string IMAddress = GetStringValue(0x8020);
                return IMAddress;
            }
        }

        public string Initials
        {
            get
            {
                string Initials = GetStringValue((int)pst_property_Enumeration.PR_INITIALS_W);
                return Initials;
            }
        }

        public string InternetFreeBusyAddress
        {
            get
            {
                string InternetFreeBusyAddress = GetStringValue(0x8023);
                return InternetFreeBusyAddress;
            }
        }

        public string ISDNNumber
        {
            get
            {
                string ISDNNumber = GetStringValue((int)pst_property_Enumeration.PR_ISDN_NUMBER_W);
                return ISDNNumber;
            }
        }

        public string JobTitle
        {
            get
            {
                string JobTitle = GetStringValue((int)pst_property_Enumeration.PR_TITLE_W);
                return JobTitle;
            }
        }

        public string Language
        {
            get
            {
                string Language = GetStringValue((int)pst_property_Enumeration.PR_LANGUAGE_W);
                return Language;
            }
        }

        /// <summary>
        /// This group of last-first display formats reads consecutive raw ids. Each value is
        /// returned exactly as stored.
        /// </summary>
        public string LastFirstAndSuffix
        {
            get
            {
                string LastFirstAndSuffix = GetStringValue(0x8036);
                return LastFirstAndSuffix;
            }
        }

        public string LastFirstNoSpace
        {
            get
            {
                string LastFirstNoSpace = GetStringValue(0x8030);
                return LastFirstNoSpace;
            }
        }

        public string LastFirstNoSpaceAndSuffix
        {
            get
            {
                string LastFirstNoSpaceAndSuffix = GetStringValue(0x8038);
                return LastFirstNoSpaceAndSuffix;
            }
        }

        public string LastFirstNoSpaceCompany
        {
            get
            {
                string LastFirstNoSpaceCompany = GetStringValue(0x8034);
                return LastFirstNoSpaceCompany;
            }
        }

        public string LastFirstSpaceOnly
        {
            get
            {
                string LastFirstSpaceOnly = GetStringValue(0x8031);
                return LastFirstSpaceOnly;
            }
        }

        public string LastFirstSpaceOnlyCompany
        {
            get
            {
                string LastFirstSpaceOnlyCompany = GetStringValue(0x8035);
                return LastFirstSpaceOnlyCompany;
            }
        }

        /// <summary>
        /// Name helper, so no cleaning pass is applied.
        /// </summary>
        public string LastName
        {
            get
            {
                string LastName = GetNameStringValue((int)pst_property_Enumeration.PR_SURNAME_W);
                return LastName;
            }
        }

        public string LastNameAndFirstName
        {
            get
            {
                // Pairs a raw id with the name helper, so this combined name is also left
                // uncleaned.
                string LastNameAndFirstName = GetNameStringValue(0x8017);
                return LastNameAndFirstName;
            }
        }

        /// <summary>
        /// Reads the same enumeration id that BusinessFullAddress tries first, but without its
        /// fallback. The two differ only when that id is null or empty.
        /// </summary>
        public string MailingAddress
        {
            get
            {
                string MailingAddress = GetStringValue((int)pst_property_Enumeration.PR_POSTAL_ADDRESS);
                return MailingAddress;
            }
        }

        /// <summary>
        /// The mailing address parts use raw ids below 0x8000. Each part is returned on its own.
        /// </summary>
        public string MailingAddressCity
        {
            get
            {
                string MailingAddressCity = GetStringValue(0x3A27);
                return MailingAddressCity;
            }
        }

        public string MailingAddressCountry
        {
            get
            {
                string MailingAddressCountry = GetStringValue(0x3A26);
                return MailingAddressCountry;
            }
        }

        public string MailingAddressPostalCode
        {
            get
            {
                string MailingAddressPostalCode = GetStringValue(0x3A2A);
                return MailingAddressPostalCode;
            }
        }

        public string MailingAddressPostOfficeBox
        {
            get
            {
                string MailingAddressPostOfficeBox = GetStringValue(0x3A2B);
                return MailingAddressPostOfficeBox;
            }
        }

        public string MailingAddressState
        {
            get
            {
                string MailingAddressState = GetStringValue(0x3A28);
                return MailingAddressState;
            }
        }

        public string MailingAddressStreet
        {
            get
            {
                string MailingAddressStreet = GetStringValue(0x3A29);
                return MailingAddressStreet;
            }
        }

        public string ManagerName
        {
            get
            {
                string ManagerName = GetNameStringValue((int)pst_property_Enumeration.PR_MANAGER_NAME_W);
                return ManagerName;
            }
        }

        /// <summary>
        /// Returned as stored. Nothing in this class checks that the item really is a contact
        /// before its fields are read.
        /// </summary>
        public string MessageClass
        {
            get
            {
                string MessageClass = GetStringValue((int)pst_property_Enumeration.PR_MESSAGE_CLASS_W);
                return MessageClass;
            }
        }

        public string MiddleName
        {
            get
            {
                // Name helper, so the value keeps its decoded text unmodified.
                string MiddleName = GetNameStringValue((int)pst_property_Enumeration.PR_MIDDLE_NAME_W);
                return MiddleName;
            }
        }

        public string Mileage
        {
            get
            {
                string Mileage = GetStringValue(0x8534);
                return Mileage;
            }
        }

        public string MobileTelephoneNumber
        {
            get
            {
                string MobileTelephoneNumber = GetStringValue(0x3A1C);
                return MobileTelephoneNumber;
            }
        }

        public string NetMeetingAlias
        {
            get
            {
                string NetMeetingAlias = GetStringValue(0x805E);

                if (!string.IsNullOrEmpty(NetMeetingAlias))
                {
                    if (NetMeetingAlias.Contains("callto://"))
                    {
                        // Replace removes every occurrence of the prefix, not only a leading one.
                        NetMeetingAlias = NetMeetingAlias.Replace("callto://", "");

                        if (NetMeetingAlias.Contains("/"))
                        {
                            string[] str = NetMeetingAlias.Split('/');

                            // Always true once the text contains '/', since Split then yields at
                            // least two parts. For srv/a/b only a is returned and b is dropped.
                            if (str.Length > 1)
                            {
                                return str[1];
                            }
                        }
                    }
                }
                return "";
            }
        }

        public string NetMeetingServer
        {
            get
            {
                string NetMeetingAlias;
                string[] str;

                try
                {
                    NetMeetingAlias = GetStringValue(0x805E);

                    if (!string.IsNullOrEmpty(NetMeetingAlias))
                    {
                        if (NetMeetingAlias.Contains("callto://"))
                        {
                            NetMeetingAlias = NetMeetingAlias.Replace("callto://", "");

                            if (NetMeetingAlias.Contains("/"))
                            {
                                str = NetMeetingAlias.Split('/');
                                return str[0];
                            }
                        }
                    }
                    return "";
                }
                catch (Exception ex)
                {
                    // Reports any exception raised while parsing, then falls through to return an
                    // empty string, so this getter never throws.
                    Constants.ShowExceptionMessage(ex);
                }
                return "";
            }
        }

        public string NickName
        {
            get
            {
                // Name helper on a raw id, so the value is not cleaned.
                string NickName = GetNameStringValue(0x3A4F);
                return NickName;
            }
        }

        /// <summary>
        /// Reads 0x1000 first and falls back to 0x6619 only when it is null or empty. If both are
        /// empty, the second lookup's result is returned.
        /// </summary>
        public string Notes
        {
            get
            {
                string Notes = GetStringValue(0x1000);

                if (string.IsNullOrEmpty(Notes))
                    Notes = GetStringValue(0x6619);

                return Notes;
            }
        }

        public string OfficeLocation
        {
            get
            {
                string OfficeLocation = GetStringValue((int)pst_property_Enumeration.PR_OFFICE_LOCATION_W);
                return OfficeLocation;
            }
        }

        public string OrganizationalIDNumber
        {
            get
            {
                string OrganizationalIDNumber = GetStringValue((int)pst_property_Enumeration.PR_ORGANIZATIONAL_ID_NUMBER_W);
                return OrganizationalIDNumber;
            }
        }

        /// <summary>
        /// Reads a single raw id and returns it as stored.
        /// </summary>
        public string OtherFullAddress
        {
            get
            {
                string OtherFullAddress = GetStringValue(0x8029);
                return OtherFullAddress;
            }
        }

        public string OtherAddress
        {
            get
            {
                string OtherAddress = GetStringValue(0x801C);
                return OtherAddress;
            }
        }

        /// <summary>
        /// The other-address parts come from enumeration members, each independent and null when
        /// absent.
        /// </summary>
        public string OtherAddressCity
        {
            get
            {
                string OtherAddressCity = GetStringValue((int)pst_property_Enumeration.PR_OTHER_ADDRESS_CITY_W);
                return OtherAddressCity;
            }
        }

        public string OtherAddressCountry
        {
            get
            {
                string OtherAddressCountry = GetStringValue((int)pst_property_Enumeration.PR_OTHER_ADDRESS_COUNTRY_W);
                return OtherAddressCountry;
            }
        }

        public string OtherAddressPostalCode
        {
            get
            {
                string OtherAddressPostalCode = GetStringValue((int)pst_property_Enumeration.PR_OTHER_ADDRESS_POSTAL_CODE_W);
                return OtherAddressPostalCode;
            }
        }

        public string OtherAddressPostOfficeBox
        {
            get
            {
                string OtherAddressPostOfficeBox = GetStringValue((int)pst_property_Enumeration.PR_OTHER_ADDRESS_POST_OFFICE_BOX_W);
                return OtherAddressPostOfficeBox;
            }
        }

        public string OtherAddressState
        {
            get
            {
                string OtherAddressState = GetStringValue((int)pst_property_Enumeration.PR_OTHER_ADDRESS_STATE_OR_PROVINCE_W);
                return OtherAddressState;
            }
        }

        public string OtherAddressStreet
        {
            get
            {
                string OtherAddressStreet = GetStringValue((int)pst_property_Enumeration.PR_OTHER_ADDRESS_STREET_W);
                return OtherAddressStreet;
            }
        }

        public string OtherFaxNumber
        {
            get
            {
                string OtherFaxNumber = GetStringValue(0x3A23);
                return OtherFaxNumber;
            }
        }

        public string OtherTelephoneNumber
        {
            get
            {
                string OtherTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_OTHER_TELEPHONE_NUMBER_W);
                return OtherTelephoneNumber;
            }
        }

        public string PagerNumber
        {
            get
            {
                string PagerNumber = GetStringValue((int)pst_property_Enumeration.PR_PAGER_TELEPHONE_NUMBER_W);
                return PagerNumber;
            }
        }

        public string PersonalHomePage
        {
            get
            {
                string PersonalHomePage = GetStringValue((int)pst_property_Enumeration.PR_PERSONAL_HOME_PAGE_W);
                return PersonalHomePage;
            }
        }

        /// <summary>
        /// Text as stored. No number formatting or validation happens here.
        /// </summary>
        public string PrimaryTelephoneNumber
        {
            get
            {
                string PrimaryTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_PRIMARY_TELEPHONE_NUMBER_W);
                return PrimaryTelephoneNumber;
            }
        }

        public string Profession
        {
            get
            {
                string Profession = GetStringValue((int)pst_property_Enumeration.PR_PROFESSION_W);
                return Profession;
            }
        }

        public string RadioTelephoneNumber
        {
            get
            {
                string RadioTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_RADIO_TELEPHONE_NUMBER);
                return RadioTelephoneNumber;
            }
        }

        public string ReferredBy
        {
            get
            {
                string ReferredBy = GetStringValue((int)pst_property_Enumeration.PR_REFERRED_BY_NAME_W);
                return ReferredBy;
            }
        }

        public string Spouse
        {
            get
            {
                string Spouse = GetStringValue((int)pst_property_Enumeration.PR_SPOUSE_NAME_W);
                return Spouse;
            }
        }

        /// <summary>
        /// The subject is returned cleaned, like most text fields, unlike the name getters.
        /// </summary>
        public string Subject
        {
            get
            {
                string Subject = GetStringValue((int)pst_property_Enumeration.PR_SUBJECT_W);
                return Subject;
            }
        }

        public string Suffix
        {
            get
            {
                string Suffix = GetStringValue((int)pst_property_Enumeration.PR_GENERATION_W);
                return Suffix;
            }
        }

        public string TelexNumber
        {
            get
            {
                string TelexNumber = GetStringValue((int)pst_property_Enumeration.PR_TELEX_NUMBER);
                return TelexNumber;
            }
        }

        /// <summary>
        /// Reads the display-name prefix member. JobTitle reads a different member, so the two
        /// return separate values.
        /// </summary>
        public string Title
        {
            get
            {
                string Title = GetStringValue((int)pst_property_Enumeration.PR_DISPLAY_NAME_PREFIX);
                return Title;
            }
        }

        public string TTYTDDTelephoneNumber
        {
            get
            {
                string TTYTDDTelephoneNumber = GetStringValue((int)pst_property_Enumeration.PR_TTYTDD_PHONE_NUMBER_W);
                return TTYTDDTelephoneNumber;
            }
        }

        /// <summary>
        /// The four user fields read consecutive raw ids, 0x804F to 0x8052, and return each as
        /// stored.
        /// </summary>
        public string User1
        {
            get
            {
                string User1 = GetStringValue(0x804F);
                return User1;
            }
        }

        public string User2
        {
            get
            {
                string User2 = GetStringValue(0x8050);
                return User2;
            }
        }

        public string User3
        {
            get
            {
                string User3 = GetStringValue(0x8051);
                return User3;
            }
        }

        public string User4
        {
            get
            {
                string User4 = GetStringValue(0x8052);
                return User4;
            }
        }

        public string UserCertificate
        {
            get
            {
                string UserCertificate = GetStringValue(0x8016);
                return UserCertificate;
            }
        }

        public string WebPage
        {
            get
            {
                // Tries the business home page member first.
                string WebPage = GetStringValue((int)pst_property_Enumeration.PR_BUSINESS_HOME_PAGE_W);

                // Falls back to raw id 0x8038 only when the first value is null or empty.
                if (string.IsNullOrEmpty(WebPage))
                    WebPage = GetStringValue(0x8038);

                return WebPage;
            }
        }

        /// <summary>
        /// The Yomi getters read raw ids 0x802C to 0x802E through the cleaning path, not the name
        /// helper.
        /// </summary>
        public string YomiCompanyName
        {
            get
            {
                string YomiCompanyName = GetStringValue(0x802E);
                return YomiCompanyName;
            }
        }

        public string YomiFirstName
        {
            get
            {
                string YomiFirstName = GetStringValue(0x802C);
                return YomiFirstName;
            }
        }

        public string YomiLastName
        {
            get
            {
                string YomiLastName = GetStringValue(0x802D);
                return YomiLastName;
            }
        }

        private string GetEmailItem(int identifier)
        {
            _BC_LeafTableEntries bcLeaftableItems;
            try
            {
                bcLeaftableItems = new _BC_LeafTableEntries();

                if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaftableItems))
                {
                    string itemMessageClass = TableItemName.GetTableItemName(bcLeaftableItems.tableData, bcLeaftableItems.itemDataType);
                    return Constants._ClearUnwantedString(itemMessageClass);
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return null;
        }

        /// <summary>
        /// Public, unlike the other helpers. It converts the entry's tableData with
        /// StaticPST.GetDateTimeValue. The empty catch swallows every exception, including one from
        /// a null emailStruct, so a failure looks the same as a missing id.
        /// </summary>
        public string GetDateTimeValue(int identifier)
        {
            try
            {
                if (emailStruct.bcTableItems.ContainsKey(identifier))
                {
                    _BC_LeafTableEntries bcLeaftableItems = new _BC_LeafTableEntries();

                    if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaftableItems))
                    {
                        return StaticPST.GetDateTimeValue(bcLeaftableItems.tableData);
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Central lookup used by most getters. It finds the leaf entry for the id and decodes its
        /// tableData according to itemDataType through TableItemName.GetTableItemName. It then
        /// passes the text through Constants._ClearUnwantedString.
        /// </summary>
        private string GetStringValue(int identifier)
        {
            _BC_LeafTableEntries bcLeaftableItems;

            try
            {
                bcLeaftableItems = new _BC_LeafTableEntries();

                // When the id is absent the method falls through and returns null. No message is
                // shown for that case.
                if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaftableItems))
                {
                    string itemMessageClass = TableItemName.GetTableItemName(bcLeaftableItems.tableData, bcLeaftableItems.itemDataType);
                    return Constants._ClearUnwantedString(itemMessageClass);
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown through Constants.ShowExceptionMessage and null is
                // returned, so a getter never throws from here.
                Constants.ShowExceptionMessage(ex);
            }
            return null;
        }

        /// <summary>
        /// Same lookup and error handling as GetStringValue, but returns the decoded text without
        /// the Constants._ClearUnwantedString pass. The name getters and NickName use it.
        /// </summary>
        private string GetNameStringValue(int identifier)
        {
            try
            {
                _BC_LeafTableEntries bcLeaftableItems = new _BC_LeafTableEntries();

                if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaftableItems))
                {
                    string itemMessageClass = TableItemName.GetTableItemName(bcLeaftableItems.tableData, bcLeaftableItems.itemDataType);
                    return itemMessageClass;
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return null;
        }

        private int GetIntegerValue(int identifier)
        {
            _BC_LeafTableEntries bcLeaftableItems;

            try
            {
                bcLeaftableItems = new _BC_LeafTableEntries();

                if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaftableItems))
                {
                    return bcLeaftableItems.itemEntryValue;
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return 0;
        }

        private void TestingValues()
        {
            List<int> keyList = new List<int>(emailStruct.bcTableItems.Keys);

            for (int i = 0; i < keyList.Count; i++)
            {
                _BC_LeafTableEntries bcEntryItem = new _BC_LeafTableEntries();

                if (emailStruct.bcTableItems.TryGetValue(keyList[i], out bcEntryItem))
                {
                    string x = GetStringValue(keyList[i]);
                    if (bcEntryItem.tableData != null)
                    {
                        if (bcEntryItem.tableData.Length == 8)
                        {
                        }
                    }
                    if (bcEntryItem.itemIdentifier == 3)
                    {
                    }
                }
            }
        }
    }
}
