/*
 * Mirrors an object graph in a WinForms TreeView. Each IHasChildren object's Children entries,
 * each a name and an object, become tree nodes, recursively. Update rebuilds the whole tree from a
 * root and restores expansion and selection by the objects the nodes carry. A dictionary maps each
 * child object to its node so callers can move between objects and nodes; ObjectTreeNode carries
 * the object.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace Skinny.ToolsCommon
{
    public class ObjectTree
    {
        TreeView _tree;
        /// <summary>
        /// Filled by each Update; null objects are not entered, the root has no node, and an object
        /// seen twice maps to its last node.
        /// </summary>
        Dictionary<object, ObjectTreeNode> _object_to_tree = new Dictionary<object,ObjectTreeNode>();

        public ObjectTree(TreeView tree, IHasChildren root)
        {
            _tree = tree;
            Update(root);
        }

        /// <summary>
        /// The dictionary lookup throws for null or for any object that has no node.
        /// </summary>
        public ObjectTreeNode NodeFor(object o)
        {
            return _object_to_tree[o];
        }

        public object ObjectFor(TreeNode tn)
        {
            // No node, as with no selection or a top-level node's parent, gives null.
            return tn == null ? null : (tn as ObjectTreeNode).Data;
        }

        public object SelectedObject 
        {
            get { return ObjectFor(_tree.SelectedNode); }
            // The value must be an object shown in the tree, since it goes through NodeFor.
            set { _tree.SelectedNode = NodeFor(value); }
        }

        /// <summary>
        /// For a top-level object the node's Parent is null, so this returns null.
        /// </summary>
        public object ParentObject(object o)
        {
            return ObjectFor(NodeFor(o).Parent);
        }

        /// <summary>
        /// Expanded and selected objects are read from the old nodes before they are cleared, then
        /// reapplied after the rebuild; BeginUpdate and EndUpdate suppress redraws in between.
        /// </summary>
        public void Update(object root)
        {
            _object_to_tree.Clear();
            _tree.BeginUpdate();
            
            ArrayList expanded = new ArrayList();
            SaveExpanded(_tree.Nodes, expanded);
            
            object selected = null;
            if (_tree.SelectedNode != null)
            {
                // The cast holds because only ObjectTreeNode instances are added to the tree.
                selected = ((ObjectTreeNode)_tree.SelectedNode).Data;
            }

            _tree.Nodes.Clear();
            UpdateSubTree(_tree.Nodes, root);

            RestoreExpanded(_tree.Nodes, expanded, selected);

            _tree.EndUpdate();
        }

        void SaveExpanded(TreeNodeCollection nodes, ArrayList expanded)
        {
            foreach (TreeNode n in nodes)
            {
                if (n.IsExpanded)
                {
                    expanded.Add(((ObjectTreeNode)n).Data);
                }
                SaveExpanded(n.Nodes, expanded);
            }
        }

        void RestoreExpanded(TreeNodeCollection nodes, ArrayList expanded, object selected)
        {
            foreach (TreeNode n in nodes)
            {
                object o = ((ObjectTreeNode)n).Data;
                // ArrayList.Contains compares with Equals, while the selection check below
                // compares references.
                if (expanded.Contains(o))
                {
                    n.Expand();
                }
                if (selected == o)
                {
                    _tree.SelectedNode = n;
                }
                RestoreExpanded(n.Nodes, expanded, selected);
            }
        }

        /// <summary>
        /// Values that are not IHasChildren become leaves.
        /// </summary>
        void UpdateSubTree(TreeNodeCollection nodes, object o)
        {
            IHasChildren root = o as IHasChildren;
            if (root == null) return;

            foreach (DictionaryEntry child in root.Children) 
            {
                // A key that is not a string gives the node null text.
                ObjectTreeNode tn = new ObjectTreeNode(child.Key as string, child.Value);
                nodes.Add(tn);
                if (child.Value != null)
                {
                    _object_to_tree[child.Value] = tn;
                }
                UpdateSubTree(tn.Nodes, child.Value);
                
            }
        }

    }

    public class ObjectTreeNode : TreeNode
    {
        public object Data;

        public ObjectTreeNode(string name, object data)
        {
            Data = data;
            Text = name;
        }
    }
}
