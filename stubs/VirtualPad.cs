// Stand-in for the Xbox controller the game reads (GamePad.GetState): a virtual game controller made with
// SDL_JoystickAttachVirtual in Debian's libSDL2, which MonoGame loads, whose buttons, D-pad and left stick
// follow the keyboard. Keys: arrows = D-pad and left stick, Enter = START and A, Z = A, X = B, C = X, V = Y,
// Backspace = BACK, Q/E = L/R (shoulders), A/D = LT/RT.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class VirtualPad : GameComponent
    {
        private const string SDL = "libSDL2-2.0.so.0";
        private const int HOLD_FRAMES = 3;      // a key tapped between two frames stays down this long

        [DllImport(SDL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SDL_JoystickOpen(int device_index);
        [DllImport(SDL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        private const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        // SDL_GameControllerButton numbers of a virtual game controller
        private const int A = 0, B = 1, X = 2, Y = 3, BACK = 4, START = 6, LEFTSHOULDER = 9, RIGHTSHOULDER = 10,
            DPAD_UP = 11, DPAD_DOWN = 12, DPAD_LEFT = 13, DPAD_RIGHT = 14, BUTTON_MAX = 21;
        private const int AXIS_LEFTX = 0, AXIS_LEFTY = 1, AXIS_TRIGGERLEFT = 4, AXIS_TRIGGERRIGHT = 5, AXIS_MAX = 6;

        private static readonly Dictionary<Keys, int[]> map = new Dictionary<Keys, int[]>
        {
            { Keys.Up, new[] { DPAD_UP } }, { Keys.Down, new[] { DPAD_DOWN } },
            { Keys.Left, new[] { DPAD_LEFT } }, { Keys.Right, new[] { DPAD_RIGHT } },
            { Keys.Enter, new[] { START, A } }, { Keys.Z, new[] { A } }, { Keys.X, new[] { B } },
            { Keys.C, new[] { X } }, { Keys.V, new[] { Y } }, { Keys.Back, new[] { BACK } },
            { Keys.Q, new[] { LEFTSHOULDER } }, { Keys.E, new[] { RIGHTSHOULDER } },
        };

        private readonly Dictionary<Keys, int> held = new Dictionary<Keys, int>();
        private IntPtr joy;

        public VirtualPad(Game game)
            : base(game)
        {
            game.Window.KeyDown += (s, e) => Tap(e.Key);
        }

        public override void Initialize()
        {
            int index = SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, AXIS_MAX, BUTTON_MAX, 0);
            joy = SDL_JoystickOpen(index);
            base.Initialize();
        }

        // a key pressed now counts as down for the next few frames
        public void Tap(Keys key)
        {
            held[key] = HOLD_FRAMES;
        }

        // the left stick leans with the arrows too
        private static short Stick(bool minus, bool plus)
        {
            return (short)(minus ? -32768 : plus ? 32767 : 0);
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState ks = Keyboard.GetState();
            bool[] down = new bool[BUTTON_MAX];
            foreach (KeyValuePair<Keys, int[]> m in map)
            {
                int n;
                bool on = ks.IsKeyDown(m.Key) || (held.TryGetValue(m.Key, out n) && n > 0);
                foreach (int b in m.Value)
                    down[b] |= on;
            }
            foreach (Keys k in new List<Keys>(held.Keys))
                held[k]--;
            for (int b = 0; b < BUTTON_MAX; b++)
                SDL_JoystickSetVirtualButton(joy, b, (byte)(down[b] ? 1 : 0));
            SDL_JoystickSetVirtualAxis(joy, AXIS_LEFTX, Stick(down[DPAD_LEFT], down[DPAD_RIGHT]));
            SDL_JoystickSetVirtualAxis(joy, AXIS_LEFTY, Stick(down[DPAD_UP], down[DPAD_DOWN]));
            SDL_JoystickSetVirtualAxis(joy, AXIS_TRIGGERLEFT, (short)(ks.IsKeyDown(Keys.A) ? 32767 : -32768));
            SDL_JoystickSetVirtualAxis(joy, AXIS_TRIGGERRIGHT, (short)(ks.IsKeyDown(Keys.D) ? 32767 : -32768));
            base.Update(gameTime);
        }
    }
}
