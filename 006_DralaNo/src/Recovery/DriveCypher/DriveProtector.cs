/*
 * Wraps the Windows volume-encryption WMI provider (class Win32_EncryptableVolume) for one drive
 * on a local or remote machine. The three-argument constructor connects to the provider, lists its
 * volumes and keeps the one whose drive letter matches. Each public operation then calls a
 * provider method on that stored volume object and returns the raw ReturnValue or an output
 * property. These operations cover encrypting, decrypting, pausing or resuming conversion, locking
 * and unlocking, and listing key protectors.
 */
using System;
using System.Management;
using System.Text;

namespace Recovery.DriveCypher
{
    public class DriveProtector
    {
        /// <summary>
        /// Passed as an int in the KeyProtectorType argument of GetKeyProtectors. AllTypes (0) asks
        /// for protectors of every type.
        /// </summary>
        public enum KeyProtectorTypes
        {
            AllTypes = 0,
            TPM = 1,
            ExternalKey = 2,
            NumericalPassword = 3,
            TPMPin = 4,
            TPMStarupKey = 5
        }

        public enum DecryptionResults
        {
            Success = 0,
            Locked = 1,
            AutoUnlockKeysExist = 2
        }

        /// <summary>
        /// These values line up with the ConversionStatus codes that GetCypherProcessProgress
        /// checks, where 0 and 1 are the two finished states.
        /// </summary>
        public enum EncryptionStaus
        {
            FullyDecrypted = 0,
            FullyEncrypted = 1,
            EncryptionInProgress = 2,
            DecryptionInProgress = 3,
            EncryptionPaused = 4,
            DecryptionPaused = 5
        }

        public string MachineName;
        public string UserName;
        public string DriveLetter;
        public string Password;
        /// <summary>
        /// Stays false after the zero- and two-argument constructors. It only becomes true once
        /// InitializeManagementObject runs.
        /// </summary>
        public bool IsValidOS = false;


        ManagementClass Manager;
        /// <summary>
        /// The volume every operation method works on. Only the three-argument constructor fills
        /// it. If no drive letter matches, it stays null and every operation throws
        /// NullReferenceException.
        /// </summary>
        ManagementObject VolManObject;

        ManagementObjectCollection ManVolumes;

        uint Success = 0;
        uint Locked = 2150694912;
        uint AutoUnlockKeysExist = 2150694912;

        /// <summary>
        /// 0 means no error was caught, 1 means the provider namespace was missing, and -1 means
        /// any other failure during setup.
        /// </summary>
        public int ErrorCode = 0;

        /// <summary>
        /// Leaves VolManObject null, so none of the operation methods can be used on an instance
        /// built this way.
        /// </summary>
        public DriveProtector()
        {


        }
        public DriveProtector(string machinename, string username)
        {
            this.MachineName = machinename;
            this.UserName = username;

        }
        /// <summary>
        /// The only constructor that connects to the provider, so it is the one to use before
        /// calling any operation.
        /// </summary>
        public DriveProtector(string machinename, string username, string driveletter)
        {
            this.MachineName = machinename;
            this.UserName = username;
            this.DriveLetter = driveletter;
            InitializeManagementObject();

        }
        /// <summary>
        /// Connects to MachineName with packet-privacy authentication and impersonation, then picks
        /// the matching volume. Exceptions are caught here and never reach the constructor's
        /// caller.
        /// </summary>
        private void InitializeManagementObject()
        {
            try
            {
                // Set before the connection is attempted. A failure other than a missing namespace
                // therefore leaves it true, with ErrorCode set to -1.
                IsValidOS = true;
                ManagementPath path = new ManagementPath();
                path.Server = MachineName;
                path.NamespacePath = "\\ROOT\\CIMV2\\Security\\MicrosoftVolumeEncryption";
                path.ClassName = "Win32_EncryptableVolume";

                ConnectionOptions opt = new ConnectionOptions();
                opt.Authentication = AuthenticationLevel.PacketPrivacy;
                opt.Impersonation = ImpersonationLevel.Impersonate;

                ManagementScope scope = new ManagementScope(path, opt);
                ObjectGetOptions ops = new ObjectGetOptions();


                Manager = new ManagementClass(scope, path, ops);
                // Binds the class and throws if the namespace or class is absent. That exception
                // is sorted out by the catch below.
                Manager.Get();


                ManVolumes = Manager.GetInstances();

                foreach (ManagementObject vol in ManVolumes)
                {
                    // The comparison is exact and case-sensitive, so "c:" would not match "C:".
                    // The first matching volume wins.
                    if (vol["DriveLetter"] != null && vol["DriveLetter"].ToString() == DriveLetter)
                    {
                        VolManObject = vol;
                        break;
                    }

                }
            }

            catch (Exception ex)
            {

                // The missing-namespace case is recognised only by its trimmed message text. Any
                // other wording falls through to -1.
                if (ex.Message.Trim() == "Invalid namespace")
                {
                    IsValidOS = false;
                    ErrorCode = 1;
                }
                else
                    ErrorCode = -1;


            }
        }

        /// <summary>
        /// Reads the volume's current encryption method and passes it back to Encrypt, so
        /// conversion uses the method the provider reports. The result is the provider's
        /// ReturnValue, where 0 means success.
        /// </summary>
        public uint EncryptVolume()
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("Encrypt");

            uint enc = GetEncryptionMethod();

            inparam["EncryptionMethod"] = enc;

            ManagementBaseObject res = VolManObject.InvokeMethod("Encrypt", inparam, null);
            uint result = (uint)res["ReturnValue"];

            return result;
        }
        /// <summary>
        /// Stops an encryption or decryption in progress. ResumeConversion continues it.
        /// </summary>
        public uint PauseCypherProcess()
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("PauseConversion");

            ManagementBaseObject res = VolManObject.InvokeMethod("PauseConversion", inparam, null);
            uint result = (uint)res["ReturnValue"];

            return result;
        }
        public uint DecryptVolume()
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("Decrypt");

            ManagementBaseObject res = VolManObject.InvokeMethod("Decrypt", inparam, null);
            uint result = (uint)res["ReturnValue"];

            return result;


        }
        /// <summary>
        /// Any nonzero ReturnValue is reported as locked, so a failed query reads the same as a
        /// locked drive. When the call succeeds, only a LockStatus of 1 counts as locked.
        /// </summary>
        public bool IsLocked()
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("GetLockStatus");

            ManagementBaseObject res = VolManObject.InvokeMethod("GetLockStatus", inparam, null);
            uint rresult = (uint)res["LockStatus"];
            uint result = (uint)res["ReturnValue"];

            if (result == 0)
            {
                if (rresult == 1)
                    return true;  //locked
                else
                    return false;
            }
            else
                return true;


        }
        /// <summary>
        /// Fills percentage from EncryptionPercentage. For example, status 2 at 40% with
        /// ReturnValue 0 sets percentage to 40 and returns 0. Statuses 0 and 1 return 0 whatever
        /// the ReturnValue is.
        /// </summary>
        public uint GetCypherProcessProgress(ref uint percentage)
        {

            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("GetConversionStatus");

            uint rresult = 0;

            ManagementBaseObject res = VolManObject.InvokeMethod("GetConversionStatus", inparam, null);
            rresult = (uint)res["ConversionStatus"];
            percentage = (uint)res["EncryptionPercentage"];
            uint result = (uint)res["ReturnValue"];

            if (rresult == 0 || rresult == 1)  //fully decrypted or fully encrypted
                return 0;
            else
                return result;



        }
        /// <summary>
        /// The parameter hides the Password field, so the field's value is never what gets sent.
        /// </summary>
        public uint UnlockVolume(string Password)
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("UnlockWithNumericalPassword");
            inparam["NumericalPassword"] = Password;

            ManagementBaseObject res = VolManObject.InvokeMethod("UnlockWithNumericalPassword", inparam, null);
            uint result = (uint)res["ReturnValue"];

            return result;

        }
        /// <summary>
        /// The key bytes are typically the ones returned by GetKeyFromFile.
        /// </summary>
        public uint UnlockWithExternalKey(byte[] key)
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("UnlockWithExternalKey");
            inparam["ExternalKey"] = key;

            ManagementBaseObject res = VolManObject.InvokeMethod("UnlockWithExternalKey", inparam, null);
            uint result = (uint)res["ReturnValue"];

            return result;
        }
        public uint LockVolume()
        {
            bool force = true;
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("Lock");
            // ForceDismount is always true here, so the volume is dismounted even if it is in use.
            inparam["ForceDismount"] = force;

            ManagementBaseObject res = VolManObject.InvokeMethod("Lock", inparam, null);
            uint result = (uint)res["ReturnValue"];

            return result;

        }


        /// <summary>
        /// ReturnValue is not inspected. The caller gets whatever the ExternalKey output holds.
        /// </summary>
        public byte[] GetKeyFromFile(string filepath)
        {

            //filepath needs to be just path to file including filename
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("GetExternalKeyFromFile");
            inparam["PathWithFileName"] = filepath;

            ManagementBaseObject res = VolManObject.InvokeMethod("GetExternalKeyFromFile", inparam, null);
            byte[] result = (byte[])res["ExternalKey"];

            return result;

        }


        public bool IsNumericalPasswordValid(string password)
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("IsNumericalPasswordValid");
            inparam["NumericalPassword"] = password;

            ManagementBaseObject res = VolManObject.InvokeMethod("IsNumericalPasswordValid", inparam, null);
            // The answer comes from the output property of the same name, not from ReturnValue.
            bool result = (bool)res["IsNumericalPasswordValid"];

            return result;

        }

        /// <summary>
        /// Uses only the first protector ID of the requested type. The method returns "" when the
        /// provider's ReturnValue is nonzero.
        /// </summary>
        public string GetExternalKeyFileName(KeyProtectorTypes type)
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("GetExternalKeyFileName");

            string[] keyid = GetKeyProtectors(type);
            string fn = "";
            // The first protector's ID is sent. If GetKeyProtectors returned null, this throws.
            string keyidstring = keyid[0];
            inparam["VolumeKeyProtectorID"] = keyidstring;

            ManagementBaseObject res = VolManObject.InvokeMethod("GetExternalKeyFileName", inparam, null);
            // FileName is read before the return code is checked, so a failed call without a
            // FileName output would throw here.
            fn = res["FileName"].ToString();
            uint resultcode = (uint)res["ReturnValue"];

            if (resultcode == 0)
                return fn;
            else
                return "";
        }
        /// <summary>
        /// Returns null when ReturnValue is nonzero, which the caller must handle.
        /// </summary>
        public string[] GetKeyProtectors(KeyProtectorTypes type)
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("GetKeyProtectors");
            inparam["KeyProtectorType"] = (int)type;

            ManagementBaseObject res = VolManObject.InvokeMethod("GetKeyProtectors", inparam, null);
            string[] result = (string[])res["VolumeKeyProtectorID"];
            uint resultcode = (uint)res["ReturnValue"];

            if (resultcode == 0)
                return result;
            else
                return null;

        }

        public bool UnlockWithExternalKey(string filename)
        {

            return true;
        }

        /// <summary>
        /// Returns EncryptionMethod without checking ReturnValue. EncryptVolume relies on this
        /// value.
        /// </summary>
        public uint GetEncryptionMethod()
        {
            uint result = 0;

            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("GetEncryptionMethod");

            ManagementBaseObject res = VolManObject.InvokeMethod("GetEncryptionMethod", inparam, null);
            result = (uint)res["EncryptionMethod"];
            return result;


        }

        /// <summary>
        /// Continues a conversion paused by PauseCypherProcess and returns the provider's
        /// ReturnValue.
        /// </summary>
        public uint ResumeConversion()
        {
            InvokeMethodOptions opt = new InvokeMethodOptions();
            ManagementBaseObject inparam = VolManObject.GetMethodParameters("ResumeConversion");

            ManagementBaseObject res = VolManObject.InvokeMethod("ResumeConversion", inparam, null);
            uint result = (uint)res["ReturnValue"];

            return result;


        }
    }
}
