/*
 * Shows a tool window that lists simulator variables in a two-level tree: one root per category of
 * numeric FSX variables, plus an "L:" root built by scanning model scripts and XML gauge files of
 * the aircraft that pass the main form's filter. Selecting or clicking a child node raises
 * VariableSelected, and double-clicking raises VariableActivated. Each event carries a Variable
 * built from the node's text, its Name (the units) and whether Tag holds an FSX variable. The
 * search box fills FoundNodes and steps through them with FoundIndex. A user close only hides the
 * window, and a filter change while hidden sets NeedRefresh so the "L:" root is rebuilt on the
 * next show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Utils;

namespace FSXcontrols
{
    public partial class VariablePeeker : Form
    {
        private const string LVarTitle = "'L:' variables";

        public event EventHandler<VariableEventArgs> VariableSelected;
        public event EventHandler<VariableEventArgs> VariableActivated;

        protected void OnVariableSelected(TreeNode tn)
        {
            // Only level-1 nodes are variables; roots are categories or the "L:" group. Tag is set
            // only for FSX variables, so "L:" variables pass false.
            if (tn != null && tn.Level == 1)
            {
                VariableEventArgs vea = new VariableEventArgs(new Variable(tn.Text, tn.Name, tn.Tag != null));
                // Copying the delegate to a local first means an unsubscribe between the null
                // check and the call cannot leave a null to invoke.
                var dlgt = this.VariableSelected;
                if (dlgt != null)
                {
                    dlgt(this, vea);
                }
            }
        }

        protected void OnVariableActivated(TreeNode tn)
        {
            if (tn != null && tn.Level == 1)
            {
                VariableEventArgs vea = new VariableEventArgs(new Variable(tn.Text, tn.Name, tn.Tag != null));
                var dlgt = this.VariableActivated;
                if (dlgt != null)
                {
                    dlgt(this, vea);
                }
            }
        }

        /// <summary>
        /// FoundNodes holds the last search result, and FoundIndex is the position in it, or -1
        /// when the selected node is not among the matches.
        /// </summary>
        private TreeNode[] FoundNodes;
        private int FoundIndex;
        private Form LastForm;


        private TreeNode[] FindCmd()
        {
            // Only second-level nodes are searched, case-insensitively by substring. An empty
            // search text matches every child, because IndexOf of "" returns 0.
            return tvVariable.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>(), (c, e) => new {c, e})
                .Where(a => a.e.Text.IndexOf(tbSearch.Text, StringComparison.InvariantCultureIgnoreCase) >= 0).Select(a => a.e).ToArray();
        }

        private void FindNext(bool back)
        {
            if (FoundNodes == null || FoundNodes.Length == 0)
                return;
            // Wraps around at both ends. With 3 matches, index 2 forward becomes 3 and wraps to 0,
            // and index 0 backward becomes -1 and wraps to 2. From -1, forward gives 0 and
            // backward wraps to the last match.
            FoundIndex += back ? -1 : 1;
            if (FoundIndex < 0 || FoundIndex >= FoundNodes.Length)
            {
                FoundIndex = back ? FoundNodes.Length - 1 : 0;
            }
            TreeNode tn = FoundNodes[FoundIndex];
            tvVariable.SelectedNode = tn; 
            tn.EnsureVisible();
        }

        private void RefreshTree()
        {
            // Removes the previous "L:" root by its key so that rebuilding does not duplicate it.
            TreeNode tn = tvVariable.Nodes["L:"];
            if (tn != null)
                tn.Remove();
            // Collects the distinct model files of every variant whose air file is in the current
            // aircraft filter.
            var airs = (from ac in ConfigRoot.Aircrafts
                from av in ac.Variants
                join af in Program.MainForm.AircraftFilter.AirFiles on av.AirFile equals af
                select av.ModelFile).Distinct().ToList();
            List<string> totalscript = new List<string>();
            // Matches "(L:name)", "(>L:name)" and XML-escaped "(&gt;L:name)", with an optional
            // ",units" part. For example, "(L:MyVar,number)" gives group 1 "MyVar" and group 2
            // "number".
            Regex lvrx = new Regex(@"\((?:>|&gt;)?[Ll]:([A-Za-z0-9 _]+),?([A-Za-z0-9 ]+)?\)");
            foreach (string mf in airs)
            {
                ModelReader mr = new ModelReader(mf);
                // Except skips scripts already collected, and it also drops duplicates within this
                // model.
                totalscript.AddRange((from scr in mr.List select scr.Script).Except(totalscript));
            }
            CabReader cr;

            // Picks XML gauges whose lowercased "module!gauge" name appears in some filtered air
            // file's gauge list. It groups them by module path so each cabinet is opened once.
            var needed = from gm in GaugeModule.Gauges
                where gm.IsXML
                from gh in gm.GaugeHeaders
                select new
                {
                    gref = gm.FilePath,
                    gname = gh.Name,
                    fgname = String.Concat(gm.Name, '!', gh.Name).ToLower()
                }
                into xg
                join fg in (from af in Program.MainForm.AircraftFilter.AirFiles
                    from gn in af.GaugeList
                    select gn).Distinct()
                    on xg.fgname equals fg
                group new { xg.gref, xg.gname } by xg.gref;
            foreach (var gm in needed)
            {
                cr = new CabReader(gm.Key);
                foreach (var gg in gm)
                {
                    totalscript.Add(cr.ReadTextFile(gg.gname + ".xml"));
                }
            }
            // Each regex match yields a name plus optional units, ordered by name. Distinct then
            // works on the (Var, Units) pair, so one name seen with two different units gives two
            // nodes.
            var lvars = from ss in totalscript
                from Match vm in lvrx.Matches(ss)
                select new {ss, vm}
                into a
                orderby a.vm.Groups[1].Value
                select new {Var = a.vm.Groups[1].Value, Units = a.vm.Groups[2].Success ? a.vm.Groups[2].Value : null} into a
                select a;
            lvars = lvars.Distinct();
            tn = new TreeNode(LVarTitle);
            tn.Name = "L:";
            foreach(var vr in lvars)
            {
                TreeNode tv = new TreeNode(vr.Var);
                // Units go into Name, which OnVariableSelected passes to Variable as its second
                // value. Without units it is null and no tooltip is set.
                tv.Name = vr.Units;
                if (vr.Units != null)
                    tv.ToolTipText = "["+vr.Units+"]";
                tn.Nodes.Add(tv);
            }
            // The "L:" root is added only when at least one variable was found.
            if (tn.Nodes.Count > 0)
                tvVariable.Nodes.Add(tn);
        }

        /// <summary>
        /// Starts true so the "L:" root is rebuilt the first time the form becomes visible. This
        /// matters because Load clears every node, including the one added in the constructor.
        /// </summary>
        private bool NeedRefresh = true;


        public VariablePeeker()
        {
            InitializeComponent();
            RefreshTree();
            Program.MainForm.AircraftFilterChanged += MainForm_AircraftFilterChanged;
        }

        void MainForm_AircraftFilterChanged(object sender, EventArgs e)
        {
            // While hidden, the rebuild is deferred to VariablePeeker_VisibleChanged.
            if (Visible)
                RefreshTree();
            else
                NeedRefresh = true;
        }

        private void lbFind_Click(object sender, EventArgs e)
        {
            if (tbSearch.Text != "")
            {
                // Selecting the text lets the next keystroke replace the search term. Holding
                // Shift searches backward.
                tbSearch.SelectAll();
                FindNext(ModifierKeys == Keys.Shift);
            }
            tbSearch.Focus();
        }

        private void tbSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter steps to the next match (or the previous one with Shift) and leaves the key
            // char unchanged.
            if (e.KeyChar == '\r')
            {
                FindNext(ModifierKeys == Keys.Shift);
                return;
            }
            // Typed characters are lowercased and spaces become underscores before they reach the
            // box.
            e.KeyChar = Char.ToLower(e.KeyChar);
            if (e.KeyChar == ' ')
                e.KeyChar = '_';
        }

        private void tbSearch_TextChanged(object sender, EventArgs e)
        {
            TreeNode tn = tvVariable.SelectedNode;
            FoundNodes = FindCmd();
            // If the current selection is one of the new matches, the search continues from it.
            // Otherwise it jumps to the first match, or the last with Shift.
            FoundIndex = Array.IndexOf(FoundNodes, tn);
            if (FoundIndex == -1)
                FindNext(ModifierKeys == Keys.Shift);
        }

        private void VariablePeeker_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is turned into a hide. Other close reasons let the form close
            // normally.
            if (e.CloseReason == CloseReason.UserClosing)
            { //No disposal
                this.Hide();
                e.Cancel = true;
            }
        }

        private void tvVariables_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Clicking the already selected node raises no AfterSelect, so this re-raises the
            // selection for it.
            if (e.Node.Level == 1 && e.Node == tvVariable.SelectedNode)
                OnVariableSelected(e.Node);
        }

        private void tvVariables_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Level == 1)
                OnVariableSelected(e.Node);
        }

        private void tvVariables_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter reports the selected variable and hides the window. Escape only hides it.
            if (e.KeyData == Keys.Return && tvVariable.SelectedNode != null && tvVariable.SelectedNode.Level == 1)
            {
                OnVariableSelected(tvVariable.SelectedNode);
                this.Hide();
            }
            else if (e.KeyData == Keys.Escape)
                this.Hide();
        }

        private void tvVariable_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Level == 1)
                OnVariableActivated(e.Node);
        }

        private void pnlVars_MouseEnter(object sender, EventArgs e)
        {
            // Remembers which form was active and activates this one while the pointer is over the
            // tree. MouseLeave restores the remembered form.
            if (LastForm == null)
            {
                LastForm = Form.ActiveForm;
                this.Activate();
            }
        }

        private void pnlVars_MouseLeave(object sender, EventArgs e)
        {
            // When nothing was remembered, or the remembered form was this window, the owner form
            // is activated instead.
            if (LastForm == null || LastForm == this)
            {
                Owner.Activate();
            }
            else
            {
                LastForm.Activate();
            }
            LastForm = null;
        }

        private void VariablePeeker_VisibleChanged(object sender, EventArgs e)
        {
            if(Visible && NeedRefresh)
            {
                RefreshTree();
                NeedRefresh = false;
            }
        }

        private void VariablePeeker_Load(object sender, EventArgs e)
        {
            // Only numeric FSX variables are listed, with one root node per Category.
            var vars = from v in FSXVariable.FSXVars
                       where v.IsNumber
                       group v by v.Category into a
                       select a;
            tvVariable.BeginUpdate();
            tvVariable.Nodes.Clear();
            foreach (var tgrp in vars)
            {
                var tcat = new TreeNode(tgrp.Key);
                foreach (var tgvar in tgrp)
                {
                    // Indexed variables are shown with index 1 appended, for example "NAME:1".
                    var tfvar = new TreeNode(tgvar.Indexed ? tgvar.Name + ":1" : tgvar.Name);
                    tfvar.Name = tgvar.Units;
                    // A non-null Tag is what marks this node as an FSX variable in the events.
                    tfvar.Tag = tgvar;
                    tfvar.ToolTipText = "[" + tgvar.Units + "]\n" + tgvar.Comment;
                    tcat.Nodes.Add(tfvar);
                }
                tvVariable.Nodes.Add(tcat);
            }
            tvVariable.EndUpdate();
        }
    }
}
