/*
 * Pairs a DBXNode with a boolean flag, both held in public fields and both set by the single
 * constructor.
 */
using OutlookRecovery;
using OutlookRecovery.BinaryReader;

namespace OutlookRecovery.DBX
{
    public class DBXBlockStruct
    {
        public DBXNode node = null;
        public bool flag = false;
        public DBXBlockStruct(DBXNode node, bool flag)
        {
            this.node = node;
            this.flag = flag;
        }
    }
}
