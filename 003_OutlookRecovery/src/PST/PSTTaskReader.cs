/*
 * Exposes the fields of one PST task item, read from the property table held in an EmailStructure,
 * both as display strings for the GUI and as Outlook interop values for saving. Each property
 * looks up one or more numeric property identifiers in emailStruct.bcTableItems through the
 * helpers GetStringValue, GetDateTimeValue, GetIntegerValue and GetPercentageComplete. Date
 * properties try a list of identifiers in turn and return the first non-empty result. Lookups that
 * miss give empty strings, null, zero or a default enum value instead of throwing, and several
 * helpers report exceptions through Constants.ShowExceptionMessage.
 */
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookRecovery.PST
{
    public class PSTTaskReader
    {
        /// <summary>
        /// Source of every value; only its bcTableItems dictionary, keyed by property identifier,
        /// is read.
        /// </summary>
        EmailStructure emailStruct;
        public PSTTaskReader(EmailStructure emailStruct)
        {
            this.emailStruct = emailStruct;
        }

        #region For GUI
        public string TaskAssignedTo
        {
            get
            {
                return GetStringValue(0x0E04);
            }
        }
        public string TaskSubject
        {
            get
            {
                return GetStringValue(55);
            }
        }
        /// <summary>
        /// Tries seven identifiers in fixed order and returns the first that yields a date string.
        /// GetDateTimeValue gives "" for missing entries or entries whose data is not 8 bytes, so
        /// the chain moves on; "" is returned if none match.
        /// </summary>
        public string TaskDueDate
        {
            get
            {
                try
                {
                    string date = GetDateTimeValue(32797);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x8055);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x8057);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x803E);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(32789);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x803B);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x803C);
                    if (!string.IsNullOrEmpty(date))
                        return date;
                }
                catch (Exception e)
                {
                    Constants.ShowExceptionMessage(e);
                }

                return "";
            }
        }
        /// <summary>
        /// Same fallback pattern over four identifiers, but exceptions here are dropped without
        /// showing a message.
        /// </summary>
        public string TaskStartDate
        {
            get
            {
                try
                {
                    string date = GetDateTimeValue(32798);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x8056);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(32793);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x803D);
                    if (!string.IsNullOrEmpty(date))
                        return date;
                }
                catch (Exception)
                {
                }
                return "";
            }
        }
        /// <summary>
        /// Fallback over four identifiers; 0x8055, 0x803B and 0x803C are also candidates for
        /// TaskDueDate, so both properties can show the same value when their earlier identifiers
        /// are absent.
        /// </summary>
        public string TaskReminderDate
        {
            get
            {
                try
                {
                    string date = GetDateTimeValue(0x8054);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x8055);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x803B);
                    if (!string.IsNullOrEmpty(date))
                        return date;

                    date = GetDateTimeValue(0x803C);
                    if (!string.IsNullOrEmpty(date))
                        return date;
                }
                catch (Exception e)
                {
                    Constants.ShowExceptionMessage(e);
                }
                return "";
            }
        }
        /// <summary>
        /// Parses the reminder date string back into a DateTime for its short time; an empty
        /// reminder date or any parse failure gives "".
        /// </summary>
        public string TaskReminderTime
        {
            get
            {
                try
                {
                    return DateTime.Parse(TaskReminderDate).ToShortTimeString();
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Stored values 0 to 4 map onto the Outlook statuses not started, in progress, complete,
        /// waiting and deferred. A missing property reads as 0 and maps to not started; any other
        /// value keeps the enum's zero default.
        /// </summary>
        public Outlook.OlTaskStatus TaskStatusSaving
        {
            get
            {
                int status = GetIntegerValue(32786);
                Outlook.OlTaskStatus taskStatus = new Outlook.OlTaskStatus();
                if (status == 0)
                {
                    taskStatus = Outlook.OlTaskStatus.olTaskNotStarted;
                }
                else if (status == 1)
                {
                    taskStatus = Outlook.OlTaskStatus.olTaskInProgress;
                }
                else if (status == 2)
                {
                    taskStatus = Outlook.OlTaskStatus.olTaskComplete;
                }
                else if (status == 3)
                {
                    taskStatus = Outlook.OlTaskStatus.olTaskWaiting;
                }
                else if (status == 4)
                {
                    taskStatus = Outlook.OlTaskStatus.olTaskDeferred;
                }
                return taskStatus;
            }
        }
        /// <summary>
        /// Labels the status from TaskStatusSaving for display; a status not listed here gives an
        /// empty string.
        /// </summary>
        public string TaskStatusGUI
        {
            get
            {
                Outlook.OlTaskStatus status = TaskStatusSaving;
                string taskStatus = "";
                if (status == Outlook.OlTaskStatus.olTaskComplete)
                {
                    taskStatus = "Completed";
                }
                else if (status == Outlook.OlTaskStatus.olTaskDeferred)
                {
                    taskStatus = "Deffered";
                }
                else if (status == Outlook.OlTaskStatus.olTaskInProgress)
                {
                    taskStatus = "In Progress";
                }
                else if (status == Outlook.OlTaskStatus.olTaskNotStarted)
                {
                    taskStatus = "Not Started";
                }
                else if (status == Outlook.OlTaskStatus.olTaskWaiting)
                {
                    taskStatus = "Waiting on someone else";
                }
                return taskStatus;
            }
        }
        /// <summary>
        /// TaskPrioritySaving only returns low, normal or high, so one of the three labels is
        /// always chosen.
        /// </summary>
        public string TaskPriorityGUI
        {
            get
            {
                Outlook.OlImportance priority = TaskPrioritySaving;
                string importance = "";
                if (priority == Outlook.OlImportance.olImportanceLow)
                {
                    importance = "Low";
                }
                else if (priority == Outlook.OlImportance.olImportanceNormal)
                {
                    importance = "Normal";
                }
                else if (priority == Outlook.OlImportance.olImportanceHigh)
                {
                    importance = "High";
                }
                return importance;
            }
        }
        /// <summary>
        /// Stored -1, 0 and 1 map to low, normal and high; any other value, including a missing
        /// property read as 0 by GetIntegerValue, gives normal.
        /// </summary>
        public Outlook.OlImportance TaskPrioritySaving
        {
            get
            {
                int prioritySaving = GetIntegerValue(0x26);

                if (prioritySaving == -1)
                    return Outlook.OlImportance.olImportanceLow;
                if (prioritySaving == 0)
                    return Outlook.OlImportance.olImportanceNormal;
                if (prioritySaving == 1)
                    return Outlook.OlImportance.olImportanceHigh;

                return Outlook.OlImportance.olImportanceNormal;
            }
        }
        /// <summary>
        /// Formats the fraction from GetPercentageComplete as a percent: 0.25 becomes "25%". A
        /// missing or out-of-range value reads as 0 and shows as "0%".
        /// </summary>
        public string TaskPercentageCompleteGUI
        {
            get
            {
                double percentComplete = GetPercentageComplete(32792);
                if (percentComplete != -1)
                    return (percentComplete * 100) + "%";

                percentComplete = GetPercentageComplete(0x80AD);
                if (percentComplete != -1)
                    return (percentComplete * 100) + "%";

                return "0.0";
            }
        }
        /// <summary>
        /// Same lookup as the GUI form but returns the unscaled fraction, between 0 and 1, for the
        /// Outlook item.
        /// </summary>
        public double TaskPercentageCompleteSaving
        {
            get
            {
                double percentComplete = GetPercentageComplete(32792);
                if (percentComplete != -1)
                    return percentComplete;

                percentComplete = GetPercentageComplete(0x80AD);
                if (percentComplete != -1)
                    return percentComplete;

                return 0;
            }
        }
        public string TaskNotes
        {
            get
            {
                string notes = GetStringValue(0x1000);
                return notes;
            }
        }
        /// <summary>
        /// Formats the stored minute count through GetWorkTime; a missing property reads as 0 and
        /// shows as "0".
        /// </summary>
        public string TaskTotalWorkGUI
        {
            get
            {
                String totalWork = GetWorkTime(GetIntegerValue(32795));
                return totalWork;
            }
        }
        public int TaskTotalWorkSaving
        {
            get
            {
                int totalWork = GetIntegerValue(32795);
                return totalWork;
            }
        }
        public string TaskActualWorkGUI
        {
            get
            {
                String actualWork = GetWorkTime(GetIntegerValue(32794));
                return actualWork;
            }
        }

        public int TaskActualWorkSaving
        {
            get
            {
                int actualWork = GetIntegerValue(32794);
                return actualWork;
            }
        }

        /// <summary>
        /// Shows the completion date as a short date. A date of 1 January 1601 is treated as no
        /// date and shows "None", as do a missing property and any parse error.
        /// </summary>
        public string TaskCompletedDate
        {
            get
            {
                try
                {
                    String completedDate = GetDateTimeValue(32796);
                    if (!string.IsNullOrEmpty(completedDate))
                    {
                        string date = DateTime.Parse(completedDate).ToShortDateString();
                        if (DateTime.Parse(completedDate).Date == new DateTime(1601, 1, 1))
                        {
                            return "None";
                        }

                        return date;
                    }
                }
                catch (Exception e)
                {
                    Constants.ShowExceptionMessage(e);
                }

                return "None";
            }
        }
        public string TaskMileage
        {
            get
            {
                string mileage = emailStruct.bcTableItems.ToString();
                return GetStringValue(0x8050);
            }
        }
        public string TaskBillingInfo
        {
            get
            {
                return GetStringValue(0x8051);
            }
        }
        /// <summary>
        /// Strips NUL, backspace and U+0001 characters from the stored text; a missing property
        /// stays null.
        /// </summary>
        public string TaskCompaniesInfo
        {
            get
            {
                string companyInfo = GetStringValue(0x8052);
                if (companyInfo != null)
                {
                    companyInfo = companyInfo.Replace("\0", "");
                    companyInfo = companyInfo.Replace("\b", "");
                    companyInfo = companyInfo.Replace("\x01", "");
                }
                return companyInfo;
            }
        }
        /// <summary>
        /// GetDateTimeValue gives "" when the property is missing, so callers see an empty string
        /// in that case.
        /// </summary>
        public string TaskModifiedTime
        {
            get
            {
                string taskModifiedTime = GetDateTimeValue(0x3008);
                if (taskModifiedTime != null)
                {
                    return taskModifiedTime;
                }
                return null;
            }
        }
        #endregion

        #region Saving In Outlook Task
        /// <summary>
        /// Only an entry whose data is exactly 8 bytes is treated as a timestamp and converted by
        /// StaticPST.GetPSTDateTimeValue; the result is the abbreviated day name, a comma, a space
        /// and the DateTime's default string, both in the current culture. Missing, null or
        /// differently sized entries give "".
        /// </summary>
        public string GetDateTimeValue(int identifier)
        {
            try
            {
                if (emailStruct.bcTableItems.ContainsKey(identifier))
                {
                    _BC_LeafTableEntries item = new _BC_LeafTableEntries();

                    if (emailStruct.bcTableItems.TryGetValue(identifier, out item))
                    {
                        if (item.tableData != null)
                        {
                            if (item.tableData.Length == 8)
                            {
                                DateTime dTime = StaticPST.GetPSTDateTimeValue(item.tableData);
                                return dTime.ToString("ddd") + ", " + dTime;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }
            return "";
        }

        /// <summary>
        /// An 8-byte entry whose last byte is 0x01 yields null instead of text; otherwise the entry
        /// is decoded by TableItemName.GetTableItemName according to its data type and passed
        /// through Constants._ClearUnwantedString. Missing properties and exceptions give null.
        /// </summary>
        private string GetStringValue(int identifier)
        {
            try
            {
                _BC_LeafTableEntries item = new _BC_LeafTableEntries();

                if (emailStruct.bcTableItems.TryGetValue(identifier, out item))
                {
                    if (item.tableData != null)
                    {
                        if (item.tableData.Length == 8)
                        {
                            if (item.tableData[7] == 0x01)
                            {
                                return null;
                            }
                        }
                    }

                    String nameValue = TableItemName.GetTableItemName(item.tableData, item.itemDataType);

                    return Constants._ClearUnwantedString(nameValue);
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }
            return null;
        }

        /// <summary>
        /// Returns the entry's itemEntryValue directly, not its data bytes; a missing property
        /// gives 0, so callers cannot tell a stored 0 from an absent one.
        /// </summary>
        private int GetIntegerValue(int identifier)
        {
            try
            {
                _BC_LeafTableEntries item = new _BC_LeafTableEntries();

                if (emailStruct.bcTableItems.TryGetValue(identifier, out item))
                {
                    return item.itemEntryValue;
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }

            return 0;
        }

        /// <summary>
        /// Splits the minute count into whole hours and leftover minutes and picks a unit. At 56
        /// hours or more it shows weeks of 2400 minutes when nothing is left over, else days of 480
        /// minutes; from 8 hours it shows days of 8 hours or decimal hours; below that, hours or
        /// raw minutes. For example 600 gives "1.25 days", 90 gives "90 minutes", 3360 gives "1.4
        /// weeks", and 0 falls through to "0".
        /// </summary>
        private string GetWorkTime(double mins)
        {
            double hours = 0;
            double minutes = 0;

            hours = (int)mins / 60; ;
            minutes = (int)mins % 60;

            if (minutes == 0 && hours >= 56)
            {
                //weeks
                return ((mins / 2400).ToString("#0.0") + " weeks");
            }
            else if (minutes != 0 && hours >= 56)
            {
                //days
                return ((mins / 480).ToString("#0.0") + " days");
            }
            else if (minutes == 0 && (hours >= 8 && hours <= 56))
            {
                //inbetween days
                return ((hours / 8).ToString("#0.00") + " days");
            }
            else if (minutes != 0 && (hours >= 8 && hours < 56))
            {
                //hours
                return ((mins / 60).ToString("#0.0") + " hours");
            }
            else if (minutes == 0 && (hours >= 1 && hours < 8))
            {
                //inbetween hours
                return (hours.ToString("#0.0") + " hours");
            }
            else if (minutes != 0 && (hours >= 1 && hours < 8))
            {
                //minutes
                return (mins + " minutes");
            }
            else if (minutes != 0 && hours == 0)
            {
                //minutes
                return (mins + " minutes");
            }

            return mins.ToString();
        }

        /// <summary>
        /// Reads the first 8 bytes of the entry's data as a double; values outside 0 to 1 are
        /// reported as 0, as are missing properties and conversion errors such as data shorter than
        /// 8 bytes.
        /// </summary>
        private double GetPercentageComplete(int identifier)
        {
            try
            {
                _BC_LeafTableEntries item = new _BC_LeafTableEntries();
                if (emailStruct.bcTableItems.TryGetValue(identifier, out item))
                {
                    double percent = BitConverter.ToDouble(item.tableData, 0);
                    if (percent >= 0 && percent <= 1)
                    {
                        return percent;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }
            return 0;
        }
        #endregion

        private void TestingValues()
        {
            List<int> items = new List<int>(emailStruct.bcTableItems.Keys);
            for (int counter = 0; counter < items.Count; counter++)
            {
                _BC_LeafTableEntries data = new _BC_LeafTableEntries();
                if (emailStruct.bcTableItems.TryGetValue(items[counter], out data))
                {
                    string messageString = GetStringValue(items[counter]);

                    if (data.tableData != null)
                    {
                        if (data.tableData.Length == 8)
                        {
                            messageString = StaticPST.GetDateTimeValue(data.tableData);
                        }
                    }

                    if (data.itemIdentifier == 0x03)
                    {
                    }
                }
            }
        }
    }
}
