// Plain stand-in for the particle engine the game was written against: a renderer that draws
// nothing. It keeps the members the game calls.

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Base class of particle renderers.
    /// </summary>
    public abstract class Renderer
    {
        /// <summary>
        /// The graphics device service the renderer would draw with.
        /// </summary>
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        /// <summary>
        /// Loads what the renderer needs to draw. Nothing is drawn, so nothing is loaded.
        /// </summary>
        /// <param name="content">Content manager the renderer's assets would come from.</param>
        public virtual void LoadContent(ContentManager content)
        {
        }
    }
}
