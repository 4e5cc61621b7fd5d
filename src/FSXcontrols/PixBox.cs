/*
 * Holds a pixel rectangle, given as an origin plus a width and height, along with an empty options
 * class carrying one constant.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FSXcontrols
{
    public class MouseOptions
    {
        public const int RBAccel = 1;

        public MouseOptions()
        {
        }
    }

    public struct PixBox
    {
        public int x;
        public int y;
        public int w;
        public int h;

        public PixBox(int ix, int iy, int iw, int ih)
        {
            x = ix;
            y = iy;
            w = iw;
            h = ih;
        }
        /// <summary>
        /// Returns true when b lies wholly inside, with edges inclusive: (0,0,10,10) contains
        /// (2,2,8,8) because 2+8 reaches but does not pass 10, but not (2,2,9,9).
        /// </summary>
        public bool Contains(PixBox b)
        {
            if (x > b.x || y > b.y || x + w < b.x + b.w || (y + h) < b.y + b.h)
                return false;
            return true;
        }
    }
}
