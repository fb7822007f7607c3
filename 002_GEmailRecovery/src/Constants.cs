/*
 * Saves the chosen interface culture name to the file lang.dat and reads it back at a later start.
 * SetCultureInfo writes the culture's Name as one line. GetCultureInfo reads that first line,
 * lowercases it and matches it against a fixed set of culture names. A missing file gives the
 * culture built from an empty name, and a name outside the set gives null.
 */
using System;

using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Globalization;

namespace GEmailRecovery
{
    public class Constants
    {
        /// <summary>
        /// A null argument writes nothing; otherwise File.Create replaces any earlier file, so only
        /// the last saved name is kept.
        /// </summary>
        public static void SetCultureInfo(System.Globalization.CultureInfo _cultureInfo)
        {

            if (_cultureInfo != null)
            {
                TextWriter tw = new StreamWriter(File.Create(fileName));

                // write a line of text to the file
                tw.WriteLine(_cultureInfo.Name);

                // close the stream
                tw.Flush();
                tw.Close();
               
            }
            
        }

        
        public static System.Globalization.CultureInfo  GetCultureInfo()
        {
            System.Globalization.CultureInfo _cultureInfo = null;

            if (File.Exists(fileName))
            {
            
            TextReader tr = new StreamReader(File.Open (fileName, FileMode.Open, FileAccess.Read));

            // read a line of text
           string culture= (tr.ReadLine() ?? "").ToLower();

           // All checks compare lowercase text, so a stored "zh-CHS" still matches; a regional
           // name such as "fr-FR" becomes "fr-fr", matches no branch, and the method returns null.
           if (culture == "zh-chs")
               _cultureInfo = new System.Globalization.CultureInfo("zh-chs");
           else if (culture == "fr")
               _cultureInfo = new System.Globalization.CultureInfo("fr");
           else if (culture == "de")
               _cultureInfo = new System.Globalization.CultureInfo("de");
           else if (culture == "it")
               _cultureInfo = new System.Globalization.CultureInfo("it");
           else if (culture == "ru")
               _cultureInfo = new System.Globalization.CultureInfo("ru");
           else if (culture == "pl")
               _cultureInfo = new System.Globalization.CultureInfo("pl");
           else if (culture == "nl")
               _cultureInfo = new System.Globalization.CultureInfo("nl");
           else if (culture == "ko")
               _cultureInfo = new System.Globalization.CultureInfo("ko");
           else if (culture == "ja")
               _cultureInfo = new System.Globalization.CultureInfo("ja");
           else if (culture == "es")
               _cultureInfo = new System.Globalization.CultureInfo("es");
           else if (culture == "ar")
               _cultureInfo = new System.Globalization.CultureInfo("ar");
           else if (culture == "pt")
               _cultureInfo = new System.Globalization.CultureInfo("pt");
           else if (culture == "")
               _cultureInfo = new System.Globalization.CultureInfo("");

            // close the stream
            tr.Close();
        }
            else
            {
                // Without a saved file the culture is built from an empty name, the same result as
                // an empty first line.
                _cultureInfo = new System.Globalization.CultureInfo("");
            }

            return _cultureInfo;
        }

		/// <summary>
		/// A relative path, so both methods resolve it against the process's current directory.
		/// </summary>
		private static string fileName = "lang.dat";

        public Constants()
		{
			
		}
	}
}
