using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace FSXcontrols.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void BuildsTheNavigationDatabaseFromTheSceneryLibrary()
        {
            string db = Utils.FSXConfigPath + "EQnavDB.bin";
            File.Delete(db);
            Assert.Equal("1 AP; 1 ILS; 1 WS 1 VOR; 0 DME; 1 NDB;  in 1 from 1 files.", Build());
            using (var r = new BinaryReader(File.OpenRead(db), Encoding.ASCII))
            {
                // Airport: type 2, ICAO, latitude, longitude, weather station frequency (kHz) and
                // kind, elevation (ft), name.
                Assert.Equal(2, r.ReadByte());
                Assert.Equal("KSTB", Code(r));
                Assert.Equal(new[] { 47.5f, -122f }, new[] { r.ReadSingle(), r.ReadSingle() });
                Assert.Equal(127250u, r.ReadUInt32());
                Assert.Equal("ATIS", Code(r));
                Assert.Equal(433, r.ReadInt16());
                Assert.Equal("Stand-in Field", r.ReadString());
                // Its runway end with the ILS: type 3, number, magnetic heading, length and width
                // (ft), ILS frequency (10 kHz), magnetic course, glide slope, DME.
                Assert.Equal(3, r.ReadByte());
                Assert.Equal("27 ", Code(r));
                Assert.Equal(new short[] { 270, 5263, 98, 11030, 270, 3 }, Enumerable.Range(0, 6).Select(i => r.ReadInt16()));
                Assert.Equal('D', (char)r.ReadByte());
                // Navaids: type 1, ident, position, frequency (10 Hz units of its band), kind,
                // range (nm), name in mixed case.
                foreach (var nav in new[] { new { Id = "STB", Lat = 47.55f, Lon = -122.1f, Freq = 11390u, Kind = "V/D", Range = 40, Name = "Stand-In" },
                                            new { Id = "TB", Lat = 47.45f, Lon = -121.9f, Freq = 35000u, Kind = "NDB", Range = 25, Name = "Testbed" } })
                {
                    Assert.Equal(1, r.ReadByte());
                    Assert.Equal(nav.Id, Code(r));
                    Assert.Equal(new[] { nav.Lat, nav.Lon }, new[] { r.ReadSingle(), r.ReadSingle() });
                    Assert.Equal(nav.Freq, r.ReadUInt32());
                    Assert.Equal(nav.Kind, Code(r));
                    Assert.Equal(nav.Range, r.ReadInt16());
                    Assert.Equal(nav.Name, r.ReadString());
                }
                Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
            }
        }

        [Fact]
        public void KeepsAPlainAirportAndTheFullerNavaidNameAndSkipsAMissingILS()
        {
            // Odd.bgl (stubs/fsx/src/bgl.py odd) alone: KSTC without weather station or ILS runway,
            // KSTD whose runway ends name an ILS that no file holds, the NDB TC as "TC", then as
            // "TEST CREEK".
            string folder = Utils.FSXSetupPath + "Scenery/0301/Scenery/", db = Utils.FSXConfigPath + "EQnavDB.bin";
            using (new KeptFiles(folder + "APX47100.bgl", folder + "Odd.bgl", db))
            {
                File.Delete(folder + "APX47100.bgl");
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(NavigationTests).Assembly.Location), "Odd.bgl"), folder + "Odd.bgl");
                Assert.Equal("2 AP; 0 ILS; 0 WS 0 VOR; 0 DME; 1 NDB;  in 1 from 1 files.", Build());
                string text = Encoding.ASCII.GetString(File.ReadAllBytes(db));
                Assert.Contains("Test Creek", text);
            }
        }

        // Builds the database from the Tools menu (an error box is closed) and gives the status.
        static string Build()
        {
            using (var form = new FSXcontrols())
            {
                form.Show();
                var tools = Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnTools");
                Ui.Answering(DialogResult.OK, () => tools.DropDownItems["mnNavDatabase"].PerformClick());
                string status = form.Controls.OfType<StatusStrip>().Single().Items["lbStatus"].Text;
                form.Close();
                return status;
            }
        }

        static string Code(BinaryReader r)
        {
            return new string(r.ReadChars(4)).TrimEnd('\0');
        }
    }
}
