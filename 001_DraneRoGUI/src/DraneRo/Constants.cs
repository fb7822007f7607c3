/*
 * Saves the chosen UI culture to a file named "lang.dat" and reads it back. SetCultureInfo writes
 * the culture name as one line. GetCultureInfo reads the first line, lowercases it and matches it
 * against a fixed set of culture names. It falls back to the invariant culture when the file is
 * missing or its first line is empty.
 */
using System;
using System.Globalization;
using System.IO;

namespace DraneRo
{
    public class Constants
    {
        /// <summary>
        /// This is a relative path, so it resolves against the process's current working directory.
        /// </summary>
        private static string fileName = "lang.dat";
        public static void SetCultureInfo(CultureInfo _cultureInfo)
        {
            // A null culture is ignored and the existing file is left as it was.
            if (_cultureInfo != null)
            {
                // File.Create truncates any existing file, so only the latest name is kept.
                TextWriter tw = new StreamWriter(File.Create(fileName));
                tw.WriteLine(_cultureInfo.Name);
                tw.Flush();
                tw.Close();
            }
        }
        public static CultureInfo GetCultureInfo()
        {
            CultureInfo ci = null;
            if (File.Exists(fileName))
            {
                TextReader tr = new StreamReader(File.Open(fileName,FileMode.Open, FileAccess.Read));
                // Lowercasing lets "FR" match "fr". An empty file makes ReadLine return null,
                // which becomes "" and selects the invariant culture.
                string cultureName = (tr.ReadLine() ?? "").ToLower();
                if (cultureName == "zh-chs")
                {
                    ci = new CultureInfo("zh-chs");
                }
                else if (cultureName == "fr")
                {
                    ci = new CultureInfo("fr");
                }
                else if (cultureName == "de")
                {
                    ci = new CultureInfo("de");
                }
                else if (cultureName == "it")
                {
                    ci = new CultureInfo("it");
                }
                else if (cultureName == "ru")
                {
                    ci = new CultureInfo("ru");
                }
                else if (cultureName == "pl")
                {
                    ci = new CultureInfo("pl");
                }
                else if (cultureName == "nl")
                {
                    ci = new CultureInfo("nl");
                }
                else if (cultureName == "ko")
                {
                    ci = new CultureInfo("ko");
                }
                else if (cultureName == "ja")
                {
                    ci = new CultureInfo("ja");
                }
                else if (cultureName == "es")
                {
                    ci = new CultureInfo("es");
                }
                else if (cultureName == "ar")
                {
                    ci = new CultureInfo("ar");
                }
                else if (cultureName == "pt")
                {
                    ci = new CultureInfo("pt");
                }
                else if (cultureName == "")
                {
                    ci = new CultureInfo("");
                }
                // A name outside the set, such as "en-US", matches no branch, so ci stays null and
                // the method returns null.
                tr.Close();
            }
            else
            {
                // With no saved file, the invariant culture is the default.
                ci = new CultureInfo("");
            }
            return ci;
        }
    }
}
