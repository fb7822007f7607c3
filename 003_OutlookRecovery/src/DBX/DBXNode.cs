using System;

namespace OutlookRecovery.DBX
{
	/// <summary>
	/// It represent a basic node of dbx file. 
	/// Contains two markers one for holding next index and other for previous index.
	/// This node is actually a way point to indentify and read properties of email.
	/// </summary>
	public class DBXNode
	{
		#region Constructor

        /// <summary>
        /// Needs at least 20 bytes: three Int32 values at offsets 0, 4 and 8 and an Int64 at 12. A
        /// shorter array throws ArgumentException. Byte order follows the machine, as BitConverter
        /// does.
        /// </summary>
        public DBXNode(byte[] data)  
        {
            this.previousMarker = BitConverter.ToInt32(data, 0);
            this.blockLength = BitConverter.ToInt32(data, 4);
            this.nextMarker = BitConverter.ToInt32(data, 8);
            this.startingPos = BitConverter.ToInt64(data, 12);
		}

		

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DBXNode()
		{
		}

		#endregion Constructor

		#region Fields

		/// <summary>
		/// Previous Node marker.
		/// </summary>
		public int previousMarker;

		/// <summary>
		/// Mapped Block Length.
		/// </summary>		
		public int blockLength;

		/// <summary>
		/// Next node marker.
		/// </summary>		
		public int nextMarker;

        /// <summary>
        /// Starting position of this node block in the file.
        /// </summary>
        public long startingPos;
		#endregion

		#region Methods

		/// <summary>
		/// Method to validate this node.
		/// For better efficiency it requires maximum length parameter that, 
		/// if max length is not met, it assumes that it is faulty node and returns false.
		/// </summary>
		/// <param name="maximumLength">Maximum length that the node can handle.</param>
		/// <returns>True if validated else false.</returns>
		public bool VerifyBlock(int maximumLength)
		{
			// A node passes only with blockLength in 1..528, maximumLength in 508..512, and
			// previousMarker above 0.
			if(this.blockLength > 528)
			{
				return false;
			}
			else if(this.blockLength <= 0)
			{
				return false;
			}
			else if(maximumLength > 512)
			{
				return false;
			}
            else if (maximumLength < 508)
            {
                return false;
            }
			   else if(maximumLength <= 0)
			{
				return false;
			}
			else if(this.previousMarker <= 0)
			{
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Converts DBXNode object to byte array.
		/// </summary>
		/// <param name="key">Key value to be added infront of the array.</param>
		/// <returns>Coverted byte array.</returns>
		public byte[] ConvertToByteArray(int key)
		{
			// Produces a 24-byte record: key at 0, then previousMarker, blockLength, nextMarker
			// and startingPos at 4, 8, 12 and 16. This is the DBXNode(byte[]) layout shifted by 4
			// bytes, so skip the key before parsing it back.
			byte[] objectPos = new byte[24];
			Array.Copy(BitConverter.GetBytes(key), 0, objectPos, 0, 4);
			Array.Copy(BitConverter.GetBytes(this.previousMarker), 0, objectPos, 4, 4);
			Array.Copy(BitConverter.GetBytes(this.blockLength), 0, objectPos, 8, 4);
			Array.Copy(BitConverter.GetBytes(this.nextMarker), 0, objectPos, 12, 4);
            Array.Copy(BitConverter.GetBytes(this.startingPos), 0, objectPos, 16, 8);
			return objectPos;
		}

		#endregion Methods
	}
}
