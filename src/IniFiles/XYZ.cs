using System;
using System.Windows.Forms;
using System.Globalization;             //to parse the floats correctly!
using FSXSimConnect;

namespace IniFiles
{
    #region trisensors
    //struct to represent x,y,z in one go.
    struct XYZ
    {
        /// <summary>
        /// Decimal rather than float keeps parsed values exact.
        /// </summary>
        public Decimal x, y, z;
    }
    #endregion
}
