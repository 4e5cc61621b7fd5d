/*
 * Checks IniFile against files written to fresh temporary paths. The tests cover reads of strings,
 * integers, section lists and section bodies, writes of single keys and whole sections, and the
 * lookup rules that configuration reads depend on. Each test builds its own file through Make, so
 * no test sees another's changes.
 */
using System.IO;
using IniFiles;
using Xunit;

namespace FSXcontrols.Tests
{
    public class IniFileTests
    {
        /// <summary>
        /// Each call writes the text to a new temporary file, so a test starts from exactly the
        /// text it passes.
        /// </summary>
        static IniFile Make(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return new IniFile(path);
        }

        [Fact]
        public void ReadsAndWritesThroughTheProfileFunctions()
        {
            IniFile ini = Make("[Groups]\r\n2=Helicopters\r\n[Script.B]\r\n(L:x) 1 +\r\n[Script.a]\r\nx=1\r\n[Other]\r\nn=42\r\n");
            Assert.Equal("Helicopters", ini.GetString("Groups", "2", "?"));
            Assert.Equal(42, ini.GetInt("Other", "n", 0));
            // The prefix "script." matches both sections whatever their case. Names come back in
            // case-insensitive order, so Script.a comes before Script.B although the file lists B
            // first.
            Assert.Equal(new[] { "Script.a", "Script.B" }, ini.GetSectionList("script."));
            Assert.Equal(new[] { "(L:x) 1 +" }, ini.GetSection("Script.B"));
            // GetSectionText gives the raw body with its CRLF line ends, while GetSection splits
            // the same body into lines.
            Assert.Equal("(L:x) 1 +\r\n", ini.GetSectionText("Script.B"));

            ini.SetString("Other", "m", "7");
            // A null value deletes the key, so the next read falls back to the default "?".
            ini.SetString("Groups", "2", null);
            Assert.Equal(7, ini.GetInt("Other", "m", 0));
            Assert.Equal("?", ini.GetString("Groups", "2", "?"));
            // Non-ASCII text comes back as it was written (Mono's char[] marshalling took the bytes
            // as Latin-1).
            ini.SetString("Groups", "3", "Hélicoptères");
            Assert.Equal("Hélicoptères", ini.GetString("Groups", "3", ""));
            // Key 2 was deleted above, so the section holds only key 3.
            Assert.Equal(new[] { "3=Hélicoptères" }, ini.GetSection("Groups"));

            // A lone \n in the new body still separates lines, and the text after it becomes a
            // second line.
            ini.SetSection("Script.B", "1 2 +\n3");
            Assert.Equal(new[] { "1 2 +", "3" }, ini.GetSection("Script.B"));
            // A null body removes the whole section, so only three names remain in the list.
            ini.SetSection("Script.a", null);
            Assert.Equal(new[] { "Groups", "Other", "Script.B" }, ini.GetSectionList());
        }

        [Fact]
        public void FollowsTheWin32RulesThatConfigReadsBy()
        {
            IniFile ini = Make("[fltsim.0]\r\npanel=\r\n title = 'Cessna' \r\n[GeneralEngineData]\r\nengine_type=0 // 0=Piston\r\nempty=\r\n");
            // A present but empty key gives "", not the default ("*" would select folder panel.*).
            Assert.Equal("", ini.GetString("FLTSIM.0", "Panel", "*"));
            Assert.Equal("Cessna", ini.GetString("fltsim.0", "title", ""));
            Assert.Equal("*", ini.GetString("fltsim.0", "model", "*"));
            Assert.Equal(0, ini.GetInt("generalenginedata", "engine_type", 9));
            Assert.Equal(9, ini.GetInt("generalenginedata", "empty", 9));
            Assert.Equal(new string[0], ini.GetSection("missing"));
        }

        [Fact]
        public void SetSectionReplacesAWholeSectionAndCreatesAMissingOne()
        {
            IniFile ini = Make("[A]\r\nx=1\r\ny=2\r\n\r\n[B]\r\nz=3\r\n");
            ini.SetSection("A", "w=0\n");
            ini.SetSection("C", "k=v");
            Assert.Equal(new[] { "w=0" }, ini.GetSection("A"));
            Assert.Equal(new[] { "z=3" }, ini.GetSection("B"));
            Assert.Equal("v", ini.GetString("C", "k", ""));
        }
    }
}
