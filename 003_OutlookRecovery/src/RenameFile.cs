/*
 * Finds a file path that is not yet taken: a free path comes back unchanged, otherwise a numbered
 * name in the same folder.
 */
using System.IO;

namespace OutlookRecovery
{
    public class RenameFile
    {
        public static string GetNewFileName(string path)
        {
            int count = 0;
            if (!File.Exists(path)) return path;
            string fName = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            string dir = Path.GetDirectoryName(path);
            for (int i = 0; i >= 0; i++)
            {
                // For a taken a.vcf this tries a - 0.vcf, then a - 1.vcf, and so on.
                string temp = fName + " - " + count + ext;
                if (!File.Exists(Path.Combine(dir, temp)))
                {
                    return Path.Combine(dir, temp);
                }
                count++;
            }
            return null;
        }
    }
}
