using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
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
            Assert.Contains("\t[00] (002,042,018,018)\ta0200000;R_S L_S rpt \n", cessna.ToString());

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

        // Reads one module as the gauge scan does.
        static GaugeModule Module(string file)
        {
            return (GaugeModule)Activator.CreateInstance(typeof(GaugeModule), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { file }, null);
        }

        // Writes an uncompressed cabinet (one folder, one data block) of the files given as name,
        // text, name, text..., in that order, and returns its path.
        static string WriteCab(params string[] files)
        {
            var entries = new BinaryWriter(new MemoryStream());
            var body = new MemoryStream();
            for (int f = 0; f < files.Length; f += 2)
            {
                byte[] text = Encoding.ASCII.GetBytes(files[f + 1]);
                entries.Write(text.Length); entries.Write((int)body.Length); entries.Write(0); entries.Write(0x00200000);
                entries.Write(Encoding.ASCII.GetBytes(files[f] + "\0"));
                body.Write(text, 0, text.Length);
            }
            int data = 44 + (int)entries.BaseStream.Length;
            string path = Path.Combine(Path.GetTempPath(), "Test" + Guid.NewGuid().ToString("N") + ".cab");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("MSCF")); w.Write(0); w.Write(data + 8 + (int)body.Length); w.Write(0);
                w.Write(36); w.Write(0); w.Write((short)0x103); w.Write((short)1); w.Write((short)(files.Length / 2));
                w.Write(0); w.Write((short)0); w.Write(data); w.Write((short)1); w.Write((short)0);
                w.Write(((MemoryStream)entries.BaseStream).ToArray());
                w.Write(0); w.Write((short)body.Length); w.Write((short)body.Length); w.Write(body.ToArray());
            }
            return path;
        }

        [Fact]
        public void AGaugeWithoutMouseKeepsItsPlaceInTheCabinet()
        {
            string cab = WriteCab("Lamp.xml", "<Gauge Name=\"Lamp\"/>",
                "Knob.xml", "<Gauge Name=\"Knob\"><Mouse><Click Event=\"GEAR_TOGGLE\"/></Mouse></Gauge>");
            Assert.Equal(1, Module(cab).GaugeHeaders.Single().Ordinal);
            File.Delete(cab);
        }

        [Fact]
        public void HelpAreasOfADumpedGaugeStayWithIt()
        {
            string dump = Utils.FSXConfigPath + "GaugeDump/GaugeDump.cfg";
            using (new KeptFiles(dump))
            {
                File.WriteAllText(dump, "[Bell206.gau]\nTorque;200;0;0\n!;0;0;0;0;200;200;Torque help\n.;1;20000000;10;10;50;50\n" +
                    "Rotor;200;1;0\n.;1;20000000;10;10;50;50\n");
                GaugeHeader[] ghs = Module(Gauges + "Bell206.gau").GaugeHeaders;
                Assert.Equal(new[] { "Torque help", "Rotor" }, ghs.Select(gh => gh.MouseRects.Single().ToolTip));
            }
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
