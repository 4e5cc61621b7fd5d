using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IniFiles;
using System.IO;

namespace FSXcontrols
{
#if !FSUIPC_DLL
    ///<summary>An EQ camera is a snippet of code - with values - that can be run into Flight Simulator to control views. 
    ///Typically, these go into the EQToys program.
    ///Cameras are activated by operating specific buttons or buttons control, defined in the EQToys program configuration.
    ///</summary>
    public class EQcamera
    {
        /// <summary>
        /// Creates a static list of predefined MouseAction controls associated with EQ camera files
        /// </summary>
        public static List<MouseAction> EnumShortcuts()
        {
            List<MouseAction> ret = new List<MouseAction>();
            try
            {
                IniFile inifile = new IniFile(Utils.FSXConfigPath +"EQcameras.cfg");
                string s=ButtonNum2Text(inifile.GetInt("Common", "POVm1", -1));
                if (s != null)
                {
                    MouseAction action = new MouseAction() { Filter = FilterFlags.AllAC, Shortcut = s, EQCameraFile = inifile.IniFileName, Script = "Camera POV move mode activation", Options = 0 };
                    ret.Add(action);
                }
                s=ButtonNum2Text(inifile.GetInt("Common", "POVm2", -1));
                if (s != null)
                {
                    MouseAction action = new MouseAction() { Filter = FilterFlags.AllAC, Shortcut = s, EQCameraFile = inifile.IniFileName, Script = "Camera POV zoom mode activation", Options = 1 };
                    ret.Add(action);
                }
                s=ButtonNum2Text(inifile.GetInt("Common", "Accel", -1));
                if (s != null)
                {
                    MouseAction action = new MouseAction() { Filter = FilterFlags.AllAC, Shortcut = s, EQCameraFile = inifile.IniFileName, Script = "Camera acceleration activation", Options = 2 };
                    ret.Add(action);
                }
                foreach (string fn in Program.MainForm.AircraftFilter.AirFiles.Select(af => { return UnAlias(Path.GetDirectoryName(af.AirPath) + "/EQcameras.cfg"); }).Distinct())
                {
                    inifile.IniFileName = fn;
                    ReadIniFile(ret, inifile, "Camera ");
                }
                inifile.IniFileName = Utils.FSXConfigPath + "EQcameras.cfg";
                ReadIniFile(ret, inifile, "Global camera ");
             }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            };

            return ret.Distinct().ToList();
        }

        /// <summary>The cameras on the given shortcut, or with sameKey on any shortcut of its key.</summary>
        public static ShortcutInfo[] EnumShortcuts(string shortcut, bool sameKey)
        {
            return ShortcutInfo.From(EnumShortcuts(), shortcut, sameKey, ShortcutInfo.Types.Camera, "Camera");
        }

        private static string UnAlias(string fn)
        {
            IniFile inifile = new IniFile(fn);
            string s=inifile.GetString("Common", "Alias", "");
            if (s != "")
            {
                string[] parts = fn.Split(Path.DirectorySeparatorChar);
                parts[parts.Length - 2] = s;
                return string.Join(Path.DirectorySeparatorChar.ToString(), parts);
            }
            return fn;
        }

        private static void ReadIniFile(List<MouseAction> ret, IniFile camfile, string prefix)
        {
            string[] cameras = camfile.GetSectionList("Camera.");
            Array.Sort(cameras);
            foreach (string section in cameras)
            {
                
                string cmd = camfile.GetString(section, "Cmd", "");
                if (cmd != "")
                {
                    MouseAction action = new MouseAction() { Filter = FilterFlags.AllAC, Shortcut = cmd, Script = prefix + "\'" + camfile.GetString(section, "Name", "") + '\'',
                        EQCameraFile = camfile.IniFileName, Options=ret.Count };
                    ret.Add(action);
                }
            }
        }

        static string ButtonNum2Text(int b)
        {
            if (b < 0) return null;
            return "joystick:" + b / 100 + ":button:" + b % 100;
        }
    }
#endif
}
