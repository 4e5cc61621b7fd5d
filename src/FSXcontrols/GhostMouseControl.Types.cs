/*
 * Declares helper types nested in the control and fills its static key-name table. MDLitem pairs a
 * file path with a short display label. DrawBox holds a rectangle plus an action flag and a
 * tooltip. The static constructor runs once, before the type is first used, so xcch is filled
 * before any instance code reads it.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
namespace FSXcontrols
{
  public partial class GhostMouseControl : UserControl
  {
    enum GaugeTypes { nil, Dll, XML, IMC, FSX, Script, Dump, Model };
    #region components
    private class MDLitem
    {
      public string Path;
      public string disp;
      /// <summary>
      /// The label is built from the first and last path segments after offset pos. For example,
      /// "Aircraft\A\model.mdl" on Windows gives "Aircraft :: model.mdl". A pos beyond the path
      /// length makes Substring throw.
      /// </summary>
      public MDLitem(string p, int pos)
      {
        Path = p;
        string[] s = Path.Substring(pos).Split(System.IO.Path.DirectorySeparatorChar);
        disp = s[0] + " :: " + s[s.Length-1];
      }
      /// <summary>
      /// Anything that formats the item shows the short label rather than the full path.
      /// </summary>
      public override string ToString()
      {
        return disp;
      }
    }
    private struct DrawBox
    {
      public int x;
      public int y;
      public int w;
      public int h;
      public bool action;
      public string tooltip;
    }
    #endregion components
    #region XCCH
    static GhostMouseControl()
    {
      // Column 0 holds a longer key name and column 1 a short label. Labels are not unique:
      // "SCRLK" appears for both "Scroll_Lock" and "VK_SCROLL". A reverse lookup from column 1 can
      // therefore match more than one row.
      xcch = new string[,]
      {
        { "ALT", "LALT" },
        { "Backspace", "BKSPC" },
        { "Caps_Lock", "CAPS" },
        { "CTRL", "LCTL" },
        { "Enter", "ENT" },
        { "Esc", "ESC" },
        { "F1", "F1" },
        { "F10", "F10" },
        { "F11", "F11" },
        { "F12", "F12" },
        { "F2", "F2" },
        { "F24", "KPENT" },
        { "F3", "F3" },
        { "F4", "F4" },
        { "F5", "F5" },
        { "F6", "F6" },
        { "F7", "F7" },
        { "F8", "F8" },
        { "F9", "F9" },
        { "Num_0", "KP0" },
        { "Num_1", "KP1" },
        { "Num_2", "KP2" },
        { "Num_3", "KP3" },
        { "Num_4", "KP4" },
        { "Num_5", "KP5" },
        { "Num_6", "KP6" },
        { "Num_7", "KP7" },
        { "Num_8", "KP8" },
        { "Num_9", "KP9" },
        { "Num_Del", "KPDEL" },
        { "Scroll_Lock", "SCRLK" },
        { "Space", "SPC" },
        { "SHIFT", "LSHF" },
        { "Tab", "TAB" },
        { "VK_ADD", "KP+" },
        { "VK_APPS", "APPS" },
        { "VK_BACKSLASH", "\\" },
        { "VK_COMMA", "," },
        { "VK_DIVIDE", "KP/" },
        { "VK_LBRACKET", "[" },
        { "VK_LWIN", "LWIN" },
        { "VK_MINUS", "-" },
        { "VK_MULTIPLY", "KP*" },
        { "VK_PAUSE", "PAUSE" },
        { "VK_PERIOD", "." },
        { "VK_PLUS", "+" },
        { "VK_QUOTE", "'" },
        { "VK_RBRACKET", "]" },
        { "VK_RWIN", "RWIN" },
        { "VK_SCROLL", "SCRLK" },
        { "VK_SEMICOLON", ";" },
        { "VK_SLASH", "/" },
        { "VK_SUBTRACT", "KP-" },
        { "VK_TILDE", "`" }
      };
    }
    #endregion XCCH
  }
}
