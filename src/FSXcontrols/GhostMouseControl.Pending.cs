namespace FSXcontrols
{
    // Placeholder for the GhostMouse screen while its partial files are left out of the build
    // (README, "Left out of the build"); it goes when they come in.
    public partial class GhostMouseControl : System.Windows.Forms.UserControl
    {
    }
}
