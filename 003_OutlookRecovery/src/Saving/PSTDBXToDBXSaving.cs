/*
 * Writes recovered messages into a folder of a message store reached through the FolderNamespace,
 * FolderStore and MessageStream COM interfaces. CreateRootRecoveredFolder has to run first: it
 * finds or creates a root folder and a named folder under it, keeps that folder's ID in
 * emailFolderID and opens folderStore on it. SaveDBXToDBX and SavePSTToDBX then each create a
 * stream in that folder, write one message and commit it. Each method catches its own exceptions
 * and shows them through Constants.ShowExceptionMessage, so callers get no error back.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace OutlookRecovery.Saving
    {
    public class PSTDBXToDBXSaving
        {
        private FolderNamespace folderNamespace;
        /// <summary>
        /// Shared with IsFolderExist, which overwrites it with the ID of a matching subfolder;
        /// CreateRootRecoveredFolder uses it as the parent for the email folder.
        /// </summary>
        private int folderID;
        public int emailFolderID;
        FolderStore folderStore = null;

        public void CreateRootRecoveredFolder(string rootFolderName, string emailFolderName) 
            {
            try
                {
                string CLSID_FolderNamespace = "{E70C92A9-4BFD-11d1-8A95-00C04FB951F3}";
                System.Type folderNamespaceType =
                    System.Type.GetTypeFromCLSID(new Guid(CLSID_FolderNamespace));

                // Off Windows the store is the stand-in of stubs/OutlookExpressStore.cs.
                folderNamespace = Environment.OSVersion.Platform == PlatformID.Win32NT ?
                    (FolderNamespace)Activator.CreateInstance(folderNamespaceType) : new OutlookExpressStore();

                // Initialize is called before any folder lookup or creation.
                folderNamespace.Initialize(0, 0);

                if (IsFolderExist(rootFolderName, 0))
                    {
                    // When the email folder is found, IsFolderExist has already put its ID into
                    // folderID, which is why folderID is copied into emailFolderID here.
                    if (!IsFolderExist(emailFolderName, folderID))
                        {
                        folderNamespace.CreateFolder(folderID, emailFolderName, 0, out emailFolderID);
                        }
                    else
                        {
                        emailFolderID = folderID;
                        }
                    }
                else
                    {
                    // The new root folder's ID goes into folderID so that the email folder can be
                    // made under it.
                    folderNamespace.CreateFolder(0, rootFolderName, 0, out folderID);

                    if (!IsFolderExist(emailFolderName, folderID))
                        {
                        folderNamespace.CreateFolder(folderID, emailFolderName, 0, out emailFolderID);
                        }
                    else
                        {
                        emailFolderID = folderID;
                        }
                    }

                // folderStore stays null if any step above throws, and both save methods use it.
                folderNamespace.OpenFolder(emailFolderID, 0, out folderStore);
                }
            catch (Exception ex)
                {
                Constants.ShowExceptionMessage(ex);
                }
            }

        /// <summary>
        /// Returns true when folder fID itself, its first subfolder or one of its later subfolders
        /// has the given name, and for a subfolder match also sets folderID. Returns false when
        /// none match or a call throws.
        /// </summary>
        private bool IsFolderExist(string folderName, int fID)
            {
            try
                {
                FolderProperties rootFolderPropsGObj = new FolderProperties();
                // cbSize has to hold the structure's marshalled size before each call that fills
                // it.
                rootFolderPropsGObj.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(rootFolderPropsGObj);
                folderNamespace.GetFolderProperties(fID, 0, ref rootFolderPropsGObj);

                if (rootFolderPropsGObj.name == folderName)
                    return true;

                IDStore childFoldersStore = new IDStore();
                FolderProperties rootFolderProps = rootFolderPropsGObj;
                rootFolderPropsGObj.cbSize = (uint)Marshal.SizeOf(rootFolderProps);
                // GetFirstSubFolder fills the properties with the first child and sets
                // childFoldersStore, which is then passed to each GetNextSubFolder call.
                folderNamespace.GetFirstSubFolder(rootFolderPropsGObj.folderID, ref rootFolderPropsGObj, ref childFoldersStore);
                if (rootFolderPropsGObj.name == folderName)
                    {
                    folderID = rootFolderPropsGObj.folderID;
                    return true;
                    }

                // For example, a parent with 4 subfolders gets the first read plus 3
                // GetNextSubFolder calls.
                for (int x = 0; x < rootFolderProps.subFolders - 1; x++) // -1 because we already read the first folder.
                    {
                    rootFolderPropsGObj = new FolderProperties();
                    rootFolderPropsGObj.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(rootFolderPropsGObj);

                    folderNamespace.GetNextSubFolder(childFoldersStore, ref rootFolderPropsGObj);

                    if (rootFolderPropsGObj.name == folderName)
                        {
                        folderID = rootFolderPropsGObj.folderID;
                        return true;
                        }
                    }
                }
            catch (Exception ex)
                {
                Constants.ShowExceptionMessage(ex);
                }
            return false;
            }

        public void SaveDBXToDBX(byte[] data)
            {
            try
                {
                uint revisionNumber;
                MessageStream msgStream = null;
                // Creates a new stream in the opened folder; the revisionNumber it returns is
                // passed back to CommitStream.
                folderStore.CreateStream(0, 0, out msgStream, out revisionNumber);

                int sizeWritten;
                msgStream.Write(data, data.Length, out sizeWritten);
                folderStore.CommitStream(0, 0, 0, msgStream, revisionNumber, null);

                // The stream is released only after the commit.
                Constants.ReleaseComObject(msgStream);
                }
            catch (Exception ex)
                {
                Constants.ShowExceptionMessage(ex);
                }
            }

        public void SavePSTToDBX(string emailString)
            {
            try
                {
                uint revisionNumber;
                MessageStream msgStream = null;
                folderStore.CreateStream(0, 0, out msgStream, out revisionNumber);

                int sizeWritten;
                // One byte a character through code page 1252, as Constants turns bytes into
                // strings, so 8-bit text is written back as it was read.
                byte[] data = System.Text.Encoding.GetEncoding(1252).GetBytes(emailString);
                msgStream.Write(data, data.Length, out sizeWritten);
                folderStore.CommitStream(0, 0, 0, msgStream, revisionNumber, null);

                Constants.ReleaseComObject(msgStream);
                }
            catch (Exception ex)
                {
                Constants.ShowExceptionMessage(ex);
                }
            }
        }
    }
