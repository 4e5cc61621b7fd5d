using System;
using System.Linq;
using System.Xml.Linq;

namespace FSXcontrols
{
    /// <summary>
    /// One shortcut bound to a command: a GhostMouse click on a mouse box (MB), an FSX command of
    /// Standard.xml (XmlCommand, the Down or Up element), a script of the " Scripts" box (Script)
    /// or an EQ camera (EQCameraFile, with the camera text in Script and its index in Options).
    /// </summary>
    public class MouseAction : IComparable, IComparable<MouseAction>
    {
        public MouseBox MB { get; set; }
        /// <summary>"CTRL+A", "joystick:N:button:B", "mouse:look:button:B", "@EVENT"...</summary>
        public string Shortcut { get; set; }
        /// <summary>Mouse events sent to the box: button click/release bits and Drpt.</summary>
        public MouseFlags Action { get; set; }
        /// <summary>Aircraft types the action is for; only the AllAC bits are used.</summary>
        public FilterFlags Filter { get; set; }
        /// <summary>Aircraft group id; 0 is no group.</summary>
        public int Group { get; set; }
        /// <summary>Above 0 a repeat count, 0 press, -1 saved repeat, -2 click, -3 hold, -4 release.</summary>
        public int Repeat { get; set; }
        /// <summary>Parameter of the command: bit 1 the RB accelerator, the event value or the camera index.</summary>
        public int Options { get; set; }
        /// <summary>Name of the script run (a key of GhostMouseControl.Scripts), or the camera text.</summary>
        public string Script { get; set; }
        public XElement XmlCommand { get; set; }
        /// <summary>The EQcameras.cfg the camera comes from; null for any other action.</summary>
        public string EQCameraFile { get; set; }
        /// <summary>Keys of an old [MouseControls] line, read and written by MouseControl: the
        /// module file name, the gauge ordinal and the box ordinal.</summary>
        public string Module { get; set; }
        public int GHindex { get; set; }
        public int MBindex { get; set; }

        public MouseAction()
        {
            Shortcut = "";
            Script = "";
        }

        /// <summary>True for the box that runs scripts (ordinal 0 of a gauge -2) when a script is set.</summary>
        private bool IsScript
        {
            get { return MB != null && MB.GH != null && MB.GH.Ordinal == -2 && MB.Ordinal == 0 && !string.IsNullOrEmpty(Script); }
        }

        /// <summary>The command: the box name, else the FSX event of the XML command, else the script.</summary>
        public string Name
        {
            get
            {
                if (MB != null && !IsScript)
                    return MB.Name;
                if (XmlCommand != null && !IsScript)
                    return XmlCommand.Value;
                return Script;
            }
        }

        /// <summary>The box tooltip, else the same text as Name.</summary>
        public string ToolTip
        {
            get
            {
                if (MB != null && !IsScript && MB.ToolTip != null)
                    return MB.ToolTip;
                return Name;
            }
        }

        /// <summary>
        /// True when the action applies to the main window's aircraft selection: its group is 0
        /// or a group of the selection, and its types meet the selection's AircraftMask. Filter
        /// without type bits counts as all types, as [GMControls] saves it as "no filter". FSX
        /// commands and cameras are always active.
        /// </summary>
        public bool IsActiveForAircraft()
        {
            if (XmlCommand != null || EQCameraFile != null)
                return true;
            AircraftSelector sel = Program.MainForm != null ? Program.MainForm.AircraftFilter : null;
            if (sel == null)
                return true;
            if (Group > 0 && Group != sel.GroupId && !sel.AirFiles.Any(af => af.Groups.Contains(Group)))
                return false;
            return (Types & sel.AircraftMask) != 0;
        }

        private FilterFlags Types
        {
            get
            {
                FilterFlags f = Filter & FilterFlags.AllAC;
                return XmlCommand != null || EQCameraFile != null || f == 0 ? FilterFlags.AllAC : f;
            }
        }

        /// <summary>
        /// True when both actions take the same shortcut (case ignored) for the current aircraft,
        /// for common aircraft types, in repeat kinds that cannot be told apart: press or repeat
        /// goes with release, click with hold; any other pair conflicts (as CompatRepeats).
        /// </summary>
        public bool IsConflictWith(MouseAction other)
        {
            if (other == null || other == this)
                return false;
            if (string.Compare(Shortcut, other.Shortcut, true) != 0)
                return false;
            if ((Types & other.Types) == 0 || !IsActiveForAircraft() || !other.IsActiveForAircraft())
                return false;
            int a = Math.Min(4, Math.Max(0, -Repeat)), b = Math.Min(4, Math.Max(0, -other.Repeat));
            bool compatible = a == 4 ? b < 2 : b == 4 ? a < 2 : a + b == 5;
            return !compatible;
        }

        /// <summary>Tree text and sort key: "shortcut => command", with " (release)" for an Up action.</summary>
        public override string ToString()
        {
            return Shortcut + (Repeat == -4 ? " (release)" : "") + " => " + Name;
        }

        /// <summary>By ToString, then by Name, both ignoring case.</summary>
        public int CompareTo(MouseAction other)
        {
            if (other == null)
                return 1;
            int r = string.Compare(ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
            return r != 0 ? r : string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as MouseAction);
        }
    }
}
