// Stand-in for Microsoft.Xna.Framework.GamerServices (XNA 4.0: Xbox LIVE sign-in, guide, marketplace),
// which MonoGame does not have. It is not Xbox LIVE: one local profile signs in (gamertag from the setting
// CHAINCRUSHER_GAMERTAG, else the user name), nobody is on LIVE, the marketplace sells nothing and the game
// stays a trial. The message box is a real SDL dialog (Debian's libSDL2, which MonoGame loads).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public class GamerPrivileges
    {
        /// <summary>
        /// This is fixed at true in this stub, whereas XNA reads it from the profile's privileges.
        /// </summary>
        public bool AllowPurchaseContent { get { return true; } }
    }

    public class FriendGamer : Gamer
    {
    }

    public class FriendCollection : List<FriendGamer>
    {
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedIn = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }

        public static SignedInGamerCollection SignedInGamers { get { return signedIn; } }
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] slots = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index] { get { return slots[(int)index]; } }

        public int Count
        {
            get
            {
                int n = 0;
                foreach (SignedInGamer g in slots)
                    if (g != null)
                        n++;
                return n;
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }

        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }

        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; private set; }

        private SignedInGamer(string tag, PlayerIndex index)
        {
            Gamertag = tag;
            PlayerIndex = index;
            Privileges = new GamerPrivileges();
        }

        public FriendCollection GetFriends()
        {
            return new FriendCollection();
        }

        // the local profile signs in at the first free index
        internal static void SignInLocal()
        {
            SignedInGamer[] slots = SignedInGamers.slots;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null)
                    continue;
                string tag = Environment.GetEnvironmentVariable("CHAINCRUSHER_GAMERTAG");
                if (string.IsNullOrEmpty(tag))
                    tag = Environment.UserName;
                if (i > 0)
                    tag += (i + 1);
                slots[i] = new SignedInGamer(tag, (PlayerIndex)i);
                if (SignedIn != null)
                    SignedIn(null, new SignedInEventArgs(slots[i]));
                return;
            }
        }
    }

    public static class Guide
    {
        // The trial check answers unpaid. Only a test's own call may set it false.
        public static bool SimulateTrialMode = true;

        private static bool signin;         // sign-in asked for, done at the next frame
        private static bool shown;          // a message box was shown and nobody has looked yet

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>
        /// Reading this clears the message-box flag, so only the first read after a message box
        /// answers true. XNA's property only reports whether the guide is open and does not change
        /// when read.
        /// </summary>
        public static bool IsVisible
        {
            get
            {
                bool v = signin || shown;
                shown = false;
                return v;
            }
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            // Both arguments are ignored and no panes appear, unlike XNA's sign-in UI. The local
            // profile signs in at the next GamerServicesComponent update.
            signin = true;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            // nothing can be bought here
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            // Unlike XNA, whose box opens asynchronously, this blocks until the SDL dialog closes
            // and returns a result that is already complete. The player argument is ignored.
            StubAsyncResult ar = new StubAsyncResult(callback, state);
            shown = true;
            ar.Complete(ShowSdlMessageBox(title, text, new List<string>(buttons), focusButton, icon), null, true);
            return ar;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((StubAsyncResult)result).End();
        }

        internal static void Update()
        {
            if (signin)
            {
                signin = false;
                SignedInGamer.SignInLocal();
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SDL_MessageBoxButtonData
        {
            public uint flags;
            public int buttonid;
            public IntPtr text;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SDL_MessageBoxData
        {
            public uint flags;
            public IntPtr window;
            public IntPtr title;
            public IntPtr message;
            public int numbuttons;
            public IntPtr buttons;
            public IntPtr colorScheme;
        }

        [DllImport("libSDL2-2.0.so.0", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_ShowMessageBox(ref SDL_MessageBoxData data, out int buttonid);

        private const uint SDL_MESSAGEBOX_ERROR = 0x10;
        private const uint SDL_MESSAGEBOX_WARNING = 0x20;
        private const uint SDL_MESSAGEBOX_INFORMATION = 0x40;
        private const uint SDL_MESSAGEBOX_BUTTONS_LEFT_TO_RIGHT = 0x80;
        private const uint SDL_MESSAGEBOX_BUTTON_RETURNKEY_DEFAULT = 1;

        // the chosen button's index, null when closed without one
        private static int? ShowSdlMessageBox(string title, string text, List<string> buttons, int focus, MessageBoxIcon icon)
        {
            List<IntPtr> strings = new List<IntPtr>();
            SDL_MessageBoxButtonData[] btns = new SDL_MessageBoxButtonData[buttons.Count];
            GCHandle pin = GCHandle.Alloc(btns, GCHandleType.Pinned);
            try
            {
                for (int i = 0; i < btns.Length; i++)
                {
                    btns[i].buttonid = i;
                    btns[i].flags = (i == focus) ? SDL_MESSAGEBOX_BUTTON_RETURNKEY_DEFAULT : 0;
                    btns[i].text = Marshal.StringToCoTaskMemUTF8(buttons[i]);
                    strings.Add(btns[i].text);
                }
                SDL_MessageBoxData data = new SDL_MessageBoxData();
                data.flags = SDL_MESSAGEBOX_BUTTONS_LEFT_TO_RIGHT | (icon == MessageBoxIcon.Error ? SDL_MESSAGEBOX_ERROR
                    : icon == MessageBoxIcon.None ? SDL_MESSAGEBOX_INFORMATION : SDL_MESSAGEBOX_WARNING);
                data.title = Marshal.StringToCoTaskMemUTF8(title);
                data.message = Marshal.StringToCoTaskMemUTF8(text);
                strings.Add(data.title);
                strings.Add(data.message);
                data.numbuttons = btns.Length;
                data.buttons = pin.AddrOfPinnedObject();
                int id;
                if (SDL_ShowMessageBox(ref data, out id) != 0 || id < 0)
                    return null;
                return id;
            }
            finally
            {
                pin.Free();
                foreach (IntPtr p in strings)
                    Marshal.FreeCoTaskMem(p);
            }
        }
    }

    // The GameComponent the game adds: the guide's per-frame work.
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Guide.Update();
            base.Update(gameTime);
        }
    }
}
