using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace OutlookRecovery
{
    public class ConverterClass
    {
        #region NON-UNICODE_CONVERSION
        /// <summary>
        /// ASCII decoding turns every byte above 0x7F into '?'. Returns null only when an exception
        /// is caught and shown.
        /// </summary>
        public static string ByteArrayToStringConversion(byte[] array)
        {
            try
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                string str = encoding.GetString(array);
                array = null;
                return str;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Any failure, such as a null string, is swallowed and null is returned.
        /// </summary>
        public static byte[] StringToByteArrayConversion(string str)
        {
            try
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] array = encoding.GetBytes(str);

                return array;
            }
            catch (Exception)
            {
            }
            return null;
        }

        #region UNSAFE CONVERSION
        /// <summary>
        /// Copies exactly Marshal.SizeOf(obj) bytes into unmanaged memory and marshals that block
        /// back as obj's type. An empty array, or any exception, leaves obj unchanged.
        /// </summary>
        public static void ByteArrayToStructure(byte[] bytearray, ref object obj)
        {
            try
            {
                if (bytearray.Length > 0)
                {
                    int len = Marshal.SizeOf(obj);
                    IntPtr i = Marshal.AllocHGlobal(len);
                    // create structure from ptr 
                    Marshal.Copy(bytearray, 0, i, len);
                    // copy byte array to ptr 
                    obj = Marshal.PtrToStructure(i, obj.GetType());
                    Marshal.FreeHGlobal(i);
                }
            }
            catch
            {

            }
        }
        #endregion

        /// <summary>
        /// Parses strings such as "1.5 MB" into a byte count; "1.5 MB" gives 1572864. An unknown
        /// unit, a missing unit or a parse failure returns 0.
        /// </summary>
        public static double Convert_Size_To_Bytes(string sizestring)
        {
            double mb_byte_factor = 1.048576e+06;
            double gb_byte_factor = 1.073741824e+09;
            double kb_byte_factor = 1024;

            try
            {
                string[] sizesplit = sizestring.Split(' ');

                double number = Convert.ToDouble(sizesplit[0].ToString());

                if (sizesplit[1].ToString() == "MB")
                {
                    double bytevalue = number * mb_byte_factor;
                    return bytevalue;
                }
                else if (sizesplit[1].ToString() == "GB")
                {
                    double bytevalue1 = number * gb_byte_factor;
                    return bytevalue1;
                }
                else if (sizesplit[1].ToString() == "KB")
                {
                    double bytevalue2 = number * kb_byte_factor;
                    return bytevalue2;
                }
                else if (sizesplit[1].ToString() == "Bytes")
                {
                    double bytevalue3 = number;
                    return bytevalue3;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Picks the largest unit below the size; 1572864 gives "1.5 MB". With the "##.##" format,
        /// a value below 1 in its unit loses its leading zero.
        /// </summary>
        public static string GB_MB_KB_String(double size)
        {
            double mb_byte_factor = 1.048576e+06;
            double gb_byte_factor = 1.073741824e+09;
            double kb_byte_factor = 1024;

            try
            {
                // Zero is handled on its own because "##.##" would format it as an empty number.
                if (size == 0)
                    return string.Format("0 Bytes");
                else if (size < kb_byte_factor)
                    return string.Format("{0:##.##} Bytes", size);
                else if (size < mb_byte_factor)
                    return string.Format("{0:##.##} KB", size / kb_byte_factor);
                else if (size < gb_byte_factor)
                    return string.Format("{0:##.##} MB", size / mb_byte_factor);
                else if (size >= gb_byte_factor)
                    return string.Format("{0:##.##} GB", size / gb_byte_factor);
                else
                    return string.Empty;
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
    }
}
