/*
 * Captures one input binding at a time from joysticks, the keyboard or the mouse through a
 * DirectInput wrapper, and formats it as text such as "CTRL+VK_COMMA" or "joystick:0:button:3".
 * All instances share one static wrapper, counted by InstanceCount and guarded by DXlock. Setting
 * Active to true starts a 10 ms timer whose ticks poll the devices on the form's thread. The
 * capture ends when a joystick button, a finished key combination or a mouse button is seen, and
 * the owner's callback then runs. Static helpers look up joysticks by index, name or GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using DInputUnmanaged;

namespace FSXcontrols
{
    internal class DXInput : IDisposable
    {
        /// <summary>
        /// Stored in JoystickID when a mouse button is captured, and recognised by GetJoystickName,
        /// which returns "Mouse" for it.
        /// </summary>
        public const int MouseID = -1;
        static DInputWrapper DInput=null;
        static int InstanceCount=0;
        static Object DXlock = new object();
        /// <summary>
        /// Each row pairs a Key enum name with the text ReCodeKey emits for it. Several keys share
        /// one output, such as Home and NumPad7 both giving "Num_7", and Numlock gives "".
        /// </summary>
        static string[,] xcfs;
        static DXInput()
        {
            xcfs = new string[,]{
                {Key.Apostrophe.ToString(),"VK_QUOTE"},
                {Key.Apps.ToString(),"VK_APPS"},
                {Key.BackSlash.ToString(),"VK_BACKSLASH"},
                {Key.BackSpace.ToString(),"Backspace"},
                {Key.Capital.ToString(),"Caps_Lock"},
                {Key.Comma.ToString(),"VK_COMMA"},
                {Key.D0.ToString(),"0"},
                {Key.D1.ToString(),"1"},
                {Key.D2.ToString(),"2"},
                {Key.D3.ToString(),"3"},
                {Key.D4.ToString(),"4"},
                {Key.D5.ToString(),"5"},
                {Key.D6.ToString(),"6"},
                {Key.D7.ToString(),"7"},
                {Key.D8.ToString(),"8"},
                {Key.D9.ToString(),"9"},
                {Key.Delete.ToString(),"Num_Del"},
                {Key.DownArrow.ToString(),"Num_2"},
                {Key.End.ToString(),"Num_1"},
                {Key.Equals.ToString(),"VK_PLUS"},
                {Key.Escape.ToString(),"Esc"},
                {Key.F1.ToString(),"F1"},
                {Key.F10.ToString(),"F10"},
                {Key.F11.ToString(),"F11"},
                {Key.F12.ToString(),"F12"},
                {Key.F2.ToString(),"F2"},
                {Key.F3.ToString(),"F3"},
                {Key.F4.ToString(),"F4"},
                {Key.F5.ToString(),"F5"},
                {Key.F6.ToString(),"F6"},
                {Key.F7.ToString(),"F7"},
                {Key.F8.ToString(),"F8"},
                {Key.F9.ToString(),"F9"},
                {Key.Grave.ToString(),"VK_TILDE"},
                {Key.Home.ToString(),"Num_7"},
                {Key.Insert.ToString(),"Num_0"},
                {Key.Left.ToString(),"Num_4"},
                {Key.LeftBracket.ToString(),"VK_LBRACKET"},
                {Key.LeftWindows.ToString(),"VK_LWIN"},
                {Key.Minus.ToString(),"VK_MINUS"},
                {Key.Numlock.ToString(),""},
                {Key.NumPad0.ToString(),"Num_0"},
                {Key.NumPad1.ToString(),"Num_1"},
                {Key.NumPad2.ToString(),"Num_2"},
                {Key.NumPad3.ToString(),"Num_3"},
                {Key.NumPad4.ToString(),"Num_4"},
                {Key.NumPad5.ToString(),"Num_5"},
                {Key.NumPad6.ToString(),"Num_6"},
                {Key.NumPad7.ToString(),"Num_7"},
                {Key.NumPad8.ToString(),"Num_8"},
                {Key.NumPad9.ToString(),"Num_9"},
                {Key.NumPadEnter.ToString(),"F24"},
                {Key.NumPadMinus.ToString(),"VK_SUBTRACT"},
                {Key.NumPadPeriod.ToString(),"Num_Del"},
                {Key.NumPadPlus.ToString(),"VK_ADD"},
                {Key.Divide.ToString(),"VK_DIVIDE"},
                {Key.NumPadStar.ToString(),"VK_MULTIPLY"},
                {Key.Next.ToString(),"Num_3"},
                {Key.Prior.ToString(),"Num_9"},
                {Key.Pause.ToString(),"VK_PAUSE"},
                {Key.Period.ToString(),"VK_PERIOD"},
                {Key.Return.ToString(),"Enter"},
                {Key.Right.ToString(),"Num_6"},
                {Key.RightBracket.ToString(),"VK_RBRACKET"},
                {Key.RightWindows.ToString(),"VK_RWIN"},
                {Key.Scroll.ToString(),"Scroll_Lock"},
                {Key.SemiColon.ToString(),"VK_SEMICOLON"},
                {Key.Slash.ToString(),"VK_SLASH"},
                {Key.Space.ToString(),"Space"},
                {Key.Tab.ToString(),"Tab"},
                {Key.UpArrow.ToString(),"Num_8"},
                        };
            lock (DXlock)
            {
                // DirectInput is made here for the static lookups; each object raises the counter
                // in its constructor, and Dispose lowers it and tears DirectInput down when it
                // reaches zero.
                InitDXI();
            }
        }

        /// <summary>
        /// Changed only by Aquire and Unaquire, and read under DXlock by the polling lambda.
        /// </summary>
        private bool IsActive;
        public bool Active
        {
            get { return IsActive; }
            set
            {
                // Ignoring a repeated true keeps a capture in progress, since Aquire clears the
                // keys and ButtonID.
                if (value == IsActive)
                    return;
                if (value)
                    Aquire();
                else
                    Unaquire();
            }
        }
        /// <summary>
        /// Static, so it applies to every instance. When false, the first non-modifier key ends the
        /// capture; when true, a second key can follow (see ReadInput).
        /// </summary>
        public static Boolean AllowTwoKeys = false;
        public bool
            CheckKeyboard = true,
            CheckJoystick = true,
            CheckMouse = false;
        /// <summary>
        /// Ctrl, Shft, Alt, Key1 and Key2 hold the keyboard part of the capture; ButtonID below -1
        /// marks that no button was taken.
        /// </summary>
        bool Ctrl, Shft, Alt;
        Key Key1,Key2;
        public int JoystickID=-1;
        public int ButtonID=-1;

        private System.Threading.Timer timer;
        Action OnChange;
        delegate Boolean BoolProc();
        BoolProc OnTimer;
        Control CalledBackForm;
        public DXInput(Action callback, Control form)
        {
            try
            {
                {
                    // The count starting from zero or less means this is the first live instance,
                    // or the first since the last Dispose tore DirectInput down; InitDXI returns
                    // at once if the wrapper already exists.
                    lock (DXlock)
                        if (InstanceCount++ <= 0)
                            InitDXI();
                    OnChange = callback;
                    CalledBackForm = form;
                    // The lock is held over each read, not over the Invoke that runs it on the
                    // form's thread: a Dispose or Reset there would wait for the tick forever.
                    OnTimer = () => { lock (DXlock) return IsActive && ReadInput(); };
                    // A timer built with only a callback does not fire until Change is called,
                    // which Aquire does.
                    timer = new System.Threading.Timer(TimerCallback);
                    // A capture ends when its field loses the focus, which closing the window does not
                    // take away; it ends as well when the window goes, as its ticks invoke on it.
                    if (form != null) form.HandleDestroyed += (s, e) => Active = false;
                }
            }
            catch { }
        }
        /// <summary>
        /// With ButtonID below zero (or during capture) the key text is built; for example Ctrl
        /// held with Key1 = D5 gives "CTRL+5". ALT is written only together with CTRL or SHIFT,
        /// matching ReadInput, which discards Alt on its own.
        /// </summary>
        public override string ToString()
        {
            if (Active||ButtonID<0)
                return (Ctrl ? "CTRL+" : "") +
                        (Shft ? "SHIFT+" : "") +
                        (Alt && (Ctrl || Shft) ? "ALT+" : "") +
                        ReCodeKey(Key1)+
                        (Key2==0 ? "" : "+" + ReCodeKey(Key2));
            else if(ButtonID>=0)
                if (JoystickID >= 0)
                    return "joystick:" + JoystickID + ":button:" + ButtonID;
                else
                    return "mouse::button:" + ButtonID;
            return "";
            
        }

        public static int GetButtonCount(int i)
        {
            return DInput.JoystickButtonsCount(i);
        }
        public static string GetJoystickName(int i)
        {
            if (i == MouseID)
                return "Mouse";
            else
                return DInput.JoystickName(i);
        }
        public static string GetJoystickGUID(int i)
        {
            
            // Formatted as "D" (hyphenated, no braces) in upper case, which FindJoystickGUID
            // accepts since it compares without case.
            return DInput.JoystickGuid(i).ToString("D").ToUpper();
        }
        public static int FindJoystickName(string d)
        {
            // Returns the first index whose trimmed name equals the trimmed argument, or -1 when
            // none does.
            for (int i = 0; i < DInput.JoystickCount; i++)
                if (d.Trim() == DInput.JoystickName(i).Trim())
                    return i;
            return -1;
        }
        public static int FindJoystickGUID(string d)
        {
            for (int i = 0; i < DInput.JoystickCount; i++)
                if (
                    string.Compare(d.Trim(),
                    DInput.JoystickGuid(i).ToString("D"), true)==0)
                    return i;
            return -1;
        }
        public static string[] SpecialKeyList()
        {
            List<string> l = new List<string>();
            int i;
            // Only output names longer than one character are taken, so single digits and the
            // empty Numlock entry are left out; duplicates such as "Num_0" appear once.
            for (i = 0; i < xcfs.GetLength(0); i++)
                if (xcfs[i,1].Length>1 && !l.Contains(xcfs[i,1]))
                    l.Add(xcfs[i,1]);
            l.Sort();
            string old="";
            for (i = 0; i < l.Count; )
                if (old == l[i] || l[i].Length <= 1)
                    l.RemoveAt(i);
                else
                    ++i;

            return l.ToArray();
        }


        string ReCodeKey(Key K)
        {
            if (K == 0)
                return "";
            string s = K.ToString();
            // Letter keys have one-character enum names ("A") and are returned as they are; all
            // other names go through the table, and a name not in it gives "".
            if (s.Length == 1)
                return s;
            for (int i = 0; i < xcfs.GetLength(0); i++)
                if (xcfs[i, 0] == s)
                    return xcfs[i, 1];
            return "";
        }
        void Aquire()
        {
            // Clears the previous result so that ticks start from an empty combination and
            // ToString shows the key format.
            Key2=Key1=0;
            Ctrl=Shft=Alt=false;
            ButtonID = -1;
            IsActive = true;
            // Starts polling at once and then every 10 ms on a pool thread.
            timer.Change(0, 10);
        }
        void Unaquire()
        {
            IsActive = false;
            timer.Change(-1, -1);
        }
        void TimerCallback(object o)
        {
            {
                // Unaquire can run while a tick is already queued, so the flag is read again under
                // the lock before polling (in OnTimer).
                if (IsActive) // for race conditions
                {
                    // Control.Invoke runs the poll on the form's thread and returns its bool
                    // boxed; without a form it runs on the timer thread.
                    Boolean changed = false;
                    if (CalledBackForm != null)
                        changed = (Boolean)CalledBackForm.Invoke(OnTimer);
                    else
                        changed = OnTimer();
                    // The callback runs after OnTimer has released DXlock, so a handler may call
                    // Dispose or Reset without blocking on the lock.
                    if (changed && OnChange != null)
                        if (CalledBackForm != null)
                        {
                            Action p = OnChange.Invoke;
                            CalledBackForm.Invoke(p);
                        }
                        else
                            OnChange.Invoke();
                }
            }
        }

        bool ReadInput()
        {
            Boolean changed = false;
          
            try
            {
                // Devices are checked in a fixed order of joysticks, keyboard, mouse, so in one
                // tick a joystick button wins. A hit calls Unaquire and returns true, which makes
                // TimerCallback report it while Active is now false.
                if (CheckJoystick)
                {
                    for (int i = 0; i < DInput.JoystickCount; i++)
                    {
                        DInput.JoystickPoll(i);
                        byte[] buttons = DInput.GetJoystickButtons(i);
                        for (int j = 0; j < buttons.Length; j++)
                        {
                            if (buttons[j] != 0)
                            {
                                JoystickID = i;
                                ButtonID = j;
                                Unaquire();
                                return true;
                            }
                        }
                    }
                }
                if (CheckKeyboard)
                {
                    IList<Key> keys = DInput.GetKeys();
                    Boolean wasCtrl = Ctrl, wasShft=Shft, wasAlt=Alt, 
                        justpresseddown=false;
                    // Modifiers are rebuilt from the keys held in this tick, so releasing Ctrl
                    // before the main key drops it; Key1 and Key2 persist across ticks.
                    Ctrl = Shft = Alt = false;
                    foreach (Key k in keys)
                    {
                        switch (k)
                        {
                            case Key.LeftControl:
                                Ctrl = true;
                                break;
                            case Key.LeftMenu:
                            case Key.RightMenu:
                                Alt = true;
                                break;
                            case Key.RightControl:
                                Ctrl = true;
                                break;
                            case Key.LeftShift:
                            case Key.RightShift:
                                Shft = true;
                                break;
                            case Key.SysRq://ignore SYSRQ
                                break;
                            default:
                                // Pressing A sets Key1 = A with justpresseddown true. While A
                                // stays held it matches Key1 again, and a second key such as B
                                // while A is held goes into Key2.
                                if (Key1!=k)
                                    changed = true;
                                if (Key1 == 0 || Key1==k)
                                {
                                    Key1 = k;
                                    justpresseddown = true;
                                }
                                else
                                    Key2 = k;
                                break;
                        }
                        
                    }
                    // Alt without Ctrl or Shift clears the keys and keeps the capture running, so
                    // Alt+key is never captured alone.
                    if (Alt && !Ctrl && !Shft)
                    {
                        Key2 = Key1 = 0;
                        changed = true;
                    }
                    // With AllowTwoKeys false, any Key1 ends the capture. When it is true, capture
                    // ends once Key2 is set, or once Key1 is no longer held (justpresseddown stays
                    // false), giving a single-key result after release.
                    if (
                        (Key2 != 0) ||
                        (
                        Key1 != 0 &&
                        (!justpresseddown || !AllowTwoKeys) 
                        ))
                    {
                        Unaquire();
                        return true;
                    }
                    // A change in modifiers alone is also reported, so the owner can show "CTRL+"
                    // while the user is still choosing the key.
                    changed = changed ||
                            wasCtrl != Ctrl ||
                            wasShft != Shft ||
                            wasAlt != Alt;
                }
                // Checked only when CheckMouse is set, which is false by default. A pressed button
                // is stored with JoystickID = MouseID.
                if (CheckMouse)
                {
                    byte[] mouses = DInput.GetMouseButtons();
                    for (int j = 0; j < mouses.Length; j++)
                    {
                        if (mouses[j] != 0)
                        {
                            JoystickID = MouseID;
                            ButtonID = j;
                            Unaquire();
                            return true;
                        }
                    }
                }

            }
            catch { }
            // An exception from the wrapper ends this tick with what was found so far; the capture
            // stays active and the next tick polls again.
            return changed;
        }
        /// <summary>
        /// Replaces the shared wrapper under the lock, so JoystickCount and the joystick indices
        /// afterwards come from the new one. This is skipped if every instance has been disposed.
        /// </summary>
        public static void Reset()
        {
            if(DInput!=null)
                lock (DXlock)
                {
                    DeInitDXI();
                    InitDXI();
                }
        }
        private static void InitDXI()
        {
            if (DInput != null)
                return;
            DInput = new DInputWrapper();
            // Every joystick, the keyboard and the mouse are acquired once here and shared by all
            // instances.
            for (int i = 0; i < DInput.JoystickCount; i++) //JoyStickAcqLoop
                    DInput.JoystickAcquire(i);
            DInput.KeyboardAcquire();
            DInput.MouseAcquire();

        }
        private static void DeInitDXI()
        {
            if (DInput == null)
                return;

                // Releases the devices in roughly the reverse order of InitDXI before disposing
                // the wrapper. Clearing DInput lets a later InitDXI create a new one.
                for (int i = 0; i < DInput.JoystickCount; i++)
                    DInput.JoystickUnacquire(i);
                DInput.MouseUnacquire();
                DInput.KeyboardUnacquire();
                DInput.Dispose();
                DInput = null;
         }

        public void Dispose()
        {
            // The timer is disposed before the lock is taken, because a running read holds the
            // lock.
            timer.Dispose();
            lock (DXlock)
            {
                // The last instance tears DirectInput down, and the count is clamped to zero so a
                // later constructor sees zero and calls InitDXI again.
                if( --InstanceCount<=0)
                {
                    DeInitDXI();
                    InstanceCount = 0;
                }
            }
        }
    }
}
