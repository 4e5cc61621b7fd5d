using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FSXcontrols.Tests
{
    public class DXInputTests : IDisposable
    {
        static readonly string Joysticks = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "dinput8.cfg");
        readonly string saved = File.ReadAllText(Joysticks);
        readonly Form form = new Form();
        int calls;
        bool onFormThread = true;

        public DXInputTests()
        {
            form.Show();
        }

        public void Dispose()
        {
            File.WriteAllText(Joysticks, saved);
            Reset();
            DXInput.AllowTwoKeys = false;
            Ui.WaitFor(() => false, 100);
            form.Dispose();
        }

        // A poll still in flight holds DXInput's lock while it waits for the form's thread, so
        // that thread lets it finish before Reset takes the lock.
        static void Reset()
        {
            Ui.WaitFor(() => false, 100);
            DXInput.Reset();
        }

        // Starts a capture, holds the input with xdotool, and waits for the capture to end.
        string Capture(DXInput dxi, string hold, string release)
        {
            calls = 0;
            dxi.Active = true;
            Ui.Xdotool(hold);
            try
            {
                return Ui.WaitFor(() => !dxi.Active, 2000) ? dxi.ToString() : null;
            }
            finally
            {
                dxi.Active = false;
                Ui.Xdotool(release);
            }
        }

        DXInput Make()
        {
            Thread ui = Thread.CurrentThread;
            return new DXInput(() => { calls++; onFormThread &= Thread.CurrentThread == ui; }, form);
        }

        [Fact]
        public void CapturesKeysButtonsAndMouseOnTheFormsThread()
        {
            // The program never disposes a DXInput: disposing one ends DirectInput for all.
            DXInput dxi = Make();
            {
                Assert.Equal("CTRL+SHIFT+F1", Capture(dxi, "keydown ctrl+shift+F1", "keyup ctrl+shift+F1"));
                Assert.True(calls > 0);
                Assert.True(onFormThread);
                Assert.Equal("Num_1", Capture(dxi, "keydown KP_End", "keyup KP_End"));
                Assert.Equal("F24", Capture(dxi, "keydown KP_Enter", "keyup KP_Enter"));

                File.WriteAllText(Joysticks, saved.Replace("Flight Controller;12;", "Flight Controller;12;3"));
                Assert.Equal("joystick:0:button:3", Capture(dxi, "keydown a", "keyup a"));
                File.WriteAllText(Joysticks, saved);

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
                DXInput.AllowTwoKeys = true;
                Assert.Equal("A+B", Capture(dxi, "keydown a sleep 0.1 keydown b", "keyup a keyup b"));
            }
        }

        [Fact]
        public void IdentifiesTheJoysticksAndRereadsThemOnReset()
        {
            DXInput dxi = Make();
            {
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
                Assert.Equal(special.Length, new System.Collections.Generic.HashSet<string>(special).Count);

                File.WriteAllText(Joysticks, saved.Replace("CH Pro Pedals USB", "Pedals"));
                Reset();
                Assert.Equal(-1, DXInput.FindJoystickName("CH Pro Pedals USB"));
                Assert.Equal(1, DXInput.FindJoystickName("Pedals"));
            }
        }
    }
}
