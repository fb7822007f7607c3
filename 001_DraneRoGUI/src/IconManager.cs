/*
 * Builds icons for file extensions from the Windows registry. GetFileTypesAndIcons walks
 * HKEY_CLASSES_ROOT, follows each extension to its class's DefaultIcon entry, extracts that icon
 * through shell32 and stores it as a bitmap in an image list keyed by extension.
 * GetIconFromExtenstion takes an icon location from the static FileTypes table and returns the
 * extracted Icon. Both pass the browser form's window handle to ExtractIcon.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

namespace DraneRo.GUI
{
    public class IconManager
    {
        #region Members
        /// <summary>
        /// Form whose window handle is the instance argument of every ExtractIcon call.
        /// </summary>
        private frmBrowser objBrowser = null;
        /// <summary>
        /// Maps an extension to an icon location of the form path or path,index.
        /// </summary>
        public static Hashtable FileTypes = new Hashtable();              
        #endregion

        #region API Declaration
        [DllImport("shell32.dll", EntryPoint = "ExtractIconA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public extern static IntPtr ExtractIcon(int hInst, string lpszExeFileName,
             int nIconIndex);
        #endregion

        #region Constructor
        public IconManager(frmBrowser obj)
        {
            this.objBrowser = obj;
        }
        #endregion 

        #region Methods
        public int GetFileTypesAndIcons(ImageList smalllist)
        {
            RegistryKey RegISTRY = Registry.ClassesRoot;
            char[] sep= new char[] { ',' };
            string[] fileTypes = RegISTRY.GetSubKeyNames();
            string ext = "";
            int i = 0;
            foreach (string type in fileTypes)
            {                
                if(string.IsNullOrEmpty(type)) continue;
                 int index = type.IndexOf(".");
                 // Only keys beginning with a dot are extensions, so class keys are skipped.
                 if (index != 0) continue;
                RegistryKey extReg = RegISTRY.OpenSubKey(type);
                if (extReg == null) continue;
                object val = extReg.GetValue("");
                if (val == null) continue;
                // The default value names the file class: .abc with value abcfile leads to
                // abcfile\DefaultIcon.
                string defIconkey = val.ToString() + "\\DefaultIcon";
                RegistryKey def = RegISTRY.OpenSubKey(defIconkey);
                if (def != null)
                {
                    object iconVal = def.GetValue("");
                    if (iconVal != null)
                    {
                        string icon = iconVal.ToString().Replace("\"", "");
                        string[] iconcollectin = icon.Split(sep);
                        // Quotes are removed first. C:\app.exe,2 gives a path and index 2, while a
                        // location without an index yields one part and is skipped.
                        if (iconcollectin.Length != 2) continue;
                        try
                        {
                            i = int.Parse(iconcollectin[1]);
                        }
                        catch
                        {
                            // A non-numeric index falls back to the first icon.
                            i = 0;
                        }
                        IntPtr hIcon = ExtractIcon(this.objBrowser.Handle.ToInt32(), iconcollectin[0], i);
                        // Drops the leading dot, so .abc becomes the image key abc.
                        ext = type.Substring(1, type.Length - 1);
                        if (hIcon != IntPtr.Zero)
                        {
                            using (System.Drawing.Icon icn = System.Drawing.Icon.FromHandle(hIcon))
                            {
                                try
                                {
                                    // Only extensions accepted by RecoveredFiles.ValidFileType get
                                    // an image, and errors while converting or adding are ignored.
                                    if (RecoveredFiles.ValidFileType(ext)) smalllist.Images.Add(ext, icn.ToBitmap());
                                }
                                catch
                                {

                                }
                            }

                        }                        
                    }
                    def.Close();
                }
                extReg.Close();                                               
            }
            RegISTRY.Close();
            return 0;
        }

        public Icon GetIconFromExtenstion(string ext)
        {
            try
            {
                // A missing extension makes the indexer return null and ToString throw, which the
                // catch turns into a null result.
                string val = IconManager.FileTypes[ext].ToString();
                if (string.IsNullOrEmpty(val)) return null;
                string fileOrLibraryPath = "";
                int index = 0;
                string i = "";
                // Splits at the first comma only: lib.dll,3 gives index 3, lib.dll alone keeps
                // index 0, and a leading comma leaves the whole string as the path.
                int splitIndex = val.IndexOf(",");
                if (splitIndex > 0)
                {
                    fileOrLibraryPath = val.Substring(0, splitIndex);
                    i = val.Substring(splitIndex + 1);
                }
                else fileOrLibraryPath = val;
                if (!string.IsNullOrEmpty(i))
                {
                    index = int.Parse(i);
                    // A negative index such as -5 is clamped to 0.
                    if (index < 0) index = 0;
                }
                IntPtr hIcon = ExtractIcon(this.objBrowser.Handle.ToInt32(), fileOrLibraryPath, index);
                if (hIcon != IntPtr.Zero)
                {
                    Icon ico = Icon.FromHandle(hIcon);
                    return ico;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        } 
        #endregion
    }
}
