/*
 * Builds a background bitmap for one gauge and reads that gauge's XML click definitions. The
 * bitmap comes from the first source that applies: a user image spec stored in settings, an XML
 * gauge inside a cab file, a JPEG in a dump folder, or a bitmap resource in a native module loaded
 * through kernel32. For XML gauges, GetXmlGaugeBackground composites one image per Element, offset
 * by the summed ancestor positions and shifted by axes, optionally through a mask. GM must be set
 * before any member is used, and every call opens a fresh CabReader on GM.FilePath.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml.Linq;
using Utils;

namespace FSXcontrols
{
    public class GaugeHeader
    {
        public string Name;
        /// <summary>
        /// sizeX is rewritten by BGimage with the width of an XML background. A ResID of zero means
        /// the gauge has no bitmap resource.
        /// </summary>
        public int Ordinal, sizeX, ResID;
        public MouseBox[] MouseRects;
        /// <summary>
        /// Set true when the background came from a user image spec, and false when that spec fails
        /// to load and is cleared.
        /// </summary>
        public bool UserImage;
        public GaugeModule GM;
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryA", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryExA", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern bool FreeLibrary(IntPtr hModule);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        [DllImport("user32.dll")]
        static extern IntPtr LoadBitmap(IntPtr hInstance, int uID);
        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);
        [DllImport("user32.dll", EntryPoint = "LoadStringW", CharSet = CharSet.Unicode)]
        private static extern int LoadString(IntPtr hInstance, int uID, [Out] char[] lpBuffer, int nBufferMax);
        /// <summary>
        /// Every read reloads from disk and returns a new bitmap, or null, so the caller owns and
        /// disposes the result.
        /// </summary>
        public Bitmap BGimage
        {
            get
            {
                if (GM == null) return null;
                try
                {
                    Bitmap IBg = null;
                    // The spec is read from section "UserImages.<ModuleName>" under a key equal to
                    // Ordinal, in the form file, or file|x;y;w;h, or file|x;y;w;h;W;H.
                    string IUser = Utils.EQmodule.GetString("UserImages." + GM.ModuleName, Ordinal.ToString(), "");
                    if (IUser != "") // we have user image spec for this gauge
                    {
                        // If the image file itself cannot be loaded, the outer catch deletes the
                        // stored spec, clears UserImage and falls through to the module's own
                        // image source.
                        try
                        {
                            // For example, "img.png|10;20;100;50;64;32" crops a 100x50 area at
                            // (10,20) and scales it to 64x32.
                            var UI = IUser.Split('|');
                            IBg = new Bitmap(UI[0]);
                            if (UI.Length == 1)
                            {
                                UserImage = true;
                                return IBg;
                            }
                            if (UI.Length > 1)
                            {
                                IUser = UI[1];
                                UI = IUser.Split(';');
                                // With fewer than four numbers, the uncropped file image is
                                // returned and UserImage is left unchanged.
                                if (UI.Length < 4) return IBg;
                                try
                                {
                                    var r1 = new Rectangle(int.Parse(UI[0]), int.Parse(UI[1]), int.Parse(UI[2]), int.Parse(UI[3]));
                                    // The crop is clipped to the image bounds. A failed parse or
                                    // clone is swallowed by the inner catch, and the code then
                                    // falls through to the module's source.
                                    r1.Intersect(new Rectangle(0, 0, IBg.Width, IBg.Height));
                                    var IFile = IBg;
                                    if (UI.Length >= 6) IBg = new Bitmap(IBg.Clone(r1, IBg.PixelFormat), int.Parse(UI[4]), int.Parse(UI[5]));
                                    else IBg = IBg.Clone(r1, IBg.PixelFormat);
                                    // The full-size file bitmap is disposed only after the crop
                                    // has become a separate bitmap.
                                    IFile.Dispose();
                                    UserImage = true;
                                    return IBg;
                                }
                                catch { }
                            }
                        }
                        catch { Utils.EQmodule.SetString("UserImages." + GM.ModuleName, Ordinal.ToString(), null); UserImage = false; }
                    }
                    if (GM.IsXML)
                    {
                        // Win8 gauge
                        try
                        {
                            var cab = new CabReader(GM.FilePath);
                            // The gauge definition is the entry "<Name>.xml" inside the module's
                            // cab.
                            var xml = XElement.Load(cab.StreamFile(Name + ".xml"));
                            Image bg = GetXmlGaugeBackground(xml, cab);
                            // If no background can be composed, null is returned and sizeX is left
                            // untouched.
                            if (bg == null) return null;
                            sizeX = bg.Width;
                            // A copy is made so that the composite from GetXmlGaugeBackground can
                            // be disposed here.
                            IBg = new Bitmap(bg);
                            bg.Dispose();
                        }
                        catch { }
                    }
                    else if (GM.IsFromDump)
                    {
                        try
                        {
                            // Dumped gauges are looked up as GaugeDump/<ModuleName>/<Name>.jpg
                            // under the configuration path. If the file is missing, the result is
                            // null.
                            var s = Utils.FSXConfigPath + "GaugeDump/" + GM.ModuleName + "/" + Name + ".jpg";
                            if (File.Exists(s)) IBg = new Bitmap(s);
                        }
                        catch { }
                    }
                    else
                    {
                        if (ResID == 0) return null;
                        // Flag 1 is DONT_RESOLVE_DLL_REFERENCES, so the module is mapped only to
                        // read its resources and none of its code runs.
                        var hInst = LoadLibraryEx(GM.FilePath, IntPtr.Zero, 1);
                        if (hInst == IntPtr.Zero) return null;
                        var hBitmap = LoadBitmap(hInst, ResID);
                        // Image.FromHbitmap makes a GDI+ copy, so the GDI bitmap and the library
                        // can be released right after.
                        IBg = hBitmap == IntPtr.Zero ? null : Image.FromHbitmap(hBitmap);
                        if (hBitmap != IntPtr.Zero) DeleteObject(hBitmap);
                        FreeLibrary(hInst);
                    }
                    return IBg;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and reported as a null background.
                    Utils.Ex2Log(ex);
                    return null;
                }
            }
        }
        /// <summary>
        /// Handles two schemas: a root named "Gauge" with numeric attributes, or a root holding
        /// "SimGauge.Gauge" with comma-separated text values. The canvas size comes from the Size
        /// element. If that is missing or zero, the canvas is sized from the first image drawn.
        /// </summary>
        Image GetXmlGaugeBackground(XElement xGauge, CabReader cab)
        {
            #region Loc by Element
            var bnd0 = new Size();
            // Grouping by the nearest Element ancestor keeps only the first Image of each Element.
            // Images with no Element ancestor share a single group.
            var imgs = xGauge.Descendants("Image")
                .GroupBy(img => img.Ancestors("Element").FirstOrDefault())
                .Select(el => el.First());
            if (xGauge.Name == "Gauge")
            {
                var gs = xGauge.Element("Size");
                if (gs != null)
                    bnd0 = new Size((int)gs.Attribute("X"), (int)gs.Attribute("Y"));
            }
            else
            {
                var gs = xGauge.Element("SimGauge.Gauge").Element("Size");
                if (gs != null)
                {
                    // Size text such as "200,150" gives a width of 200 and a height of 150.
                    var bd = gs.Value.Split(',');
                    bnd0.Width = int.Parse(bd[0]);
                    bnd0.Height = int.Parse(bd[1]);
                }
            }
            Image all = null;
            Graphics gr = null;
            if (bnd0.Width != 0 && bnd0.Height != 0)
            {
                all = new Bitmap(bnd0.Width, bnd0.Height, PixelFormat.Format32bppArgb);
                gr = Graphics.FromImage(all);
            }
            foreach (var im in imgs)
            {
                // Images marked Alpha "Yes" or "True" are left out of the background.
                if (im.Attribute("Alpha") != null &&
                    (im.Attribute("Alpha").Value == "Yes" ||
                    im.Attribute("Alpha").Value == "True")
                    ) continue;
                var nm = im.Attribute("Name");
                if (nm == null) continue;
                // A failure on any single image disposes the Graphics and makes the whole
                // background null.
                try
                {
                    Bitmap img = GetCabBitmap(cab, nm.Value);
                    if (img == null) continue;

                    Bitmap mask = null;
                    // Lx and Ly are the sum of the positions of every enclosing Element. Ax and Ay
                    // are the mask's axis, and AAx and AAy are the image's own axis, which is
                    // subtracted so that the pivot lands on the position.
                    float Lx = 0, Ly = 0, Ax = 0, Ay = 0, AAx = 0, AAy = 0;
                    if (xGauge.Name == "Gauge")
                    {
                        XElement xma = null;
                        if (im.Ancestors("Element").Any())
                            if ((xma = im.Ancestors("Element").First().Element("MaskImage")) != null)
                                mask = GetCabBitmap(cab, xma.Attribute("Name").Value);
                        // Nested offsets add up: an outer Element at (10,20) around an inner one
                        // at (5,5) gives Lx=15 and Ly=25. Positions that fail to parse are
                        // skipped.
                        var loc = im.Ancestors("Element").Where(ma => ma.Element("Position") != null)
                            .Select(ma => ma.Element("Position"));
                        foreach (var p in loc) try
                            {
                                Lx += (float)p.Attribute("X"); Ly += (float)p.Attribute("Y");
                            }
                            catch { }
                        if (xma != null && xma.Element("Axis") != null)
                        {
                            Ax = (float)xma.Element("Axis").Attribute("X");
                            Ay = (float)xma.Element("Axis").Attribute("Y");
                        }
                        if (im.Element("Axis") != null)
                        {
                            AAx = (float)im.Element("Axis").Attribute("X");
                            AAy = (float)im.Element("Axis").Attribute("Y");
                        }
                        // Only the first Nonlinearity Item is added to the image axis.
                        if (im.Element("Nonlinearity") != null)
                        {
                            var nl = im.Element("Nonlinearity").Element("Item");
                            AAx += (float)nl.Attribute("X");
                            AAy += (float)nl.Attribute("Y");
                        }
                    }
                    else
                    {
                        XElement xma = null;
                        if (im.Ancestors("Element").Any())
                            if ((xma = im.Ancestors("Element").First().Element("MaskImage")) != null)
                                mask = GetCabBitmap(cab, xma.Attribute("Name").Value);

                        // FloatPosition values are "x,y" strings parsed with the invariant
                        // culture. Any value that does not split into exactly two parts is
                        // ignored.
                        var loc = im.Ancestors("Element").Where(ma => ma.Element("FloatPosition") != null)
                            .Select(ma => ma.Element("FloatPosition").Value);
                        foreach (var f in loc)
                        {
                            var fp = f.Split(',');
                            if (fp.Length != 2) continue;
                            Lx += float.Parse(fp[0], System.Globalization.NumberFormatInfo.InvariantInfo);
                            Ly += float.Parse(fp[1], System.Globalization.NumberFormatInfo.InvariantInfo);
                        }
                        if (xma != null)
                        {
                            XElement xp;
                            if ((xp = xma.Element("Axis")) != null)
                            {
                                var fs = xp.Value.Split(',');
                                if (fs.Length == 2)
                                {
                                    Ax = float.Parse(fs[0], System.Globalization.NumberFormatInfo.InvariantInfo);
                                    Ay = float.Parse(fs[1], System.Globalization.NumberFormatInfo.InvariantInfo);
                                }
                            }
                        }
                        XElement xa;

                        if ((xa = im.Element("Axis")) != null)
                        {
                            var fs = xa.Value.Split(',');
                            if (fs.Length == 2)
                            {
                                AAx = float.Parse(fs[0], System.Globalization.NumberFormatInfo.InvariantInfo);
                                AAy = float.Parse(fs[1], System.Globalization.NumberFormatInfo.InvariantInfo);
                            }
                        }
                    }

                    if (all == null)
                    {
                        // For a fallback canvas, a 100x80 image with Lx=15 and AAx=5 gets a width
                        // of 110, so the image fits at its offset.
                        bnd0 = new Size(img.Width + (int)(Lx - AAx), img.Height + (int)(Ly - AAy));
                        all = new Bitmap(bnd0.Width, bnd0.Height, PixelFormat.Format32bppArgb);
                        gr = Graphics.FromImage(all);
                    }
                    // mask
                    if (mask != null)
                    {
                        // The image is drawn onto a mask-sized canvas, shifted by the mask axis
                        // minus its own axis, and then the mask is drawn over it. Mask pixels of
                        // the color made from 0x010101 are turned transparent first, so the image
                        // shows through there.
                        var npr = new Bitmap(mask.Width, mask.Height);
                        mask.MakeTransparent(Color.FromArgb(0x010101));
                        var gPr = Graphics.FromImage(npr);
                        try
                        {
                            gPr.DrawImage(img, Ax - AAx, Ay - AAy);
                            gPr.DrawImage(mask, 0, 0);
                        }
                        finally { if (gPr != null) gPr.Dispose(); }
                        img = npr;
                        // The axes are reset because the image is now already placed relative to
                        // the mask's origin.
                        AAx = AAy = 0;
                    }
                    // to cut unused
                    img.MakeTransparent(Color.Black);
                    // Black pixels were made transparent above. The image is then drawn with its
                    // top-left at the position minus its axis, for example x = 15 - 5 = 10.
                    gr.DrawImage(img, new PointF(Lx - AAx, Ly - AAy));
                }
                catch { if (gr != null) gr.Dispose(); return null; }
            }
            if (gr != null) gr.Dispose();
            return all;
            #endregion
        }
        /// <summary>
        /// ".bmp" is appended when missing. If the name is not found, the lookup is retried under a
        /// "640\" folder, and null is returned if that also fails. The result is an independent
        /// copy, so the stream and the decoded image can be disposed.
        /// </summary>
        Bitmap GetCabBitmap(CabReader cab, string name)
        {
            if (!name.EndsWith(".bmp", StringComparison.InvariantCultureIgnoreCase))
                name += ".bmp";
            var x = cab.StreamFile(name);
            if (x == null) 
                x = cab.StreamFile(name = "640\\" + name);
            if (x == null) return null;
            using (x)
            using (var im = Image.FromStream(x))
                return new Bitmap(im);
        }
        /// <summary>
        /// Returns the gauge's XML definition as raw text from the cab.
        /// </summary>
        public string GetXml()
        {
            var cab = new CabReader(GM.FilePath);
            return cab.ReadTextFile(Name + ".xml");
        }
        /// <summary>
        /// mb is a zero-based index. In the "Gauge" schema it counts all Click descendants of Mouse
        /// elements. In the other schema it counts MouseArea elements that contain a MouseClick. An
        /// index out of range yields an empty string.
        /// </summary>
        public string GetXmlBox(int mb)
        {
            var cab = new CabReader(GM.FilePath);
            var xml = XElement.Load(cab.StreamFile(Name + ".xml"), LoadOptions.SetLineInfo);
            var rets = xml.Name == "Gauge" ?
                xml.Elements("Mouse")
                    .SelectMany(mn => mn.Descendants("Click"))
                    .Skip(mb).Take(1)
                    .Select(clk => clk.ToString()) :
                xml.Descendants("MouseArea")
                    .Where(ma => ma.Element("MouseClick") != null)
                    .Skip(mb).Take(1).Elements("MouseClick")
                    .Select(mc => mc.ToString());
            // A Gauge-schema click gives one element, while a MouseArea gives all of its
            // MouseClick children, so several can be joined with CRLF.
            return string.Join("\r\n", rets);
        }
        /// <summary>
        /// Uses the same indexing as GetXmlBox. In the Gauge schema, the click's text is returned,
        /// or else its Event attribute wrapped as "0 (&gt;K:EVENT) ". In the other schema, the
        /// Script or KeyEvent child is used the same way. An empty string means there is no click
        /// or no action.
        /// </summary>
        public string GetScript(int mb)
        {
            var cab = new CabReader(GM.FilePath);
            var xml = XElement.Load(cab.StreamFile(Name + ".xml"), LoadOptions.SetLineInfo);
            XElement click;
            string scr = "";
            if (xml.Name == "Gauge")
            {
                click = xml.Elements("Mouse")
                    .SelectMany(mn => mn.Descendants("Click"), (mn, clk) => clk)
                    .Skip(mb).FirstOrDefault();
                if (click == null) return "";
                if (click.Value.Trim() != "")
                    scr = click.Value;
                else if (click.Attribute("Event") != null)
                    scr = "0 (>K:" + click.Attribute("Event").Value + ") ";
            }
            else
            {
                click = xml.Descendants("MouseArea")
                    .Where(ma => ma.Element("MouseClick") != null)
                    .Skip(mb).FirstOrDefault();
                if (click == null) return "";
                click = click.Element("MouseClick");
                if (click.Element("Script") != null)
                    scr = click.Element("Script").Value;
                else if (click.Element("KeyEvent") != null)
                    scr = "0 (>K:" + click.Element("KeyEvent").Value + ") ";
            }
            return scr;
        }
    }
}
