// Stand-in for the simulator's fsx.exe: only its file version is read (Utils.FSXVersion); it does nothing.
[assembly: System.Reflection.AssemblyFileVersion("10.0.61637.0")]
class Fsx { static void Main() { } }
