/*
 * A user control for editing named script texts kept in the shared Scripts dictionary, which must
 * be assigned before any lookup runs. Setting Script switches to another entry, offering to save
 * pending edits first, then loads that entry's text and name into the editor. mnRevert.Enabled
 * serves as the unsaved-changes flag: editing the text or name sets it, loading or saving clears
 * it, and mnSave follows it. SaveScript stores or renames the entry and raises ScriptChanged;
 * Assign saves and then raises AssignScript.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;

namespace FSXcontrols
{
  public partial class ScriptManager : UserControl
  {
    public Dictionary<string, string> Scripts;
    string ScriptToEdit = "";

    public string Script
    {
      get
      {
        return ScriptToEdit;
      }
      set
      {
        // Reassigning the current name returns early, so there is no prompt and no reload that
        // would overwrite unsaved edits.
        if (ScriptToEdit == value) return;
        if (mnRevert.Enabled && DialogResult.Yes == MessageBox.Show("Script " + ScriptToEdit + " is not saved. Save it now?",
            "Accept changes", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1))
        {
          // SaveScript will see an empty name box and pick the same free auto name, so this save
          // does not rename anything.
          if (ScriptToEdit == "") ScriptToEdit = GetAutoName();
          SaveScript();
        }
        ScriptToEdit = value;
        LoadScript();
      }
    }

    public void NewScript(string text, string name)
    {
      if (mnAutoFormat.Checked)
        text = Utils.FormatScript(text);
      if (mnRevert.Enabled) SaveScript();
      tbScript.Text = text;
      mnRevert.Enabled = false;
      // Keeps only the first line and swaps brackets and semicolons, e.g. "Gear [up];x\nmore"
      // becomes "Gear (up),x"; if that name is taken, the first free " (1)", " (2)"… suffix is
      // appended.
      string newname = name.Split('\n', '\r')[0].Replace(']', ')').Replace('[', '(').Replace(';', ',');
      if (Scripts.ContainsKey(newname))
      {
        int idx = 1;
        string temp;
        while (Scripts.ContainsKey(newname + (temp = " (" + idx + ')')))
          idx++;
        newname += temp;
      }	  
      // The new name is not in Scripts yet, so LoadScript keeps this text; the entry is only added
      // on a later save.
      Script = newname;
    }

    public void CommitScript()
    {
      // Saves only when there are unsaved edits.
      if (mnSave.Enabled)
        mnSave_ButtonClick(null, null);
    }

    public MouseFlags AcceptableEvents()
    {
      MouseFlags res = MouseFlags.None;
	  string content = tbScript.Text;
      if (content.Contains("'LeftSingle'")) 
        res |= MouseFlags.Lclk; 
      if (content.Contains("'MiddleSingle'")) 
        res |= MouseFlags.Mclk;
      if (content.Contains("'RightSingle'")) 
        res |= MouseFlags.Rclk;
      if (content.Contains("'LeftRelease'")) 
        res |= MouseFlags.Lrel;
      if (content.Contains("'MiddleRelease'")) 
        res |= MouseFlags.Mrel;
      if (content.Contains("'RightRelease'")) 
        res |= MouseFlags.Rrel;
      // A script that names no mouse event accepts left clicks; one naming only 'RightRelease'
      // yields Rrel alone.
      if (res == 0) res = MouseFlags.Lclk;
      return res;
    }

    private string GetAutoName()
    {
      int idx = 1;
      // Returns the lowest free "!NNNN" name: with "!0001" and "!0002" taken, this gives "!0003".
      while (Scripts.ContainsKey("!" + idx.ToString("0000")))
        idx++;
      return "!" + idx.ToString("0000");
    }

    private void LoadScript()
    {
      try
      {
        // A name missing from Scripts leaves the editor text as it is.
        if (Scripts.ContainsKey(ScriptToEdit))
          tbScript.Text = Scripts[ScriptToEdit];
        tbName.Text = ScriptToEdit;
        mnRevert.Enabled = false;
      }
      catch (Exception e) { Utils.Ex2Log(e); }
    }

    private void SaveScript()
    {
      try
      {
        if (tbName.Text.Length == 0)
          tbName.Text = GetAutoName();
        // A name box that differs from ScriptToEdit means a rename: a taken target name aborts
        // without saving; otherwise the old key is removed so the entry moves.
        if (tbName.Text != ScriptToEdit)
        {
          if (Scripts.ContainsKey(tbName.Text))
          {
            MessageBox.Show("Script " + tbName.Text + " already exists.", "Duplicated name", MessageBoxButtons.OK);
            return;
          }
          if (Scripts.ContainsKey(ScriptToEdit))
            Scripts.Remove(ScriptToEdit);
        }
        Scripts[tbName.Text] = tbScript.Text;
        ScriptToEdit = tbName.Text;
        OnScriptChanged(new EventArgs());
      }
      catch (Exception e) { Utils.Ex2Log(e); }
    }

    private void DeleteScript()
    {
      if (Scripts.ContainsKey(ScriptToEdit))
        Scripts.Remove(ScriptToEdit);
      ScriptToEdit = "";
      tbScript.Text = "";
      tbName.Text = "";
      OnScriptChanged(new EventArgs());
    }

    public event EventHandler ScriptChanged;
    protected virtual void OnScriptChanged(EventArgs e)
    {
        // Copying the delegate first means an unsubscribe between the null test and the call
        // cannot leave a null handler.
        EventHandler handler = ScriptChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    public event EventHandler AssignScript;
    protected virtual void OnAssignScript(EventArgs e)
    {
        EventHandler handler = AssignScript;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    #region Init/Event handlers
    public ScriptManager()
    {
      InitializeComponent();
      tbScript.MouseWheel += new MouseEventHandler(tbScript_MouseWheel);
      tbScript.Font = new Font(tbScript.Font.FontFamily, Program.MainForm.FontSize);
      Program.MainForm.FontSizeChanged += new EventHandler(MainForm_FontSizeChanged);
      // Setting Checked raises CheckedChanged, which writes the same value back to the setting.
      mnAutoFormat.Checked = Utils.EQmodule.GetInt("FSXcontrols", "FormatScript", 0) != 0;
    }

    private void MainForm_FontSizeChanged(object sender, EventArgs e)
    {
      tbScript.Font = new Font(tbScript.Font.FontFamily, Program.MainForm.FontSize);
    }

    void tbScript_MouseWheel(object sender, MouseEventArgs e)
    {
      // Only Ctrl with no other modifier resizes; each notch scales the shared size by 10%, e.g.
      // 10 to 11, and FontSizeChanged applies it.
      if (ModifierKeys != Keys.Control) return;
      Program.MainForm.FontSize *= e.Delta > 0 ? 1.1f : 0.9f;
    }

    private void tbScript_TextChanged(object sender, EventArgs e)
    {
      mnRevert.Enabled = true;
    }

    private void mnAssign_Click(object sender, EventArgs e)
    {
      // Saves even with no pending edits, so AssignScript handlers see the stored text.
      mnSave_ButtonClick(null, null);
      OnAssignScript(new EventArgs());
    }

    private void mnSave_ButtonClick(object sender, EventArgs e)
    {
      SaveScript();
      // A save refused for a taken name leaves the edits unsaved.
      if (tbName.Text == ScriptToEdit) mnRevert.Enabled = false;
    }

    private void bnNameAuto_Click(object sender, EventArgs e)
    {
      tbName.Text = GetAutoName();
    }

    private void tbName_TextChanged(object sender, EventArgs e)
    {
      // Red warns that saving under this name would be refused as a duplicate.
      tbName.ForeColor = tbName.Text != ScriptToEdit && Scripts.ContainsKey(tbName.Text) ? Color.Red : SystemColors.WindowText;
      if (tbName.Text != ScriptToEdit) mnRevert.Enabled = true;
    }

    void mnAutoFormat_CheckedChanged(object sender, EventArgs e)
    {
      Utils.EQmodule.SetString("FSXcontrols", "FormatScript", mnAutoFormat.Checked ? "1" : "0");
    }

    private void mnReformat_Click(object sender, EventArgs e)
    {
      tbScript.Text = Utils.FormatScript(tbScript.Text);
    }

    private void mnRevert_EnabledChanged(object sender, EventArgs e)
    {
      mnSave.Enabled = mnRevert.Enabled;
    }

    private void mnRevert_Click(object sender, EventArgs e)
    {
      // Text is cleared first so that a script which was never saved ends up empty; LoadScript
      // then restores a stored one.
      tbScript.Text = "";
      mnRevert.Enabled = false;
      if (ScriptToEdit != "") LoadScript();
    }

    private void tbName_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Only letters, digits, the listed symbols and backspace get through; brackets and
      // semicolons are blocked, the same characters NewScript replaces.
      if (Char.IsLetterOrDigit(e.KeyChar) || "_-$#@*+, \b".Contains(e.KeyChar)) return;
      e.Handled = true;
    }

    private VariablePeeker FSXVarsForm;
    private void mnVariables_Click(object sender, EventArgs e)
    {
      if (FSXVarsForm == null)
      {
        FSXVarsForm = new VariablePeeker();
        FSXVarsForm.VisibleChanged += new EventHandler(FSXVarsForm_VisibleChanged);
        FSXVarsForm.Owner = this.ParentForm;
        FSXVarsForm.StartPosition = FormStartPosition.Manual;
      }
      if (mnVariables.Checked)
      {
        // The window opens just below and to the right of the cursor and is then moved back inside
        // the screen's working area.
        FSXVarsForm.Location = Control.MousePosition + SystemInformation.CaptionButtonSize;
        FSXVarsForm.Show();
        if (FSXVarsForm.Left < 0)
          FSXVarsForm.Left = 0;
        else if (FSXVarsForm.Right > SystemInformation.WorkingArea.Right)
          FSXVarsForm.Left -= FSXVarsForm.Right - SystemInformation.WorkingArea.Right;
        if (FSXVarsForm.Top < 0)
          FSXVarsForm.Top = 0;
        else if (FSXVarsForm.Bottom > SystemInformation.WorkingArea.Bottom)
          FSXVarsForm.Top -= FSXVarsForm.Bottom - SystemInformation.WorkingArea.Bottom;
      }
      else
        FSXVarsForm.Hide();
    }

    private void FSXVarsForm_VisibleChanged(object sender, EventArgs e)
    {
      // Keeps the toggle button in step when the window is hidden or shown by other means.
      this.mnVariables.Checked = FSXVarsForm.Visible;
    }
    #endregion
  }
}
