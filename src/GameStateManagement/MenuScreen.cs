using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// Base class for the menu screens. Each menu draws and hit-tests its own buttons, so this
    /// class keeps only the title and the cancel path: Escape calls OnCancel, which by default
    /// closes the screen.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Fields

        string menuTitle;

        #endregion

        #region Properties

        /// <summary>
        /// The title the menu draws at its top.
        /// </summary>
        protected string MenuTitle
        {
            get { return menuTitle; }
            set { menuTitle = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor. Menus fade on and off over half a second.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Escape cancels the menu. Menus that override this and do not call it handle cancel
        /// themselves.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Called when the menu is cancelled. By default it closes the screen, which returns to the
        /// screen beneath.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Lets a menu place its entries before drawing. The menus here lay out their buttons in
        /// their constructors, so the base does nothing.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
        }

        #endregion
    }
}
