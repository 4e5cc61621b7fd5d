/*
 * Builds the list of gauge modules whose mouse-sensitive areas can be bound to controls. Each
 * module holds GaugeHeader entries, and each header holds MouseBox entries with an ordinal, box,
 * flags, name and tooltip. ReadAllGauges collects gauge file names from panel configuration files
 * and adds two pseudo modules built from embedded text. It then constructs one GaugeModule per
 * file in parallel. The constructor picks a reader by file kind: cab files are parsed as XML
 * gauges, while native modules are read through their exported Linkage table or, when the
 * per-module Blacklist setting says so, from a GaugeDump configuration section. Tooltips come from
 * string resources of the simulator language library through LoadToolTip, and the Gauges property
 * caches the sorted result on first use.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utils;
using System.Collections.Concurrent;


namespace FSXcontrols
{
    /// <summary>
    /// Instances are ordered by ModuleName through the explicit IComparable implementation, which
    /// lets ReadAllGauges sort the finished list with List.Sort.
    /// </summary>
    public class GaugeModule : IComparable<GaugeModule>
    {
        /// <summary>
        /// Full path of the source file, or " FSX" or " Scripts" for the two pseudo modules;
        /// IsFromDump tests the leading space to tell those apart.
        /// </summary>
        private string dllName = null;
        /// <summary>
        /// Module handle held while the constructor reads a native file; paths that free it early
        /// reset it to zero so the finally block does not free it a second time.
        /// </summary>
        private IntPtr hModule = IntPtr.Zero;
        /// <summary>
        /// Gauge headers read from the file; it stays null when nothing usable was read, which
        /// makes IsGauge false and keeps the module out of the list.
        /// </summary>
        private GaugeHeader[] GHA;
        /// <summary>
        /// Cache filled by the Gauges property on first access.
        /// </summary>
        private static GaugeModule[] mGauges = null;
        /// <summary>
        /// Maps an event ordinal to its name for the built-in simulator events; FSXCommands clears
        /// and refills it, and the first name read for an ordinal is the one kept.
        /// </summary>
        public static Dictionary<int,string> FSXevents = new Dictionary<int,string>();

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibrary (string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibraryEx (string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern bool FreeLibrary (IntPtr hModule);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr GetProcAddress (IntPtr hModule, string lpProcName);

        [DllImport("user32.dll")]
        static extern IntPtr LoadBitmap (IntPtr hInstance, int uID);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern Int32 LoadString (IntPtr hInstance, int uID, [Out] char[]  lpBuffer, int nBufferMax);

        /// <summary>
        /// Record kinds in a native mouse rectangle table; the values must match the integers
        /// stored in the rect_type field of each record.
        /// </summary>
        private enum MouseRectType : int
        {
            MOUSE_RECT_EOL = 0,
            MOUSE_RECT_PARENT = 1,
            MOUSE_RECT_CHILD = 2,
            MOUSE_RECT_END_PARENT = 3,
            MOUSE_RECT_USER = 4,
        };

        /// <summary>
        /// Mirrors one native mouse rectangle record. ExtractGaugeData reads records with
        /// PtrToStructure and steps by Marshal.SizeOf of this type, so field order and sizes must
        /// stay in line with the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MOUSERECT 
        {
            public MouseRectType rect_type;
            public PixBox relative_box;
            public int cursor;
            public int help_id;
            public MouseFlags mouse_flags;
            public int event_id;
            public int mouse_function;      // previously 'down_event' in 9.0
            public int api_data;
        }

        public bool IsGauge
        {
            get
            {
                return (GHA != null && GHA.Length > 0);
            }
        }

        public bool IsFromDump
        {
            get
            {
                // True when the handle field was reset to zero during construction, as on the
                // GaugeDump path, and false for cab files and for the pseudo modules, whose path
                // begins with a space.
                return (hModule == IntPtr.Zero && !IsXML && dllName[0] != ' ');
            }
        }

        public string ModuleName
        {
            get
            {
                // Path.GetFileName leaves the pseudo names " FSX" and " Scripts" unchanged because
                // they have no directory part.
                return Path.GetFileName(dllName);
            }
        }

        /// <summary>
        /// Set from the file name without extension; the pseudo modules return before it is
        /// assigned, so theirs stays null.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }
        public string FilePath
        {
            get
            {
                return dllName;
            }
        }

        public bool IsXML
        {
            get;
            private set;
        }

        public GaugeHeader[] GaugeHeaders
        {
            get
            {
                return GHA;
            }
        }

        public static GaugeModule[] Gauges
        {
            get
            {
                // The first read runs the whole scan, which loads every gauge file; later reads
                // return the cached array.
                if (mGauges == null)
                {
                    mGauges = ReadAllGauges();
                }
                return mGauges;
            }
        }

        /// <summary>
        /// Raised with a progress text before the gauge files are read; the sender is always null
        /// because the event is static.
        /// </summary>
        public static event EventHandler<StringEventArgs> ReadingModule;
        private static void OnReadingModule(string module)
        {
            if (ReadingModule != null)
            {
                ReadingModule(null, new StringEventArgs(module));
            }
        }
#region Simulator Events
        /// <summary>
        /// Turns the embedded Controls text into one pseudo header per command group, each with
        /// ordinal -2, and refills FSXevents along the way.
        /// </summary>
        private GaugeHeader[] FSXCommands()
        {
            FSXevents.Clear();
            string current = "";
            List<GaugeHeader> GHs = new List<GaugeHeader>();
            GaugeHeader GH = null;
            List<MouseBox> MBt = null;
            // Each kept line is tab separated: group name, event name, ordinal, filter letters,
            // tooltip; blank lines vanish through RemoveEmptyEntries, and lines with fewer than
            // five fields are dropped.
            string[] lines = Properties.Resources.Controls.Split(new char[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
            foreach (string l in lines)
            {
                // Lines that begin with a space are skipped.
                if (l[0] == ' ') 
                {
                   continue;
                }
                string[] data = l.Split('\t');
                if (data.Length < 5)
                {
                    continue;
                }
                // An empty first field keeps the row in the current group. A new non-empty name
                // stores the rows of the previous group and opens a new header.
                if (current != data[0] && data[0] != "")
                {
                    if (GH != null)
                    {
                        GH.MouseRects = MBt.ToArray();
                        GHs.Add(GH);
                    }
                    current = data[0];
                    GH = new GaugeHeader();
                    GH.GM = this;
                    GH.Ordinal = -2;
                    GH.Name = current;
                    MBt = new List<MouseBox>();
                }
                MouseBox MB = new MouseBox();
                MB.GH = GH;
                // Rows whose ordinal field is not an integer are dropped, and ordinal 0 is
                // accepted only for the row named NULL.
                if (!int.TryParse(data[2], out MB.Ordinal))
                {
                    continue;
                }
                if (MB.Ordinal == 0 && data[1] != "NULL")
                {
                    continue;
                }
                MB.Name = data[1];
                MB.ToolTip = data[4];
                // Each letter in the fourth field sets one filter flag, so "ax" gives Advanced |
                // Axis; the combined value is stored in the MouseFlags field by a plain cast.
                CmdFilterFlags cff = 0;
                if (data[3].IndexOf('a') >= 0)
                {
                    cff |= CmdFilterFlags.Advanced;
                }
                if (data[3].IndexOf('x') >= 0)
                {
                    cff |= CmdFilterFlags.Axis;
                }
                if (data[3].IndexOf('m') >= 0)
                {
                    cff |= CmdFilterFlags.MultiEngine;
                }
                if (data[3].IndexOf('A') >= 0)
                {
                    cff |= CmdFilterFlags.Acceleration;
                }
                MB.Flags = (MouseFlags)cff;
                MBt.Add(MB);
                if (!FSXevents.ContainsKey(MB.Ordinal))
                {
                    FSXevents.Add(MB.Ordinal, MB.Name);
                }
            }
            // Stores the last group, which the loop leaves open because no later group name
            // follows it.
            if (MBt.Count > 0)
            {
                GH.MouseRects = MBt.ToArray();
                GHs.Add(GH);
            }
            return GHs.ToArray();
        }
#endregion
        /// <summary>
        /// Builds one header named "Active scripts" holding a single entry named New, whose ordinal
        /// is left at its default; no file is read.
        /// </summary>
        private GaugeHeader[] FSXScripts()
        {
            var GH2 =  new GaugeHeader[1];
            var GH = new GaugeHeader();
            GH.GM = this;
            GH.Ordinal = -2;
            GH.Name = "Active scripts";
            GH.MouseRects = new MouseBox[1];
            var MB = new MouseBox();
            MB.GH = GH;
            MB.Name = "New";
            MB.ToolTip = "Select script from aircraft model or create from scratch";
            GH.MouseRects[0] = MB;
            GH2[0] = GH;
            return GH2;
        }

        /// <summary>
        /// Reads one gauge source. The order of the checks below decides which reader is used and
        /// how the module's Blacklist setting changes.
        /// </summary>
        private GaugeModule(string GaugeFileName)
        {
            IntPtr hResDLL = IntPtr.Zero;
            try
            {
                // Names starting with '|' select the built-in pseudo modules and return before any
                // library is loaded.
                if (GaugeFileName == "|fsx")
                {
                    dllName = " FSX";
                    GHA = FSXCommands();
                    return;
                }
                if (GaugeFileName == "|scripts")
                {
                    dllName = " Scripts";
                    GHA = FSXScripts();
                    return;
                }
                Name = Path.GetFileNameWithoutExtension(GaugeFileName);
                // The language resource library is loaded with flag 1 so that only its string
                // resources are used by LoadToolTip. It is freed when the module has been read.
                hResDLL = LoadLibraryEx(Utils.FSXSetupPath + "language", IntPtr.Zero, 1);
                dllName = GaugeFileName;
                string CabFileExt = ".cab";
                // Cab files are read as XML gauges without loading them; the language library
                // loaded above is still freed in the finally block.
                if (GaugeFileName.EndsWith (CabFileExt, StringComparison.InvariantCultureIgnoreCase)) 
                {
                    IsXML = true;
                    GHA = ExtractXmlGaugeData(GaugeFileName);
                    return;
                }
                // Flag 1 maps the file without running its entry point or resolving its imports,
                // so the Linkage export and resources can be read without executing gauge code.
                hModule = LoadLibraryEx(GaugeFileName, IntPtr.Zero, 1);   // DONT_RESOLVE_DLL_REFERENCES
                if (hModule == IntPtr.Zero)
                {
                    // 0xC00000012;  // Couldn't find 'DONT_RESOLVE_DLL_REFERENCES' in DLL
                    return;
                }
                List<GaugeHeader> ghs = new List<GaugeHeader>();
                // Optional text resource of type EQIMC named Events. Each line reads
                // "id;flags;name", with an empty flags field read as 0: "12;3;Foo" gives ordinal
                // 12, flags 3 and name Foo. Lines with another field count, a bad number or an
                // empty name are skipped.
                string[] controls_txt = (Utils.ReadTextResource(GaugeFileName, "EQIMC", "Events")??"").Split(new char[]{'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
                if (controls_txt.Length > 0)
                {
                    GaugeHeader GH = new GaugeHeader();
                    List<MouseBox> MBT = new List<MouseBox>();
                    foreach (string cda in controls_txt)
                    {
                        string[] cdat = cda.Split(';');
                        int eID = 0, eFlags = 0;
                        if (cdat.Length == 3)
                        {
                            if (int.TryParse(cdat[0], out eID))
                            {
                                if (cdat[1] == "" || int.TryParse(cdat[1], out eFlags))
                                {
                                    if (cdat[2] != "")
                                    {
                                        MouseBox mb = new MouseBox();
                                        mb.Ordinal = eID;
                                        mb.Flags = (MouseFlags)eFlags;
                                        mb.Name = cdat[2];
                                        mb.ToolTip = cdat[2];
                                        mb.GH = GH;
                                        MBT.Add (mb);
                                    }
                                }
                            }
                        }
                    }
                    // The entries go under a header with ordinal -1 named <IMC>. It is added to
                    // ghs before the Linkage checks, so it is kept on the paths below that assign
                    // ghs to GHA.
                    if (MBT.Count > 0)
                    {
                        GH.GM = this;
                        GH.Ordinal = -1;
                        GH.Name = "<IMC>";
                        GH.MouseRects = MBT.ToArray ();
                        ghs.Add (GH);
                    }
                }
                // Only files that export Linkage are read as gauges.
                IntPtr pLinkage = GetProcAddress(hModule, "Linkage");
                if (pLinkage == IntPtr.Zero)
                {
                    // Not a gauge or simulator control module - possibly some other EXE/DLL
                    FreeLibrary(hModule);
                    hModule= IntPtr.Zero;
                    if (ghs.Count > 0)
                    {
                        GHA = ghs.ToArray();
                    }
                    return;
                }
                // The Blacklist value drives the path. "F" keeps only the <IMC> entries, "Y" reads
                // the GaugeDump section, "N" blocks the retry below, and "-" is the default
                // returned when nothing is stored.
                if ("F" == Utils.EQmodule.GetString("Blacklist", ModuleName, "-"))
                {
                    // Failed the first time - not worth trying again
                    if (ghs.Count > 0)
                    {
                        GHA = ghs.ToArray();
                    }
                    return;
                }
                // treat as a gauge for now...
                if ("Y" == Utils.EQmodule.GetString("Blacklist", ModuleName, "-"))
                {
                    // Use GaugeDump to list mouse sensitive areas in Extracting of a DLL
                    IniFiles.IniFile GaugeDump = new IniFiles.IniFile(Utils.FSXConfigPath + "GaugeDump/GaugeDump.cfg");
                    // The section named after the module file holds the lines parsed by
                    // LoadGaugeDump; an empty section leaves GHA unset.
                    string[] GaugeList = GaugeDump.GetSection(ModuleName);
                    if (GaugeList.Length > 0)
                    {
                        LoadGaugeDump(ghs, GaugeList, hResDLL);
                    }
                    FreeLibrary(hModule);
                    hModule = IntPtr.Zero;
                    return;
                }
                // A zero first Linkage entry leads to a single attempt at a full load. The value
                // is set to "N" before trying, so on later runs that attempt is not repeated
                // unless the load succeeds and clears the entry.
                if (Marshal.ReadInt32(pLinkage) == 0) // No Exports
                {
                    FreeLibrary(hModule);
                    hModule = IntPtr.Zero;
                    if ("N" == Utils.EQmodule.GetString("Blacklist", ModuleName, "-"))
                    {
                        // never worked, don't retry
                        return;
                    }
                    // First time tried and maybe worked
                    Utils.EQmodule.SetString("Blacklist", ModuleName, "N");
                    // When Program.LoadTest returns false, the constructor stops here with the
                    // module still marked "N".
                    if (!Program.LoadTest(GaugeFileName))
                    {
                        // Unmanaged, can't read it safely  - definitely a first-time read up
                        return;
                    }
                    // Flag 0 is a normal load, so the module's entry point runs and its imports
                    // are resolved before Linkage is looked up again.
                    hModule = LoadLibraryEx(GaugeFileName, IntPtr.Zero, 0);
                    // Test read seemed to work, so trying a proper LoadLibrary
                    if (hModule == IntPtr.Zero)
                    {
                        // no idea what happened, don't retry
                        return;
                    }
                    // it now works - record that fact !
                    Utils.EQmodule.SetString("Blacklist", ModuleName, null);
                    pLinkage = GetProcAddress(hModule, "Linkage");
                }
                // Linkage must exist and its first 32-bit entry must equal 19; otherwise the
                // module is freed and GHA is not set.
                if (pLinkage == IntPtr.Zero || Marshal.ReadInt32(pLinkage) != 19)
                {
                    // 0xC0800110;  // Bad EntryPoint Index or file is not a gauge dll.
                    FreeLibrary(hModule);
                    hModule = IntPtr.Zero;
                    return;
                }
                // ExtractGaugeData always assigns GHA; its return value only decides whether the
                // Blacklist entry is set to "N".
                if (ExtractGaugeData(ghs, pLinkage, hResDLL))
                {
                    // Gauge extraction worked, promote in status
                    Utils.EQmodule.SetString("Blacklist", ModuleName, "N");
                }
            }
            finally
            {
                // Frees any handle still held on every way out, including the early returns and
                // exceptions in the try block.
                if (hModule != IntPtr.Zero)
                {
                    FreeLibrary(hModule);
                }
                if (hResDLL!= IntPtr.Zero)
                {
                    FreeLibrary(hResDLL);
                }
            }
        }

        /// <summary>
        /// Reads every XML file in a cab and builds one header per file that has clickable areas.
        /// Two layouts are handled, told apart by the name of the root element.
        /// </summary>
        private GaugeHeader[] ExtractXmlGaugeData(string CabFile)
        {
            List<GaugeHeader> ghs = new List<GaugeHeader>();
            try
            {
                CabReader cr = new CabReader(CabFile);
                // Counts each XML file that loads, including those without mouse areas, so a
                // header's ordinal is its position among the files that loaded.
                int i = 0;   // gauge ordinal within cab file - to encode into events

                // StreamFiles passes each matching entry name and a stream to the callback, and
                // every return inside the callback is true.
                cr.StreamFiles(@".*\.xml", (file, stream) =>
                {
                    // The pattern is not anchored, so a name such as "a.xml.bak" matches it; this
                    // check drops such names.
                    if (!file.EndsWith (".xml", StringComparison.InvariantCultureIgnoreCase)) 
                    {
                        return true;    // not the file we are looking for
                    }
                    GaugeHeader GH = new GaugeHeader();
                    GH.GM = this;
                    GH.Ordinal = i;                // Gauge ordinal number to encode in mouse events
                    GH.Name = Path.GetFileNameWithoutExtension(file);
                    GH.ResID = 0;
                    GH.sizeX = 0;
                    List<MouseBox> lmb = new List<MouseBox>();
                    bool Exists = false;
                    XElement gauge;
                    try
                    {
                        // A file that fails to load returns before i is incremented, so it takes
                        // no ordinal.
                        gauge = XElement.Load(stream);
                    }
                    catch
                    {
                        // ignore strange gauges that we can't handle
                        // and return true to carry on scanning
                        return true;
                    }
                    // A root named Gauge uses Mouse, Area and Click elements; any other root is
                    // read in the MouseArea layout of the else branch.
                    if (gauge.Name == "Gauge")
                    {
                        // A gauge with no Mouse element still uses up an ordinal.
                        if (gauge.Element("Mouse") == null)
                        {
                            i++;
                            return true;        // no mouse events
                        }
                        var Home = new PixBox(0, 0, -1, -1);  // from Mouse.Area.Clickspot
                        int ci = 0;      // control index within gauge
                        // Every Click below any Mouse element becomes one entry, numbered in
                        // document order from 0.
                        foreach (var c in from m in gauge.Elements("Mouse")
                                          from clk in m.Descendants("Click")
                                          select clk)
                        {
                            MouseBox mb = new MouseBox();
                            mb.GH = GH;
                            mb.Ordinal = ci++;
                            var c1 = c.Attribute("Kind");
                            // A missing Kind attribute decodes as a left click.
                            mb.Flags = DecodeMouseEvent(c1 == null ? "" : c1.Value);
                            c1 = c.Attribute("Repeat");
                            if (c1 != null && c1.Value == "Yes")
                            {
                                mb.Flags |= MouseFlags.Drpt;
                            }
                            // Work out mb.Box from the mouse rectangle...
                            mb.Box = Home;       // Usual case, click anywhere on the gauge
                            // Ancestor Areas are applied outermost first. With an outer Area
                            // Left=10 Top=5 and an inner Area Left=3 Width=20, the box goes from
                            // (0,0,-1,-1) to (10,5,-11,-6) and then to (13,5,20,-6).
                            foreach (var p in (from pr in c.Ancestors("Area")
                                               select pr).Reverse())
                            {
                                // Left and Top move the origin and shrink the size by the same
                                // amount, Width and Height replace the size, and Right and Bottom
                                // are measured from this Area's own Left or Top: Left=3 Right=50
                                // gives w=47. A value that cannot be read as a number stops
                                // processing of this Area only, and earlier changes stay.
                                try
                                {
                                    int x = 0, y = 0;
                                    if (p.Attribute("Left") != null)
                                    {
                                        x = (int)(float)p.Attribute("Left");
                                        mb.Box.x += x;
                                        mb.Box.w -= x;
                                    }
                                    if (p.Attribute("Top") != null)
                                    {
                                        y = (int)(float)p.Attribute("Top");
                                        mb.Box.y += y;
                                        mb.Box.h -= y;
                                    }
                                    if (p.Attribute("Width") != null)
                                    {
                                        mb.Box.w = (int)(float)p.Attribute("Width");
                                    }
                                    if (p.Attribute("Right") != null)
                                    {
                                        mb.Box.w = (int)(float)p.Attribute("Right") - x;
                                    }
                                    if (p.Attribute("Height") != null)
                                    {
                                        mb.Box.h = (int)(float)p.Attribute("Height");
                                    }
                                    if (p.Attribute("Bottom") != null)
                                    {
                                        mb.Box.h = (int)(float)p.Attribute("Bottom") - y;
                                    }
                                }
                                catch
                                {
                                    // ignore non-trivial mouse areas
                                }
                            }
                            // The tooltip comes from the nearest ancestor that has a Name
                            // attribute. If no ancestor has one, the tooltip is empty.
                            mb.ToolTip = (from p in c.Ancestors() 
                                          select new { ttt=p, ttb=p.Attribute ("Name")}).Where (a=> a.ttb != null).Select (a=> a.ttb.Value)
                                        .FirstOrDefault () ?? "";
                            // Entries without a useful tooltip get a two-digit index name such as
                            // "[07]".
                            if (mb.ToolTip.Length == 0 || mb.ToolTip == GH.Name)
                            {
                                mb.Name = '[' + mb.Ordinal.ToString("00") + ']';
                            }
                            else
                            {
                                mb.Name = mb.ToolTip;
                            }

                            lmb.Add(mb);
                            Exists = true;
                        }
                    }
                    else
                    {
                        var Home = new PixBox(0, 0, -1, -1);  // from Mouse.Area.Clickspot
                        int ci = 0;      // control index within gauge
                        // Only MouseArea elements with a MouseClick child become entries, numbered
                        // in document order; nested areas are each reached through Descendants.
                        foreach (XElement c in 
                            from ma in gauge.Descendants ("MouseArea")
                            where ma.Element ("MouseClick") != null 
                            select ma)
                        {
                            MouseBox mb = new MouseBox();
                            mb.GH = GH;
                            mb.Ordinal = ci++;
                            // Size holds "w,h" read with invariant culture and truncated, so
                            // "40.7,12" gives w=40 and h=12; without Size, the box size keeps its
                            // default.
                            string[] xygh = ((string)c.Element("Size") ?? "").Split(',');
                            if (xygh[0] != "") 
                            {
                                mb.Box.w = (int)float.Parse(xygh[0], NumberFormatInfo.InvariantInfo);   
                            } 
                            if (xygh.Length > 1) 
                            {
                                mb.Box.h = (int)float.Parse(xygh[1], NumberFormatInfo.InvariantInfo);   
                            }
                            float xx = 0f, yy = 0f;
                            // FloatPosition values of this area and every enclosing MouseArea are
                            // summed: "10,20" outside and "5.5,3" inside give x=15 and y=23 after
                            // truncation. Values without exactly two parts are ignored.
                            foreach (string a in from ma in c.AncestorsAndSelf("MouseArea")
                                                 where ma.Element("FloatPosition") != null 
                                                 select ma.Element("FloatPosition").Value)
                            {
                                xygh = a.Split (',');
                                if (xygh.Length == 2)
                                { 
                                    xx += float.Parse(xygh [0], NumberFormatInfo.InvariantInfo);
                                    yy += float.Parse(xygh [1], NumberFormatInfo.InvariantInfo);
                                }
                            }
                            mb.Box.x = (int)xx;
                            mb.Box.y = (int)yy;
                            // ClickType is decoded like the Kind attribute above, and ClickRepeat
                            // must be exactly "True" to add Drpt.
                            var c1 = c.Element("MouseClick").Element ("ClickType");
                            mb.Flags = DecodeMouseEvent (c1 == null ? "" : c1.Value);
                            c1 = c.Element("MouseClick").Element("ClickRepeat");
                            if (c1 != null && c1.Value == "True")
                            {
                                mb.Flags |= MouseFlags.Drpt;
                            }

                            // The tooltip is the area's own id, or else the id of the nearest
                            // SimGauge.Gauge ancestor.
                            mb.ToolTip = (string)(c.Attribute ("id") ?? c.Ancestors("SimGauge.Gauge").First().Attribute("id")) ?? "";
                            if (mb.ToolTip.Length == 0 || mb.ToolTip == GH.Name)
                            {
                                mb.Name = '[' + mb.Ordinal.ToString("00") + ']';
                            }
                            else
                            {
                                mb.Name = mb.ToolTip;
                            }

                            lmb.Add(mb);
                            Exists = true;
                        }
                    }
                    // The header is kept only when it has entries and a non-empty name; i advances
                    // either way.
                    if (Exists && GH.Name != "")
                    {
                        GH.MouseRects = lmb.ToArray();
                        ghs.Add(GH);
                    }
                    i++;
                    return true;
                });
            }
            catch
            {
                // Bad xml file in the cab
            }
            // Headers collected before any exception that ended the scan are still returned.
            return ghs.ToArray();
        }

        /// <summary>
        /// Maps a '+'-separated list of click kinds to flags, ignoring unknown tokens.
        /// "LeftSingle+RightRelease" gives Lclk | Rrel, "Foo" gives 0, and an empty or null string
        /// gives Lclk.
        /// </summary>
        private static MouseFlags DecodeMouseEvent(string flags)
        {
            if (flags == null || flags == "")
            {
                return MouseFlags.Lclk;
            }
            MouseFlags mf = 0;
            foreach (string ae in flags.Split('+'))
            {
                switch (ae.Trim())
                {
                    case "LeftSingle":
                        mf |= MouseFlags.Lclk;
                        break;
                    case "RightSingle":
                        mf |= MouseFlags.Rclk;
                        break;
                    case "MiddleSingle":
                        mf |= MouseFlags.Mclk;
                        break;
                    case "LeftRelease":
                        mf |= MouseFlags.Lrel;
                        break;
                    case "RightRelease":
                        mf |= MouseFlags.Rrel;
                        break;
                    case "MiddleRelease":
                        mf |= MouseFlags.Mrel;
                        break;
                    case "LeftAll":
                        mf |= MouseFlags.Lclk | MouseFlags.Lrel;
                        break;
                    case "RightAll":
                        mf |= MouseFlags.Rclk | MouseFlags.Rrel;
                        break;
                    case "MiddleAll":
                        mf |= MouseFlags.Mclk | MouseFlags.Mrel;
                        break;
                }
            }
            return mf;
        }

        /// <summary>
        /// Walks the gauge table reached from Linkage and reads each gauge's native mouse rectangle
        /// table into headers added to ghs, then stores ghs in GHA.
        /// </summary>
        private bool ExtractGaugeData(List<GaugeHeader> ghs, IntPtr Linkage, IntPtr ResLib)
        {
            bool LinkageCorrect = false;
            int j = 0;
            for (; ; j++)
            {
                // Table slots are read 4 bytes apart from slot 6, so the first gauge pointer is at
                // offset 24 and the second at 28; a null pointer ends the table.
                IntPtr p = Marshal.ReadIntPtr(Linkage, (j + 6) * 4);  // gauge table entries start at Linkage[6]
                if (p == IntPtr.Zero)
                {
                    break;      // End of gauge table
                }
                GaugeHeader GH = new GaugeHeader();
                GH.GM = this;
                GH.Ordinal = j;
                GH.Name = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(p, 4));    // PGAUGEHDR.pGaugeName
                GH.sizeX = Marshal.ReadInt32(p, 44);             // PGAUGEHDR.gauge_width
                // Reads the creation data's version field and uses its following int as the
                // resource id only when the version is 0.
                if (Marshal.ReadInt32(Marshal.ReadIntPtr(Marshal.ReadIntPtr(p, 8)))==0)           // PCREATION_DATA.ResourceId.version
                {
                    GH.ResID = Marshal.ReadInt32(Marshal.ReadIntPtr(Marshal.ReadIntPtr(p, 8)),4); //PCREATION_DATA.ResourceId.Id
                }
                else
                {
                    GH.ResID = 0;       // managed gauges do not have this
                }
                // lmb collects clickable child areas. lmu collects parent and user areas that
                // carry only tooltips; they are never returned and serve only to pick tooltips for
                // later children.
                List<MouseBox> lmb = new List<MouseBox>();
                List<MouseBox> lmu = new List<MouseBox>();
                IntPtr p2 = Marshal.ReadIntPtr(p, 80);          // PGAUGEHDR.pmouse_rect
                // A gauge without a mouse table is skipped but sets LinkageCorrect for the return
                // value.
                if (p2 == IntPtr.Zero)
                {
                    LinkageCorrect = true;
                    continue;
                }

                bool Exists = false;
                // The stack holds the absolute box of each open parent, starting with an empty
                // box. A parent at (10,20) with a child at relative (5,5,30,10) gives the child
                // (15,25,30,10).
                Stack<PixBox> stk = new Stack<PixBox>();
                stk.Push(new PixBox());
                // Counts every record, not only children, so after a PARENT record the first child
                // gets ordinal 1.
                int i = 0;       // control index within gauge
                for (; ; )
                {
                    MOUSERECT mr = (MOUSERECT)Marshal.PtrToStructure(p2, typeof(MOUSERECT));
                    if (mr.rect_type == MouseRectType.MOUSE_RECT_EOL)
                    {
                        break;
                    }
                    MouseBox mb = new MouseBox();
                    switch (mr.rect_type)
                    {
                        case MouseRectType.MOUSE_RECT_PARENT:
                            // The new parent's origin is offset from the enclosing one, while its
                            // width and height are taken as given.
                            PixBox pb = stk.Peek();
                            pb.x += mr.relative_box.x;
                            pb.y += mr.relative_box.y;
                            pb.w = mr.relative_box.w;
                            pb.h = mr.relative_box.h;
                            stk.Push(pb);
                            // area tips are assigned to inner child controls
                            if (mr.help_id != 0)
                            {
                                string at = LoadToolTip(ResLib, mr.help_id);
                                if (at.Trim() != "")
                                {
                                    mb.Box = stk.Peek();        // strictly parental box isn't complete
                                    mb.ToolTip = at;
                                    lmu.Add (mb);  // make it a "user" rectangle
                                }
                            }
                            break;
                        case MouseRectType.MOUSE_RECT_END_PARENT:
                            stk.Pop();
                            break;
                        case MouseRectType.MOUSE_RECT_CHILD:
                            // A child is kept only when its MouseSupported bit is set and it has
                            // an event id or a mouse function.
                            if ((mr.mouse_flags & MouseFlags.MouseSupported) == 0)
                            {
                                break;      // Non-mouse-supported area
                            }
                            if (mr.mouse_function == 0 && mr.event_id == 0)
                            {
                                break;      // No function for fast path - callback only - always OK though, do it later
                            }
                            mb.GH = GH;

                            mb.Ordinal = i;
                            mb.Box = mr.relative_box;
                            mb.Box.x += stk.Peek().x;
                            mb.Box.y += stk.Peek().y;
                            mb.Flags = mr.mouse_flags;
                            if (mr.help_id != 0)
                            {
                                string at = LoadToolTip (ResLib, mr.help_id);
                                if (at.Trim() != "")
                                {
                                    mb.ToolTip = at;
                                }
                            }
                            else
                            {
                                // Without a help id, the tooltip comes from the last tooltip area
                                // in lmu whose box contains the child's box, or else the gauge
                                // name. lmu is not cleared between parents, so areas from earlier
                                // parents of the same gauge still count.
                                string at = GH.Name;
                                foreach (var u in lmu)
                                {
                                    if (u.ToolTip != null && u.Box.Contains(mb.Box))
                                    {
                                        at = u.ToolTip;
                                    }
                                }
                                mb.ToolTip = at;
                            }
                            if (mb.ToolTip == null || mb.ToolTip.Length == 0 || mb.ToolTip == GH.Name)
                            {
                                mb.Name = '[' + mb.Ordinal.ToString("00") + ']';
                            }
                            else
                            {
                                mb.Name = mb.ToolTip;
                            }

                            lmb.Add(mb);
                            Exists = true;
                            break;
                        case MouseRectType.MOUSE_RECT_USER:
                            string ut = null;
                            // A nonzero mouse_function in a user record is read as the address of
                            // an ANSI string. Otherwise the help id is looked up, and a record
                            // with neither adds nothing.
                            if (mr.mouse_function != 0)
                            {
                                ut = Marshal.PtrToStringAnsi(new IntPtr(mr.mouse_function));
                            }
                            else
                            {
                                if (mr.help_id == 0)
                                {
                                    break;
                                }
                                ut = LoadToolTip(ResLib, mr.help_id);
                            }
                            if (ut.Trim() != "")
                            {
                                mb.Box = stk.Peek();
                                mb.ToolTip = ut;
                                lmu.Add(mb);
                            }
                            break;
                    }
                    // Moves to the next record; the loop ends only at an EOL record.
                    p2 = (IntPtr)((int)p2 + Marshal.SizeOf(typeof(MOUSERECT)));
                    i++;
                }
                if (Exists && GH.Name != "")
                {
                    GH.MouseRects = lmb.ToArray();
                    ghs.Add(GH);
                }
            }
            // GHA gets every header in ghs, including an <IMC> header the constructor placed
            // there.
            GHA = ghs.ToArray();
            // True only when at least one gauge was listed, at least one of them had no mouse
            // table, and no header was produced.
            return LinkageCorrect && j > 0 && ghs.Count == 0; //  Unsuccessful
        }

        /// <summary>
        /// Builds headers from GaugeDump lines. A line with four fields starts a gauge, lines
        /// starting with "." add clickable areas, and lines starting with "!" add tooltip areas.
        /// Parse errors are logged and only that line is skipped.
        /// </summary>
        private void LoadGaugeDump(List<GaugeHeader> ghs, string[] GaugeList, IntPtr ResLib)
        {
            List<MouseBox> lmb = new List<MouseBox>();
            List<MouseBox> lmu = new List<MouseBox>(); //Help
            GaugeHeader GH = new GaugeHeader();
            bool Exists = false;

            foreach (string p in GaugeList)
            {
                string[] p1 = p.Split(';');
                // A "." line reads ".;ordinal;hexflags;x;y;w;h[;tooltip]": ".;3;1A;10;20;30;40"
                // gives ordinal 3, flags 0x1A and box (10,20,30,40) with the default tooltip.
                if (p1[0].Trim() == "." && p1.Length >= 7)
                {
                    MouseBox mb = new MouseBox();
                    try
                    {
                        mb.GH = GH;
                        mb.Ordinal = Convert.ToInt32(p1[1]);
                        mb.Flags = (MouseFlags)Convert.ToUInt32(p1[2], 16);
                        mb.Box.x = Convert.ToInt32(p1[3]);
                        mb.Box.y = Convert.ToInt32(p1[4]);
                        mb.Box.w = Convert.ToInt32(p1[5]);
                        mb.Box.h = Convert.ToInt32(p1[6]);
                        string at = null;
                        if (p1.Length > 7)
                        {
                            // "#501" looks up string resource 501; any other text is kept whole,
                            // with fields from 7 on joined back with ';'.
                            if (p1[7].StartsWith("#"))
                            {
                                // it is a resource id that needs to be looked up
                                at = LoadToolTip (ResLib, int.Parse (p1[7].Substring (1)));
                            }
                            else
                            {
                                // it is a tooltip passed as-is that may contain separator characters, so rejoin it
                                at = String.Join(";", p1.Skip(7));
                            }
                        }
                        // Without a tooltip field, the last earlier "!" area of this gauge whose
                        // box contains this one supplies it, or else the gauge name.
                        if (at == null)
                        {
                            at = GH.Name;       // default tooltip
                            foreach (var u in lmu)
                            {
                                if (u.ToolTip != null && u.Box.Contains(mb.Box))
                                {
                                    at = u.ToolTip;
                                }
                            }
                        }
                        mb.ToolTip = at;
                        if (mb.ToolTip.Length == 0 || mb.ToolTip == GH.Name)
                        {
                            mb.Name = '[' + mb.Ordinal.ToString("00") + ']';
                        }
                        else
                        {
                            mb.Name = mb.ToolTip;
                        }

                        lmb.Add(mb);
                        Exists = true;
                    }
                    catch (Exception ex)
                    {
                        Utils.Ex2Log(ex);
                    }
                }
                else if (p1[0].Trim() == "!" && p1.Length >= 8)       // extended format Help_Id = after help_RectID
                {
                    // A "!" line needs eight fields; fields 3 to 6 give the box and field 7 the
                    // text or #id. It is added to lmu only when its text is not empty.
                    MouseBox mb = new MouseBox();
                    try
                    {
                        mb.Box.x = Convert.ToInt32(p1[3]);
                        mb.Box.y = Convert.ToInt32(p1[4]);
                        mb.Box.w = Convert.ToInt32(p1[5]);
                        mb.Box.h = Convert.ToInt32(p1[6]);
                        if (p1[7].StartsWith("#"))
                        {
                            // it is a resource id that needs to be looked up
                            string at = LoadToolTip(ResLib, int.Parse(p1[7].Substring(1)));
                            if (at.Trim() != "")
                            {
                                mb.ToolTip = at;
                            }
                        }
                        else
                        {
                            // it is a tooltip passed as-is that may contain separator characters, so rejoin it
                            mb.ToolTip = String.Join(";", p1.Skip(7));
                        }
                        if (mb.ToolTip != null && mb.ToolTip != "")
                        {
                            if (mb.ToolTip.Length == 0 || mb.ToolTip == GH.Name)
                            {
                                mb.Name = '[' + mb.Ordinal.ToString("00") + ']';
                            }
                            else
                            {
                                mb.Name = mb.ToolTip;
                            }

                            lmu.Add(mb);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.Ex2Log(ex);
                    }
                }
                else if (p1.Length == 4 && p1[0].Trim() != "")
                {
                    // A new gauge line stores the previous header only if it had a name and at
                    // least one area; otherwise the same header object is reused and overwritten.
                    if ((GH.Name ?? "") != "")
                    {
                        if (Exists)
                        {
                            GH.MouseRects = lmb.ToArray();
                            ghs.Add(GH);
                            GH = new GaugeHeader();
                            Exists = false;
                            lmb.Clear();
                        }
                    }
                    // Tooltip areas apply only within one gauge.
                    lmu.Clear();
                    try
                    {
                        GH.GM = this;
                        // Header fields read "name;width;ordinal;..." with the fourth field
                        // unused; if a number fails, the name and width may be left from the
                        // previous gauge.
                        GH.Ordinal = Convert.ToInt32(p1[2]);
                        GH.Name = p1[0];
                        GH.sizeX = Convert.ToInt32(p1[1]);
                        GH.ResID = 0;
                    }
                    catch (Exception ex)
                    {
                        Utils.Ex2Log(ex);
                    }
                }
            }

            // Stores the last gauge, which no later header line closes.
            if ((GH.Name ?? "") != "")
            {
                if (Exists)
                {
                    GH.MouseRects = lmb.ToArray();
                    ghs.Add(GH);
                }
            }
            GHA = ghs.ToArray();
        }

        /// <summary>
        /// Formats one line per header as "module!gauge\t[ordinal]" and one per area as "\t[03]
        /// (010,020,030,040)\t0000001a;" followed by flag labels.
        /// </summary>
        public override string ToString()
        {
            if (GHA == null)
            {
                return "";
            }
            string response = "";
            // Entry i of cf labels bit 31-i; only bits that also pass the mask constant are
            // printed, and an empty label adds only a space.
            string[] cf = {"R_S","M_S","L_S","","","","","","","","rpt","","R_R","M_R","L_R", "", "skp", "W_U", "W_D", "", "", "", "", ""};
            foreach (GaugeHeader gh in GHA)
            {
                response += ModuleName + '!' + gh.Name + "\t[" + gh.Ordinal + "]\n";
                foreach (MouseBox mb in gh.MouseRects)
                {
                    response += "\t[" + mb.Ordinal.ToString("d02") + "] (" +
                        mb.Box.x.ToString("d03") + ',' + mb.Box.y.ToString("d03") +
                        ',' + mb.Box.w.ToString("d03") + ',' + mb.Box.h.ToString("d03") +
                        ")\t" + ((uint)mb.Flags).ToString("x8") + ';';
                    UInt32 fb = 0x80000000;
                    for (int i = 0; i < cf.Length; i++)
                    {
                        if (((int)mb.Flags & 0xE0FF0000 & fb) != 0)
                        {
                            response += cf[i] + ' ';
                        }
                        fb >>= 1;
                    }
                    response += '\n';
                }
            }
            return response;
        }

        /// <summary>
        /// Collects gauge files named in the panel configurations, reads each one, and returns the
        /// pseudo modules plus every module that yielded headers, sorted by file name.
        /// </summary>
        private static GaugeModule[] ReadAllGauges()
        {
            // Keys are gauge names compared without case, so the first path found for a name wins.
            Dictionary<string, string> Gauges = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            string EQm = Utils.FSXSetupPath + "Modules/EQmodule.dll";
            if (File.Exists (EQm))
            {
                // Added first, so a panel entry named EQmodule is ignored.
                Gauges.Add ("EQmodule", EQm);
            }
            List<string> panels = new List<string>();
            panels.Add (ConfigRoot.FSXPanel);
            panels.AddRange(ConfigRoot.Panels);
            foreach (string p in panels)
            {
                string[] lines = File.ReadAllLines(p);
                foreach (string l in lines)
                {
                    if (l.StartsWith("gauge", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A line like "gauge00=Foo!Bar,1,2" splits to "gauge00", "Foo", "Bar,1,2",
                        // so g[1] is the module name.
                        string[] g = l.Split('=', '!');
                        if (g.Length >= 3)
                        {
                            string GName = g[1];
                            if (!Gauges.ContainsKey(GName))
                            {
                                // Extensions are tried in order, each in the panel folder and then
                                // the Gauges folder. If Foo.gau is in the panel folder and Foo.dll
                                // is in Gauges, Foo.dll wins because .dll is checked in both
                                // places first.
                                string[] Extension = { ".dll", ".gau", ".cab", "" };
                                foreach(string ext in Extension)
                                {
                                    if (File.Exists(Path.GetDirectoryName(p) + '/' + GName + ext))
                                    {
                                        Gauges.Add(GName, Path.GetDirectoryName(p) + '/' + GName + ext);
                                        break;
                                    }
                                    if (File.Exists(Utils.FSXSetupPath + "Gauges/" + GName + ext))
                                    {
                                        Gauges.Add(GName, Utils.FSXSetupPath + "Gauges/" + GName + ext);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            OnReadingModule("Reading gauges...");
            List<GaugeModule> gl = new List<GaugeModule>();
            gl.Add(new GaugeModule("|fsx"));      // Built-in FSX events as a pseudo-gauge module
            gl.Add(new GaugeModule("|scripts"));      // Built-in script invocation pseudo gauge
            // regular gauges and their mouse rectangles loaded as if from EXE/DLL files
            Parallel.ForEach(Gauges.Values, (f) =>
            {
                // Files are read concurrently by Parallel.ForEach; Path.GetFullPath makes relative
                // panel paths absolute before loading.
                GaugeModule G = new GaugeModule(Path.GetFullPath(f));
                if (G.IsGauge)
                {

                    // List<T> does not support concurrent writes, so additions are made under a
                    // lock; modules without headers are dropped.
                    lock (gl)
                    {
                        gl.Add(G);
                    }
                }
            });
            // Insertion order depends on thread timing, so sorting by ModuleName gives a stable
            // order.
            gl.Sort();
            return gl.ToArray();
        }

        int IComparable<GaugeModule>.CompareTo(GaugeModule other)
        {
            // string.CompareTo is a culture-sensitive comparison of file names.
            return ModuleName.CompareTo(other.ModuleName);
        }


        /// <summary>
        /// Loads a string resource of at most 255 characters and keeps the text before the first
        /// '('. A missing id makes LoadString return 0, which gives an empty string.
        /// </summary>
        public string LoadToolTip(IntPtr module, int id)
        {
            char[] sb = new char[255];
            int cs = LoadString(module, id, sb, 255);
            // "Landing gear (G)" gives "Landing gear " with its trailing space kept.
            return (new string(sb, 0, cs)).Split('(')[0];        // return up to embedded shortcut id
        }
    }
}
