using System.Collections;
using Recovery.FileSystems;

namespace DralaNo.JFS
{
    public partial class FileSystemJfs
    {
        //A dtree page of a directory
        private dtpage_t ReadDtreePage(idtentry entry)
        {
            long page = JfsValidator.addressPXD(entry.xd) * _objJsfSuperblock.bsize / 512;
            if (page <= 0 || page >= LogDrive.SectorCount)
                return null;
            byte[] buffer = ReadSector(page, 1 << JfsValidator.L2PSIZE >> 9);
            return buffer == null ? null : new dtpage_t(buffer);
        }

        /// <summary>Reads the names of a directory's dtree page (and, for an internal page, the pages below it).</summary>
        private void Descend(ref SortedList localTable, idtentry entry, ulong parentInodeNumber, int level = 0)
        {
            dtpage_t dtree = ReadDtreePage(entry);
            if (dtree == null || level > 8)
                return;
            foreach (byte index in dtree.stbl)
            {
                if (index <= 0 || index >= dtree.slot.Length)
                    continue;
                if ((dtree.header.flag & JfsValidator.BT_LEAF) == 0)
                {
                    Descend(ref localTable, new idtentry(dtslot.GetByteArrayofSlot(dtree.slot[index])), parentInodeNumber, level + 1);
                    continue;
                }
                InodeName name = GetDirentry(ref dtree.slot, index);
                if (string.IsNullOrEmpty(name.name) || localTable.ContainsKey(name.di_number))
                    continue;
                int known = ag.IndexOfKey(name.di_number);
                if (known == -1)
                    GetFileEntry(name.di_number, new InodeData { Name = name.name, InodeNumber = name.di_number, PrentInode = parentInodeNumber, Child = new SortedList() });
                else
                {
                    InodeData item = (InodeData)ag.GetByIndex(known);
                    if (!item.IsUpdate && item.FileType != 0)
                    {
                        item.IsUpdate = true;
                        item.PrentInode = parentInodeNumber;
                        item.Name = name.name;
                        ag.Update(known, item);
                    }
                }
                localTable.Add(name.di_number, name);
            }
        }

        /// <summary>Adds the sectors of a directory's dtree pages below the entry.</summary>
        private void GetDescendList(ref ArrayList clusterList, idtentry entry, int level = 0)
        {
            dtpage_t dtree = ReadDtreePage(entry);
            if (dtree == null || level > 8)
                return;
            clusterList.Add(JfsValidator.addressPXD(entry.xd) * _objJsfSuperblock.bsize / 512);
            if ((dtree.header.flag & JfsValidator.BT_INTERNAL) != 0)
                foreach (byte index in dtree.stbl)
                    if (index > 0 && index < dtree.slot.Length)
                        GetDescendList(ref clusterList, new idtentry(dtslot.GetByteArrayofSlot(dtree.slot[index])), level + 1);
        }
    }
}
