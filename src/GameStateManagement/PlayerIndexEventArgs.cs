using System;
using Microsoft.Xna.Framework;


namespace GameStateManagement
{
    /// <summary>
    /// Custom event argument which includes the index of the player who
    /// is responsible for the event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Identifies which controller raised the menu event.
        /// </summary>
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex= playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
