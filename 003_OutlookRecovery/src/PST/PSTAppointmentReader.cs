/*
 * Builds appointment fields for display and for saving from one item's property table,
 * emailStruct.bcTableItems, keyed by property identifier. Helpers read an entry as date text,
 * cleaned text or its inline integer, and return "" or 0 when the property is missing. Most
 * getters try several identifiers in a fixed order and take the first usable value. Start and end
 * dates share state: GetAppointmentStartDate stores the matching end in _endDate, and
 * GetAppointmentEndDate runs the start search itself when nothing is stored yet. The GUI getters
 * turn the raw label, busy status and reminder numbers into display text, while the Saving getters
 * return the raw number or the Outlook interop OlBusyStatus value.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookRecovery.PST
{
    public class PSTAppointmentReader
    {
        /// <summary>
        /// Source of every value here; its bcTableItems dictionary maps property identifiers to
        /// table entries.
        /// </summary>
        private EmailStructure emailStruct;

        /// <summary>
        /// End date text paired with the start date found by GetAppointmentStartDate. A later start
        /// read that finds no valid pair leaves any earlier value in place.
        /// </summary>
        public string _endDate;

        public PSTAppointmentReader(EmailStructure emailStruct)
        {
            this.emailStruct = emailStruct;
        }

        public string GetAppointmentSubject
        {
            get
            {
                // Subject text from identifier 0x0070, or empty when it is missing.
                return GetStringValue(0x0070);
            }
        }

        public string GetAppointmentLocation
        {
            get
            {
                // Returns the longest of four candidate strings, and on equal lengths the earlier
                // identifier wins. Example: 0x8023 gives "Room 1" and 0x800E gives "Room 12", so
                // "Room 12" is returned.
                string getLocation = null;

                getLocation = GetStringValue(0x8023);

                string location = GetStringValue(0x802C);
                if (location.Length > getLocation.Length)
                {
                    getLocation = location;
                }
                location = GetStringValue(0x800E);
                if (location.Length > getLocation.Length)
                {
                    getLocation = location;
                }

                location = GetStringValue(0x8016);
                if (location.Length > getLocation.Length)
                {
                    getLocation = location;
                }

                return getLocation;
            }
        }

        /// <summary>
        /// Tries pairs of start and end identifiers in order and takes the first pair where both
        /// are present and start is before end. Reading this property also sets _endDate, which
        /// GetAppointmentEndDate reads.
        /// </summary>
        public string GetAppointmentStartDate
        {
            get
            {
                // Both strings come from GetDateTimeValue, so an absent or non-8-byte value gives
                // "" and this pair is skipped.
                string startDate = GetDateTimeValue(0x0060);
                string endDate = GetDateTimeValue(0x0061);

                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    // The comparison uses parsed DateTime values with a strict less-than, so a
                    // pair whose start equals its end is rejected and the next pair is tried.
                    // DateTime.Parse has no try around it here, so a string it cannot read throws
                    // out of the getter.
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }

                startDate = GetDateTimeValue(0x8006);
                endDate = GetDateTimeValue(0x8007);
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }

                startDate = GetDateTimeValue(0x800B);
                endDate = GetDateTimeValue(0x800C);
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }

                startDate = GetDateTimeValue(0x801C);
                endDate = GetDateTimeValue(0x801D);
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }

                // In this pair and the next one, the start is read from the higher identifier and
                // the end from the lower one.
                startDate = GetDateTimeValue(0x8024);
                endDate = GetDateTimeValue(0x8023);
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }

                startDate = GetDateTimeValue(0x8026);
                endDate = GetDateTimeValue(0x8025);
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }
                startDate = GetDateTimeValue(0x8048);
                endDate = GetDateTimeValue(0x8049);
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }
                startDate = GetDateTimeValue(0x804E);
                endDate = GetDateTimeValue(0x804F);
                if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                {
                    if (DateTime.Parse(startDate) < DateTime.Parse(endDate))
                    {
                        _endDate = endDate;
                        return startDate;
                    }
                }

                // No pair qualified, so an empty string is returned and _endDate is left
                // untouched.
                return "";
            }
        }

        public string GetAppointmentEndDate
        {
            get
            {
                // When no end date is cached, reading GetAppointmentStartDate runs the pair
                // search, which may set _endDate. That getter never returns null, so the
                // conditional then reads _endDate as the search left it. Example: with an empty
                // cache, start 09:00 and end 10:00 under 0x0060/0x0061 give the 10:00 text.
                if (string.IsNullOrEmpty(_endDate))
                    _endDate = GetAppointmentStartDate == null ? "" : _endDate;
                if (!string.IsNullOrEmpty(_endDate))
                {
                    return _endDate;
                }
                return "";
            }
        }

        public string GetAppointmentModifiedDate
        {
            get
            {
                // Returns the first non-empty date text among 0x0E06, 0x3007 and 0x3008, in that
                // order; if all three are empty, the empty result of the last lookup is returned.
                string getPartitionIndex = GetDateTimeValue(0x0E06);
                if (!string.IsNullOrEmpty(getPartitionIndex))
                {
                    return getPartitionIndex;
                }

                getPartitionIndex = GetDateTimeValue(0x3007);
                if (!string.IsNullOrEmpty(getPartitionIndex))
                {
                    return getPartitionIndex;
                }

                getPartitionIndex = GetDateTimeValue(0x3008);
                if (!string.IsNullOrEmpty(getPartitionIndex))
                {
                    return getPartitionIndex;
                }
                return getPartitionIndex;
            }
        }

        public string GetAppointmentRecurrence
        {
            get
            {
                // Takes the first non-empty text from 0x802E, then from 0x8036; if both are empty,
                // the second lookup's result is returned.
                string getrecur = GetStringValue(0x802E);
                if (!string.IsNullOrEmpty(getrecur))
                {
                    return getrecur;
                }

                getrecur = GetStringValue(0x8036);
                if (!string.IsNullOrEmpty(getrecur))
                {
                    return getrecur;
                }

                return getrecur;
            }
        }

        public string GetAppointmentNotes
        {
            get
            {
                // Reads identifier 0x1000 as text, cleaned the same way as every GetStringValue
                // result.
                string notes = GetStringValue(0x1000);
                return notes;
            }
        }

        public string GetReminderValueGUI
        {
            get
            {
                // Formats the integer under 0x804B with GetWorkTime. GetWorkTime returns non-empty
                // text for any input, so a missing property, read as 0, shows as "0".
                string reminder = "";
                reminder = GetWorkTime(GetIntegerValue(0x804B));
                if (!string.IsNullOrEmpty(reminder))
                {
                    return reminder;
                }

                reminder = GetWorkTime(GetIntegerValue(0x8053));
                if (!string.IsNullOrEmpty(reminder))
                {
                    return reminder;
                }

                return reminder;
            }
        }

        public int GetReminderValueSaving
        {
            get
            {
                // Raw reminder value, the same number GetReminderValueGUI formats as minutes: the
                // first positive value from 0x804B, then from 0x8053. Zero or negative values fall
                // through and end at 0.
                int reminder = GetIntegerValue(0x804B);
                if (reminder > 0)
                {
                    return reminder;
                }
                reminder = GetIntegerValue(0x8053);
                if (reminder > 0)
                {
                    return reminder;
                }


                return 0;
            }
        }

        public string GetAppointmentLabelGUI
        {
            get
            {
                // Maps stored label numbers 0 to 10 to display names; any other value, negatives
                // included, shows as "None".
                int label = GetAppointmentLabelSaving;
                if (label == 0)
                {
                    return "None";
                }
                else if (label == 1)
                {
                    return "Important";
                }
                else if (label == 2)
                {
                    return "Business";
                }
                else if (label == 3)
                {
                    return "Personal";
                }
                else if (label == 4)
                {
                    return "Vacation";
                }
                else if (label == 5)
                {
                    return "Must Attend";
                }
                else if (label == 6)
                {
                    return "Travel Required";
                }
                else if (label == 7)
                {
                    return "Needs Preparation";
                }
                else if (label == 8)
                {
                    return "Birthday";
                }
                else if (label == 9)
                {
                    return "Anniversary";
                }
                else if (label == 10)
                {
                    return "Phone Call";
                }

                return "None";
            }
        }

        public int GetAppointmentLabelSaving
        {
            get
            {
                // Raw label number from 0x8014, or 0 when the property is missing.
                int label = GetIntegerValue(0x8014);
                return label;
            }
        }

        public Outlook.OlBusyStatus GetBusyStatusSaving
        {
            get
            {
                Outlook.OlBusyStatus busySave = Outlook.OlBusyStatus.olFree;
                // Values 0 to 3 map to free, tentative, busy and out of office. Any other number,
                // or a missing property read as 0, gives olFree.
                int busy = GetIntegerValue(0x8019);
                if (busy == 0)
                {
                    busySave = Outlook.OlBusyStatus.olFree;
                }
                else if (busy == 1)
                {
                    busySave = Outlook.OlBusyStatus.olTentative;
                }
                else if (busy == 2)
                {
                    busySave = Outlook.OlBusyStatus.olBusy;
                }
                else if (busy == 3)
                {
                    busySave = Outlook.OlBusyStatus.olOutOfOffice;
                }

                return busySave;
            }
        }

        public string GetBusyStatusGUI
        {
            get
            {
                Outlook.OlBusyStatus busyStatus = GetBusyStatusSaving;
                if (busyStatus == Outlook.OlBusyStatus.olBusy)
                {
                    return "Busy";
                }
                else if (busyStatus == Outlook.OlBusyStatus.olFree)
                {
                    return "Free";
                }
                else if (busyStatus == Outlook.OlBusyStatus.olOutOfOffice)
                {
                    return "Out of Office";
                }
                else if (busyStatus == Outlook.OlBusyStatus.olTentative)
                {
                    return "Tentative";
                }

                return "Free";
            }
        }

        /// <summary>
        /// Formats an 8-byte table value as a date. StaticPST.GetPSTDateTimeValue converts the
        /// bytes, and the text is the abbreviated day name, a comma and a space, then DateTime's
        /// default string, all in the current culture. Missing entries, null data, other lengths
        /// and caught exceptions give an empty string.
        /// </summary>
        public string GetDateTimeValue(int identifier)
        {
            try
            {
                if (emailStruct.bcTableItems.ContainsKey(identifier))
                {
                    _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                    if (emailStruct.bcTableItems.TryGetValue(identifier, out entry))
                    {
                        if (entry.tableData != null)
                        {
                            // Only data of exactly 8 bytes is treated as a date; any other length
                            // falls through to the empty string.
                            if (entry.tableData.Length == 8)
                            {
                                DateTime dt = StaticPST.GetPSTDateTimeValue(entry.tableData);
                                return dt.ToString("ddd") + ", " + dt;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return "";
        }

        /// <summary>
        /// Text for an identifier: the data is decoded by TableItemName according to the entry's
        /// itemDataType, then cleaned with Constants._ClearUnwantedString. A missing entry or a
        /// caught exception gives an empty string.
        /// </summary>
        private string GetStringValue(int identifier)
        {
            try
            {
                _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                if (emailStruct.bcTableItems.TryGetValue(identifier, out entry))
                {
                    if (entry.tableData != null)
                    {
                        // An 8-byte value whose last byte is 0x01 is returned as an empty string
                        // instead of being decoded.
                        if (entry.tableData.Length == 8)
                        {
                            if (entry.tableData[7] == 0x01)
                            {
                                return "";
                            }
                        }
                    }
                    string val = TableItemName.GetTableItemName(entry.tableData, (int)entry.itemDataType);
                    return Constants._ClearUnwantedString(val);
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return "";
        }

        /// <summary>
        /// Returns the entry's inline itemEntryValue, not its tableData; a missing entry or a
        /// caught exception gives 0.
        /// </summary>
        private int GetIntegerValue(int identifier)
        {
            try
            {
                _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                if (emailStruct.bcTableItems.TryGetValue(identifier, out entry))
                {
                    return entry.itemEntryValue;
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return 0;
        }

        /// <summary>
        /// Turns minutes into a rough duration from whole hours (hrs) and leftover minutes (rem) of
        /// the truncated input. Days divide by 480 minutes (8 hours) and weeks by 2400 minutes (40
        /// hours). Examples: 15 gives "15 minutes", 60 gives "1.0 hours", 90 gives "90 minutes",
        /// 630 gives "10.5 hours", 1440 gives "3.00 days" and 3360 gives "1.4 weeks". 0 matches no
        /// branch and gives "0".
        /// </summary>
        private string GetWorkTime(double mins)
        {
            double hrs = 0;
            double rem = 0;
            hrs = (int)mins / 60;
            rem = (int)mins % 60;
            // At 56 hours or more, a whole-hour total is shown in weeks and a total with leftover
            // minutes in days; for example, 3390 gives "7.1 days".
            if (rem == 0 && hrs >= 56)
            {
                return (mins / 2400).ToString("#0.0") + " weeks";
            }
            else if (rem != 0 && hrs >= 56)
            {
                return (mins / 480).ToString("#0.0") + " days";
            }
            else if (rem == 0 && (hrs >= 8 && hrs <= 56))
            {
                return (hrs / 8).ToString("#0.00") + " days";
            }
            else if (rem != 0 && (hrs >= 8 && hrs < 56))
            {
                return (mins / 60).ToString("#0.0") + " hours";
            }
            else if (rem == 0 && (hrs >= 1 && hrs < 8))
            {
                return hrs.ToString("#0.0") + " hours";
            }
            else if (rem != 0 && (hrs >= 1 && hrs < 8))
            {
                return mins + " minutes";
            }
            else if (rem != 0 && hrs == 0)
            {
                return mins + " minutes";
            }
            return mins.ToString();
        }
    }
}
