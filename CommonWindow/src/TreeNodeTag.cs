/*
 * Record kept in the Tag of tree nodes and list items.
 */
using System;

namespace CommonWindow
{
    public class TreeNodeTag
    {
        public String ID;
        public bool isFolder;
        public String parentID;
        public bool update;
    }
}
