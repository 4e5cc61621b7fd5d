/*
 * A user control for watching simulator events and variables through the shared FSXConnect link.
 * Each captured event is kept in SimEvents under the id the link returns, tied to a list item
 * whose Tag holds the same id; incoming events bump that item's count and append to a trimmed text
 * log. Variables chosen in a VariablePeeker window go into the Vars binding list shown in the
 * grid, and every change to that list restarts the monitor. FSX variables are subscribed by their
 * list index, while a timer requests the others as L-vars by index. Both value callbacks write
 * into Vars and set NeedRefresh, so the next timer tick repaints the grid; a reconnect reruns
 * ReCapture and ActivateMonitor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FSXSimConnect;

namespace FSXcontrols
{
    public partial class SimConnectTools : UserControl
    {
        /// <summary>
        /// Keyed by the id from CaptureEvent, or by a negative placeholder while disconnected; the
        /// key equals the list item's Tag, which the check, clear and delete handlers use for
        /// lookup.
        /// </summary>
        Dictionary<int, EventItem> SimEvents = new Dictionary<int, EventItem>();
        /// <summary>
        /// Pause mirrors the list item's check box, and Count is reset when the item is unpaused or
        /// counts are cleared.
        /// </summary>
        private class EventItem
        {
            public string Name;
            public int Count;
            public bool Pause;
            public ListViewItem li;
            public EventItem(string name)
            {
                Name = name;
                Count = 0;
                Pause = false;
            }
        }
        FSXConnect sim;

        /// <summary>
        /// The last logged event id and parameter, so an immediate repeat is logged as a single
        /// dot.
        /// </summary>
        int LastEvent, LastParam;

        public SimConnectTools()
        {
            InitializeComponent();
            // The state images stand in for the check box: index 0 (unchecked) is empty and index
            // 1 (checked) is the pause icon, so a checked item shows as paused.
            ilCheck.Images.Add(Properties.Resources.empty);
            ilCheck.Images.Add(Properties.Resources.player_pause);
            gridVariables.DataSource = Vars;
            // From here on every add or remove in Vars reruns ActivateMonitor.
            Vars.ListChanged += Vars_ListChanged;
        }

        // Allow another control to set command details
        public void SetCommand(string cmd, decimal param)
        {
            tbEvent.Text = cmd;
            tbParam.Text = param.ToString();
        }

        private void SimConnectControl_Load(object sender, EventArgs e)
        {
            // Handlers are attached only if the link exists at load; nothing subscribes later if
            // it is null here.
            sim = Program.MainForm.FSXLink;

            if (sim != null)
            {
                sim.SimStateChanged += new EventHandler(SimConnectEvent);
                sim.SimEvent += sim_SimEvent;
                sim.VarChanged += sim_VarChanged;
                sim.LVarValue += sim_LVarValue;
            }

            if ((sim != null) && sim.Connected)
            {
                // Already connected, so no state change will arrive for this connection; capture
                // and monitor now.
                ReCapture();
                ActivateMonitor();
            }
        }

        private void SimConnectEvent(object sender, EventArgs e)
        {
            if ((sim != null) && sim.Connected)
            {
                bnSend.Enabled = (tbEvent.Text != "");
                ReCapture();
                ActivateMonitor();
            }
            else
            {
                bnSend.Enabled = false;
            }
        }

        private void bnSend_Click(object sender, EventArgs e)
        {
            if (sim != null)
            {
                int param = 0;
                int.TryParse(tbParam.Text, out param);
                sim.SendEvent(tbEvent.Text, (uint)param, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            }
        }
        private void tbEvent_TextChanged(object sender, EventArgs e)
        {
            bnSend.Enabled = ((tbEvent.Text != "") && (sim != null) && sim.Connected);
        }

        // Capture events after reconnect
        private void ReCapture()
        {
            if (sim == null)
                return;

            // Ids from the previous connection are dropped; each listed event is captured again
            // and its Tag and key replaced by the new id, keeping its pause state from the check
            // box.
            SimEvents.Clear();
            foreach (ListViewItem li in lvEvents.Items)
            {
                int peek = sim.CaptureEvent(li.Text);
                EventItem ei = new EventItem(li.Text);
                ei.li = li;
                ei.li.Tag = peek;
                ei.Pause = li.Checked;
                SimEvents.Add(peek, ei);
            }
        }

        private void bnCapture_Click(object sender, EventArgs e)
        {
            if (tbEvent.Text == "")
                return;
            // A name already captured, compared ignoring case, is not added twice.
            if (SimEvents.Values.Where(ev => ev.Name.ToLower() == tbEvent.Text.ToLower()).Any())
                return;

            // While disconnected each event takes a negative id below all others, which no
            // simulator event has; ReCapture gives it its own id on connect.
            int peek = Math.Min(0, SimEvents.Keys.DefaultIfEmpty(0).Min()) - 1;
            // When connected, the simulator's id replaces the placeholder.
            if ((sim != null) && sim.Connected)
                peek = sim.CaptureEvent(tbEvent.Text);

            EventItem ei = new EventItem(tbEvent.Text);
            ei.li = new ListViewItem(ei.Name);
            ei.li.SubItems.Add("");
            ei.li.Tag = peek;
            //ToolTip for the event, found in any mouse rect with a matching name
            ei.li.ToolTipText = ((from gm in GaugeModule.Gauges.Where(gm => gm.FilePath == " FSX")
                                      from gh in gm.GaugeHeaders
                                      from mb in gh.MouseRects
                                      where mb.Name == ei.Name
                                      select mb.ToolTip)).FirstOrDefault();

            // The entry is added before the item so that setting Checked below, which fires
            // ItemChecked, finds it by Tag.
            SimEvents.Add(peek, ei);
            // A new item starts checked, and so paused, while disconnected, and unchecked when
            // connected.
            lvEvents.Items.Add(ei.li).Checked = ((sim == null) || !sim.Connected);
        }

        private void sim_SimEvent(object sender, SimEventEventArgs e)
        {
            // Events that are not captured here are ignored.
            if (!SimEvents.ContainsKey(e.Event))
                return;

            EventItem ei = SimEvents[e.Event];
            if (ei.Pause)
                return;

            // Paused events are neither counted nor logged.
            ei.li.SubItems[1].Text = (++ei.Count).ToString();
            //Remember the most recently received events
            if (tbCapturedEvents.Text.Length > 16 * 1024)
            {
                // Past 16384 characters the oldest 1024 are dropped, e.g. 16400 characters shrink
                // to 15376 before the append.
                tbCapturedEvents.Text = tbCapturedEvents.Text.Substring(1024);
            }

            // Three identical events in a row log as "name.." on one line; a zero parameter is
            // left out of the line.
            if ((LastEvent == e.Event) && (LastParam == e.Param))
            {
                tbCapturedEvents.AppendText(".");
            }
            else if (e.Param == 0)
            {
                tbCapturedEvents.AppendText("\r\n" + ei.Name);
            }
            else
            {
                tbCapturedEvents.AppendText("\r\n" + ei.Name +
                                            " (" + e.Param + ")");
            }
            LastEvent = e.Event;
            LastParam = e.Param;
        }

        private void lvEvents_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (e.Item.Checked)
            {
                // Checking pauses the event and shows "Pause" in the count column; unchecking
                // resumes it with the count back at zero.
                SimEvents[(int)e.Item.Tag].Pause = true;
                e.Item.SubItems[1].Text = "Pause";
            }
            else
            {
                SimEvents[(int)e.Item.Tag].Pause = false;
                e.Item.SubItems[1].Text = "";
                SimEvents[(int)e.Item.Tag].Count = 0;
            }
        }

        private void lvEvents_KeyUp(object sender, KeyEventArgs e)
        {
            // The Delete key removes the selected events the same way as the menu item.
            if (e.KeyCode == Keys.Delete)
                mnDeleteEvent_Click(sender, e);
        }

        private void lvEvents_SizeChanged(object sender, EventArgs e)
        {
            // The event column takes the width left after the count column and both borders.
            lvEvents.Columns[0].Width = (lvEvents.ClientRectangle.Width -
                                         lvEvents.Columns[1].Width -
                                         SystemInformation.BorderSize.Width * 2);
        }

        private void bnClearLog_Click(object sender, EventArgs e)
        {
            tbCapturedEvents.Clear();
            // Reset so the next event is compared against zero rather than against the last logged
            // one.
            LastEvent = 0;
            LastParam = 0;
        }

        private void mnPauseEvent_Click(object sender, EventArgs e)
        {
            // Toggles every item, not only the selected ones; each toggle goes through
            // lvEvents_ItemChecked.
            foreach (ListViewItem li in lvEvents.Items)
                li.Checked = !li.Checked;
        }

        private void mnClearCount_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem li in lvEvents.Items)
            {
                SimEvents[(int)li.Tag].Count = 0;
                li.SubItems[1].Text = "";
            }
        }

        private void mnDeleteEvent_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem li in lvEvents.SelectedItems)
            {
                // The simulator is told to release the event only while connected; the entry and
                // item are removed either way.
                if ((sim != null) && sim.Connected)
                    sim.ReleaseEvent((int)li.Tag);
                SimEvents.Remove((int)li.Tag);
                li.Remove();
            }
        }

        private void tbParam_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int param = 0;
            int.TryParse(tbParam.Text, out param);
            // Non-numbers and zero become empty text, and a number is rewritten, e.g. "007"
            // becomes "7".
            tbParam.Text = (param == 0) ? "" : param.ToString();
        }


        VariablePeeker PeekVariable;
        Variable PeekedVar;
        private void bnPeekVar_Click(object sender, EventArgs e)
        {
            try
            {
                if (PeekVariable == null)
                {
                    // The peeker window is created on the first click and then reused for the life
                    // of this control.
                    PeekVariable = new VariablePeeker();
                    PeekVariable.Owner = this.ParentForm;
                    PeekVariable.StartPosition = FormStartPosition.Manual;
                    PeekVariable.VariableSelected += PeekVariable_VariableSelected;
                    PeekVariable.VisibleChanged += PeekVariable_VisibleChanged;
                    PeekVariable.VariableActivated += PeekVariable_VariableActivated;
                }

                if (bnPeekVar.Checked)
                {
                    // Each time it is shown, the window is placed at the ghost mouse form's
                    // command rectangle.
                    PeekVariable.Bounds = Program.GhostMouseForm.CommandFormRect;
                    PeekVariable.Show();
                }
                else
                {
                    PeekVariable.Hide();
                }
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        private void PeekVariable_VariableActivated(object sender, VariableEventArgs e)
        {
            bnAddVar.Text = e.Var.Name;
            PeekedVar = e.Var;
            // Activating a variable, unlike selecting it, also adds it to the monitor at once.
            bnAddVar_Click(null, null);
        }

        private void PeekVariable_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding the window unchecks the Peek button, so the next click shows it again.
            if (!PeekVariable.Visible)
                bnPeekVar.Checked = false;
        }
        private void PeekVariable_VariableSelected(object sender, VariableEventArgs e)
        {
            bnAddVar.Text = e.Var.Name;
            PeekedVar = e.Var;
        }

        private void bnIndexUp_Click(object sender, EventArgs e)
        {
            string name = bnAddVar.Text;
            // The index is the text after the first colon and must parse as unsigned, e.g.
            // "NAME:2" becomes "NAME:3"; PeekedVar is rebuilt with the same units and FSX flag.
            int i = name.IndexOf(':') + 1;
            uint ix;
            if ((i > 0) && uint.TryParse(name.Substring(i), out ix))
            {
                bnAddVar.Text = name.Substring(0, i) + (ix + 1);
                PeekedVar = new Variable(bnAddVar.Text, PeekedVar.Units, PeekedVar.IsFSX);
            }
        }

        private void bnIndexDown_Click(object sender, EventArgs e)
        {
            string name = bnAddVar.Text;
            int i = name.IndexOf(':') + 1;
            uint ix;
            // The index does not go below 1, so "NAME:1" is left unchanged.
            if ((i > 0) && uint.TryParse(name.Substring(i), out ix) && (ix > 1))
            {
                bnAddVar.Text = name.Substring(0, i) + (ix - 1);
                PeekedVar = new Variable(bnAddVar.Text, PeekedVar.Units, PeekedVar.IsFSX);
            }
        }

        private void bnAddVar_TextChanged(object sender, EventArgs e)
        {
            string name = bnAddVar.Text;
            bnAddVar.Enabled = (name.Length > 0);
            int i = name.IndexOf(':') + 1;
            uint ix;
            // The index buttons work only when the text has a colon followed by an unsigned
            // number.
            bnIndexUp.Enabled = bnIndexDown.Enabled = ((i > 0) && uint.TryParse(name.Substring(i), out ix));
        }

        private void bnAddVar_Click(object sender, EventArgs e)
        {
            if (PeekedVar != null)
            {
                // Matches the name in the first column, ignoring case; the query is lazy and runs
                // again on each use.
                var matchingRows = gridVariables.Rows.Cast<DataGridViewRow>().Where(r => 0 == string.Compare(r.Cells[0].Value as string, PeekedVar.Name, true));
                if (!matchingRows.Any())
                    Vars.Add(PeekedVar);
                // Adding to Vars creates the grid row through data binding, so matchingRows is
                // evaluated again here and then finds the new row.
                matchingRows.First().Selected = true;
            }
        }

        private void bnRemoveVar_Click(object sender, EventArgs e)
        {
            // Removing a row from the bound grid also removes its Variable from Vars, which fires
            // ListChanged and restarts the monitor.
            foreach (DataGridViewRow r in gridVariables.SelectedRows)
                gridVariables.Rows.Remove(r);
        }

        BindingList<Variable> Vars = new BindingList<Variable>();
        void Vars_ListChanged(object sender, ListChangedEventArgs e)
        {
            //Update the list of monitored variables
            ActivateMonitor();
        }

        private void ActivateMonitor()
        {
            if (sim == null)
                return;

            // The timer runs only while some variable is listed; FSX variables are keyed by their
            // Vars index, so callback indices map back to rows, and any removal shifts later
            // indices, which is why the whole set is resubscribed.
            timerLvarPoll.Enabled = (Vars.Count > 0);
            var vs = new Dictionary<int, string>();
            for (int i = 0; i < Vars.Count; i++)
                if (Vars[i].IsFSX)
                    vs.Add(i, Vars[i].Name);
            sim.StartVarMonitor(vs, SIMCONNECT_PERIOD.SIM_FRAME, 6);
        }
        private void sim_VarChanged(object sender, VarChangedEventArgs e)
        {
            string v = e.Value.ToString();
            // Indices past the end of Vars are ignored, and only a changed value string marks the
            // grid for refresh.
            if ((e.Index < Vars.Count) && (Vars[e.Index].Value != v))
            {
                Vars[e.Index].Value = v;
                NeedRefresh = true;
            }
        }

        bool NeedRefresh;
        private void timerLvarPoll_Tick(object sender, EventArgs e)
        {
            // Each tick requests every non-FSX variable by index, with replies arriving in
            // sim_LVarValue; the grid is repainted at most once per tick, however many values
            // changed.
            for (int i = 0; i < Vars.Count; i++)
                if (!Vars[i].IsFSX)
                    sim.RequestLVar(i, Vars[i].Name);
            if (NeedRefresh)
            {
                gridVariables.Refresh();
                NeedRefresh = false;
            }
        }

        private void sim_LVarValue(object sender, VarChangedEventArgs e)
        {
            string v = e.Value.ToString();
            // Same rule as for FSX variables: indices past the end are ignored and only a changed
            // string marks the grid for refresh.
            if ((e.Index < Vars.Count) && (Vars[e.Index].Value != v))
            {
                Vars[e.Index].Value = v;
                NeedRefresh = true;
            }
        }

        private void gridVariables_SelectionChanged(object sender, EventArgs e)
        {
            // Remove is enabled only while a row is selected.
            bnRemoveVar.Enabled = (gridVariables.SelectedRows.Count > 0);
        }

    }
}
