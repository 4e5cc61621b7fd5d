using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace FSXcontrols.Tests
{
    public class GaugeTests
    {
        static readonly string Gauges = Utils.FSXSetupPath + "Gauges/";

        static int Probe(string file)
        {
            var info = new ProcessStartInfo(typeof(Program).Assembly.Location, "/probe \"" + file + "\"") { UseShellExecute = false };
            using (Process p = Process.Start(info))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        [Fact]
        public void DiscoversEveryModulesMouseAreas()
        {
            ConfigRoot.ReadConfig();
            // A module seen for the first time is load-tested by starting the program itself
            // with /probe, which in here would be the test runner: the test below runs that child
            // on its own, and this one starts from a module the probe already marked N.
            Utils.EQmodule.SetString("Blacklist", "StandIn.gau", "N");
            var modules = GaugeModule.Gauges.ToDictionary(g => g.ModuleName);

            // The command table becomes the " FSX" module; its boxes carry the command filter bits.
            GaugeHeader slew = modules[" FSX"].GaugeHeaders.Single(h => h.Name == "Slew");
            Assert.Contains(slew.MouseRects, mb => mb.Name == "AXIS_SLEW_AHEAD_SET" && ((CmdFilterFlags)mb.Flags & CmdFilterFlags.Axis) != 0);
            Assert.Equal("New", modules[" Scripts"].GaugeHeaders.Single().MouseRects.Single().Name);

            // XML gauges from the cabinet, in both schemas, with their click kinds and pictures.
            GaugeModule cessna = modules["Cessna.cab"];
            Assert.True(cessna.IsXML);
            Assert.Equal(new[] { "Airspeed", "Clock" }, cessna.GaugeHeaders.Select(h => h.Name));
            MouseBox bug = cessna.GaugeHeaders[0].MouseRects[0];
            Assert.Equal("Airspeed bug", bug.Name);
            Assert.Equal(MouseFlags.Drpt | MouseFlags.Lclk | MouseFlags.Rclk, bug.Flags);
            Assert.Equal(new[] { 2, 42, 18, 18 }, new[] { bug.Box.x, bug.Box.y, bug.Box.w, bug.Box.h });
            Assert.Equal(MouseFlags.Lrel | MouseFlags.Lclk, cessna.GaugeHeaders[0].MouseRects[2].Flags);
            Assert.Equal(new System.Drawing.Size(64, 64), cessna.GaugeHeaders[1].BGimage.Size);

            // Marked Y: read from GaugeDump.cfg, tooltips from the language library by #id, from a
            // help area around the box, or as written; the picture from GaugeDump.
            GaugeModule bell = modules["Bell206.gau"];
            Assert.True(bell.IsFromDump);
            Assert.Equal(new[] { "Rotor RPM ", "Torque indicator", "Fuel;quantity" }, bell.GaugeHeaders.Single().MouseRects.Select(mb => mb.ToolTip));
            Assert.NotNull(bell.GaugeHeaders.Single().BGimage);

            // Marked F: only the IMC events of its resource; marked N and not mappable: left out.
            Assert.Equal(new[] { "ENGINE_START", "LIGHTS_TOGGLE" }, modules["Failed.gau"].GaugeHeaders.Single(h => h.Name == "<IMC>").MouseRects.Select(mb => mb.Name));
            Assert.False(modules.ContainsKey("NoExports.gau"));
            Assert.False(modules.ContainsKey("Broken.gau"));
            Assert.False(modules.ContainsKey("StandIn.gau"));
        }

        [Fact]
        public void ReadsFilesFromACabinet()
        {
            var cab = new global::Utils.CabReader(Gauges + "Cessna.cab");
            Assert.Contains("Airspeed.xml", cab.Directory);
            Assert.Contains(@"640\asi_needle.bmp", cab.Directory);
            Assert.Contains("<Gauge", cab.ReadTextFile("Airspeed.xml"));
            Assert.Equal((byte)'B', cab.ReadFile("clock_face.bmp")[0]);
            Assert.NotNull(new System.Drawing.Bitmap(cab.StreamFile(@"640\clock_hand.bmp")));
            var seen = new System.Collections.Generic.List<string>();
            cab.StreamFiles(@".*\.xml", (name, content) => { seen.Add(name); return true; });
            Assert.Equal(new[] { "Airspeed.xml", "Clock.xml" }, seen);
            seen.Clear();
            cab.StreamFiles(new[] { "clock_face.bmp", "missing.bmp" }, (name, content) => { seen.Add(name); return true; });
            Assert.Equal(new[] { "clock_face.bmp" }, seen);
            // An empty name list extracts nothing, and lists nothing into Directory again.
            cab.StreamFiles(new string[0], (name, content) => { seen.Add(name); return true; });
            Assert.Equal(new[] { "clock_face.bmp" }, seen);
            Assert.Equal(cab.Directory.Distinct(), cab.Directory);
            Assert.Null(new global::Utils.CabReader(Gauges + "Broken.gau").Directory);
        }

        [Fact]
        public void ProbeMapsAGaugeLibraryInAChildProcess()
        {
            // Program.LoadTest starts the program itself with /probe; 193 tells the file mapped.
            Assert.Equal(193, Probe(Gauges + "StandIn.gau"));
            Assert.NotEqual(193, Probe(Gauges + "Broken.gau"));
            Assert.NotEqual(193, Probe(Gauges + "Missing.gau"));
        }

        [Fact]
        public void ModelReaderListsTheScriptsOfTheModelsMouseAreas()
        {
            ConfigRoot.ReadConfig();
            string mdl = ConfigRoot.Models.Single(m => m.EndsWith("Cessna172SP_interior.mdl"));
            var items = new ModelReader(mdl).List.ToArray();
            Assert.Equal(4, items.Length);
            Assert.Equal("(L:BatteryMaster, bool) ! (>L:BatteryMaster, bool)", items[0].Script);
            Assert.Equal("Master battery", items[0].Hint);
            Assert.Equal(MouseFlags.Lclk, items[0].Flags);
            Assert.Null(items[2].Hint);
            Assert.Empty(new ModelReader(mdl + ".missing").List);
        }
    }
}
