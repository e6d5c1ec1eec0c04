// Plain stand-in for the particle engine the game was written against: a renderer that draws
// nothing. It keeps the members the game calls, so the effect loads, initialises and updates,
// but it holds no emitters and produces no particles.

using Microsoft.Xna.Framework.Content;

namespace ProjectMercury
{
    /// <summary>
    /// A particle effect with no emitters.
    /// </summary>
    public class ParticleEffect
    {
        /// <summary>
        /// Creates an empty effect.
        /// </summary>
        public ParticleEffect()
        {
        }

        /// <summary>
        /// Loads the textures the effect's emitters name. There are none, so nothing is loaded.
        /// </summary>
        /// <param name="content">Content manager the textures would come from.</param>
        public void LoadContent(ContentManager content)
        {
        }

        /// <summary>
        /// Prepares the effect for updating. Nothing needs preparing.
        /// </summary>
        public void Initialise()
        {
        }

        /// <summary>
        /// Advances the effect by the elapsed time. There are no particles to move.
        /// </summary>
        /// <param name="deltaSeconds">Elapsed time in seconds.</param>
        public void Update(float deltaSeconds)
        {
        }
    }
}
