/*
 * Plain data holder for one recovered file's entry object, name, path, extension and size.
 */
using System;

namespace OutlookRecovery
{
	public class RecoveredFile
	{
        public object entry;


		public String name;
		

		public String path;
		public String extension;
		public ulong size;

		public RecoveredFile() {}
	}
}
