/*
 * Builds a binary navigation database from the flight simulator's scenery files. BGLScan reads the
 * scenery config, lists every .bgl file under the active areas in ascending layer order and passes
 * each one to ReadBGL. ReadBGL parses the file's section table and adds airports (with weather
 * stations and ILS runways), NDBs and VOR/DMEs to shared instance lists, and puts ILS entries in a
 * dictionary. WriteAP then appends airport and runway records to a freshly deleted output file,
 * and WriteNAV appends navaid records after them, so the file holds all AP/RW records before any
 * NAV record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using IniFiles;


namespace FSXcontrols
{
    // Collect info about NAVs and Airports from BGL file
    public class BGLreader
    {
        /// <summary>
        /// Holds plain airports plus WS and RW entries that copy their airport's code and position;
        /// WriteAP sorts this list so entries for one airport sit together.
        /// </summary>
        private List<AP> APs = new List<AP>(5000);
        private List<NAV> NAVs = new List<NAV>(15000);
        /// <summary>
        /// Key is the airport code in the high 32 bits and the ILS code in the low 32 bits, built
        /// the same way in ReadBGL and in WriteAP so a runway end can find its ILS.
        /// </summary>
        private Dictionary<ulong, ILS> ILSs = new Dictionary<ulong, ILS>(4000);
        /// <summary>
        /// One bounding rectangle per scanned file, sorted and written by WriteAPX.
        /// </summary>
        private List<LLRect> APXs = new List<LLRect>();
        private int ParkingCount;
        /// <summary>
        /// Facility kinds set while reading; WriteNAV maps them to the text written out, not to
        /// these numbers.
        /// </summary>
        private enum NavType
        {
            VOR = 1,
            VOR_TERM,
            VOR_LOW,
            VOR_HIGH,
            VOR_VOT,
            DME,
            NDB,
            NDB_MH,
            NDB_H,
            NDB_HH
        }
        /// <summary>
        /// Written as the first byte of each output record so a reader can tell NAV (1), AP (2) and
        /// RW (3) records apart.
        /// </summary>
        private enum RecType : byte
        {
            NAV = 1,
            AP,
            RW
        }

        // convert integer to 5 letters or blank, base 38
        private string dICAO(uint ci)
        {
            if (ci == 0)
                return null;

            string s = "";
            // Peels off base-38 digits from the lowest up and prepends each one. Example: 469
            // gives 469 % 38 = 13 ('B'), then 12 % 38 = 12 ('A'), so the result is "AB".
            while (ci != 0)
            {
                s = " -0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[(int)(ci % 38)] + s;
                ci /= 38;
            }
            return s;
        }

        // convert Bgl E-W representation to a longitude (-180 to +180)
        private double dLon(int cl)
        {
            // Linear scale from the raw integer: 0 gives -180, and larger values move east.
            return (cl * 4.470348358154297E-7) - 180.0;
        }

        // convert Bgl N-E representation to a latitude (90 to -90)
        private double dLat(int cl)
        {
            // Linear scale from the raw integer: 0 gives 90, and larger values move south.
            return 90.0 - (cl * 3.35276126861572270000E-7);
        }

        /// <summary>
        /// Returns true when the file has at least one section of type 3, 19 or 23, even if that
        /// section holds no usable record. BGLScan uses this to count and report scenery files.
        /// </summary>
        private bool ReadBGL(string bglPath)
        {
            bool isScen = false;
            FileStream fs = File.OpenRead(bglPath);
            BinaryReader br = new BinaryReader(fs);

            // The section count is at byte 20 of the header, and the section table starts at byte
            // 56.
            fs.Seek(20, SeekOrigin.Begin);
            int nSections = br.ReadInt32();

            LLRect xp = new LLRect();
            xp.file = bglPath;
            xp.top = xp.right = 0;
            xp.bottom = xp.left = Int32.MaxValue;

            // read each section
            for (int s = 0; s < nSections; s++)
            {
                // Each section header is 20 bytes: type, an unused word, record count and the
                // offset of that section's record table.
                fs.Seek(56 + (s * 20), SeekOrigin.Begin);
                int sType = br.ReadInt32();
                // ignore general, timezone and airport name sections
                if (sType != 3 && sType != 19 && sType != 23)
                    continue;
                isScen = true;

                br.ReadUInt32();
                int nRecords = br.ReadInt32();
                int sOffset = br.ReadInt32();

                // read records in section
                fs.Seek(sOffset, SeekOrigin.Begin);
                for (int r = 0; r < nRecords; r++)
                {
                    // Each entry in the record table is 16 bytes; after a skipped word come a
                    // subrecord count and the offset of the first subrecord.
                    fs.Seek(sOffset + (r * 16), SeekOrigin.Begin);
                    br.ReadUInt32();
                    int rCount = br.ReadInt32();
                    int rOffset = br.ReadInt32();
                    int sub1Size = 0;

                    for (int rsub = 0; rsub < rCount; rsub++)
                    {
                        // Subrecords of one record lie back to back. Each starts with a 2-byte
                        // type and a 4-byte size that includes those 6 bytes, so adding the
                        // previous size reaches the next one.
                        rOffset += sub1Size;
                        fs.Seek(rOffset, SeekOrigin.Begin);
                        int rtype = br.ReadUInt16();
                        sub1Size = br.ReadInt32();

                        switch (rtype)
                        {
                            case 60: // AP
                                AP ap = new AP();
                                // After the 6-byte header and 6 skipped bytes come longitude,
                                // latitude and altitude as int32, then 12 skipped bytes, a float
                                // that is added to runway headings, and the code word.
                                fs.Position += 6;
                                ap.Lon = dLon(br.ReadInt32());
                                ap.Lat = dLat(br.ReadInt32());
                                // Divides the raw altitude and truncates toward zero; for example,
                                // 30480 gives 100.
                                ap.Alt = (int)(br.ReadInt32() / 304.8);
                                fs.Position += 12;
                                float brg = br.ReadSingle();
                                // The low 5 bits of the code word are dropped; the remaining bits
                                // are the base-38 code that dICAO decodes.
                                ap.ICAO = br.ReadUInt32() >> 5;
                                // Nested subrecords start at a fixed 56 bytes into the airport
                                // record and run until its size is used up.
                                fs.Position = rOffset + 56;
                                while (fs.Position < rOffset + sub1Size)
                                {
                                    int r2type = br.ReadUInt16();
                                    int sub2Size = br.ReadInt32();
                                    switch (r2type)
                                    {
                                        case (25): // AP name
                                            ap.Name = br.ReadBytes(sub2Size - 6);
                                            break;

                                        case (18): // COM
                                            // The subrecord header plus this 2-byte type account
                                            // for 8 bytes, so skipping sub2Size - 8 or, after the
                                            // 4-byte frequency, sub2Size - 12 lands on the next
                                            // subrecord.
                                            UInt32 comType = br.ReadUInt16();
                                            switch (comType)
                                            {
                                                case 12:
                                                case 13:
                                                case 1: // ASOS, AWOS, ATIS
                                                    WS ws = new WS(ap);
                                                    ws.Type = comType;
                                                    // Each weather station becomes its own WS entry
                                                    // carrying a copy of the airport's fields as they
                                                    // stand at this point.
                                                    ws.Freq = br.ReadUInt32() / 1000;
                                                    APs.Add(ws);
                                                    fs.Position += sub2Size - 12;
                                                    break;

                                                default:
                                                    fs.Position += sub2Size - 8;
                                                    break;
                                            }
                                            break;

                                        case (4): // AP RW info
                                            // Layout: 2 skipped bytes, four ID bytes, two 4-byte
                                            // ILS ids, 12 skipped bytes and three floats (length,
                                            // width, heading). With the 6-byte header that is 44
                                            // bytes, hence the skip of sub2Size - 44.
                                            fs.Position += 2;
                                            RW rw = new RW(ap);
                                            rw.IDn1 = br.ReadByte();
                                            // The byte indexes " LRCWAB", so 0 gives a blank and 1
                                            // gives 'L'; a byte above 6 throws and aborts the scan
                                            // through BGLScan's catch.
                                            rw.IDa1 = " LRCWAB"[br.ReadByte()];
                                            rw.IDn2 = br.ReadByte();
                                            rw.IDa2 = " LRCWAB"[br.ReadByte()];
                                            rw.ILSid1 = br.ReadUInt32();
                                            rw.ILSid2 = br.ReadUInt32();
                                            fs.Position += 12;
                                            // Divides and truncates; for example, 30.4 gives 100.
                                            rw.Len = (uint)(br.ReadSingle() / 0.304);
                                            rw.Wid = (uint)(br.ReadSingle() / 0.304);
                                            // Adding 360.5 rounds to the nearest whole degree and
                                            // keeps the sum positive before the modulo. Example:
                                            // 355.3 + 10.0 + 360.5 = 725.8, which truncates to
                                            // 725, and 725 % 360 = 5.
                                            rw.Dir = (uint)((br.ReadSingle() + brg + 360.5)) % 360;
                                            fs.Position += (sub2Size - 44);
                                            // Only runways with at least one ILS id are kept,
                                            // because WriteAP writes runway records only for ILS
                                            // ends.
                                            if (rw.ILSid1 != 0 || rw.ILSid2 != 0)
                                                APs.Add(rw);
                                            break;

                                        default:
                                            fs.Position += sub2Size - 6;
                                            break;
                                    }
                                }
                                // The airport itself is kept too, so one without weather station
                                // or ILS runway is written as well; it sorts after its children.
                                APs.Add(ap);
                                break;

                            case 23: // NDB
                                NAV nav = new NAV();
                                // The 2-byte subtype after the header chooses the NDB class; any
                                // value other than 1 to 3 falls back to plain NDB.
                                switch (br.ReadUInt16())
                                {
                                    case 1:
                                        nav.Facil = NavType.NDB_MH;
                                        break;
                                    case 2:
                                        nav.Facil = NavType.NDB_H;
                                        break;
                                    case 3:
                                        nav.Facil = NavType.NDB_HH;
                                        break;
                                    default:
                                        nav.Facil = NavType.NDB;
                                        break;
                                }
                                // The frequency is the raw value divided by 10 with integer
                                // truncation.
                                nav.Freq = br.ReadUInt32() / 10;
                                nav.Lon = dLon(br.ReadInt32());
                                nav.Lat = dLat(br.ReadInt32());
                                fs.Position += 4;
                                // Divided and truncated; for example, 46300 gives 25.
                                nav.Range = (uint)(br.ReadSingle() / 1852f);
                                brg = br.ReadSingle();
                                nav.ICAO = br.ReadUInt32() >> 5;
                                // Name subrecords for navaids start at a fixed 40 bytes into the
                                // record.
                                fs.Position = rOffset + 40;
                                while (fs.Position < rOffset + sub1Size)
                                {
                                    int r2type = br.ReadUInt16();
                                    int sub2Size = br.ReadInt32();
                                    switch (r2type)
                                    {
                                        case (25): // NAV name
                                            nav.Name = br.ReadBytes(sub2Size - 6);
                                            break;

                                        default:
                                            fs.Position += sub2Size - 6;
                                            break;
                                    }
                                }
                                NAVs.Add(nav);
                                break;

                            case 19: // VOR, DME or ILS
                                byte navType = br.ReadByte();
                                // Subtype 4 is an ILS, which goes to the dictionary; every other
                                // subtype becomes a VOR, VOT or DME entry in NAVs.
                                if (navType == 4)
                                {
                                    ILS ils = new ILS();
                                    byte fl = br.ReadByte();
                                    // The flag bits are read with opposite senses: bit 4 clear
                                    // sets NoBC, bit 8 clear sets LOC, and bit 16 set sets DME.
                                    ils.NoBC = ((fl & 4) == 0);
                                    ils.LOC = ((fl & 8) == 0);
                                    ils.DME = ((fl & 16) != 0);
                                    fs.Position += 12;
                                    ils.Freq = br.ReadUInt32() / 10000;
                                    fs.Position += 4;
                                    brg = br.ReadSingle();
                                    ils.ICAO = br.ReadUInt32() >> 5;
                                    // Clearing the low 11 bits and shifting left 21 equals (word
                                    // >> 11) << 32. The high half of the key is therefore bits
                                    // 11–31 of this word, and the low half is the ILS's own
                                    // shifted code, which a runway's stored ILS id must match in
                                    // WriteAP.
                                    ulong a = ((br.ReadUInt32() & 0xfffffffffffff800) << 21) + ils.ICAO;
                                    fs.Position = rOffset + 40;
                                    while (fs.Position < rOffset + sub1Size)
                                    {
                                        int r2type = br.ReadUInt16();
                                        int sub2Size = br.ReadInt32();
                                        switch (r2type)
                                        {
                                            case (20): // RW info continued
                                                // This case moves exactly 16 bytes including the
                                                // header, regardless of sub2Size. The heading rounds
                                                // and wraps the same way as runway headings.
                                                fs.Position += 2;
                                                ils.Dir = (UInt32)((br.ReadSingle() + brg + 360.5)) % 360;
                                                fs.Position += 4;
                                                break;

                                            case (21): // ILS info
                                                // This case moves 28 bytes including the header; the
                                                // glide slope is rounded to one decimal, so 2.996
                                                // becomes 3.0.
                                                fs.Position += 18;
                                                ils.GS = (float)Math.Round(br.ReadSingle(), 1);
                                                break;

                                            default:
                                                fs.Position += sub2Size - 6;
                                                break;
                                        }
                                    }
                                    // The indexer overwrites a duplicate key, so an ILS from a
                                    // file read later (a higher layer) replaces an earlier one.
                                    ILSs[a] = ils;
                                }
                                else
                                {
                                    NAV vor = new NAV();
                                    // Subtypes 1 to 3 set terminal, low and high VOR; any other
                                    // value becomes VOT unless the flags below make it a DME.
                                    switch (navType)
                                    {
                                        case 1:
                                            vor.Facil = NavType.VOR_TERM;
                                            break;
                                        case 2:
                                            vor.Facil = NavType.VOR_LOW;
                                            break;
                                        case 3:
                                            vor.Facil = NavType.VOR_HIGH;
                                            break;
                                        default:
                                            vor.Facil = NavType.VOR_VOT;
                                            break;
                                    }
                                    byte vfl = br.ReadByte();
                                    vor.DME = ((vfl & 16) != 0);
                                    // When flag bit 1 is clear, the station is recorded as a DME
                                    // alone, whatever the subtype said.
                                    if ((vfl & 1) == 0)
                                        vor.Facil = NavType.DME;
                                    vor.Lon = dLon(br.ReadInt32());
                                    vor.Lat = dLat(br.ReadInt32());
                                    fs.Position += 4;
                                    vor.Freq = br.ReadUInt32() / 10000;
                                    vor.Range = (uint)(br.ReadSingle() / 1852f);
                                    brg = br.ReadSingle();
                                    vor.ICAO = br.ReadUInt32() >> 5;
                                    fs.Position = rOffset + 40;
                                    while (fs.Position < rOffset + sub1Size)
                                    {
                                        int r2type = br.ReadUInt16();
                                        int sub2Size = br.ReadInt32();
                                        switch (r2type)
                                        {
                                            case (25): // NAV name
                                                vor.Name = br.ReadBytes(sub2Size - 6);
                                                break;

                                            default:
                                                fs.Position += sub2Size - 6;
                                                break;
                                        }
                                    }
                                    NAVs.Add(vor);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            if (xp.top >= xp.bottom)
                APXs.Add(xp);

            fs.Close();
            return isScen;
        }

        // write out AP records

        private string WriteAP(string navPath)
        {
            int apCount = 0, wsCount = 0, ilsCount = 0;
            UInt32 lastAP = 0;
            // Sort by longitude; on ties the first letter of ToString decides. The base AP's
            // inherited ToString gives the full type name, which starts with 'F' from the
            // namespace, so equal longitudes order WS ('W'), then RW ('R'), then AP.
            APs.Sort();
            ASCIIEncoding ascii = new ASCIIEncoding();
            FileStream fs = File.Open(navPath, FileMode.Append);
            BinaryWriter bw = new BinaryWriter(fs, Encoding.ASCII);
            foreach (AP ap in APs)
            {
                // A header record is written only when the code changes from the previous entry,
                // so entries of one airport must be adjacent after the sort. The first entry of a
                // group writes the header, and the header carries a station only if that first
                // entry is a WS.
                if (lastAP != ap.ICAO)
                {
                    // write airport
                    bw.Write((byte)RecType.AP); // type = AP
                    // PadRight never shortens the string, and only 4 bytes are written, so a fifth
                    // letter is dropped.
                    bw.Write(ascii.GetBytes(dICAO(ap.ICAO).PadRight(4, '\0')), 0, 4);
                    bw.Write((float)ap.Lat);
                    bw.Write((float)ap.Lon);
                    // write met-station
                    string wstype; 
                    UInt32 wsfreq = 0;
                    // ToString is the type tag here: "WS" and "RW" come from the overrides in the
                    // subclasses.
                    if (ap.ToString() == "WS")
                    {
                        WS ws = (WS)ap;
                        wstype = (ws.Type == 1) ? "ATIS" : (ws.Type == 12) ? "AWOS" : (ws.Type == 13) ? "ASOS" : "unkn";
                        wsfreq = ws.Freq;
                        wsCount++;
                    }
                    else
                        wstype = "-";
                    // The AP record after the 4-byte code is float lat, float lon, uint32 station
                    // frequency (0 if none), a 4-byte station type, int16 altitude, then the name.
                    bw.Write(wsfreq);
                    bw.Write(ascii.GetBytes(wstype.PadRight(4, '\0')), 0, 4);
                    // write rest
                    bw.Write((Int16)ap.Alt);
                    // BinaryWriter writes a string with a length prefix ahead of the ASCII bytes.
                    bw.Write(ascii.GetString(ap.Name).TrimEnd('\0'));
                    lastAP = ap.ICAO;
                    apCount++;
                }
                if (ap.ToString() == "RW")
                {
                    RW rw = (RW)ap;
                    // An end whose ILS no scanned file holds is left out.
                    if (rw.ILSid1 != 0 && ILSs.ContainsKey(((ulong)rw.ICAO << 32) + rw.ILSid1))
                    {
                        // write rw 1
                        ILS ils = ILSs[((ulong)rw.ICAO << 32) + rw.ILSid1];
                        // The RW record is type byte, 4-byte ID, int16 heading, length, width, ILS
                        // frequency, ILS heading, glide slope, and a final byte 'D' or '-'.
                        bw.Write((byte)RecType.RW); //type = RW
                        // For example, number 9 with letter 'L' gives "9L" padded with two NUL
                        // bytes.
                        bw.Write(ascii.GetBytes((rw.IDn1.ToString() + rw.IDa1).PadRight(4, '\0')), 0, 4);
                        bw.Write((Int16)rw.Dir);
                        bw.Write((Int16)rw.Len);
                        bw.Write((Int16)rw.Wid);
                        bw.Write((Int16)ils.Freq);
                        bw.Write((Int16)ils.Dir);
                        // Writes 0 when the LOC flag is set; otherwise the glide slope is
                        // truncated, so 3.0 gives 3.
                        bw.Write((Int16)(ils.LOC ? 0 : ils.GS));
                        bw.Write((byte)(ils.DME ? 'D' : '-'));
                        ilsCount++;
                    }
                    if (rw.ILSid2 != 0 && ILSs.ContainsKey(((ulong)rw.ICAO << 32) + rw.ILSid2))
                    {
                        // write rw 2
                        ILS ils = ILSs[((ulong)rw.ICAO << 32) + rw.ILSid2];
                        bw.Write((byte)RecType.RW); // type = RW
                        bw.Write(ascii.GetBytes((rw.IDn2.ToString() + rw.IDa2).PadRight(4, '\0')), 0, 4);
                        // The second end is the reverse heading; for example, 90 gives 270.
                        bw.Write((Int16)((rw.Dir + 180) % 360));
                        bw.Write((Int16)rw.Len);
                        bw.Write((Int16)rw.Wid);
                        bw.Write((Int16)ils.Freq);
                        bw.Write((Int16)ils.Dir);
                        bw.Write((Int16)(ils.LOC ? 0 : ils.GS));
                        bw.Write((byte)(ils.DME ? 'D' : '-'));
                        ilsCount++;
                    }
                }
            }
            fs.Close();
            return apCount + " AP; " + ilsCount + " ILS; " + wsCount + " WS ";
        }

        /// <summary>
        /// Orders by code, then frequency, then longer name first, so the dedup pass in WriteNAV
        /// keeps the entry with the longest name of a near group.
        /// </summary>
        private static int NDBsortComp(NAV a, NAV b)
        {
            if (a.ICAO < b.ICAO)
                return -1;
            if (a.ICAO > b.ICAO)
                return 1;
            if (a.Freq < b.Freq)
                return -1;
            if (a.Freq > b.Freq)
                return 1;
            // Equal lengths return 0.
            if (a.Name.Length > b.Name.Length)
                return -1;
            if (a.Name.Length < b.Name.Length)
                return 1;
            return 0;
        }

        /// <summary>
        /// Lowercases the text, then capitalises each letter that follows a non-letter. For
        /// example, "NEW YORK-JFK1AB" becomes "New York-Jfk1Ab".
        /// </summary>
        private static string MixCase(string s)
        {
            string r = "";
            s = s.ToLower();
            bool uc = true;
            for (int j = 0; j < s.Length; j++)
            {
                if (Char.IsLetter(s[j]))
                {
                    r += uc ? Char.ToUpper(s[j]) : s[j];
                    uc = false;
                }
                else
                {
                    r += s[j];
                    uc = true;
                }
            }
            return r;
        }

        // write out NAV records

        private string WriteNAV(string navPath)
        {
            // remove doubles
            NAVs.Sort(NDBsortComp);
            // Walks from the end, so RemoveAt does not shift entries still to be checked. An entry
            // is dropped when its neighbour above has the same code and frequency and the
            // longitude and latitude differences add up to 1 degree or less. For example, 0.3 +
            // 0.5 = 0.8 counts as a duplicate.
            for (int i = NAVs.Count; --i > 0; )
                if (NAVs[i].ICAO == NAVs[i - 1].ICAO && NAVs[i].Freq == NAVs[i - 1].Freq &&
                    (Math.Abs(NAVs[i].Lon - NAVs[i - 1].Lon) + Math.Abs(NAVs[i].Lat - NAVs[i - 1].Lat) <= 1))
                    NAVs.RemoveAt(i);

            int vorCount = 0, dmeCount = 0, ndbCount = 0;
            // NAV does not override ToString, so the tie-break term in CompareTo is always 0 and
            // this sort is by longitude only.
            NAVs.Sort();
            // Needs at least one NAV entry; an empty list throws here, and the exception is
            // reported by BGLScan's catch.
            NAV lastS = NAVs[NAVs.Count - 1];
            // Removes an entry only when it is the same object reference as the last one kept;
            // index 0 is never examined.
            for (int i = NAVs.Count - 1; --i > 0; )
            {
                if (Object.ReferenceEquals(lastS, NAVs[i]))  // find identical objects
                    NAVs.RemoveAt(i);
                else
                    lastS = NAVs[i];
            }
            ASCIIEncoding ascii = new ASCIIEncoding();
            FileStream fs = File.Open(navPath, FileMode.Append);
            BinaryWriter bw = new BinaryWriter(fs, Encoding.ASCII);
            foreach (NAV nav in NAVs)
            {
                // The NAV record is type byte, 4-byte code, float lat, float lon, uint32
                // frequency, a 4-byte type text ("VOR", "V/D", "VOT", "DME" or "NDB"), int16
                // range, then the mixed-case name.
                bw.Write((byte)RecType.NAV);
                bw.Write(ascii.GetBytes(dICAO(nav.ICAO).PadRight(4, '\0')), 0, 4);
                bw.Write((float)nav.Lat);
                bw.Write((float)nav.Lon);
                bw.Write(nav.Freq);
                string typ;
                switch (nav.Facil)
                {
                    case NavType.VOR:
                    case NavType.VOR_TERM:
                    case NavType.VOR_LOW:
                    case NavType.VOR_HIGH:
                        typ = nav.DME ? "V/D" : "VOR";
                        vorCount++;
                        break;
                    case NavType.VOR_VOT:
                        typ = "VOT";
                        vorCount++;
                        break;
                    case NavType.DME:
                        typ = "DME";
                        dmeCount ++;
                        break;
                    case NavType.NDB:
                    case NavType.NDB_MH:
                    case NavType.NDB_H:
                    case NavType.NDB_HH:
                        typ = "NDB";
                        ndbCount ++;
                        break;
                    default:
                        continue;
                }

                bw.Write(ascii.GetBytes(typ.PadRight(4, '\0')), 0, 4);
                bw.Write((Int16)nav.Range);
                bw.Write(MixCase(ascii.GetString(nav.Name).TrimEnd('\0')));
            }
            fs.Close();
            return vorCount + " VOR; " + dmeCount + " DME; " + ndbCount + " NDB; ";
        }

        // write out list of airports with extents

        private string WriteAPX(string apxPath)
        {
            // sort by left edge
            APXs.Sort((a, b) => (a.left - b.left));
            ASCIIEncoding ascii = new ASCIIEncoding();
            // Layout: an int32 slot at 0 that is filled in at the end with the index offset, then
            // the full path of each file, then 20-byte index entries (left, right, bottom, top,
            // path position).
            FileStream fs = File.Open(apxPath, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs, Encoding.ASCII);
            // reserve start = offset to index
            bw.Write(0);
            // write filenames
            foreach (LLRect xp in APXs)
            {
                // Each entry remembers where its path string starts, so its index entry can point
                // back to the name.
                xp.fpos = (int)fs.Position;
                bw.Write(Path.GetFullPath(xp.file));
            }
            int offset = (int)fs.Position;
            // write index
            foreach (LLRect xp in APXs)
            {
                bw.Write(xp.left);
                bw.Write(xp.right);
                bw.Write(xp.bottom);
                bw.Write(xp.top);
                bw.Write(xp.fpos);
            }
            //write reserved
            fs.Position = 0;
            // Goes back to byte 0 to store where the index begins, now that the length of the path
            // block is known.
            bw.Write(offset);

            fs.Close();
            return ParkingCount + " Parkings ";
        }

        // Extract AP and location data from FSX BGLs
        public void BGLScan(ProgressCallback cbf)
        {
            // get list of relevant scenery folders
            IEnumerable<string> bglFiles;
            int j;
            try
            {
                // The setup path is prefixed to scenery folders that are neither drive-qualified
                // nor UNC paths.
                string sceneryPath = Utils.FSXSetupPath;
                IniFile scfg = new IniFile(Utils.FSXGlobalDataPath + "Scenery.cfg");
                // add paths in layer order (if present)
                bglFiles = scfg.GetSectionList("Area.")
                    .Where(sl => scfg.GetString(sl, "Active", "TRUE").ToUpper() == "TRUE")
                    .OrderBy(sl => scfg.GetInt(sl, "Layer", 0))
                    .Select(sl => scfg.GetString(sl, "Local", scfg.GetString(sl, "Remote", "")))
                    .Where(sd => sd != "")
                    .Select(sd => (Enumerable.Contains(sd, ':') || sd.StartsWith(@"\\") ? sd : sceneryPath + sd).Replace('\\', Path.DirectorySeparatorChar))
                    .Where(fsd => Directory.Exists(fsd))
                    .SelectMany(fsd => Directory.GetFiles(Path.Combine(fsd, "Scenery"), "*.bgl", System.IO.SearchOption.AllDirectories), (fsd, sf) => sf);

                // These are reset so that a second scan does not add to earlier results.
                APs.Clear();
                ILSs.Clear();
                APXs.Clear();
                ParkingCount = 0;
                j = 0;
                foreach (string bglFile in bglFiles)
                {
                    // Every .bgl file is read, but only those with relevant sections are reported
                    // through the callback and counted in j.
                    if (ReadBGL(bglFile))
                    {
                        cbf(Path.GetFileName(bglFile));
                        j++;
                    }
                }
                // write out the data
                string fc;
                string c = Utils.FSXConfigPath + "EQnavDB.bin";
                // The output is deleted first because WriteAP and WriteNAV both open it in append
                // mode. This order puts all airport records before the navaid records.
                File.Delete(c);
                fc = WriteAP(c);
                fc += WriteNAV(c);
                // bglFiles is a lazy query, so Count() runs it again, rereading the config and
                // relisting the directories.
                cbf(fc + " in " + j + " from " + bglFiles.Count() + " files.");
                File.SetAttributes(c, File.GetAttributes(c) | FileAttributes.Hidden);
            }
            catch (Exception e)
            {
                // Any failure, such as a Scenery subfolder missing from an existing area folder,
                // ends the whole scan here without writing further.
                Utils.Ex2Log(e);
                MessageBox.Show("Error : " + e.Message, "BGL data extract error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // local classes and structures

        private class NAV : IComparable<NAV>
        {
            /// <summary>
            /// Frequency and Range hold the already-scaled integers from ReadBGL; Name holds raw
            /// bytes, including any trailing NUL bytes, which WriteNAV trims.
            /// </summary>
            public NavType Facil;
            public bool DME;
            public uint ICAO;
            public byte[] Name;
            public uint Freq;
            public double Lat;
            public double Lon;
            public uint Range;

            /// <summary>
            /// Orders by the sign of the longitude difference. The ToString tie-break compares
            /// type-name letters, which are equal for every NAV, so ties return 0.
            /// </summary>
            int IComparable<NAV>.CompareTo(NAV o)
            {
                int d = Math.Sign(Lon - o.Lon);
                return (d != 0) ? d : o.ToString()[0] - this.ToString()[0]; // longitudes are usually identical, ICAO codes usually differ in first letter
            }
        }

        /// <summary>
        /// ICAO holds the shifted base-38 code; Alt is the scaled value from ReadBGL, written as
        /// int16.
        /// </summary>
        private class AP : IComparable<AP>
        {
            public UInt32 ICAO;
            public byte[] Name;
            public Double Lat;
            public Double Lon;
            public int Alt;

            /// <summary>
            /// On equal longitude, an object's type-name letter decides, which puts WS before RW
            /// before the plain airport; see WriteAP.
            /// </summary>
            int IComparable<AP>.CompareTo(AP o)
            {
                int d = Math.Sign(Lon - o.Lon);
                return (d != 0) ? d : o.ToString()[0] - this.ToString()[0]; // longitudes are usually identical, ICAO codes usually differ in first letter
            }
        }

        /// <summary>
        /// One entry per runway with both ends. IDn and IDa form each end's designator, Dir is the
        /// first end's heading, and ILSid1 and ILSid2 are the low halves of the ILSs dictionary
        /// keys.
        /// </summary>
        private class RW : AP
        {
            public UInt32 IDn1;
            public char IDa1;
            public UInt32 IDn2;
            public char IDa2;
            public UInt32 Len;
            public UInt32 Wid;
            public UInt32 Dir;
            public UInt32 ILSid1;
            public UInt32 ILSid2;

            /// <summary>
            /// Copies the airport's fields as they are now, so the entry groups and sorts with its
            /// airport.
            /// </summary>
            public RW(AP ap) 
            {
                ICAO = ap.ICAO;
                Name = ap.Name;
                Lat = ap.Lat;
                Lon = ap.Lon;
                Alt = ap.Alt;
            }

            /// <summary>
            /// WriteAP and the sort both use this text as a type tag.
            /// </summary>
            public override string ToString()
            {
                return "RW";
            }
        }

        /// <summary>
        /// Type is the raw communication type (1, 12 or 13), which WriteAP maps to ATIS, AWOS or
        /// ASOS; Freq is the raw value divided by 1000.
        /// </summary>
        private class WS : AP
        {
            public UInt32 Type;
            public UInt32 Freq;

            public WS(AP ap) 
            {
                ICAO = ap.ICAO;
                Name = ap.Name;
                Lat = ap.Lat;
                Lon = ap.Lon;
                Alt = ap.Alt;
            }

            public override string ToString()
            {
                return "WS";
            }
        }

        /// <summary>
        /// Found through the dictionary key rather than a stored airport link; ICAO holds the ILS's
        /// own code, which forms the low half of that key.
        /// </summary>
        private class ILS
        {
            public UInt32 ICAO;
            public UInt32 Freq;
            public uint Dir;
            public float GS;
            public bool DME;
            public bool LOC;
            public bool NoBC;
        }

        /// <summary>
        /// Extents are raw integer coordinates, and fpos is the byte position of the file path in
        /// the output of WriteAPX.
        /// </summary>
        private class LLRect
        {
            public string file;
            public int fpos;
            public int left;
            public int right;
            public int top;
            public int bottom;
        }
    }
}
