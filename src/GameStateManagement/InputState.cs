using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Holds this frame's and last frame's keyboard and mouse states, so a screen can tell a new
    /// press from a held key. The ScreenManager calls Update once per frame, before any screen
    /// handles input, so every screen sees the same snapshot.
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// Maximum number of players the arrays are sized for. Only index 0 (PlayerIndex.One) is
        /// ever filled, because there is one keyboard; the other entries stay empty states.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly KeyboardState[] LastKeyboardStates;

        public MouseState CurrentMouseState;
        public MouseState LastMouseState;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new input state with every key and button up.
        /// </summary>
        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            LastKeyboardStates = new KeyboardState[MaxInputs];
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Moves the current states into the last states and reads the devices again. It must run
        /// exactly once per frame, or a press is seen as new twice or not at all.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
                LastKeyboardStates[i] = CurrentKeyboardStates[i];

            CurrentKeyboardStates[(int)PlayerIndex.One] = Keyboard.GetState();

            LastMouseState = CurrentMouseState;
            CurrentMouseState = Mouse.GetState();
        }

        /// <summary>
        /// True on the frame the left button goes down: pressed now, released last update.
        /// </summary>
        public bool IsNewLeftMouseClick()
        {
            return CurrentMouseState.LeftButton == ButtonState.Pressed &&
                   LastMouseState.LeftButton == ButtonState.Released;
        }

        /// <summary>
        /// True on the frame the right button goes down: pressed now, released last update.
        /// </summary>
        public bool IsNewRightMouseClick()
        {
            return CurrentMouseState.RightButton == ButtonState.Pressed &&
                   LastMouseState.RightButton == ButtonState.Released;
        }

        /// <summary>
        /// True when the key went down during this update. A null controllingPlayer accepts any
        /// player; playerIndex reports the one that pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                  out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return CurrentKeyboardStates[i].IsKeyDown(key) &&
                       LastKeyboardStates[i].IsKeyUp(key);
            }

            // No controlling player: ask each one in turn, so the first that pressed it wins.
            return IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Four, out playerIndex);
        }

        /// <summary>
        /// Menu select: a new press of Enter or Space.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Menu cancel: a new press of Escape.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Pause: a new press of Escape. Only the frame it goes down counts, so the pause menu is
        /// not added again every frame while the key is held.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex);
        }

        #endregion
    }
}
