/*
 * Gathers the aircraft files tagged with a configuration group and answers questions about that
 * set: the combined aircraft type flags, whether any file lists a given gauge, and a display name.
 * An unknown or non-positive group id yields GroupId -1 and an empty set, which the display name
 * shows as the global settings.
 */
using System;
using System.Linq;

namespace FSXcontrols
{
    public class AircraftSelector
    {
        private string[] mGaugeList;

        public AircraftSelector(int gi)
        {
            if (gi > 0 && ConfigRoot.GroupNames.ContainsKey(gi))
            {
                GroupId = gi;
                AirFiles = ConfigRoot.AirFiles.Where(af => af.Groups.Contains(gi)).ToArray();
            }
            else
            {
                GroupId = -1;
                AirFiles = new AirFile[0];
            }
        }
        public AirFile[] AirFiles { get; private set; }
        public int GroupId { get; private set; }
        public FilterFlags AircraftMask
        {
            get
            {
                // ORs every file's type flags together and keeps only the AllAC bits; an empty set
                // gives AllAC, so having no files means no restriction.
                return AirFiles.Select(af => af.Type).DefaultIfEmpty(FilterFlags.AllAC).Aggregate((agr, el) => agr | el) & FilterFlags.AllAC;
            }
        }
        public bool Used, IsGroup;
        public bool FindGauge(string gn)
        {
            if (mGaugeList == null)
            {
                // Built on the first call and cached, and sorted so that the binary search below
                // works.
                mGaugeList = AirFiles.SelectMany(af => af.GaugeList, (af, g) => new { af, g }).OrderBy(a => a.g).Select(a => a.g).Distinct().ToArray();
            }
            return 0 <= Array.BinarySearch(mGaugeList, gn.ToLower());
        }
        public override string ToString()
        {
            if (GroupId > 0 && ConfigRoot.GroupNames.ContainsKey(GroupId) && ConfigRoot.GroupNames[GroupId] != "")
                return ConfigRoot.GroupNames[GroupId];
            else if (AirFiles.Length == 1)
                return AirFiles[0].ToString();
            else
                return "<< Global FSX settings >>";
        }
    }
}
