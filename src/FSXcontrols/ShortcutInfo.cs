using System;
using System.Collections.Generic;
using System.Linq;

namespace FSXcontrols
{
    /// <summary>
    /// One use of a shortcut, as the Commands screen's usage list shows it: a binding of the
    /// simulator's Standard.xml (FSX), an EQ camera or a GhostMouse binding.
    /// </summary>
    public class ShortcutInfo
    {
        public enum Types { FSX, Camera, GhostMouse }

        public Types Type;
        /// <summary>What the use comes from: the tree node's tag for FSX, else the MouseAction.</summary>
        public object Descriptor;
        /// <summary>"FSX: GEAR_TOGGLE", "Camera: ..." or "GhostMouse: ...".</summary>
        public string Command;
        public string Shortcut;
        public string ToolTip;

        /// <summary>
        /// The actions whose shortcut is the given one (case ignored), or with sameKey every
        /// keyboard shortcut on the same key whatever its modifiers ("CTRL+A" finds "A" and
        /// "SHIFT+A", not "ALT+Q").
        /// </summary>
        internal static ShortcutInfo[] From(IEnumerable<MouseAction> actions, string shortcut, bool sameKey, Types type, string kind)
        {
            string key = shortcut.ToUpper().Split('+').FirstOrDefault(k => k != "ALT" && k != "CTRL" && k != "SHIFT");
            return (from ma in actions
                    where sameKey ? key != null && ('+' + ma.Shortcut.ToUpper() + '+').Contains('+' + key + '+')
                                  : string.Compare(ma.Shortcut, shortcut, true) == 0
                    select new ShortcutInfo
                    {
                        Type = type, Descriptor = ma, Command = kind + ": " + ma.Name, Shortcut = ma.Shortcut, ToolTip = ma.ToolTip
                    }).ToArray();
        }
    }
}
