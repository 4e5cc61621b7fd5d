/*
 * These tests check the aircraft side of FSXcontrols against the configuration that ConfigRoot
 * reads: three aircraft (C172 with a land and a float variant, Bell206 and Learjet45), with their
 * panels, models, thumbnails, air files and groups. The main form's aircraft choice is checked
 * against the filter it builds. One test changes a variant's cfg file on disk and restores it in a
 * finally block, so the other tests see the file unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FSXcontrols.Tests
{
    public class AircraftTests
    {
        /// <summary>
        /// Finds an aircraft by the name of the folder that holds its cfg file; Single throws when
        /// no folder or more than one folder matches.
        /// </summary>
        static Aircraft Find(string folder)
        {
            return ConfigRoot.Aircrafts.Single(a => Path.GetFileName(Path.GetDirectoryName(a.CfgFile)) == folder);
        }

        [Fact]
        public void AircraftChoiceListsGroupsAndChangesTheFilter()
        {
            // The choice list is checked straight after construction, before Load runs, so the
            // constructor must already have filled it.
            using (var form = new FSXcontrols())
            {
                var choice = form.MainMenuStrip.Items.OfType<ToolStripComboBox>().Single();
                Assert.Equal(new[] { "<< Global FSX settings >>", "Cessnas", "Helicopters", "Learjet45" },
                    choice.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Empty(form.AircraftFilter.AirFiles);

                int changed = 0;
                form.AircraftFilterChanged += (s, e) => changed++;
                // Index 2 is "Helicopters", whose only air file is bell_206b. Choosing it must
                // raise AircraftFilterChanged exactly once and set the mask to the helicopter's
                // type.
                choice.SelectedIndex = 2;
                Assert.Equal(1, changed);
                Assert.Equal("bell_206b", form.AircraftFilter.AirFiles.Single().ToString());
                Assert.Equal(FilterFlags.R_Turbo, form.AircraftFilter.AircraftMask);
            }
        }

        [Fact]
        public void ReadConfigFollowsPanelAliasModelAndThumbnailRules()
        {
            // Each test reads the configuration itself, so no test depends on the order in which
            // tests run.
            ConfigRoot.ReadConfig();
            Assert.Equal(3, ConfigRoot.Aircrafts.Count);
            Aircraft c172 = Find("C172");
            // The float variant's panel.float/Panel.cfg aliases C172\panel, so both share one panel.
            Assert.Equal(2, c172.Variants.Count);
            Assert.Equal(c172[0].PanelFile, c172[1].PanelFile);
            Assert.Equal(3, ConfigRoot.Panels.Count);
            Assert.EndsWith("C172/model/Cessna172SP_interior.mdl", c172[0].ModelFile);
            Assert.EndsWith("Learjet45/model/Learjet45_interior.mdl", Find("Learjet45")[0].ModelFile);
            Assert.Equal("/texture/thumbnail.jpg", c172[0].ThumbnailRel);
            // The float variant has no thumbnail, which must give an empty string rather than
            // null.
            Assert.Equal("", c172[1].ThumbnailRel);
            Assert.Equal("/thumb.jpg", Find("Learjet45")[0].ThumbnailRel);

            // Both variants must share the very same AirFile object, so gauges and groups are held
            // once for each air file.
            Assert.Same(c172[0].AirFile, c172[1].AirFile);
            Assert.Equal(@"SimObjects\Airplanes\C172\Cessna172SP", c172[0].AirFile.Key);
            Assert.Equal(new[] { "cessna!airspeed", "cessna!clock" }, c172[0].AirFile.GaugeList.OrderBy(g => g));
            Assert.Equal(FilterFlags.A_Piston, c172[0].AirFile.Type);
            Assert.Equal(FilterFlags.A_Jet, Find("Learjet45")[0].AirFile.Type);
            Assert.Equal(FilterFlags.R_Turbo, Find("Bell206")[0].AirFile.Type);
        }

        [Fact]
        public void ReadGroupsJoinsNamesMasksListsAndGivesTheRestOwnGroups()
        {
            ConfigRoot.ReadConfig();
            // [GroupNames] 0 names group 1; [AircraftGroups] mask 1 is group 1; [AirGroups] lists 2.
            Assert.Equal(new[] { 1 }, Find("C172")[0].AirFile.Groups);
            Assert.Equal(new[] { 2 }, Find("Bell206")[0].AirFile.Groups);
            // Learjet45 is in no configured group, so it gets its own group 3, the next number
            // after the two named groups, with an empty name.
            Assert.Equal(new[] { 3 }, Find("Learjet45")[0].AirFile.Groups);
            Assert.Equal("Cessnas", ConfigRoot.GroupNames[1]);
            Assert.Equal("Helicopters", ConfigRoot.GroupNames[2]);
            Assert.Equal("", ConfigRoot.GroupNames[3]);
        }

        [Fact]
        public void DisablingAVariantMarksItsPanelAndLasts()
        {
            ConfigRoot.ReadConfig();
            Aircraft c172 = Find("C172");
            Assert.False(c172[1].Disabled);
            // Setting Disabled rewrites the cfg file at once, adding a trailing '|' to the
            // variant's panel= line. The finally block clears it again, and the last assert checks
            // that the line is back with its CRLF ending.
            c172[1].Disabled = true;
            try
            {
                Assert.Contains("panel=float|", File.ReadAllText(c172.CfgFile));
                ConfigRoot.ReadConfig();
                Assert.True(Find("C172")[1].Disabled);
                Assert.False(Find("C172")[0].Disabled);
            }
            finally
            {
                Find("C172")[1].Disabled = false;
            }
            Assert.Contains("panel=float\r\n", File.ReadAllText(c172.CfgFile));
        }
    }
}
