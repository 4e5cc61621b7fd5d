using System;
using System.Windows.Forms;
using IniFiles;
using FSXSimConnect;

namespace FSXcontrols
{
    public delegate void Action();                   //like cpp typedef

    /// <summary>
    /// Flag bits fill the top of the word downward from 0x80000000, leaving the low ten bits
    /// unused.
    /// </summary>
    [Flags]
    public enum MouseFlags : uint                    //hex
    {
        None = 0,
        Rclk = 0x80000000,
        Mclk = 0x40000000,
        Lclk = 0x20000000,
        Rdbl = 0x10000000,
        Mdbl = 0x08000000,
        Ldbl = 0x04000000,
        Rdrg = 0x02000000,
        Mdrg = 0x01000000,
        Ldrg = 0x00800000,
        move = 0x00400000,
        Drpt = 0x00200000,
        Rrel = 0x00080000,
        Mrel = 0x00040000,
        Lrel = 0x00020000,
        Wflp = 0x00010000,
        Wskp = 0x00008000,
        Wup = 0x00004000,
        Wdn = 0x00002000,
        mvrp = 0x00001000,
        leav = 0x00000800,
        ALL = 0x00000400,

        /// <summary>
        /// Only clicks, repeat and button releases are handled; wheel, drag, double-click and move
        /// bits are defined but left out of this mask.
        /// </summary>
        MouseSupported = MouseFlags.Rclk | MouseFlags.Mclk | MouseFlags.Lclk |
                         MouseFlags.Drpt | MouseFlags.Rrel | MouseFlags.Mrel | MouseFlags.Lrel
    }

    [Flags]
    public enum FilterFlags : uint                   //hex
    {
        A_Piston = 0x00010000,                       //piston plane, 1, 2, 3, or 4 selection
        A_Jet = 0x00020000,                          //jet
        A_Turbo = 0x00040000,                        //turboprop
        R_Piston = 0x00100000,                       //piston heli, 1, 2, 3, or 4 selection
        R_Turbo = 0x00200000,                        //turbineheli
        A_Sail = 0x01000000,

        /// <summary>
        /// Covers every aircraft-type bit but not NewGroupFmt, so masking with AllAC strips the
        /// format marker.
        /// </summary>
        AllAC = (A_Piston | A_Jet | A_Turbo | R_Piston | R_Turbo | A_Sail),

        /// <summary>
        /// Top bit, kept apart from the aircraft-type bits so it can share one value with them.
        /// </summary>
        NewGroupFmt = 0x80000000

    }

    /// <summary>
    /// Each filter takes its own low bit, so several can be combined in one value.
    /// </summary>
    [Flags]
    public enum CmdFilterFlags : uint
    {
        Advanced = 0x00000001,                       //added after the original three control types...
        MultiEngine = 0x00000002,
        Axis = 0x00000004,                              
        Acceleration = 0x00000008,
        Assigned = 0x00000010,                       //has assignments to any vSTick handsets
        Slew = 0x00000020                            //release on next update to keep "smooth" motion at fixed elevation
    }

    public delegate void ProgressCallback(string s);

    /// <summary>
    /// The main window: it loads the aircraft inventory, keeps the aircraft or group the work is
    /// done for, and the font size shared by the text editors.
    /// </summary>
    public partial class FSXcontrols : Form
    {
        private AircraftSelector mAircraftFilter = new AircraftSelector(0);
        private float mFontSize = 8.25F;
        private FSXView mQuickViews;

        public event EventHandler AircraftFilterChanged;
        public event EventHandler FontSizeChanged;

        public FSXcontrols()
        {
            // The screens made by InitializeComponent read the main window and the aircraft
            // inventory while they are built.
            Program.MainForm = this;
            ConfigRoot.ReadConfig();
            InitializeComponent();
            Program.GhostMouseForm = GhostMouse;
            // The first choice is the global one; then one per group, an aircraft without a group
            // having one of its own.
            cbAircraft.Items.Add(mAircraftFilter);
            foreach (int g in ConfigRoot.GroupNames.Keys)
                cbAircraft.Items.Add(new AircraftSelector(g));
            cbAircraft.SelectedIndex = 0;
        }

        public AircraftSelector AircraftFilter
        {
            get { return mAircraftFilter; }
        }

        /// <summary>The one long-lived link to the simulator, opened when the window loads.</summary>
        public FSXConnect FSXLink { get; private set; }

        public float FontSize
        {
            get { return mFontSize; }
            set
            {
                mFontSize = value;
                if (FontSizeChanged != null) FontSizeChanged(this, EventArgs.Empty);
            }
        }

        private void FSXcontrols_Load(object sender, EventArgs e)
        {
            FSXLink = new FSXConnect("FSXcontrols", this);
            FSXLink.Connected = true;
        }

        /// <summary>Asks to save each screen's changes; Cancel keeps the window open.</summary>
        private void FSXcontrols_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The Aircrafts screen asks about its file itself.
            if (Aircrafts.IsUnsaved()) Aircrafts.ForceSave();
            e.Cancel = !AskSave("Commands", Commands.IsUnsaved, Commands.ForceSave)
                || !AskSave("GhostMouse", GhostMouse.IsUnsaved, GhostMouse.ForceSave);
        }

        /// <summary>A save that fails (shown) or is cancelled keeps the window open.</summary>
        private static bool AskSave(string screen, Func<bool> unsaved, Action save)
        {
            if (unsaved())
                switch (MessageBox.Show("The " + screen + " configuration was changed. Do you want to save it?", "Save on exit",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3))
                {
                    case DialogResult.Cancel: return false;
                    case DialogResult.Yes:
                        try { save(); }
                        catch (Exception ex) { MessageBox.Show(ex.Message, "File save error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                        return !unsaved();
                }
            return true;
        }

        private void FSXcontrols_FormClosed(object sender, FormClosedEventArgs e)
        {
            FSXLink.Connected = false;
            // The framework closes the windows this one owns (the pickers, hidden when closed by
            // the user); Mono leaves them to its finalizers, which fail on their tool strips.
            foreach (Form owned in OwnedForms) owned.Dispose();
        }

        private void ShowScreen(Control screen)
        {
            foreach (Control c in pnScreen.Controls)
                c.Visible = c == screen;
        }

        private void mnAircrafts_Click(object sender, EventArgs e)
        {
            ShowScreen(Aircrafts);
        }

        /// <summary>Brings the GhostMouse screen to the front (also asked for by other screens).</summary>
        public void mnGhostMouse_Click(object sender, EventArgs e)
        {
            ShowScreen(GhostMouse);
        }

        private void mnCommands_Click(object sender, EventArgs e)
        {
            ShowScreen(Commands);
        }

        /// <summary>The Commands screen's command filter, from the menu's checked items.</summary>
        private void CommandFilter_Click(object sender, EventArgs e)
        {
            CmdFilterFlags f = 0;
            if (mnCmdAdvanced.Checked) f |= CmdFilterFlags.Advanced;
            if (mnCmdMultiEngine.Checked) f |= CmdFilterFlags.MultiEngine;
            if (mnCmdAxis.Checked) f |= CmdFilterFlags.Axis;
            if (mnCmdAssigned.Checked) f |= CmdFilterFlags.Assigned;
            Commands.FilterChanged(f);
        }

        /// <summary>The simulator's command bound to a shortcut, as the Commands screen finds it.</summary>
        public string GetFSXCommand(string shortcut)
        {
            return Commands.GetFSXCommand(shortcut);
        }

        public string GetFSXCommand(string device, int button)
        {
            return Commands.GetFSXCommand(device, button);
        }

        private void mnDevices_Click(object sender, EventArgs e)
        {
            using (DeviceManager devices = new DeviceManager())
                devices.ShowDialog(this);
        }

        /// <summary>One quick views window; closing it only hides it.</summary>
        private void mnQuickViews_Click(object sender, EventArgs e)
        {
            if (mQuickViews == null) mQuickViews = new FSXView();
            mQuickViews.Show();
            mQuickViews.Activate();
        }

        private void mnCMCfile_Click(object sender, EventArgs e)
        {
            GhostMouse.CreateCMCfile();
        }

        /// <summary>Writes EQnavDB.bin from the scenery library, its progress in the status line.</summary>
        private void mnNavDatabase_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            new BGLreader().BGLScan(s =>
            {
                lbStatus.Text = s;
                stbMain.Refresh();
            });
            Cursor = Cursors.Default;
        }

        private void cbAircraft_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbAircraft.SelectedItem == mAircraftFilter) return;
            mAircraftFilter = (AircraftSelector)cbAircraft.SelectedItem;
            if (AircraftFilterChanged != null) AircraftFilterChanged(this, EventArgs.Empty);
        }
    }
}
