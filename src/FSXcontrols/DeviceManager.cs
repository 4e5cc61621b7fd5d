/*
 * Lists the device sections of the control definition XML held by the main form, one row per
 * SimControls.Map element, showing the text of its Name before the braces, the GUID inside them
 * and a count of the section's other child nodes. Each row's Tag holds its Map element, so the
 * Delete, Clear, Paste and Swap handlers edit the XML through the row and then call the main
 * form's XmlChanged. Rows whose GUID is not found among the connected joysticks are painted
 * InactiveColor, and the selection handler and Swap read that color back to tell which rows are
 * disconnected. FillDeviceList runs on Load and again after Paste and Swap to rebuild the rows and
 * reset the buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FSXcontrols; // Device Manager

namespace FSXcontrols
{
    public partial class DeviceManager : Form
    {
        /// <summary>
        /// Filled by FillDeviceList from the main form; row Tags point at SimControls.Map elements
        /// inside it, so edits made through a Tag change this document.
        /// </summary>
        XDocument XConfig;
        DXInput DXI;

        /// <summary>
        /// GUID last taken by Copy GUID; empty means nothing has been copied yet, and Paste GUID
        /// stays disabled while it is empty.
        /// </summary>
        string ClipboardGUID = "";
        /// <summary>
        /// Serves both as a display color and as the disconnected-device marker, since the
        /// selection and swap logic compare BackColor against it.
        /// </summary>
        Color InactiveColor = Color.Salmon;

        public DeviceManager()
        {
            InitializeComponent();
            try
            {
                // A failure here is only logged, so the form still opens and DXI stays null.
                DXI = new DXInput(null, null);
            } catch (Exception e)
            { Utils.Ex2Log(e); }
        }

        private void FillDeviceList()
        {
            try
            {
                lvDevices.Items.Clear();

                XConfig = Program.GhostMouseForm.XCommands;

                var Names = from el in XConfig.Root.Elements("SimControls.Map").Elements("Name") select el;
                foreach (XElement N in Names)
                {
                    // With RemoveEmptyEntries, "Stick{1234}" gives ["Stick", "1234"] and a plain
                    // "Keyboard" gives ["Keyboard"], which leaves the GUID column empty.
                    string[] V = N.Value.Split(new char[] { '{', '}' }, StringSplitOptions.RemoveEmptyEntries);
                    var lvi = new ListViewItem(V[0]);
                    lvi.SubItems.Add((V.Length > 1 ? V[1] : ""));
                    // Counts the Map element's child nodes minus one, the one being taken as the
                    // Name element.
                    lvi.SubItems.Add((N.Parent.Nodes().Count() - 1).ToString());
                    lvi.Tag = N.Parent;
                    // A negative result from FindJoystickGUID is treated as "not connected"; rows
                    // without a GUID are never marked inactive.
                    if (V.Length > 1 && DXInput.FindJoystickGUID(V[1]) < 0)
                    { // GUID not found among the active peripherals 
                        lvi.BackColor = InactiveColor;
                    }

                    lvDevices.Items.Add(lvi);
                }

                lvDevices.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                lvDevices.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                // The name column takes whatever width the two auto-sized columns leave.
                lvDevices.Columns[0].Width = lvDevices.ClientRectangle.Width - lvDevices.Columns[1].Width - lvDevices.Columns[2].Width;
                // The rebuilt list has no selection, so every action button starts disabled again.
                bnSwap.Enabled = bnClear.Enabled = bnDelete.Enabled = bnCopyGuid.Enabled = bnPasteGuid.Enabled = false;
            } catch (Exception e)
            {
                Utils.Ex2Log(e);
            }

        }

        private void SetGUID(ListViewItem lvi, string GUID)
        {
            XElement XEl = ((XElement)(lvi.Tag)).Element("Name");
            if (XEl != null)
            {
                string[] V = XEl.Value.Split('{','}');
                XEl.Value = V[0] + '{' + GUID + '}';
                lvi.SubItems[1].Text = GUID;
            }
        }

        private void DeviceManager_Load(object sender, EventArgs e)
        {
            FillDeviceList();
        }

        private void lvDevices_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (lvDevices.SelectedItems.Count > 0)
            { // last selected item is selected 
                bnClear.Enabled = bnDelete.Enabled = true;
                // Only the first selected row's GUID decides whether the GUID buttons are
                // available.
                if (lvDevices.SelectedItems[0].SubItems[1].Text != "")
                {
                    bnCopyGuid.Enabled = (lvDevices.SelectedItems.Count == 1);
                    bnPasteGuid.Enabled = (ClipboardGUID != "");
                } else bnCopyGuid.Enabled = bnPasteGuid.Enabled = false;
                // Swap is enabled only if every selected row is inactive; one connected row clears
                // the flag and stops the scan.
                bool allSelectedInactive = false;
                foreach (ListViewItem lvi in lvDevices.SelectedItems)
                    if (lvi.BackColor == InactiveColor)
                        allSelectedInactive = true;
                    else
                    {
                        allSelectedInactive = false;
                        break;
                    }
                bnSwap.Enabled = allSelectedInactive;
            } else
                bnSwap.Enabled = bnClear.Enabled = bnDelete.Enabled = bnCopyGuid.Enabled = bnPasteGuid.Enabled = false;
        }

        private void bnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (System.Windows.Forms.DialogResult.Cancel == MessageBox.Show("Selected devices will be permanently deleted. Continue?", "Delete confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)) return;

                // Removes the whole Map section from the XML as well as its row, with no rebuild
                // afterwards.
                foreach (ListViewItem lvi in lvDevices.SelectedItems)
                {
                    ((System.Xml.Linq.XElement)(lvi.Tag)).Remove();
                    lvDevices.Items.Remove(lvi);
                }
                Program.GhostMouseForm.XmlChanged();
            } catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        private void bnClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (System.Windows.Forms.DialogResult.Cancel == MessageBox.Show("All assigned keyboard & buton commands (not axis!) for selected devices will be permanently deleted. Continue?", "Delete confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)) return;

                foreach (ListViewItem lvi in lvDevices.SelectedItems)
                {
                    XElement XEl = (XElement)(lvi.Tag);
                    // Only Entry children are removed; Name and any other child elements stay, so
                    // the recomputed count uses the same minus-one rule as FillDeviceList.
                    XEl.Elements("Entry").Remove();
                    lvi.SubItems[2].Text = (XEl.Nodes().Count() - 1).ToString();
                }
                Program.GhostMouseForm.XmlChanged();
            } catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        private void bnCopyGuid_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvDevices.SelectedItems.Count == 0) return;

                ListViewItem lvi = lvDevices.SelectedItems[0];
                // With several rows selected the previous ClipboardGUID is kept and placed on the
                // system clipboard again.
                if (lvDevices.SelectedItems.Count == 1) ClipboardGUID = lvi.SubItems[1].Text;
                if (ClipboardGUID != "")
                {
                    Clipboard.SetText(ClipboardGUID);
                    bnPasteGuid.Enabled = true;
                } else bnPasteGuid.Enabled = false;
            } catch (Exception ex)
            { Utils.Ex2Log(ex); }
        }

        private void bnPasteGuid_Click(object sender, EventArgs e)
        {
            try
            {
                if (ClipboardGUID == "" || lvDevices.SelectedItems.Count == 0) return;

                // Rows without a GUID are skipped, so a section that had no GUID never gains one
                // this way.
                foreach (ListViewItem lvi in lvDevices.SelectedItems)
                    if (lvi.SubItems[1].Text != "")
                    { // overwrite only non-empty device GUIDs
                        SetGUID(lvi, ClipboardGUID);
                        FillDeviceList();
                        Program.GhostMouseForm.XmlChanged();
                    }
            } catch (Exception ex)
            { Utils.Ex2Log(ex); }
        }

        private void bnSwap_Click(object sender, EventArgs e)
        {
            if (lvDevices.SelectedItems.Count == 0) return;

            try
            {
                bool bDone = false;

                // For example, a disconnected "Stick{A}" and a connected "Stick{B}" end up as
                // "Stick{B}" and "Stick{A}", so the commands of the first section now apply to the
                // connected device.
                foreach (ListViewItem lviSrc in lvDevices.SelectedItems)
                {
                    // A selected (disconnected) row swaps with the first connected row of the same
                    // section name.
                    foreach (ListViewItem lviDest in lvDevices.Items)
                        if (lviDest.Text == lviSrc.Text && lviDest.BackColor != InactiveColor)
                        {
                            string cDest = lviDest.SubItems[1].Text;
                            string cSrc = lviSrc.SubItems[1].Text;

                            // Both rows need a GUID; otherwise the search moves on to the next
                            // matching connected row.
                            if (cDest != "" && cSrc != "")
                            {
                                SetGUID(lviDest, cSrc);
                                SetGUID(lviSrc, cDest);
                                // The row now holds a disconnected GUID: no other row swaps with it.
                                lviDest.BackColor = InactiveColor;

                                bDone = true;
                                break;
                            }
                        }
                }
                // The rows are rebuilt only after at least one swap, so their colors again come
                // from the actual device lookup and not from the temporary marking.
                if (bDone)
                {
                    FillDeviceList();
                    Program.GhostMouseForm.XmlChanged();
                }
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }
    }
}
