using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IniFiles;

namespace FSXcontrols
{
    /// <summary>
    /// One aircraft.cfg or sim.cfg file with the [fltsim.N] variants read from it.
    /// </summary>
    public class Aircraft
    {
        public String CfgFile { get; set; }
        public List<Variant> Variants { get; private set; }
        public Variant this[int index] { get { return Variants[index]; } }

        public Aircraft()
        {
            Variants = new List<Variant>();
        }

        /// <summary>
        /// One [fltsim.N] section; its panel, model and flight model are indexes into the lists
        /// of ConfigRoot.
        /// </summary>
        public class Variant
        {
            private String mSection;
            private Aircraft mOwner;
            private Int32 mPanel, mModel, mAirFile;
            private Boolean mDisabled;

            public Variant(String section, Aircraft owner, Int32 panelIndex, Int32 modelIndex, Int32 airFileIndex, Boolean panelPipeFlag)
            {
                mSection = section;
                mOwner = owner;
                mPanel = panelIndex;
                mModel = modelIndex;
                mAirFile = airFileIndex;
                mDisabled = panelPipeFlag;
            }

            public String Title { get; set; }
            public String Manifacturer { get; set; }
            public String Type { get; set; }
            public String Role { get; set; }
            public String CreatedBy { get; set; }
            public String Name { get; set; }
            public String ATCid { get; set; }
            public String ThumbnailRel { get; set; }

            public String PanelFile { get { return ConfigRoot.Panels[mPanel]; } }
            public String ModelFile { get { return ConfigRoot.Models[mModel]; } }
            public AirFile AirFile { get { return ConfigRoot.AirFiles[mAirFile]; } }

            /// <summary>
            /// A disabled variant carries a '|' in its panel= value; setting this adds or strips
            /// the marker in the aircraft's cfg file.
            /// </summary>
            public Boolean Disabled
            {
                get { return mDisabled; }
                set
                {
                    IniFile h = new IniFile(mOwner.CfgFile);
                    String s = h.GetString(mSection, "panel", "").Trim(new Char[] { ' ', '\t', '|' });
                    h.SetString(mSection, "panel", value ? s + "|" : s);
                    mDisabled = value;
                }
            }
        }
    }

    /// <summary>
    /// A flight model (.air file) shared by the variants that name it in sim=.
    /// </summary>
    public class AirFile
    {
        private String[] mGaugeList;

        public AirFile()
        {
            Groups = new List<Int32>();
        }

        /// <summary>Path of the .air file without its extension.</summary>
        public String AirPath { get; set; }
        public FilterFlags Type { get; set; }
        public List<Int32> Groups { get; set; }

        /// <summary>
        /// The path under the simulator's folder with '\' separators, so the EQmodule.cfg
        /// entries keyed by it stay valid on any system.
        /// </summary>
        public String Key
        {
            get
            {
                String s = AirPath;
                if (s.StartsWith(Utils.FSXSetupPath, StringComparison.InvariantCultureIgnoreCase))
                    s = s.Substring(Utils.FSXSetupPath.Length);
                return s.Replace('/', '\\');
            }
        }

        /// <summary>
        /// The lower-case "module!gauge" names of the gauges in the panels of every variant that
        /// flies this model.
        /// </summary>
        public IEnumerable<String> GaugeList
        {
            get
            {
                if (mGaugeList == null)
                    mGaugeList = (from a in ConfigRoot.Aircrafts
                                  from v in a.Variants
                                  where v.AirFile == this
                                  select v.PanelFile).Distinct()
                                 .Where(p => File.Exists(p))
                                 .SelectMany(p => File.ReadAllLines(p))
                                 .Where(l => l.StartsWith("gauge", StringComparison.InvariantCultureIgnoreCase))
                                 .Select(l => l.Split('=', '!'))
                                 .Where(g => g.Length >= 3)
                                 .Select(g => (g[1].Trim() + '!' + g[2].Split(',')[0].Trim()).ToLower())
                                 .Distinct().ToArray();
                return mGaugeList;
            }
        }

        public override String ToString()
        {
            return Path.GetFileName(AirPath);
        }
    }
}
