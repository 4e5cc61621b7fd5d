using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FSXcontrols
{
    /// <summary>
    /// Lists the scripts of the mouse areas of an interior model (.mdl). A model is a RIFF file,
    /// "RIFF" size "MDLX", made of chunks: a 4-character id, a uint32 little-endian size, then
    /// the data, padded to an even length. "RIFF" and "LIST" chunks hold a 4-character type and
    /// then more chunks; each mouse area is an "MREC" chunk anywhere inside them, itself made of
    /// chunks:
    ///   "SCRP" the script (RPN code), "TTIP" the tooltip (optional), "MFLG" the uint32 MouseFlags.
    /// Texts are in the system code page, a trailing NUL ends them. Other chunks are skipped, so
    /// a model without MREC chunks gives an empty list. The reading never throws: a missing or
    /// foreign file gives an empty list, and a truncated one the areas read before the cut.
    /// </summary>
    public class ModelReader
    {
        /// <summary>One mouse area; Hint is null when the area has no tooltip.</summary>
        public class Item
        {
            public string Script;
            public string Hint;
            public MouseFlags Flags;
        }

        private List<Item> mList = new List<Item>();

        public ModelReader(string mdlPath)
        {
            try
            {
                if (!File.Exists(mdlPath))
                    return;
                byte[] data = File.ReadAllBytes(mdlPath);
                if (data.Length >= 12 && Id(data, 0) == "RIFF" && Id(data, 8) == "MDLX")
                    ReadChunks(data, 12, Math.Min(data.Length, 8 + (long)BitConverter.ToUInt32(data, 4)));
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        public IEnumerable<Item> List
        {
            get { return mList; }
        }

        private static string Id(byte[] data, int pos)
        {
            return Encoding.ASCII.GetString(data, pos, 4);
        }

        /// <summary>
        /// Walks the chunks between pos and end. A container cut short is read up to the end; any
        /// other chunk that runs past the end stops the walk.
        /// </summary>
        private void ReadChunks(byte[] data, int pos, long end)
        {
            while (pos + 8 <= end)
            {
                string id = Id(data, pos);
                long size = BitConverter.ToUInt32(data, pos + 4);
                int start = pos + 8;
                if (id == "RIFF" || id == "LIST")
                {
                    if (size >= 4)
                        ReadChunks(data, start + 4, Math.Min(end, start + size));
                }
                else if (start + size > end)
                    return;
                else if (id == "MREC")
                    ReadArea(data, start, start + (int)size);
                if (start + size + (size & 1) > end)
                    return;
                pos = start + (int)size + (int)(size & 1);
            }
        }

        /// <summary>Adds the area of an MREC chunk; one without a script is left out.</summary>
        private void ReadArea(byte[] data, int pos, int end)
        {
            Item it = new Item();
            while (pos + 8 <= end)
            {
                string id = Id(data, pos);
                long size = BitConverter.ToUInt32(data, pos + 4);
                int start = pos + 8;
                if (start + size > end)
                    break;
                if (id == "SCRP")
                    it.Script = Text(data, start, (int)size);
                else if (id == "TTIP")
                    it.Hint = Text(data, start, (int)size);
                else if (id == "MFLG" && size >= 4)
                    it.Flags = (MouseFlags)BitConverter.ToUInt32(data, start);
                pos = start + (int)size + (int)(size & 1);
            }
            if (it.Hint == "")
                it.Hint = null;
            if (!string.IsNullOrEmpty(it.Script))
                mList.Add(it);
        }

        private static string Text(byte[] data, int pos, int size)
        {
            int n = Array.IndexOf(data, (byte)0, pos, size);
            return Encoding.Default.GetString(data, pos, (n < 0 ? pos + size : n) - pos);
        }
    }
}
