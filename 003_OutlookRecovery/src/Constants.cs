/*
 * Collects settings and helpers shared across the program: conversion of raw bytes to text,
 * character filtering, file-name cleanup, COM release, stack-trace display gated by a flag, probes
 * for mail programs that work by starting their executables, and localized information boxes read
 * from one resource set. Every member is static, so the fields act as global state that any code
 * can read or change.
 */
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace OutlookRecovery
{
    public class Constants
    {

        #region <Common Variables>

        /// <summary>
        /// While false, ShowExceptionMessage shows nothing, so exceptions passed to it are silently
        /// dropped.
        /// </summary>
        static bool showException = false;
        public const Int32 diskReadBlockSize = 0x400000;
        public static int sectorSize = 512;
        public static int dbxPreBytesLen = 48;
        public static int dbxSectorSize = 560;
        public static string del = ",";
        public static bool Vram = true;
        public static Color SelectedColor = Color.FromArgb(255, 140, 198, 255);
        public static Color WhiteColor = Color.White;

        #endregion

        #region Common Functions

        /// <summary>
        /// Decodes each byte as one Windows-1252 character, so the result has exactly array.Length
        /// characters; byte 0x41 becomes 'A', and bytes above 0x7F map through the code page
        /// instead of failing.
        /// </summary>
        public static string _ByteArrayToStringConverter(byte[] array)
        {
            string s = null;
            unsafe
            {
                fixed (byte* ptr = array)
                {
                    s = new string((sbyte*)ptr, 0, array.Length, System.Text.Encoding.GetEncoding(1252));
                }
            }

            return s;
        }

        /// <summary>
        /// Keeps only characters from 32 (space) through 122 ('z'), which drops control characters,
        /// '{', '|', '}', '~' and anything non-ASCII, then strips every '?'; for example
        /// "Hi\r\n{x}?" becomes "Hix". Null or empty input gives "".
        /// </summary>
        public static string _ClearUnwantedString(string s)
        {
            string m_String = "";

            if (!(string.IsNullOrEmpty(s)))
            {
                if (m_String != null)
                {
                    for (int i = 0; i < s.Length; i++)
                    {
                        char c = s[i];
                        if (c < 32 || c > 122)
                        {
                            continue;
                        }
                        else if (c != 0)
                            m_String += c;

                    }
                }
            }

            m_String = m_String.Replace("?", "");
            return m_String;
        }

        /// <summary>Releases a COM object; the managed stand-ins of stubs/ need no release.</summary>
        public static void ReleaseComObject(object comObject)
        {
            if (System.Runtime.InteropServices.Marshal.IsComObject(comObject))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(comObject);
        }

        public static void ShowExceptionMessage(Exception ex)
        {
            if (showException)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Each invalid character is replaced rather than removed, so the length is unchanged; on
        /// Windows "a:b?.txt" becomes "a b .txt".
        /// </summary>
        public static string FormatFileName(string fileName)
        {
            char[] invalidPathChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalidPathChars.Length; i++)
            {
                fileName = fileName.Replace(invalidPathChars[i], ' ');
            }

            return fileName;
        }

        /// <summary>
        /// To check whether Outlook Express exists or not
        /// </summary>
        public static bool IsOutlookExpressInstalled()
        {

            // test is set before Kill, so a Kill that throws after a successful start still leaves
            // true. Both executables are tried even when the first one starts.
            bool test = false;
            System.Diagnostics.Process process;
            try
            {
                // Starting the executable is the presence check, and the launched process is
                // killed at once. A failed start is swallowed and leaves test unchanged.
                process = System.Diagnostics.Process.Start("msimn.exe");
                test = true;
                process.Kill();
            }
            catch (Exception)
            { }
            try
            {
                process = System.Diagnostics.Process.Start("wlmail.exe");
                test = true;
                process.Kill();
            }
            catch (Exception)
            { }
            return test;
        }

        public static bool IsOutlookInstalled()
        {

            bool test = false;
            try
            {
                // Same probe as for Outlook Express: the result is true once the start call
                // returns, even if Kill then throws.
                System.Diagnostics.Process process = System.Diagnostics.Process.Start("OUTLOOK.exe");
                test = true;
                process.Kill();
            }
            catch (Exception)
            { }

            return test;
        }

        public static void OutlookInstallationMessage(System.Globalization.CultureInfo _cultureInfo)
        {
            // Text and caption come from the same resource set under the given culture, with the
            // ResourceManager's usual fallback to neutral resources when that culture has no
            // entry.
            ResourceManager _resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(Constants).Assembly);
            string text = _resManager.GetString("outlookInstallationMsgText", _cultureInfo);
            string caption = _resManager.GetString("outlookInstallationMsgCaption", _cultureInfo);
            MessageBox.Show(text, caption, MessageBoxButtons.OK,MessageBoxIcon.Information);
        }

        public static void OutlookExpressInstallationMessage(System.Globalization.CultureInfo _cultureInfo)
        {
            ResourceManager _resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(Constants).Assembly);
            string text = _resManager.GetString("outlookExpressInstallationMsgText", _cultureInfo);
            string caption = _resManager.GetString("outlookExpressInstallationMsgCaption", _cultureInfo);
            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static bool ShowDemoMessage( System.Globalization.CultureInfo _cultureInfo)
        {

           
            // The resource manager is built but never read; the method always returns false and
            // shows nothing.
            ResourceManager _resManager = new ResourceManager("OutlookRecovery.GUI.SavingFormsGlobalResources.resxSavingFormGlobal", typeof(global::OutlookRecovery.Saving_Forms.PSTSavingWizard).Assembly);
            return false;
        }
        #endregion

    }
}
