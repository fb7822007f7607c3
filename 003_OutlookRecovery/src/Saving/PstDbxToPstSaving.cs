/*
 * Drives a running Outlook through COM interop to open a PST store, build a folder tree in it and
 * move items into that tree. A constructor starts Outlook and may attach the target file as a
 * store; PickFolderLocation then finds or creates the "Recovered Folders" root, which
 * CreateTopNodeFolder needs, so it must run first. Every folder-creating method returns the new
 * folder's EntryID, which callers hand back as folderID to reach the parent through
 * GetFolderFromID, and each one also overwrites emailFolder. Every item method and SaveEmailToPST
 * moves its item into that emailFolder, so items land in whichever folder was created or found
 * last. CloseOutlook ends the session, after which the instance cannot be used.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using OutlookRecovery.Email;
using OutlookRecovery.Saving;
using Outlook = Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace OutlookRecovery.Saving
{
    public class PSTDBXToPSTSaving
    {
        /// <summary>
        /// Name searched for, and created if missing, among the chosen store's top-level folders.
        /// </summary>
        private string recoveredFolderName = "Recovered Folders";

        Microsoft.Office.Interop.Outlook.Application outlookApplication;
        Microsoft.Office.Interop.Outlook.NameSpace outlookNamespace;

        Microsoft.Office.Interop.Outlook.MAPIFolder pickFolder = null;
        /// <summary>
        /// Destination of every item move; each Create*Folder method replaces it.
        /// </summary>
        Microsoft.Office.Interop.Outlook.MAPIFolder emailFolder = null;
        /// <summary>
        /// Set by PickFolderLocation or IsRecoveredFolderExist and read by CreateTopNodeFolder;
        /// while it is null, CreateTopNodeFolder throws inside its try, shows the message and
        /// returns null.
        /// </summary>
        Microsoft.Office.Interop.Outlook.MAPIFolder recoveredFolder = null;

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);
        [DllImport("User32.dll")]
        public static extern Int32 SendMessage(IntPtr hWnd, int uMsg, int wParam, string lParam);

        /// <summary>
        /// Starts Outlook and gets the MAPI namespace without attaching any store, so
        /// PickFolderLocation works on the stores already open.
        /// </summary>
        public PSTDBXToPSTSaving()
        {
            outlookApplication = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            outlookNamespace = outlookApplication.GetNamespace("MAPI");
        }

        /// <summary>
        /// Opens the store under the name RenameFile returns. If AddStore throws, it imports the
        /// registry file "Outlook" from the startup folder silently, waits for regedit to exit,
        /// then tries once more. A failure of Outlook or of that second try reaches the caller.
        /// </summary>
        public PSTDBXToPSTSaving(string fileName)
        {
            try
            {
                fileName = RenameFile.GetNewFileName(fileName);

                outlookApplication = new Microsoft.Office.Interop.Outlook.ApplicationClass();
                outlookNamespace = outlookApplication.GetNamespace("MAPI");

                bool success = true;
                try
                {
                    outlookNamespace.AddStore(fileName);
                }
                catch (Exception ex)
                {
                    success = false;
                }

                if (!success)
                {
                    string returnFilePath = System.Windows.Forms.Application.StartupPath;

                    returnFilePath = System.IO.Path.Combine(returnFilePath, "Outlook");

                    Process P1 = Process.Start("regedit.exe", "/s " + "\"" + returnFilePath + "\"");
                    if (P1 != null)
                        P1.WaitForExit();

                    outlookNamespace.AddStore(fileName);
                }
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace of the failing call.
                throw;
            }
        }

        /// <summary>
        /// Attaches fileName exactly as passed, with no renaming and no registry retry; any
        /// AddStore failure reaches the caller.
        /// </summary>
        public PSTDBXToPSTSaving(string fileName, bool emlSavingFlag)
        {
            outlookApplication = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            outlookNamespace = outlookApplication.GetNamespace("MAPI");

            outlookNamespace.AddStore(fileName);
        }
     
        // Quit outlook application and set references to null.
        public void CloseOutlook()
        {
            // Quit comes before the release so Outlook is told to close while the reference is
            // still valid.
            outlookApplication.Quit();

            Constants.ReleaseComObject(outlookApplication);

            // Collecting and waiting for finalizers lets interop wrappers that were not released
            // explicitly drop their COM references; afterwards both fields are null and any
            // further call on this instance throws.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            outlookNamespace = null;
            outlookApplication = null;
        }

        // Get pick folder for mapping ID of recoveredFolder from where we can save emails. 
        public string PickFolderLocation(bool flag)
        {
            Folders subFolders = null;

            try
            {
                subFolders = null;

                // true takes the first top-level folder of the namespace, false the last; the
                // Recovered Folders root is searched or created under that one.
                if (flag)
                {
                    subFolders = outlookNamespace.Folders.GetFirst().Folders;
                }
                else
                {
                    subFolders = outlookNamespace.Folders.GetLast().Folders;
                }

                if(!IsRecoveredFolderExist(subFolders))
                {
                    // Created only when the search finds nothing; otherwise IsRecoveredFolderExist
                    // has already set recoveredFolder.
                    recoveredFolder = subFolders.Add(recoveredFolderName,
                                OlDefaultFolders.olFolderInbox);
                }

                return recoveredFolder.EntryID;
            }
            catch (NullReferenceException refexp)
            { 
            }
            catch (Exception exp)
            {
                // A NullReferenceException, for example from an empty namespace folder list,
                // returns null with no message; any other failure is shown first.
                Constants.ShowExceptionMessage(exp);
            }

            return null;
        }

        public string CreateTopNodeFolder(string folderName)
        {
            Folders subFolders = null;
            string tempFolderName;
            try
            {
                subFolders = recoveredFolder.Folders;

                tempFolderName = folderName;

                // An empty folder list skips the search, since GetFirst would give no folder to
                // compare.
                if (subFolders.Count > 0)
                {
                    int i = 1;
                    while (IsRootNodeFolderExist(subFolders, tempFolderName))
                    {
                        // Appends a counter until the name is free: with "Inbox" and "Inbox (1 )"
                        // taken, the result is "Inbox (2 )", with the space before the parenthesis
                        // kept as written.
                        tempFolderName = folderName + " (" + i + " )";
                        i++;
                    }
                }

                emailFolder = subFolders.Add(tempFolderName,
                            OlDefaultFolders.olFolderInbox);

                return emailFolder.EntryID;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return null;
        }
     
        // Check whether Folder already exist or not.
        private bool IsRootNodeFolderExist(Folders subFolders, string folderName)
        {
            try
            {
                MAPIFolder folder = subFolders.GetFirst();

                // On an empty list GetFirst yields null, the Name access throws, the catch shows
                // the message and false is returned.
                if (folder.Name == folderName)
                {
                    return true;
                }

                // GetFirst already checked one folder, so Count-1 calls to GetNext cover the rest:
                // with Count 3 all three folders are compared.
                for (int i = 0; i < subFolders.Count - 1; i++)
                {
                    folder = subFolders.GetNext();

                    if (folder.Name == folderName)
                    {
                        return true;
                    }
                }
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return false;
        }

        /// <summary>
        /// Same walk as IsRootNodeFolderExist, but a match is also stored in recoveredFolder so
        /// PickFolderLocation can return its EntryID.
        /// </summary>
        private bool IsRecoveredFolderExist(Folders subFolders)
        {
            try
            {
                MAPIFolder folder = subFolders.GetFirst();

                if (folder.Name == recoveredFolderName)
                {
                    recoveredFolder = folder;
                    return true;
                }

                for (int i = 0; i < subFolders.Count - 1; i++)
                {
                    folder = subFolders.GetNext();

                    if (folder.Name == recoveredFolderName)
                    {
                        recoveredFolder = folder;
                        return true;
                    }
                }
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return false;
        }
       
        /// <summary>
        /// To create the child folder inside the toplevel folder 
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public string CreateEMLDBXFolder(string folderName, string folderID)
        {
            MAPIFolder folder;
            Folders subFolders;
            bool status = false;
            try
            {
                // folderID is an EntryID returned earlier by one of the folder-creating methods.
                folder = outlookNamespace.GetFolderFromID(folderID, null);

                subFolders = folder.Folders;

                if (subFolders.Count > 0)
                {
                    MAPIFolder first = subFolders.GetFirst();
                    if (first.Name == folderName)
                    {
                        emailFolder = first;
                        status = true;
                    }

                    // The scan does not stop at a match, so when several subfolders share the name
                    // the last one found becomes emailFolder.
                    for (int i = 0; i < subFolders.Count - 1; i++)
                    {
                        MAPIFolder aptFolder = subFolders.GetNext();

                        if (aptFolder.Name == folderName)
                        {
                            emailFolder = aptFolder;
                            status = true;
                        }
                    }
                }

                // Only when no existing subfolder has the name is a new mail folder added.
                if (status == false)
                {
                    emailFolder = subFolders.Add(folderName, OlDefaultFolders.olFolderInbox);
                }



                return emailFolder.EntryID;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return null;
        }
        /// <summary>
        /// To create the child folder inside the toplevel folder 
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public string CreateEmailFolder(string folderName, string folderID)
        {
            MAPIFolder folder;
            Folders subFolders;
            try
            {
                // The store's root display name is mapped to a plain folder name before it is
                // used.
                if (folderName == "Top of Personal Folders")
                {
                    folderName = "Personal Folders";
                }
                folder = outlookNamespace.GetFolderFromID(folderID, null);

                subFolders = folder.Folders;

                // Unlike CreateTopNodeFolder, no existing-name check is made; any Add failure is
                // shown and null is returned.
                emailFolder = subFolders.Add(folderName,
                            OlDefaultFolders.olFolderInbox);

                return emailFolder.EntryID;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return null;
        }

        public string CreateContactsFolder(string folderName, string folderID)
        {
            MAPIFolder folder;
            Folders subFolders;
            try
            {
                folder = outlookNamespace.GetFolderFromID(folderID, null);

                subFolders = folder.Folders;

                // Same as CreateEmailFolder but makes a contacts folder, and it also replaces
                // emailFolder, so later moves go here.
                emailFolder = subFolders.Add(folderName,
                            OlDefaultFolders.olFolderContacts);

                return emailFolder.EntryID;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return null;
        }

        public string CreateAppointmentFolder(string folderName, string folderID)
        {
            MAPIFolder folder;
            Folders subFolders;
            try
            {
                folder = outlookNamespace.GetFolderFromID(folderID, null);

                subFolders = folder.Folders;

                // Calendar-type folder; emailFolder now points here for the appointment moves that
                // follow.
                emailFolder = subFolders.Add(folderName,
                            OlDefaultFolders.olFolderCalendar);

                return emailFolder.EntryID;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return null;
        }

        public string CreateTasksFolder(string folderName, string folderID)
        {
            MAPIFolder folder;
            Folders subFolders;
            try
            {
                folder = outlookNamespace.GetFolderFromID(folderID, null);

                subFolders = folder.Folders;

                // Tasks-type folder; emailFolder now points here for the task moves that follow.
                emailFolder = subFolders.Add(folderName,
                            OlDefaultFolders.olFolderTasks);

                return emailFolder.EntryID;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }

            return null;
        }

        /// <summary>
        /// Custom functions used for creating Sub Folder and saving mailItems inside the folder
        /// </summary>
        /// <param name="pstMailItem"></param>
        public void CreateEmailItem(MailItem pstMailItem)
        {
            // Exceptions from Move reach the caller, and the release is then skipped.
            pstMailItem.Move(emailFolder);

            Constants.ReleaseComObject(pstMailItem);
        }

        public void CreateContactItem(ContactItem contactItem)
        {
            contactItem.Move(emailFolder);

            Constants.ReleaseComObject(contactItem);
        }

        public void CreateAppointmentItem(AppointmentItem appointmentItem)
        {
            try
            {
                // Unlike the other item methods, failures are swallowed here with no message, and
                // the item is released on both paths.
                appointmentItem.Move(emailFolder);

                Constants.ReleaseComObject(appointmentItem);
            }
            catch (Exception exp)
            {
                Constants.ReleaseComObject(appointmentItem);
            }
        }

        public void CreateNoteItem(NoteItem noteItem)
        {
            noteItem.Move(emailFolder);

            Constants.ReleaseComObject(noteItem);
        }

        public void CreateTaskItem(TaskItem taskItem)
        {
            taskItem.Move(emailFolder);

            Constants.ReleaseComObject(taskItem);
        }

        public void SaveEmailToPST(EmailReader eml)
        {
            try
            {
                MailItem pstMailItem =
                            (MailItem)outlookApplication.CreateItem(
                                OlItemType.olMailItem);

                pstMailItem.BCC = eml.BCCField;
                pstMailItem.CC = eml.CCField;
                // The sender is set as the on-behalf-of name, taking the From text as it is.
                pstMailItem.SentOnBehalfOfName = eml.FromField;

                pstMailItem.HTMLBody = eml.HTMLBodyField;

                // When there is no HTML body, the plain text is encoded as HTML with CRLF turned into
                // <br>, so line breaks survive. A null TextBodyField throws here.
                if (string.IsNullOrEmpty(eml.HTMLBodyField))
                {
                    // The encoded text is written back into eml.TextBodyField, so after this call
                    // the reader holds the HTML form.
                    eml.TextBodyField = System.Net.WebUtility.HtmlEncode(eml.TextBodyField).Replace("\r\n", "<br>");
                    pstMailItem.HTMLBody = eml.TextBodyField;
                }

                pstMailItem.Subject = eml.SubjectField;
                pstMailItem.To = eml.ToField;

                List<string> filesToDelete = new List<string>();
                // Save attachments to local file
                for (int i = 0; i < eml.AttachmentsCount(); i++)
                {
                    // Each returned path is attached and collected so the file stays on disk until
                    // the item has been moved.
                    string fileName = eml.GetPSTAttachmentFile(i);

                    pstMailItem.Attachments.Add(fileName,
                                Type.Missing, Type.Missing, Type.Missing);

                    filesToDelete.Add(fileName);
                }

                // Any exception before this point skips the move, the release and the file
                // deletion; the catch only shows the message.
                pstMailItem.Move(emailFolder);


                Constants.ReleaseComObject(pstMailItem);

                TemporaryFiles temporaryFile = new TemporaryFiles();
                // Deletion runs only after the move, once Outlook has taken in the attachment
                // files.
                temporaryFile.DeleteTemporaryFile(filesToDelete);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
        }
    }
    
}
