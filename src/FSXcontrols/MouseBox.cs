/*
 * Groups mouse actions under one pixel box with flags, a name and a tooltip, keeping a per-box
 * action list and a static list shared by every box. Add, Remove and Clear change both lists in
 * step.
 */
using System;
using System.Collections.Generic;

namespace FSXcontrols
{
    public class MouseBox
    {
        public PixBox Box;
        public MouseFlags Flags;
        public int Ordinal;
        public string Name;
        public string ToolTip;
        /// <summary>
        /// This list is static, so it collects the actions of every MouseBox instance; no locking
        /// is shown.
        /// </summary>
        private static List<MouseAction> AllActionList = new List<MouseAction>();
        /// <summary>
        /// This stays null until the first Add, and until then Actions returns null.
        /// </summary>
        private List<MouseAction> ActionList;
        public GaugeHeader GH;

        public IEnumerable<MouseAction> Actions
        {
            get { return ActionList; }
        }

        public void Add(MouseAction ma)
        {
            if (ActionList == null)
            {
                ActionList = new List<MouseAction>();
            }
            ActionList.Add(ma);
            AllActionList.Add(ma);
        }

        public void Remove(MouseAction ma)
        {
            if (ActionList == null)
                return;
            ActionList.Remove(ma);
            AllActionList.Remove(ma);
        }

        public void Clear()
        {
            if (ActionList == null)
                return;

            // Each action leaves the shared list before the local list empties; List.Remove drops
            // one occurrence per call.
            foreach (var a in ActionList)
            {
                AllActionList.Remove(a);
            }
            ActionList.Clear();
        }
        public static IEnumerable<MouseAction> AllActions
        {
            get { return AllActionList; }
        }

    }
}
