using System.Linq;
using System.Windows.Forms;
using OutlookRecovery.PST;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// A tree-view node that carries its folder item, so a selection can go straight back to the
    /// parsed data.
    /// </summary>
    public class CustomTreeNode : TreeNode
    {
        /* each tree node will have a reference to the tree item
         * it is pointing so that we may be able to retrieve the item from array
         * when ever the node is selected and display its content
         */
        public PSTTreeItem treeItem;
        public PSTItemType itemsType;

        #region CUSTOM_TREE_NODE
        public CustomTreeNode(string name, PSTTreeItem treeItem, PSTItemType itemsType) : base(name)
        {
            this.treeItem = treeItem;
            this.itemsType = itemsType;
        }
        #endregion

        #region GET_EMAIL_COUNT
        /// <summary>
        /// Gets the message count of the tree item
        /// </summary>
        /// <returns>Number of emails</returns>
        public int GetEmailCount()
        {
            if (this.treeItem != null)
            {
                return this.treeItem.MessageCount;
            }
            return 0;
        }
        #endregion
    }
}
