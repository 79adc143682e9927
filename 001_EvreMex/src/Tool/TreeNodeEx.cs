/*
 * A tree node that asks its descendants, through a cancelable event, before a subtree is removed.
 * Both removal methods run a depth-first walk that raises OnRemoveNode on every TreeNodeEx except
 * one skipped node. The walk stops at the first handler that cancels, and the node is removed only
 * if nobody cancelled.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EvreMex.Tool
{
    /// <summary>
    /// 削除の前に通知するツリーノード
    /// </summary>
    public class TreeNodeEx : TreeNode
    {
        /// <summary>
        /// ノードが削除される前に呼び出されます。Cancelで削除を取り消します
        /// </summary>
        public event CancelEventHandler OnRemoveNode = null;

        private bool RaiseRemove(TreeNode node, TreeNode skip)
        {
            // Children are asked before their parent, so the deepest nodes are notified first. A
            // cancel stops the walk at once, and handlers that already ran are not told.
            foreach (TreeNode child in node.Nodes)
            {
                if (!RaiseRemove(child, skip)) return false;
            }
            TreeNodeEx ex = node as TreeNodeEx;
            // Plain TreeNode children are still walked through but raise nothing. The skip node's
            // own handler is not raised, but its children are still asked.
            if (node == skip || ex == null || ex.OnRemoveNode == null) return true;
            CancelEventArgs e = new CancelEventArgs();
            ex.OnRemoveNode(ex, e);
            return !e.Cancel;
        }

        /// <summary>
        /// 子ノードへ通知してから、このノードを子ノードごと削除します
        /// </summary>
        public void RemoveNodeWithChild()
        {
            // The node itself is passed as skip, so only its descendants are asked, not this
            // node's own handler.
            if (RaiseRemove(this, this)) Remove();
        }

        /// <summary>
        /// 親ノードの他のノードへ通知してから、親ノードごと削除します
        /// </summary>
        public void RemoveNodeWithParent()
        {
            // With no parent this falls back to removing just this node's subtree. Otherwise the
            // whole parent subtree is asked, except this node, and the parent is then removed.
            TreeNode parent = Parent;
            if (parent == null)
            {
                RemoveNodeWithChild();
            }
            else if (RaiseRemove(parent, this))
            {
                parent.Remove();
            }
        }
    }
}
