/*
 * Builds an in-memory catalog of simulator aircraft by scanning their config files, then assigns
 * each flight-model file to numbered groups. ReadConfig resets the aircraft, flight-model and
 * panel lists and collects every aircraft.cfg and sim.cfg under the airplane and rotorcraft
 * folders. It processes those files in parallel: each worker resolves a variant's panel, interior
 * model and .air file, adds the paths to shared static lists under locks, and stores their indexes
 * in the variant. After the parallel loop, ReadGroups reads group names and memberships from
 * Utils.EQmodule, gives every ungrouped AirFile a fresh group, and raises Loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IniFiles;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FSXcontrols
{
    public class ConfigRoot
    {
        #region Properties

        /// <summary>
        /// Holds one entry per config file that produced at least one variant; the order follows
        /// worker completion, so it can differ between runs.
        /// </summary>
        public static List<Aircraft> Aircrafts = new List<Aircraft>();
        /// <summary>
        /// Holds Panel.cfg paths with no duplicates; variants refer to entries by index, so entries
        /// must not be reordered while variants are in use.
        /// </summary>
        public static List<String> Panels = new List<String>();
        public static List<String> Models = new List<String>();
        public static List<AirFile> AirFiles = new List<AirFile>();
        /// <summary>
        /// Group numbers start at 1; groups created without a name in ReadGroups map to an empty
        /// string.
        /// </summary>
        public static Dictionary<Int32, String> GroupNames = new Dictionary<Int32, String>();
        public static String FSXPanel;

        #endregion

        #region Events

        public static event EventHandler Modified;
        public static void OnModified(object sender, EventArgs e) { if (Modified != null)Modified(sender, e); }
        public static event EventHandler Loaded;
        public static void OnLoaded(object sender, EventArgs e) { if (Loaded != null)Loaded(sender, e); }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds GroupNames and then each AirFile's Groups, so AirFiles must already be filled
        /// by ReadConfig.
        /// </summary>
        public static void ReadGroups()
        {
            Int32 n;
            String s;

            GroupNames.Clear();
            // Keys 0 to 30 of GroupNames become group numbers 1 to 31, e.g. key "0" names group 1.
            for (n = 0; n < 31; n++)
            {
                s = Utils.EQmodule.GetString("GroupNames", n.ToString(), "");
                if (s != "") GroupNames.Add(n + 1, s);
            }

            // Lines of the form "n=name" with a positive n overwrite or add names, so group
            // numbers above 31 are possible here.
            String[] sa = Utils.EQmodule.GetSection("Groups");
            foreach (String l in sa)
                if (l != "")
                {
                    String[] p = l.Split('=');
                    if ((p.Length >= 2) && Int32.TryParse(p[0], out n) && (n > 0))
                        GroupNames[n] = p[1];
                }

            UInt32 g;
            Int32 k, i;
            foreach (AirFile f in AirFiles)
            {
                f.Groups.Clear();
                // Bit k of the stored mask means group k+1, kept only if that group has a name
                // entry; e.g. a mask of 5 sets bits 0 and 2, giving groups 1 and 3.
                g = (UInt32)Utils.EQmodule.GetInt("AircraftGroups", f.Key, 0);
                for (k = 0; k < 32; k++)
                    if (((g & (1 << k)) != 0) && GroupNames.ContainsKey(k + 1)) f.Groups.Add(k + 1);

                // Space-separated group numbers; unlike the mask, an unknown number here creates
                // an unnamed group instead of being dropped.
                sa = Utils.EQmodule.GetString("AirGroups", f.Key, "")
                    .Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String s1 in sa)
                    if (Int32.TryParse(s1, out i) && (i > 0))
                    {
                        if (!GroupNames.ContainsKey(i)) GroupNames.Add(i, "");
                        f.Groups.Add(i);
                    }

                // The mask and the list can name the same group, so duplicates are removed.
                f.Groups = new List<Int32>(f.Groups.Distinct());
            }

            Int32 q;
            // Each ungrouped file gets its own new group at the lowest unused number; with keys 1,
            // 2 and 4 present, it gets 3.
            foreach (AirFile f in AirFiles)
                if (f.Groups.Count == 0)
                {
                    q = 1;
                    while (GroupNames.ContainsKey(q)) q++;
                    GroupNames.Add(q, "");
                    f.Groups.Add(q);
                }

            OnLoaded(null, new EventArgs());
        }

        public static void ReadConfig()
        {
            // Version 2 or higher uses missionpanels.cfg; lower versions use minipanel.cfg.
            FSXPanel = Utils.FSXSetupPath + "Gauges/" +
                (Utils.FSXVersion >= 2 ? "missionpanels.cfg" : "minipanel.cfg");

            Aircrafts.Clear();
            AirFiles.Clear();
            Panels.Clear();

            // The search is recursive; Directory.GetFiles throws if a folder is missing, and this
            // happens before the try blocks, so the exception leaves ReadConfig.
            List<String> l = new List<String>();
            l.AddRange(Directory.GetFiles(Utils.FSXSetupPath + "SimObjects/Airplanes", "aircraft.cfg", SearchOption.AllDirectories));
            l.AddRange(Directory.GetFiles(Utils.FSXSetupPath + "SimObjects/Airplanes", "sim.cfg", SearchOption.AllDirectories));
            l.AddRange(Directory.GetFiles(Utils.FSXSetupPath + "SimObjects/Rotorcraft", "aircraft.cfg", SearchOption.AllDirectories));
            l.AddRange(Directory.GetFiles(Utils.FSXSetupPath + "SimObjects/Rotorcraft", "sim.cfg", SearchOption.AllDirectories));

            // Workers share the static lists, so every read or write of them below is done under
            // that list's lock.
            Parallel.ForEach(l, (ACF) =>
            {
                Aircraft a;
                IniFile h, h1, h2;
                String[] f;
                String s, pnl, mdl;
                AirFile g;
                Boolean heli, b;
                List<AirFile> airFilesLock;
                List<Aircraft> la;
                Boolean lock_taken = false;

                try
                {
                    // Any exception for this file is caught and logged at the end, and the other
                    // files go on; entries already added to the shared lists for this file stay
                    // there.
                    a = new Aircraft();
                    a.CfgFile = ACF;
                    h = new IniFile(ACF);
                    // Each section GetSectionList returns for "fltsim." may become one variant of
                    // this aircraft.
                    f = h.GetSectionList("fltsim.");
                    foreach (String t in f)
                    {
                        // The value picks the panel folder: "" gives "panel" and "2" gives
                        // "panel.2". A missing key gives "panel.*", which is skipped unless a
                        // folder of that exact name exists.
                        s = h.GetString(t, "panel", "*").Trim();
                        b = false;
                        // A '|' in the value sets the flag passed to the variant; bars, spaces and
                        // tabs are stripped from both ends before the folder name is built.
                        if (s.Contains('|'))
                        {
                            b = true;
                            s = s.Trim(new Char[] { ' ', '\t', '|' });
                        }
                        if (s.Length > 0) s = "." + s;
                        s = Path.GetDirectoryName(ACF) + "/panel" + s;
                        // Sections without a panel folder are skipped whole, so they get no model,
                        // flight model or variant.
                        if (Directory.Exists(s))
                        {
                            h1 = new IniFile(s + "/Panel.cfg");
                            String al = h1.GetString("fltsim", "alias", "");
                            // The alias is resolved two levels above the panel folder; for
                            // example, .../Airplanes/C172/panel with alias "B737\panel" becomes
                            // .../Airplanes/B737/panel.
                            if (al != "") s = Path.GetFullPath(s + "/../../" + al.Replace('\\', '/'));
                            pnl = s + "/Panel.cfg";

                            // Monitor.Enter with a ref flag requires the flag to be false on
                            // entry, so it is reset before each use.
                            lock_taken = false;
                            try
                            {
                                Monitor.Enter(Panels, ref lock_taken);
                                if (!Panels.Contains(pnl)) Panels.Add(pnl);
                            }
                            finally
                            {
                                if (lock_taken) Monitor.Exit(Panels);
                            }

                            lock_taken = false;

                            // The model folder follows the same suffix rule as the panel: "" gives
                            // "model" and "2" gives "model.2".
                            s = h.GetString(t, "model", "").Trim();
                            if (s.Length > 0) s = "." + s;
                            s = Path.GetDirectoryName(ACF) + "/model" + s;

                            h2 = new IniFile(s + "/model.cfg");
                            // An interior entry of "C172_interior" gives model/C172_interior.mdl;
                            // an empty entry gives model/.mdl.
                            s = s + "/" + h2.GetString("models", "interior", "").Replace('\\', '/');

                            if (!s.EndsWith(".mdl", StringComparison.InvariantCultureIgnoreCase))
                                s = s + ".mdl";
                            mdl = Path.GetFullPath(s);

                            try
                            {
                                Monitor.Enter(Models, ref lock_taken);
                                if (!Models.Contains(mdl)) Models.Add(mdl);
                            }
                            finally
                            {
                                if (lock_taken) Monitor.Exit(Models);
                            }

                            // A sim value of "Cessna172" becomes <folder>/Cessna172; the .air
                            // extension is cut off, and that path is the key used to find
                            // duplicates.
                            s = h.GetString(t, "sim", "").Trim();
                            if (!s.EndsWith(".air", StringComparison.InvariantCultureIgnoreCase))
                                s = s + ".air";
                            s = Path.GetDirectoryName(ACF) + '/' + s.Replace('\\', '/');
                            s = s.Substring(0, s.Length - 4);
                            // The lookup takes the AirFiles lock, as another worker may be adding
                            // to the list; two workers reaching the same flight model at once can
                            // both miss it, so the add below looks again under its lock.
                            lock (AirFiles) g = AirFiles.Find((AirFile x) => { return x.AirPath == s; });
                            if (g == null)
                            {
                                g = new AirFile();
                                g.AirPath = s;

                                // Helicopter category changes only the piston and engine-type-5
                                // mappings; type 3 is always rotor turbo, and unlisted types such
                                // as 4 get AllAC.
                                heli = (h.GetString("general", "category", "").ToLower() == "helicopter");
                                switch (h.GetInt("generalenginedata", "engine_type", 0))
                                {
                                    case 0: g.Type = heli ? FilterFlags.R_Piston : FilterFlags.A_Piston; break;
                                    case 1: g.Type = FilterFlags.A_Jet; break;
                                    case 2: g.Type = FilterFlags.A_Sail; break;
                                    case 3: g.Type = FilterFlags.R_Turbo; break;
                                    case 5: g.Type = heli ? FilterFlags.R_Turbo : FilterFlags.A_Turbo; break;
                                    default: g.Type = FilterFlags.AllAC; break;
                                }

                                // The local alias refers to the same list object, so Enter and
                                // Exit act on the same lock.
                                airFilesLock = AirFiles;
                                lock_taken = false;
                                try
                                {
                                    Monitor.Enter(airFilesLock, ref lock_taken);
                                    AirFile g1 = AirFiles.Find((AirFile x) => { return x.AirPath == s; });
                                    if (g1 == null) AirFiles.Add(g); else g = g1;
                                }
                                finally
                                {
                                    if (lock_taken) Monitor.Exit(airFilesLock);
                                }
                            }

                            // Indexes are taken under the lists' locks, as other workers may be
                            // adding to them; each was added before this point, so none is -1.
                            Aircraft.Variant v;
                            lock (Panels) lock (Models) lock (AirFiles) v = new Aircraft.Variant(t, a,
                                Panels.IndexOf(pnl),
                                Models.IndexOf(mdl),
                                AirFiles.IndexOf(g), b);
                            // Title, manufacturer and type default to "|" when missing, while the
                            // other UI fields default to "".
                            v.Title = h.GetString(t, "title", "|");
                            v.Manifacturer = h.GetString(t, "ui_manufacturer", "|");
                            v.Type = h.GetString(t, "ui_type", "|");
                            v.Role = h.GetString(t, "ui_typerole", "");
                            v.CreatedBy = h.GetString(t, "ui_createdby", "");
                            v.Name = h.GetString(t, "ui_variation", "");
                            v.ATCid = h.GetString(t, "atc_id", "");

                            v.ThumbnailRel = "";
                            // ui_thumbnailfile is taken relative to the config folder. If it is
                            // empty or missing on disk, the texture folder's thumbnail.jpg is
                            // tried; for example, texture=1 gives /texture.1/thumbnail.jpg. If
                            // neither exists, ThumbnailRel stays "".
                            s = "/" + h.GetString(t, "ui_thumbnailfile", "").Trim().Replace('\\', '/');
                            if ((s == "/") || !File.Exists(Path.GetDirectoryName(ACF) + s))
                            {
                                s = h.GetString(t, "texture", "").Trim();
                                if (s != "") s = "." + s;
                                s = "/texture" + s + "/thumbnail.jpg";
                                if (File.Exists(Path.GetDirectoryName(ACF) + s))
                                    v.ThumbnailRel = s;
                            }
                            else
                                v.ThumbnailRel = s;

                            a.Variants.Add(v);
                        }
                    }

                    // Variants belongs only to this worker's aircraft, so only the final add to
                    // the shared Aircrafts list needs a lock.
                    if (a.Variants.Count > 0)
                    {
                        la = Aircrafts;
                        lock_taken = false;
                        try
                        {
                            Monitor.Enter(la, ref lock_taken);
                            Aircrafts.Add(a);
                        }
                        finally
                        {
                            if (lock_taken) Monitor.Exit(la);
                        }
                    }
                }
                catch (Exception e) { Utils.Ex2Log(e); }
            });

            // This runs after Parallel.ForEach returns, so every worker has finished adding to
            // AirFiles.
            ReadGroups();
        }

        #endregion
    }

    #region Others

    /// <summary>
    /// Carries one string that only the constructor sets.
    /// </summary>
    public class StringEventArgs : EventArgs
    {
        public String Str { get; private set; }
        public StringEventArgs(String s) { Str = s; }
    }

    #endregion
}
