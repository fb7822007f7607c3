/*
 * Static helpers for PST parsing: they look up a descriptor item by identifier across the reader's
 * grouped dictionaries, turn little-endian 64-bit FILETIME bytes into dates, and read an
 * identifier from the last eight bytes of a block in either the 32-bit or 64-bit layout.
 */
using System;
using System.Collections.Generic;

namespace OutlookRecovery.PST
{
	public class StaticPST
    {
        /// <summary>
        /// Searches each inner dictionary in the order of the copied outer key list and stops at
        /// the first one that holds the identifier. A failed TryGetValue sets item to the type's
        /// default, so the fresh instance from the first line survives only when there are no
        /// groups.
        /// </summary>
        public static void SearchDescriptorObject(ref PSTReader pstObj, long identifier, out _64Bit_DescriptorItem item)
		{
            item = new _64Bit_DescriptorItem();
            List<long> syncKeys = new List<long>(pstObj._64Bit_DescriptorItems.Keys);
            for (int i = 0; i < syncKeys.Count; i++)
            {
                SortedDictionary<long, _64Bit_DescriptorItem> desType1 = new SortedDictionary<long, _64Bit_DescriptorItem>();
                if (pstObj._64Bit_DescriptorItems.TryGetValue(syncKeys[i], out desType1))
                {
                    if (desType1.TryGetValue(identifier, out item))
                        break;
                }
            }

		}

        public static void SearchDescriptorObject(ref PSTReader pstObj,int identifier, out _32Bit_DescriptorItem item)
        {
            item = new _32Bit_DescriptorItem();
            List<int> syncKeys = new List<int>(pstObj._32Bit_DescriptorItems.Keys);
            for (int i = 0; i < syncKeys.Count; i++)
            {
                SortedDictionary<int, _32Bit_DescriptorItem> desType1 = new SortedDictionary<int, _32Bit_DescriptorItem>();
                if (pstObj._32Bit_DescriptorItems.TryGetValue(syncKeys[i], out desType1))
                {
                    if (desType1.TryGetValue(identifier, out item))
                        break;
                }
            }
           
		}
		
		public static string GetDateTimeValue(byte[] array)
		{
			try
			{
				if (array != null)
				{
					DateTime dt;
					int count = 0;
					byte[] revdateArray = new byte[array.Length];
					// The bytes are reversed so the little-endian value reads most significant
					// first as hex. For example, {0x10, 0x27, 0, 0, 0, 0, 0, 0} gives
					// "0000000000002710", which is 10000 ticks, or 1 ms past 1 January 1601 once
					// 1600 years are added.
					for (int i = array.Length - 1; i >= 0; i--)
                    {
                        revdateArray[count++] = array[i];
                    }

					string val = BitConverter.ToString(revdateArray).Replace("-", "");
					long value = Convert.ToInt64(val, 16);
					dt = new DateTime(value).AddYears(1600);

                    // A zero value (1 January 1601) means no date.
                    if (dt != new DateTime(1601, 1, 1))
                    {
                        // ToLocalTime treats the unspecified value as UTC; the result is formatted
                        // for the current culture.
                        return dt.ToLocalTime().ToString();
                    }
				}
			}
			catch (Exception ex)
			{
				Constants.ShowExceptionMessage(ex);
			}
            return null;
		}

        /// <summary>
        /// Unlike GetDateTimeValue, nothing is caught here, and the no-date cases differ: a null
        /// array gives DateTime's default (1 January 0001), while a zero value returns 1 January
        /// 1601 without conversion.
        /// </summary>
        public static DateTime GetPSTDateTimeValue(byte[] array)
		{
            DateTime dt= new DateTime();
			if (array != null)
			{
				int count = 0;
				byte[] revdateArray = new byte[array.Length];
				for (int i = array.Length - 1; i >= 0; i--)
                {
                    revdateArray[count++] = array[i];
                }

				string val = BitConverter.ToString(revdateArray).Replace("-", "");
				long value = Convert.ToInt64(val, 16);
				dt = new DateTime(value).AddYears(1600);

                if (dt != new DateTime(1601, 1, 1))
                {
                    return dt.ToLocalTime();
                }
			}
            return dt;
		}

        /// <summary>
        /// To get the offset of the item identifier
        /// </summary>
        public static long GetOffsetItemIdentifier(PSTType pstType,ArrayManipulation arrayObj)
        {
            // Length minus 16, plus 8, puts the read at the last eight bytes. For a 512-byte array
            // both layouts start at 504: the 64-bit one reads 504-511 and the 32-bit one reads
            // 504-507. Position is reset to 0 afterwards, and any other PST type returns 0.
            arrayObj.Position = arrayObj.array.Length - 16;

			if (pstType == PSTType.SixtyFour)
			{
                arrayObj.Position = arrayObj.Position + 8;

                long checkItemIdentifier = BitConverter.ToInt64(arrayObj.ReadBytes(8),0);
                arrayObj.Position = 0;
     
				return checkItemIdentifier;
			}
			else if (pstType == PSTType.ThirtyTwo)
			{
                arrayObj.Position = arrayObj.Position + 8;

                int checkItemIdentifier = BitConverter.ToInt32(arrayObj.ReadBytes(4), 0);
                arrayObj.Position = 0;
				return checkItemIdentifier;
			}
            return 0;
	   }
    }
}
