// Direct Input Wrapper Class for .Net

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DInputUnmanaged
{
    #region DInput .Net wrapper class
    // This class provides a .Net based wrapper to DInput - 
    // You may want to improve the reliability of the classes 
    // by checking result codes of the functions
    //
    // The Class constructor creates a Keyboard, Mouse, and Joystick
    // interface. The joysticks are listed in the JoysticDevs collection
    // and properties allow you to poll button states and handle acquire
    // and unacquire for any keyboard, mouse or joystick connected.
    internal class DInputWrapper : IDisposable 
    {
        #region COM Interface definitions
        // Definition of the IDirectInput8 interface, COM level.
        [ComImport, Guid("BF798031-483A-4DA2-AA99-5D64ED369700")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDirectInput8
        {
            /// <summary>
            /// Each method returns the raw HRESULT because of PreserveSig, so failures come back as
            /// negative numbers instead of exceptions. A ComImport IUnknown interface binds its
            /// methods by declaration order, so the entries here must stay in vtable order and none
            /// may be removed.
            /// </summary>
            [PreserveSig]
            Int32 CreateDevice(
                [In] ref Guid rguid,
                out IDirectInputDevice8 lplpDirectInputDevice,
                IntPtr pUnkOuter);

            /// <summary>
            /// Calls the callback synchronously once for each matching device and passes pvRef back
            /// to it unchanged.
            /// </summary>
            [PreserveSig]
            Int32 EnumDevices(DI8DEVCLASS dwDevType,
                [MarshalAs(UnmanagedType.FunctionPtr)]
                DIEnumDevicesCallback lpCallback,
                Int32 pvRef,
                DIEDFL dwFlags);

            /// <summary>
            /// From here on, the entries are declared without parameters only to hold their vtable
            /// slots; none of them is called by this class.
            /// </summary>
            [PreserveSig]
            Int32 GetDeviceStatus();

            [PreserveSig]
            Int32 RunControlPanel();

            [PreserveSig]
            Int32 Initialize();

            [PreserveSig]
            Int32 FindDevice();
            
            [PreserveSig]
            Int32 EnumDevicesBySemantics();

            [PreserveSig]
            Int32 ConfigureDevices();
        }

        // Definition of the IDirectInputDevice8 interface, COM level.
        [ComImport, Guid("54D41081-DC15-4833-A41B-748F73A38179")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDirectInputDevice8
        {
            /// <summary>
            /// The caller must fill in lpDIDevCaps.dwSize before the call, as JoystickButtonsCount
            /// does.
            /// </summary>
            [PreserveSig]
            Int32 GetCapabilities(ref DIDEVCAPS lpDIDevCaps);

            /// <summary>
            /// EnumObjects, GetProperty and SetProperty are slot holders that keep Acquire,
            /// GetDeviceState, SetDataFormat and SetCooperativeLevel at their positions.
            /// </summary>
            [PreserveSig]
            Int32 EnumObjects();
            [PreserveSig]
            Int32 GetProperty();

            [PreserveSig]
            Int32 SetProperty();

            [PreserveSig]
            Int32 Acquire();

            [PreserveSig]
            Int32 Unacquire();

            /// <summary>
            /// Copies the current device state into lpvData, laid out by the format given to
            /// SetDataFormat; cbData is passed as that format's dwDataSize (80, 16 or 256 here).
            /// </summary>
            [PreserveSig] 
            Int32 GetDeviceState(Int32 cbData, IntPtr lpvData);
            [PreserveSig]
            Int32 GetDeviceData(Int32 cbObjectData, IntPtr rgdod, ref Int32 pdwInOut, Int32 dwFlags);
            /// <summary>
            /// The rgodf pointer inside the struct must refer to memory that cannot move during the
            /// call, which is why the Create methods pin their arrays.
            /// </summary>
            [PreserveSig]
            Int32 SetDataFormat([In] ref DIDATAFORMAT lpdf);
            [PreserveSig]
            Int32 SetEventNotification();
            [PreserveSig]
            Int32 SetCooperativeLevel(IntPtr hwnd, DISCL dwFlags);

            [PreserveSig]
            Int32 GetObjectInfo();
            [PreserveSig]
            Int32 GetDeviceInfo();

            [PreserveSig]
            Int32 RunControlPanel();

            [PreserveSig]
            Int32 Initialize();

            [PreserveSig]
            Int32 CreateEffect();
            [PreserveSig]
            Int32 EnumEffects();
            [PreserveSig]
            Int32 GetEffectInfo();
            [PreserveSig]
            Int32 GetForceFeedbackState();
            [PreserveSig]
            Int32 SendForceFeedbackCommand();
            [PreserveSig]
            Int32 EnumCreatedEffectObjects();
            [PreserveSig]
            Int32 Escape();
            /// <summary>
            /// Called through JoystickPoll; the slot holders around it are not used.
            /// </summary>
            [PreserveSig]
            Int32 Poll();
            [PreserveSig]
            Int32 SendDeviceData();
            [PreserveSig]
            Int32 EnumEffectsInFile();
            [PreserveSig]
            Int32 WriteEffectToFile();
            [PreserveSig]
            Int32 BuildActionMap();
            [PreserveSig]
            Int32 SetActionMap();
            [PreserveSig]
            Int32 GetImageInfo();
        }

        #endregion

        #region COM Structure and enum definitions

        [Flags]
        private enum DIEDFL
        {
            ALLDEVICES = 0x00000000,
            /// <summary>
            /// The only flag passed, in CreateJoysticks, so only controllers that are plugged in
            /// are listed.
            /// </summary>
            ATTACHEDONLY = 0x00000001,
            FORCEFEEDBACK = 0x00000100,
            INCLUDEALIASES = 0x00010000,
            INCLUDEPHANTOMS = 0x00020000,
            INCLUDEHIDDEN = 0x00040000
        }

        [Flags]
        private enum DISCL
        {
            EXCLUSIVE = 0x00000001,
            /// <summary>
            /// Every device here is opened with NONEXCLUSIVE | BACKGROUND and a null window handle.
            /// </summary>
            NONEXCLUSIVE = 0x00000002,
            FOREGROUND = 0x00000004,
            BACKGROUND = 0x00000008,
            NOWINKEY = 0x00000010
        }


        [Flags]
        private enum DI8DEVCLASS
        {
            ALL = 0,
            DEVICE = 1,
            POINTER = 2,
            KEYBOARD = 3,
            /// <summary>
            /// The only class enumerated, used to find joysticks.
            /// </summary>
            GAMECTRL = 4
        }

        /// <summary>
        /// Header handed to SetDataFormat. dwNumObjs says how many DIOBJECTDATAFORMAT entries rgodf
        /// points at, and dwDataSize is the byte size of the buffer that GetDeviceState fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct DIDATAFORMAT
        {
            public Int32 dwSize;
            public Int32 dwObjSize;
            public Int32 dwFlags;
            public Int32 dwDataSize;
            public Int32 dwNumObjs;
            public IntPtr rgodf;  // Array of rgodf's (object data formats)
        }

        /// <summary>
        /// One entry per axis, POV, button or key; dwOfs is the byte offset in the state buffer
        /// where that object's value is written.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct DIOBJECTDATAFORMAT
        {
            public IntPtr pguid;  // it appears to work using null
            public Int32 dwOfs;
            public uint dwType;
            public Int32 dwFlags;
        }

        #region -----------  Joystick State Structs

        /// <summary>
        /// With Pack = 1 the fields sit at offset 0 (six axes, 24 bytes), 24 (two sliders), 32
        /// (four POVs) and 48 (32 buttons), 80 bytes in all. This matches the offsets and the
        /// dwDataSize set in CreateJoysticks.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DIJOYSTATE
        {
            public Int32 lX;
            public Int32 lY;
            public Int32 lZ;
            public Int32 lRx;
            public Int32 lRy;
            public Int32 lRz;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] //  short[] doesn't work 
            public Int32[] rglSlider;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] //  ditto
            public Int32[] rgdwPOV;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Byte[] rgbButtons;  // We use byte because bool is interpretted incorrectly.
        }

        /// <summary>
        /// Axes sit at offsets 0, 4 and 8 and buttons at 12 to 15, 16 bytes in all, matching the
        /// format built in CreateMouse.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DIMOUSESTATE
        {
            public Int32 lX;
            public Int32 lY;
            public Int32 lZ;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public Byte[] rgbButtons;
        }

        #endregion

        /// <summary>
        /// CharSet.Unicode makes each ByValTStr field 260 UTF-16 characters, matching the
        /// wide-character layout used with IDirectInput8W.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        private struct DIDEVICEINSTANCE
        {
            public Int32 dwSize;
            public Guid guidInstance;
            public Guid guidProduct;
            public Int32 dwDevType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String tszInstanceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String tszProductName;
            public Guid guidFFDriver;
            public Int16 wUsagePage;
            public Int16 wUsage;
        }

        /// <summary>
        /// Eleven Int32 fields, 44 bytes; Marshal.SizeOf of this struct is the value
        /// JoystickButtonsCount stores in dwSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct DIDEVCAPS
        {
            public Int32 dwSize;  // must be returned with size of structure.
            public Int32 dwFlags;
            public Int32 dwDevType;
            public Int32 dwAxes;
            public Int32 dwButtons;
            public Int32 dwPOVs;
            public Int32 dwFFSamplePeriod;
            public Int32 dwFFMinTimeResolution;
            public Int32 dwFirmwareRevision;
            public Int32 dwHardwareRevision;
            public Int32 dwFFDriverVersion;
        }

        #endregion

        #region GUID Definitions
        /// <summary>
        /// Holds the same value as the Guid attribute on IDirectInput8. unchecked lets hex values
        /// above the signed range, such as 0xBF798031, wrap into Int32 with the same bits. These
        /// GUIDs are passed by ref to DirectInput8Create and CreateDevice.
        /// </summary>
        private static Guid IID_IDirectInput8W = new Guid(unchecked((Int32)0xBF798031), unchecked((Int16)0x483A), unchecked((Int16)0x4DA2), unchecked((byte)0xAA), unchecked((byte)0x99), unchecked((byte)0x5D), unchecked((byte)0x64), unchecked((byte)0xED), unchecked((byte)0x36), unchecked((byte)0x97), unchecked((byte)0x00));
        /// <summary>
        /// Differs from GUID_SysMouse only in its first field (0x6F1D2B61 against 0x6F1D2B60).
        /// </summary>
        private static Guid GUID_SysKeyboard = new Guid(unchecked((Int32)0x6F1D2B61), unchecked((Int16)0xD5A0), unchecked((Int16)0x11CF), unchecked((byte)0xBF), unchecked((byte)0xC7), unchecked((byte)0x44), unchecked((byte)0x45), unchecked((byte)0x53), unchecked((byte)0x54), unchecked((byte)0x00), unchecked((byte)0x00));
        private static Guid GUID_SysMouse = new Guid(unchecked((Int32)0x6F1D2B60), unchecked((Int16)0xD5A0), unchecked((Int16)0x11CF), unchecked((byte)0xBF), unchecked((byte)0xC7), unchecked((byte)0x44), unchecked((byte)0x45), unchecked((byte)0x53), unchecked((byte)0x54), unchecked((byte)0x00), unchecked((byte)0x00));
        #endregion
        // Structure to keep info about a DInput Joystick
        private class Joystick
        {
            /// <summary>
            /// Null after enumeration until CreateJoysticks creates the device.
            /// </summary>
            public IDirectInputDevice8 Idid8;
            /// <summary>
            /// Instance GUID from enumeration, later passed to CreateDevice.
            /// </summary>
            public Guid guid;
            public string name;
        };
        /// <summary>
        /// Entries appear in enumeration order, and each entry's position is the index i that every
        /// public joystick method takes.
        /// </summary>
        private List<Joystick> JoysticDevs = new List<Joystick>();
        /// <summary>
        /// Set by the constructor and used by every Create method; Dispose takes a non-null value
        /// as the sign that setup ran.
        /// </summary>
        private IDirectInput8 IDXInput;
        private IDirectInputDevice8 KeyboardDev;
        private IDirectInputDevice8 MouseDev;

        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
        private delegate Int32 DIEnumDevicesCallback([In] ref DIDEVICEINSTANCE lpddi, Int32 pvRef);

        // Kernel32 GetModuleHandle is required to get the HInstance for the call
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(String name);

        [DllImport("dinput8.dll", CharSet = CharSet.Unicode)]
        private static extern Int32 DirectInput8Create(IntPtr hinst,
            Int32 dwVersion
            , [In] ref Guid riidltf
            , out IDirectInput8 ppvOut, IntPtr punkOuter);

    #region public routines

        #region misc routines
        ///<summary>Returns the number of joysticks discovered</summary>
        public int JoystickCount
        {
            get
            {
                return JoysticDevs.Count;
            }
        }

        ///<summary> This method returns an array of bytes, each representing a button from 
        /// a joystick.  At present only a single joystick is supported. </summary>
        public byte[] GetJoystickButtons(int i)
        {
            // 80 bytes is the dwDataSize set in CreateJoysticks, the full DIJOYSTATE.
            IntPtr mem = Marshal.AllocHGlobal(80);
            // An out-of-range index or a failed device read (not acquired, input lost) gives
            // zeros, so no button reads as pressed.
            if (i < 0 || i >= JoysticDevs.Count || JoysticDevs[i].Idid8.GetDeviceState(80, mem) < 0)
                Marshal.Copy(new byte[80], 0, mem, 80);
            // PtrToStructure copies the buffer, including the 32 button bytes, into managed
            // arrays, so the unmanaged memory can be freed on the next line.
            DIJOYSTATE data = (DIJOYSTATE)Marshal.PtrToStructure(mem, typeof(DIJOYSTATE));
            Marshal.FreeHGlobal(mem);
            // 32 bytes, one for each button offset from 48 to 79.
            return data.rgbButtons;
        }
        ///<summary>This method returns a Guid representing the joystick id</summary>
        public Guid JoystickGuid(int i)
        {
            // An out-of-range index gives Guid.Empty rather than throwing; the same bounds check
            // guards each joystick method.
            if (i >= 0 && i < JoysticDevs.Count)
                return JoysticDevs[i].guid;
            return Guid.Empty;
        }

        ///<summary>This method returns the name of the joystick, like 'Microsoft Sidewinder Joystick'</summary> 
        public string JoystickName(int i)
        {
            if (i >= 0 && i < JoysticDevs.Count)
                return JoysticDevs[i].name;
            return "";
        }

        ///<summary>This method 'grabs' control of the joystick. Joysticks are always acquired and 
        /// unacquired in a non-exclusive way.</summary> 
        public void JoystickAcquire(int i)
        {
            // The HRESULT is dropped, so a failed acquire shows up only later, as all-zero
            // buttons.
            if (i >= 0 && i < JoysticDevs.Count)
                JoysticDevs[i].Idid8.Acquire();
        }

        ///<summary>This method 'releases' a joystick.  Other applications can control this joystick.(Also see JoystickAcquire)</summary> 
        public void JoystickUnacquire(int i)
        {
            if (i >= 0 && i < JoysticDevs.Count)
                JoysticDevs[i].Idid8.Unacquire();
        }

        public void JoystickPoll(int i)
        {
            // Asks the device to refresh its state so that the next GetJoystickButtons read is
            // current; the result is ignored.
            if (i >= 0 && i < JoysticDevs.Count)
                JoysticDevs[i].Idid8.Poll();
        }

        // Return the number of buttons supported by the joystick
        public int JoystickButtonsCount(int i)
        {
            if (i < 0 || i >= JoysticDevs.Count) return 0;
            DIDEVCAPS caps = new DIDEVCAPS();
            // GetCapabilities expects dwSize to be filled in; here it becomes 44.
            caps.dwSize = Marshal.SizeOf(caps);
            // Only an HRESULT of exactly 0 counts as success; any other code, even a positive one,
            // gives 0 buttons.
            if (JoysticDevs[i].Idid8.GetCapabilities(ref caps) == 0) return caps.dwButtons;
            return 0;
        }
        #endregion
        #region middle mouse
        /// <summary>Returns the array of mouse buttons</summary>
        public byte[] GetMouseButtons()
        {
            // 16 bytes matches the mouse format's dwDataSize.
            IntPtr mem = Marshal.AllocHGlobal(16);
            // A failed read (not acquired, focus lost) gives zeros: no button pressed.
            if (MouseDev.GetDeviceState(16, mem) < 0)
                Marshal.Copy(new byte[16], 0, mem, 16);
            DIMOUSESTATE data = (DIMOUSESTATE)Marshal.PtrToStructure(mem, typeof(DIMOUSESTATE));
            Marshal.FreeHGlobal(mem);
            // Four bytes, one for each button offset from 12 to 15.
            return data.rgbButtons;
        }

        public void MouseAcquire()
        {
            unchecked
            {
                // Acquire has to succeed before GetMouseButtons can see real state; its result is
                // not checked.
                MouseDev.Acquire();
            }
        }

        public void MouseUnacquire()
        {
            unchecked
            {
                MouseDev.Unacquire();
            }
        }
        #endregion
        #region middle keyboard
        /// <summary>Returns a list of keys down, a maximum of 256 keys can be returned.</summary>
        public Key[] GetKeys()
        {
            // One byte for each key offset from 0 to 255, as set up in CreateKeyboard.
            IntPtr mem = Marshal.AllocHGlobal(256);
            // A failed read (not acquired) gives zeros: no key down.
            if (KeyboardDev.GetDeviceState(256, mem) < 0)
                Marshal.Copy(new byte[256], 0, mem, 256);
            List<Key> ret = new List<Key>();
            // A key's offset becomes its Key value, so a nonzero byte at offset 30 is returned as
            // (Key)30. The array comes out in ascending offset order.
            for (int i = 0; i < 256; i++)
                if (Marshal.ReadByte(mem, i) != 0)
                    ret.Add((Key)i);
            // Freed only after the loop, because ReadByte reads straight from the unmanaged
            // buffer.
            Marshal.FreeHGlobal(mem);
            return ret.ToArray();
        }

        public void KeyboardAcquire()
        {
            unchecked
            {
                // Acquire has to succeed before GetKeys can see any key down.
                KeyboardDev.Acquire();
            }
        }

        public void KeyboardUnacquire()
        {
            unchecked
            {
                KeyboardDev.Unacquire();
            }
        }
        #endregion
        #region end  public routines
        // The class constructor. This logs onto DInput and creates
        // the keyboard, mouse and joystick structures.
        public DInputWrapper()
        {
            // GetModuleHandle(null) returns the handle of the process's own executable module.
            DirectInput8Create(GetModuleHandle(null),
                0x800, ref IID_IDirectInput8W, out IDXInput, IntPtr.Zero);
            // These need IDXInput to be set; they create the keyboard, then the mouse, then one
            // device for each enumerated joystick.
            CreateKeyboard();
            CreateMouse();
            CreateJoysticks();
        }
        #endregion

        public void Dispose()  // Method required to cleanly dispose the object.
        {
            // Nothing is released if construction never produced IDXInput.
            if (IDXInput != null)
            {
                // Each device is released before the DirectInput object that created it.
                // FinalReleaseComObject drops the runtime wrapper's reference count to zero at
                // once.
                Marshal.FinalReleaseComObject(KeyboardDev);
                Marshal.FinalReleaseComObject(MouseDev);
                for (Int32 iLooper = 0; iLooper < JoysticDevs.Count; iLooper++)
                    Marshal.FinalReleaseComObject(JoysticDevs[iLooper].Idid8);
                Marshal.FinalReleaseComObject(IDXInput);
            }
        }
        #endregion

        #region DInput Create calls
        // Create the windows Mouse device
        private void CreateMouse()
        {
            // The mouse format has seven objects: three axes and four buttons.
            IDXInput.CreateDevice(ref GUID_SysMouse, out MouseDev, IntPtr.Zero);
            DIDATAFORMAT dataFormat = new DIDATAFORMAT();
            dataFormat.dwSize = 24;
            dataFormat.dwObjSize = 16;
            dataFormat.dwNumObjs = 7;
            dataFormat.dwDataSize = 16;
            dataFormat.dwFlags = 2;
            DIOBJECTDATAFORMAT[] objectFormats = new DIOBJECTDATAFORMAT[7];
            int axis;
            // Axes take one Int32 each, at offsets 0, 4 and 8.
            for (axis = 0; axis < 3; axis++)
            {
                objectFormats[axis].pguid = System.IntPtr.Zero;
                objectFormats[axis].dwOfs = axis * 4;
                objectFormats[axis].dwType = 0x80FFFF03;
                objectFormats[axis].dwFlags = 0;
            }
            int button;
            for (button = 0; button < 4; button++)
            {
                objectFormats[button + 3].pguid = System.IntPtr.Zero;
                // Buttons take one byte each, at offsets 12 to 15.
                objectFormats[button + 3].dwOfs = button + 12;
                objectFormats[button + 3].dwType = 0x80FFFF0C;
                objectFormats[button + 3].dwFlags = 0;
            }
            // Pinned so the array cannot move while DirectInput reads it through rgodf; the handle
            // is freed only after SetDataFormat has run.
            System.Runtime.InteropServices.GCHandle formatsHandle = System.Runtime.InteropServices.GCHandle.Alloc(objectFormats, System.Runtime.InteropServices.GCHandleType.Pinned);
            dataFormat.rgodf = formatsHandle.AddrOfPinnedObject();
            MouseDev.SetDataFormat(ref dataFormat);
            MouseDev.SetCooperativeLevel(IntPtr.Zero, DISCL.NONEXCLUSIVE | DISCL.BACKGROUND);
            formatsHandle.Free();
        }

        // Create the windows Keyboard device
        private void CreateKeyboard()
        {
            // The keyboard format has 256 objects, one byte each, each at an offset equal to its
            // index.
            IDXInput.CreateDevice(ref GUID_SysKeyboard, out KeyboardDev, IntPtr.Zero);
            DIDATAFORMAT dataFormat = new DIDATAFORMAT();
            dataFormat.dwSize = 24;
            dataFormat.dwObjSize = 16;
            dataFormat.dwNumObjs = 256;
            dataFormat.dwDataSize = 256;
            dataFormat.dwFlags = 2;
            DIOBJECTDATAFORMAT[] objectFormats = new DIOBJECTDATAFORMAT[256];
            int key;
            for (key = 0; key < 256; key++)
            {
                objectFormats[key].pguid = System.IntPtr.Zero;
                objectFormats[key].dwOfs = key;
                // For example, key 0 gives 0x8000000C, key 1 gives 0x8000010C and key 255 gives
                // 0x8000FF0C.
                objectFormats[key].dwType = 0x8000000C + ((uint)key << 8);
                objectFormats[key].dwFlags = 0;
            }
            System.Runtime.InteropServices.GCHandle formatsHandle = System.Runtime.InteropServices.GCHandle.Alloc(objectFormats, System.Runtime.InteropServices.GCHandleType.Pinned);
            dataFormat.rgodf = formatsHandle.AddrOfPinnedObject();
            // Here the cooperative level is set before the data format, the reverse of the order
            // in CreateMouse.
            KeyboardDev.SetCooperativeLevel(IntPtr.Zero, DISCL.NONEXCLUSIVE | DISCL.BACKGROUND);
            KeyboardDev.SetDataFormat(ref dataFormat);
            formatsHandle.Free();
        }

        // Create the Joystick devices.
        private void CreateJoysticks()
        {
            // The delegate is held in a local so it stays alive while native code calls it;
            // EnumDevices returns only after all the callbacks have run.
            DIEnumDevicesCallback callback = new DIEnumDevicesCallback(EnumDevicesCallback);
            IDXInput.EnumDevices(DI8DEVCLASS.GAMECTRL, callback, 0, DIEDFL.ATTACHEDONLY);
            callback = null;
            // Built once after enumeration and shared by every joystick; 44 objects are 8 axes, 4
            // POVs and 32 buttons.
            DIDATAFORMAT dataFormat = new DIDATAFORMAT();
            dataFormat.dwSize = 24;
            dataFormat.dwObjSize = 16;
            dataFormat.dwNumObjs = 44;
            dataFormat.dwDataSize = 80;
            dataFormat.dwFlags = 1;
            DIOBJECTDATAFORMAT[] objectFormats = new DIOBJECTDATAFORMAT[44];
            int axis;
            // Eight Int32 axes at offsets 0 to 28, covering the six DIJOYSTATE axes and its two
            // sliders.
            for (axis = 0; axis < 8; axis++)
            {
                objectFormats[axis].pguid = IntPtr.Zero;
                objectFormats[axis].dwOfs = axis * 4;
                objectFormats[axis].dwType = 0x80FFFF03;
                objectFormats[axis].dwFlags = 0x100;
            }
            int pov;
            for (pov = 0; pov < 4; pov++)
            {
                objectFormats[pov + 8].pguid = IntPtr.Zero;
                // POVs sit at offsets 32, 36, 40 and 44.
                objectFormats[pov + 8].dwOfs = (pov * 4) + 32; //32-48
                objectFormats[pov + 8].dwType = 0x80FFFF10;
                objectFormats[pov + 8].dwFlags = 0;
            }
            int button;
            for (button = 0; button < 32; button++)
            {
                objectFormats[button + 12].pguid = System.IntPtr.Zero;
                // Buttons take one byte each, at offsets 48 to 79, ending at dwDataSize 80.
                objectFormats[button + 12].dwOfs = button + 48;
                objectFormats[button + 12].dwType = 0x80FFFF0C;
                objectFormats[button + 12].dwFlags = 0;
            }
            GCHandle formatsHandle = System.Runtime.InteropServices.GCHandle.Alloc(objectFormats, System.Runtime.InteropServices.GCHandleType.Pinned);
            dataFormat.rgodf = formatsHandle.AddrOfPinnedObject();
            // Works from the list the enumeration callback filled; when no controller is attached,
            // no joystick device is created.
            foreach (Joystick joystick in JoysticDevs)
            {
                // The out argument writes straight into the list entry's field, which works
                // because Joystick is a class.
                IDXInput.CreateDevice(ref joystick.guid, out joystick.Idid8, IntPtr.Zero);
                joystick.Idid8.SetCooperativeLevel(IntPtr.Zero, DISCL.NONEXCLUSIVE | DISCL.BACKGROUND);
                joystick.Idid8.SetDataFormat(ref dataFormat);
            }
            formatsHandle.Free();
        }

        /// <summary>
        /// EnumDevices calls this for each attached game controller. Only the instance GUID and
        /// instance name are kept; CreateJoysticks creates the device afterwards.
        /// </summary>
        private Int32 EnumDevicesCallback([In] ref DIDEVICEINSTANCE lpddi, Int32 pvRef)
        {
            Joystick Newjoy = new Joystick();
            Newjoy.guid = lpddi.guidInstance;
            Newjoy.name = lpddi.tszInstanceName;
            JoysticDevs.Add(Newjoy);
            return (1); // (DIENUM_CONTINUE)
        }
        #endregion
    }
    #endregion
}
