// Plain stand-in for the particle engine the game was written against: a renderer that draws
// nothing.

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// A renderer that would draw particles through a sprite batch. It draws nothing.
    /// </summary>
    public class SpriteBatchRenderer : Renderer
    {
        /// <summary>
        /// Creates the renderer.
        /// </summary>
        public SpriteBatchRenderer()
        {
        }
    }
}
