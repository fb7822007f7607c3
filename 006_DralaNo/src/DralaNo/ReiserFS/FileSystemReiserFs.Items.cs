using System;

namespace DralaNo.ReiserFS
{
    public partial class FileSystemReiserFs
    {
        /// <summary>
        /// Reads a leaf and hands the items of the object sought (_mLpKeyToFind) to the callback:
        /// indirect items (block pointers) and direct items (tails) as their key types say.
        /// </summary>
        private unsafe void ParseTreeSaveFile(long nBlock)
        {
            byte[] leaf = null;
            GetBlock(nBlock, ref leaf);
            if (leaf == null || leaf.Length < _objReiserfsSuperBlock.s_blocksize)
                return;
            fixed (byte* memory = leaf)
            {
                var lpMemory = memory;
                if (!IsLeaf(ref lpMemory, _objReiserfsSuperBlock.s_blocksize))
                    return;
                var blockHead = new REISERFS_BLOCK_HEAD(memory);
                for (int i = 0; i < blockHead.blk_nr_item; i++)
                {
                    var itemHeader = new REISERFS_ITEM_HEAD(memory + SizeOfReiserfsBlockHead + i * SizeOfReiserfsItemHead);
                    if (itemHeader.ih_key.k_dir_id != _mLpKeyToFind->k_dir_id || itemHeader.ih_key.k_objectid != _mLpKeyToFind->k_objectid)
                        continue;
                    // Version 1 keys: indirect 0xFFFFFFFE, direct 0xFFFFFFFF; version 2: indirect 1, direct 2
                    int type = itemHeader.ih_version == 0 ? itemHeader.ih_key.k_offset_v1.k_uniqueness : itemHeader.ih_key.k_offset_v2.k_type;
                    if (type == -2 || type == 1)
                        _currentCallBack = CallBack.PerformGetFileIndirect;
                    else if (type == -1 || type == 2)
                        _currentCallBack = CallBack.PerformGetFileDirect;
                    else
                        continue;
                    MlpCallback(ref leaf, itemHeader.ih_item_location, itemHeader.ih_item_len);
                }
            }
        }

        /// <summary>Writes the file's bytes that a direct item holds, up to the file's size.</summary>
        private void GetFileDirect(ref byte[] leafBuffer, int offset, int nSize)
        {
            if (leafBuffer == null || offset < 0 || nSize < 0 || (long)offset + nSize > leafBuffer.Length)
                return;
            int count = (int)Math.Min(nSize, _fileSize - _fileSaveSize);
            if (count <= 0)
                return;
            _saveFile.Write(leafBuffer, offset, count);
            _fileSaveSize += count;
            CurrentFileDataRecover += count;
            OverallRecoverySize += count;
        }
    }
}
