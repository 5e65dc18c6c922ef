/*
 * Orders tree nodes by their Name with culture-sensitive string comparison, for use as a TreeView
 * sorter.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace WizzRSS
{
    public class NodeSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            TreeNode tx = x as TreeNode;
            TreeNode ty = y as TreeNode;
            return string.Compare(tx.Name, ty.Name); 
        }
    }
}
