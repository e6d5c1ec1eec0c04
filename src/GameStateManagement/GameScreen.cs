using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// A screen is one layer on the ScreenManager's stack: a menu, the game itself, or a popup
    /// such as a message box. Each screen runs its own transition on and off; only the top active
    /// screen gets input, and every screen that is not hidden is drawn, bottom first.
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties

        /// <summary>
        /// A popup sits over the screens beneath without covering them, so they keep drawing and
        /// do not transition off. They still lose input focus.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        bool isPopup = false;

        /// <summary>
        /// How long the screen takes to transition on when it is added.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        TimeSpan transitionOnTime = TimeSpan.Zero;

        /// <summary>
        /// How long the screen takes to transition off when it exits. Zero removes the screen at
        /// once in ExitScreen.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        TimeSpan transitionOffTime = TimeSpan.Zero;

        /// <summary>
        /// Current transition position, from 0 (fully on, no transition) to 1 (fully off). A new
        /// screen starts at 1 and moves toward 0 over TransitionOnTime.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        float transitionPosition = 1;

        /// <summary>
        /// Opacity for the current transition, 1 - TransitionPosition: 1 when fully on and 0 when
        /// fully off. Screens multiply their colours by it to fade in and out.
        /// </summary>
        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        /// <summary>
        /// Current transition state.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        ScreenState screenState = ScreenState.TransitionOn;

        /// <summary>
        /// True once ExitScreen has started a transition off. The ScreenManager removes the screen
        /// when that transition ends.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected set { isExiting = value; }
        }

        bool isExiting = false;

        /// <summary>
        /// True while the screen is transitioning on or active and no other screen has the input
        /// focus. Screens check it before running their own game logic.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }

        bool otherScreenHasFocus;

        /// <summary>
        /// The manager this screen belongs to. Set by ScreenManager.AddScreen.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        ScreenManager screenManager;

        /// <summary>
        /// The player whose input this screen takes. The game is single-player, so AddScreen sets
        /// it to PlayerIndex.One; screens read it as ControllingPlayer.Value.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        PlayerIndex? controllingPlayer;

        #endregion

        #region Initialization

        /// <summary>
        /// Load graphics content for the screen. Called once the screen is on the manager and the
        /// graphics device exists.
        /// </summary>
        public virtual void LoadContent() { }

        /// <summary>
        /// Unload content for the screen. Called when the screen is removed, and for every screen
        /// when the game shuts down.
        /// </summary>
        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs every frame whatever the screen's state. Advances the transition: off while
        /// exiting (then the screen is removed), off while covered by another screen, and on
        /// otherwise. Unlike HandleInput, it is called for covered and unfocused screens too.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                // The screen is going away for good: once the transition ends it is removed.
                screenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // Covered: transition off, and stay hidden once fully off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                    screenState = ScreenState.TransitionOff;
                else
                    screenState = ScreenState.Hidden;
            }
            else
            {
                // Otherwise transition on, and become active once fully on.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                    screenState = ScreenState.TransitionOn;
                else
                    screenState = ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition one frame's worth toward 0 (direction -1) or 1 (direction 1).
        /// Returns true while the transition is still under way, false once it has ended.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // A zero time finishes the transition in one step.
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);

            transitionPosition += transitionDelta * direction;

            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lets the screen respond to input. Called only for the top screen that has the focus,
        /// once per frame, after InputState.Update.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        /// <summary>
        /// Draws the screen. Called for every screen that is not hidden, bottom of the stack first.
        /// </summary>
        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tells the screen to go away. A screen with no TransitionOffTime is removed at once;
        /// otherwise it transitions off and is removed when that ends.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                isExiting = true;
            }
        }

        #endregion
    }
}
