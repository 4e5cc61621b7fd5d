/*
 * Shows a copy of the two-level command tree held by Program.GhostMouseForm.FSXTreeNode and raises
 * EventSelected with the text of any second-level node the user picks. RefreshTree rebuilds the
 * copy when the form is created and on every CommandTreeChanged, keeping the selection by its
 * text. Typing in the search box refills FoundNodes through FindCmd, and Enter or the find label
 * steps through those matches with FindNext, wrapping at both ends. A user close only hides the
 * window, and activating the main form hides it as well.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace FSXcontrols
{
    public partial class EventPeeker : Form
    {
        //--------------------------------------------------------------
        public event EventHandler<StringEventArgs> EventSelected;
        protected void OnEventSelected(StringEventArgs e)
        {
            EventHandler<StringEventArgs> handler = EventSelected;
            if (handler != null) handler(this, e);
        }
        //--------------------------------------------------------------
        TreeNode[] FoundNodes;
        /// <summary>
        /// Position of the current match in FoundNodes; -1 means the selected node is not a match,
        /// so a forward step lands on 0.
        /// </summary>
        int FoundIndex;
        //--------------------------------------------------------------
        TreeNode[] FindCmd()
        {
            // Only children of top-level nodes are searched, using a case-sensitive Contains; an
            // empty search text matches every child.
            var res =
                from c in tvEvents.Nodes.Cast<TreeNode>()
                from e in c.Nodes.Cast<TreeNode>()
                where e.Text.Contains(tbSearch.Text)
                select e;
            return res.ToArray();
        }
        //--------------------------------------------------------------
        void FindNext(bool back)
        {
            if (FoundNodes == null || FoundNodes.Length == 0)
                return;
            // With 3 matches, stepping forward from 2 gives 3, which wraps to 0; stepping back
            // from 0 gives -1, which wraps to 2.
            FoundIndex += back ? -1 : +1;
            if (FoundIndex < 0 || FoundIndex >= FoundNodes.Length)
                FoundIndex = back ? FoundNodes.Length - 1: 0;

            var t = FoundNodes[FoundIndex];
            // Setting SelectedNode fires AfterSelect, so a match found by searching is also
            // reported through EventSelected.
            tvEvents.SelectedNode = t;
            t.EnsureVisible();
        }
        //--------------------------------------------------------------
        public EventPeeker()
        {
            InitializeComponent();
            RefreshTree();

            // Without these handlers the copied tree would go stale and the picker would stay open
            // over the main form.
            Program.GhostMouseForm.CommandTreeChanged += new EventHandler(GhostMouseForm_CommandTreeChanged);
            Program.MainForm.Activated += new EventHandler(MainForm_Activated);
        }
        //--------------------------------------------------------------
        void MainForm_Activated(object sender, EventArgs e)
        {
            if (Visible) Hide();
        }
        //--------------------------------------------------------------
        void GhostMouseForm_CommandTreeChanged(object sender, EventArgs e)
        {
            RefreshTree();
        }
        //--------------------------------------------------------------
        void RefreshTree()
        {
            // A null source leaves the current tree untouched; this return comes before
            // BeginUpdate, so no EndUpdate is left unpaired.
            var tr = Program.GhostMouseForm.FSXTreeNode;
            if (tr == null) return;
            tvEvents.BeginUpdate();

            // The selection is kept by text because Clear below discards the old node objects.
            string selected = null;
            if (tvEvents.SelectedNode != null)
                selected = tvEvents.SelectedNode.Text;

            tvEvents.Nodes.Clear();
            foreach (TreeNode t in tr.Nodes)
            {
                // New nodes are built because a TreeNode cannot be added to a second tree while it
                // still belongs to the first.
                var n = new TreeNode(t.Text);
                foreach (TreeNode e in t.Nodes)
                {
                    var m = new TreeNode(e.Text);
                    m.ToolTipText = e.ToolTipText;
                    m.ForeColor = e.ForeColor;
                    n.Nodes.Add(m);
                }
                tvEvents.Nodes.Add(n);
            }

            if (selected != null)
            {
                // For each child, yields its parent if the parent's text matches, otherwise the
                // child; a top-level node with no children can never be restored, and on duplicate
                // texts the first one wins.
                var coll =
                    from c in tvEvents.Nodes.Cast<TreeNode>()
                    from e in c.Nodes.Cast<TreeNode>()
                    where c.Text == selected || e.Text == selected
                    select c.Text == selected ? c : e;

                TreeNode z = coll.FirstOrDefault();
                if (z != null)
                {
                    tvEvents.SelectedNode = z;
                    tvEvents.SelectedNode.EnsureVisible();
                }
            }
            tvEvents.EndUpdate();
        }
        //--------------------------------------------------------------
        void lbFind_Click(object sender, EventArgs e)
        {
            if (tbSearch.Text != "")
            {
                // Selecting the text means the next keystroke replaces the query instead of
                // appending to it.
                tbSearch.SelectAll();
                FindNext(ModifierKeys == Keys.Shift);
            }
            tbSearch.Focus();
        }
        //--------------------------------------------------------------
        void tbSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter steps to the next match (previous with Shift), and the return skips the
            // character mapping below.
            if (e.KeyChar == '\r')
            {
                FindNext(ModifierKeys == Keys.Shift);    //'\r'
                return;
            }
            // Typed letters are uppercased and spaces turned into underscores before they reach
            // the box, which FindCmd then compares case-sensitively.
            e.KeyChar = char.ToUpper(e.KeyChar);
            if (e.KeyChar == ' ') e.KeyChar = '_';
        }
        //--------------------------------------------------------------
        void tbSearch_TextChanged(object sender, EventArgs e)
        {
            var selected = tvEvents.SelectedNode;
            FoundNodes = FindCmd();
            // If the current selection is still a match, the index stays on it so the view does
            // not jump; otherwise FindNext moves to the first match, or to the last with Shift
            // held.
            FoundIndex = Array.IndexOf(FoundNodes, selected);

            if (FoundIndex == -1)
                FindNext(ModifierKeys == Keys.Shift); 
        }
        //--------------------------------------------------------------
        void EventPeeker_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is turned into a hide, so the same instance can be shown again;
            // closes for other reasons go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Hide();
                e.Cancel = true;
            }
        }
        //--------------------------------------------------------------
        void tvEvents_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // AfterSelect does not fire for a click on the node that is already selected, so this
            // raises the event again, for a command (level 1) as AfterSelect does.
            if (e.Node == tvEvents.SelectedNode && e.Node.Level == 1)
                OnEventSelected(new StringEventArgs(e.Node.Text));
        }
        //--------------------------------------------------------------
        void tvEvents_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Level 1 is a command under a top-level group; selecting a group node raises nothing.
            if (e.Node.Level == 1)
                OnEventSelected(new StringEventArgs(e.Node.Text));
        }
        //--------------------------------------------------------------
        void tvEvents_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyData equals Keys.Return only when no modifier is held.
            if (e.KeyData == Keys.Return && tvEvents.SelectedNode != null)
            {
                if (tvEvents.SelectedNode.Level == 1)
                {
                    OnEventSelected(new StringEventArgs(tvEvents.SelectedNode.Text));
                    this.Hide();
                }
            }
            else if (e.KeyData == Keys.Escape)
            {
                this.Hide();
            }
        }
        //--------------------------------------------------------------
        void tvEvents_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The event was already raised by the first click through AfterSelect or
            // NodeMouseClick, so a double click only hides the window.
            if (e.Node.Level == 1)
            {
                Hide();
            }
        }
        //--------------------------------------------------------------
    }
}
