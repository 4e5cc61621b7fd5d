/*
 * Checks DXInput, which turns keyboard, mouse and joystick input into text such as CTRL+SHIFT+F1
 * or joystick:0:button:3, together with its static joystick lookups. Each test shows a plain form
 * and makes DXInput objects through Make, whose callback counts calls and notes whether each one
 * ran on the thread that built the form. Input comes from xdotool or from writing into dinput8.cfg
 * in HOME. Dispose writes that file back, calls Reset, turns AllowTwoKeys off and pauses before
 * disposing the form, because Reset and AllowTwoKeys are static and would otherwise carry over to
 * the next test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FSXcontrols.Tests
{
    public class DXInputTests : IDisposable
    {
        /// <summary>
        /// Static, so every test uses the same path. The instance field below it holds the file's
        /// text as each test started.
        /// </summary>
        static readonly string Joysticks = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "dinput8.cfg");
        readonly string saved = File.ReadAllText(Joysticks);
        readonly Form form = new Form();
        int calls;
        /// <summary>
        /// Starts true and is ANDed with each call's check, so one callback on another thread
        /// leaves it false for the rest of the test.
        /// </summary>
        bool onFormThread = true;

        public DXInputTests()
        {
            form.Show();
        }

        public void Dispose()
        {
            File.WriteAllText(Joysticks, saved);
            DXInput.Reset();
            DXInput.AllowTwoKeys = false;
            Ui.WaitFor(() => false, 100);
            form.Dispose();
        }

        // Starts a capture, holds the input with xdotool, and waits for the capture to end.
        string Capture(DXInput dxi, string hold, string release)
        {
            // The count is reset so that each capture's callbacks are counted on their own.
            calls = 0;
            dxi.Active = true;
            Ui.Xdotool(hold);
            try
            {
                // A capture counts as finished once Active reads false. If that does not happen
                // within 2000 ms the result is null, which the Alt test expects.
                return Ui.WaitFor(() => !dxi.Active, 2000) ? dxi.ToString() : null;
            }
            finally
            {
                // Active is cleared and the input released in finally, so a capture that timed out
                // does not go on polling with the input still held.
                dxi.Active = false;
                Ui.Xdotool(release);
            }
        }

        DXInput Make()
        {
            // The thread is read when Make runs, on the test's thread that showed the form.
            Thread ui = Thread.CurrentThread;
            return new DXInput(() => { calls++; onFormThread &= Thread.CurrentThread == ui; }, form);
        }

        [Fact]
        public void CapturesKeysButtonsAndMouseOnTheFormsThread()
        {
            DXInput dxi = Make();
            {
                Assert.Equal("CTRL+SHIFT+F1", Capture(dxi, "keydown ctrl+shift+F1", "keyup ctrl+shift+F1"));
                Assert.True(calls > 0);
                Assert.True(onFormThread);
                Assert.Equal("Num_1", Capture(dxi, "keydown KP_End", "keyup KP_End"));
                // Keypad keys get DXInput's own names: KP_End gives Num_1 and KP_Enter gives F24.
                Assert.Equal("F24", Capture(dxi, "keydown KP_Enter", "keyup KP_Enter"));

                File.WriteAllText(Joysticks, saved.Replace("Flight Controller;12;", "Flight Controller;12;3"));
                // With button 3 written into the joystick file, the capture reports joystick 0,
                // button 3, even while a is held.
                Assert.Equal("joystick:0:button:3", Capture(dxi, "keydown a", "keyup a"));
                File.WriteAllText(Joysticks, saved);

                // With mouse checks on and keyboard checks off, xdotool's button 3 (the right
                // button) comes out as mouse button 1.
                dxi.CheckMouse = true;
                dxi.CheckKeyboard = false;
                Assert.Equal("mouse::button:1", Capture(dxi, "mousedown 3", "mouseup 3"));
            }
        }

        [Fact]
        public void CaptureRulesForModifiersAltAndASecondKey()
        {
            DXInput dxi = Make();
            {
                // Alt alone is no modifier: the capture goes on waiting.
                Assert.Null(Capture(dxi, "keydown alt+F2", "keyup alt+F2"));
                Assert.Equal("SHIFT+ALT+F2", Capture(dxi, "keydown shift+alt+F2", "keyup shift+alt+F2"));
                Assert.Equal("A", Capture(dxi, "keydown a", "keyup a"));
                // Two keys are joined with a plus only once AllowTwoKeys is set. Here b is pressed
                // 0.1 s after a.
                DXInput.AllowTwoKeys = true;
                Assert.Equal("A+B", Capture(dxi, "keydown a sleep 0.1 keydown b", "keyup a keyup b"));
            }
        }

        [Fact]
        public void DisposingOneLeavesTheOthersCapturing()
        {
            DXInput dxi = Make();
            // A second instance that is disposed at once must not stop the first one's capture.
            Make().Dispose();
            Assert.Equal("A", Capture(dxi, "keydown a", "keyup a"));
        }

        [Fact]
        public void APollWaitingForTheFormsThreadLeavesResetAndDisposeFree()
        {
            // The private static lock object is read by reflection, so that this thread can try to
            // take it.
            object dxlock = typeof(DXInput).GetField("DXlock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            DXInput dxi = Make();
            dxi.Active = true;
            Thread.Sleep(300);
            // Reset and Dispose take this lock on the form's thread, which the ticks now wait for.
            bool free = Monitor.TryEnter(dxlock, 2000);
            // The lock is released at once when taken. Active is cleared before the assertion so
            // the ticks stop even if it fails.
            if (free) Monitor.Exit(dxlock);
            dxi.Active = false;
            Ui.WaitFor(() => false, 100);
            Assert.True(free);
        }

        [Fact]
        public void AJoystickThatIsNotThereHasNoButtonDown()
        {
            var wrapper = new DInputUnmanaged.DInputWrapper();
            wrapper.GetJoystickButtons(9);
            // The read's block is one just freed with its bytes set, as the heap hands blocks on.
            IntPtr used = Marshal.AllocHGlobal(80);
            // Every returned entry must be 0, although the freed block had all 80 bytes set to
            // 0x80.
            for (int i = 0; i < 80; i++) Marshal.WriteByte(used, i, 0x80);
            Marshal.FreeHGlobal(used);
            Assert.All(wrapper.GetJoystickButtons(9), b => Assert.Equal(0, b));
            // Not disposed: the stand-in hands it the DirectInput object DXInput's wrapper holds.
        }

        [Fact]
        public void IdentifiesTheJoysticksAndRereadsThemOnReset()
        {
            DXInput dxi = Make();
            {
                // MouseID is an index accepted by the name lookup and gives the name Mouse.
                Assert.Equal("Saitek X52 Flight Controller", DXInput.GetJoystickName(0));
                Assert.Equal("Mouse", DXInput.GetJoystickName(DXInput.MouseID));
                Assert.Equal("5A1E30B0-9F8B-11E0-8001-444553540000", DXInput.GetJoystickGUID(0));
                Assert.Equal(1, DXInput.FindJoystickName(" CH Pro Pedals USB"));
                Assert.Equal(1, DXInput.FindJoystickGUID("8e2b7c40-1d3f-11e1-8002-444553540000"));
                Assert.Equal(12, DXInput.GetButtonCount(0));
                string[] special = DXInput.SpecialKeyList();
                Assert.Contains("F24", special);
                Assert.Contains("Num_1", special);
                Assert.DoesNotContain("", special);
                // No entry is repeated: the set has as many entries as the array.
                Assert.Equal(special.Length, new System.Collections.Generic.HashSet<string>(special).Count);

                File.WriteAllText(Joysticks, saved.Replace("CH Pro Pedals USB", "Pedals"));
                // Reset rereads the joystick file, so the old name then gives -1 and the new one
                // gives the same index.
                DXInput.Reset();
                Assert.Equal(-1, DXInput.FindJoystickName("CH Pro Pedals USB"));
                Assert.Equal(1, DXInput.FindJoystickName("Pedals"));
            }
        }
    }
}
