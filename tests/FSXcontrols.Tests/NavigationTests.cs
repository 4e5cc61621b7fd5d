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
            using (var form = new FSXcontrols())
            {
                form.Show();
                var tools = Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnTools");
                tools.DropDownItems["mnNavDatabase"].PerformClick();
                var status = form.Controls.OfType<StatusStrip>().Single().Items["lbStatus"];
                Assert.Equal("1 AP; 1 ILS; 1 WS 1 VOR; 0 DME; 1 NDB;  in 1 from 1 files.", status.Text);
                form.Close();
            }
            // The airport with its name and runway ILS, the VOR and the NDB.
            string text = Encoding.ASCII.GetString(File.ReadAllBytes(db));
            foreach (string record in new[] { "KSTB", "Stand-in Field", "27 ", "STB", "Stand-In", "TB", "Testbed" })
                Assert.Contains(record, text);
        }
    }
}
