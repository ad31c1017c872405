/*
 * Wraps the XNA Guide for one player slot: sign-in prompting, message boxes and the marketplace.
 * SignIn or OnlineIn stores the PlayerIndex and turns on sign-in mode. From then on, update,
 * called each frame, reopens the sign-in dialog whenever the Guide is hidden and no gamer is held.
 * The SignedIn and SignedOut handlers keep the gamer field in step for that index. update also
 * tracks Guide visibility so that checkClose can report the frame the Guide closes, and message
 * boxes run asynchronously and leave their choice in mbox_result.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace jalvator.easy
{
    public class EasyGuide
    {
        protected enum TASK
        {
            NONE, SIGNIN,
        }

        public SignedInGamer gamer;

        protected PlayerIndex id;
        protected bool signin_mode;
        protected bool online_mode;
        protected bool disp_stat;
        protected bool disp_trig;
        protected int  mbox_result;

        public EasyGuide()
        {
            signin_mode = false;
            online_mode = false;
            disp_stat = false;
            disp_trig = false;

            // These are static events on SignedInGamer; the handlers compare against id, so only
            // the player picked by SignIn or OnlineIn is tracked.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(GamerSignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(GamerSignedOut);

        }

        public bool update()
        {
            // busy starts as the Guide's visibility, and a sign-in dialog forced open here also
            // counts as busy for this frame.
            bool busy = Guide.IsVisible;
            if(signin_mode == true) {
                if(busy == false) {
                    if(gamer == null) {
                        Guide.ShowSignIn(1, false);
                        busy = true;
                    }
                }
            }

            // disp_trig is true only on the first frame after the Guide goes from visible to
            // hidden: busy values true, true, false give triggers false, false, true.
            disp_trig = (busy == false) && (disp_stat == true);
            disp_stat = busy;

            return busy;
        }

        public bool checkClose()
        {
            return disp_trig;
        }

        /// <summary>
        /// fn is the button that gets focus first; the call returns at once and the choice arrives
        /// later through boxCallback.
        /// </summary>
        public void boxWarning(string mes, IEnumerable<string> btns, int fn)
        {
            Guide.BeginShowMessageBox(id, "Warning", mes,
                                                btns, fn, MessageBoxIcon.Warning,
                                                new AsyncCallback(boxCallback), null
                                                );
        }

        public void boxAlert(string mes, IEnumerable<string> btns)
        {
            Guide.BeginShowMessageBox(id, "Alert", mes,
                                                btns, 0, MessageBoxIcon.Alert,
                                                new AsyncCallback(boxCallback), null
                                                );
        }

        protected void boxCallback(IAsyncResult ar)
        {
            // A null result is stored as -1, so callers can tell it apart from button index 0.
            int? result = Guide.EndShowMessageBox(ar);
            mbox_result = (result.HasValue) ? result.Value : -1;
        }

        /// <summary>
        /// Returns the last completed box's choice; the value is not cleared when a new box opens,
        /// so it stays stale until that box's callback runs.
        /// </summary>
        public int boxResult()
        {
            return mbox_result;
        }

        /// <summary>
        /// Takes whoever is already signed in at this index and opens the sign-in dialog only if
        /// nobody is; update keeps retrying after that.
        /// </summary>
        public void SignIn(PlayerIndex id)
        {
            signin_mode = true;
            this.id = id;
            gamer = Gamer.SignedInGamers[id];
            if(gamer == null) {
                Guide.ShowSignIn(1, false);
            }
        }

        /// <summary>
        /// Same steps as SignIn, plus setting online_mode.
        /// </summary>
        public void OnlineIn(PlayerIndex id)
        {
            signin_mode = true;
            online_mode = true;
            this.id = id;
            gamer = Gamer.SignedInGamers[id];
            if(gamer == null) {
                Guide.ShowSignIn(1, false);
            }
        }

        public void GamerSignedIn(object sender, SignedInEventArgs e)
        {
            if(e.Gamer.PlayerIndex == id)
               gamer = e.Gamer;
        }


        public void GamerSignedOut(object sender, SignedOutEventArgs e)
        {
            if(e.Gamer.PlayerIndex == id)
               gamer = null;
        }


        /// <summary>
        /// Reads Gamer.SignedInGamers live on each call rather than returning the cached gamer
        /// field.
        /// </summary>
        public SignedInGamer getGamer()
        {
            return  Gamer.SignedInGamers[id];
        }

        public string getGamertag()
        {
            SignedInGamer s = getGamer();
            if(s != null)
                return s.Gamertag;
            // Empty string when no one is signed in at this index.
            return "";
        }

        /// <summary>
        /// Returns null when nobody is signed in, when the gamer is not signed in to Live, or when
        /// fetching throws, so callers must check for null.
        /// </summary>
        public FriendCollection getFreiends()
        {
            try {
                SignedInGamer s = getGamer();
                if(s == null)
                    return null;

                if(s.IsSignedInToLive == false)
                    return null;

                return s.GetFriends();

            }
            catch(Exception) {
                return null;
            }
        }

        /// <summary>
        /// Uses the cached gamer field, not getGamer; opens the marketplace only with purchase
        /// privilege and returns whether it was opened.
        /// </summary>
        public bool marketplace()
        {
            if(gamer != null && gamer.Privileges.AllowPurchaseContent == true) {
                Guide.ShowMarketplace(id);
                return true;
            }

            return false;
        }



    }
}
