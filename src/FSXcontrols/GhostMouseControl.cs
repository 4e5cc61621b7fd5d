/*
 * Declares the fields of a Windows Forms user control: first its working state (fonts, a
 * background bitmap, mouse-button and filter settings, input, script and connection helpers, an
 * XML command document, search results and a selected grid cell), then the split panes, tree,
 * picture boxes, grid, toolbars, menus, tabs and input controls that make up its layout. Only
 * declarations appear here, so every reference field starts as null and every number or flag
 * starts at its default until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FSXcontrols
{
    public partial class GhostMouseControl : UserControl
    {
        /// <summary>
        /// As an internal const, the value is fixed at compile time, visible only inside this
        /// assembly, and copied into each place that uses it.
        /// </summary>
        internal const int CmdLength = 39;
        private Font AssignedTreeFont;
        /// <summary>
        /// Bitmap and Font objects hold GDI+ resources, so overwriting this field or the font
        /// fields without disposing the old object leaves that object alive until finalization.
        /// </summary>
        private Bitmap Background;
        private Rectangle BitmapRect;
        /// <summary>
        /// Starts at 0, as do FormFilling and FoundIndex, until something assigns it.
        /// </summary>
        private int curBox;
        private GaugeTypes GaugeType;
        private MouseButtons BoxButton;
        private CmdFilterFlags Filter;
        private OpenFileDialog OpenDialog;
        private EventPeeker PeekEvent;
        private ScriptManager ScriptEdit;
        private SimConnectTools SimConnectControl;
        private DXInput DXI;
        private DXInput DXIuse;
        private Font InactiveFont;
        private int FormFilling;
        /// <summary>
        /// Starts null, so reading an element, for example at FoundIndex's initial 0, throws until
        /// an array is assigned.
        /// </summary>
        private TreeNode[] FoundNodes;
        private int FoundIndex;
        /// <summary>
        /// Being a public field rather than a property, any code holding the control can read or
        /// replace the document directly, and nothing here is notified of the change.
        /// </summary>
        public XDocument XCommands;
        /// <summary>
        /// A delegate kept in a field can later be passed to -= as the same target and method,
        /// which is what removing a handler from an event needs.
        /// </summary>
        private EventHandler hs;
        /// <summary>
        /// Starts false, so the default state is that the model scripts are not marked as loaded.
        /// </summary>
        private bool ModelScriptsLoaded;
        private MouseButtons ModelScriptButton;
        private DataGridViewCell SelectedCell;
        /// <summary>
        /// An enumerator keeps its position between calls, so each MoveNext continues from where
        /// the last one stopped rather than from the start.
        /// </summary>
        private IEnumerator<TreeNode> SCNodes;
        /// <summary>
        /// Static, so a single two-dimensional array is shared by every instance of the control; it
        /// is null until assigned, and once set, a change made through one instance is seen by all.
        /// </summary>
        private static string[,] xcch;

        private IContainer components;
        private SplitContainer splitMain;
        private SplitContainer splitTree;
        private TreeView tvEvents;
        private PictureBox pbBoxes;
        private CheckBox cbRBAccelerator;
        private Label lRepeat;
        private NumericUpDown udRepeat;
        private GroupBox gbMouseEvents;
        private RadioButton rbRight;
        private RadioButton rbMiddle;
        private RadioButton rbLeft;
        private ContextMenuStrip ModuleMenu;
        private ToolStripMenuItem mnLoadDump;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mnRequestDump;
        private ContextMenuStrip GaugeMenu;
        private ToolStripMenuItem mnPanelImage;
        private ToolStripMenuItem mnSetImage;
        private ToolStripMenuItem mnDefaultImage;
        private ToolTip BoxToolTip;
        private GroupBox gbACFilter;
        private Label lbParameter;
        private NumericUpDown udParameter;
        private RadioButton rbPress;
        private RadioButton rbHold;
        private RadioButton rbClick;
        private Button bnEvent;
        private Label lEvent;
        private Label label2;
        private Label label1;
        private CheckBox cbA_Piston;
        private CheckBox cbR_Piston;
        private CheckBox cbA_Turbo;
        private CheckBox cbR_Turbo;
        private CheckBox cbA_Sail;
        private CheckBox cbA_Jet;
        private RadioButton rbNull;
        private ColumnHeader colText;
        private TextBox tbEvent;
        private ListView lvDupes;
        private Button bnClearScript;
        private RadioButton rbRelease;
        private CheckBox cbMouseLook;
        private PictureBox pbMouseHotSpot;
        private FlowLayoutPanel flowCmdParams;
        private GroupBox gbEvent;
        private ToolStrip tsFiles;
        private ToolStripSplitButton bnOpenStrip;
        private ToolStripMenuItem bnOpenStd;
        private ToolStripMenuItem bnOpen;
        private ToolStripSplitButton bnSaveStrip;
        private ToolStripMenuItem bnSaveStd;
        private ToolStripMenuItem bnSave;
        private ToolStripMenuItem bnSaveAs;
        private ToolStripButton bnRevert;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripTextBoxEx tbSearch;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton bnSlew;
        private ToolStripMenuItem mfAdvanced;
        private ToolStripMenuItem mfMultiEngine;
        private ToolStripMenuItem mfAxis;
        private ToolStripSeparator toolStripSeparator5;
        private SplitContainer splitTools;
        private Label lbDevice;
        private ToolStripLabel lbFind;
        private SplitContainer splitLeft;
        private Button bnDelete;
        private Button button3;
        private Button bnAccept;
        private Button bnCancel;
        private Button button1;
        private Label lbGroup;
        private ComboBox cbGroups;
        private GroupBox gbCategory;
        private CheckBox cbFSXnative;
        private Label label3;
        private TabControl tabUtilities;
        private TabPage tpgKeyMap;
        private TabPage tpgScript;
        private TabPage tpgCommand;
        private ContextMenuStrip cmEventTree;
        private ToolStripMenuItem mnCollapse;
        private DataGridView gridUsage;
        private DataGridViewTextBoxColumn clKey;
        private DataGridViewTextBoxColumn clSingle;
        private DataGridViewTextBoxColumn clCtrl;
        private DataGridViewTextBoxColumn clShift;
        private DataGridViewTextBoxColumn clCtrlShift;
        private DataGridViewTextBoxColumn clOthers;
        private Panel pnCraftType;
        private CheckBox cbAll;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel stbStatus;
        private Label stbError;
        private GroupBox gbOptions;
        private Panel gbRepeat;
        private Label lbScript;
        private Panel pnlModelScripts;
        private ListView lvControls;
        private ColumnHeader colControls;
        private ToolStrip tsScriptLib;
        private ToolStripLabel lbModel;
        private ToolStripComboBox cbModelFile;
        private ToolStripButton bnUser;
        private ToolStripButton bnAnonym;
        private ToolStripButton bnScriptTooltip;
        private ToolStripMenuItem mnCollapse1;
        private TextBox tbScript;
    }
}
