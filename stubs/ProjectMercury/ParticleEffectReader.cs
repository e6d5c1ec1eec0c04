// Plain stand-in for the particle engine the game was written against: a renderer that draws
// nothing. This reader lets Content.Load<ParticleEffect> read the placeholder effect file
// Content/Effects/BasicExplosion.xnb, whose header names this class by its full name and the
// game's assembly name, and whose object has no payload.

using Microsoft.Xna.Framework.Content;

namespace ProjectMercury
{
    /// <summary>
    /// Reads a particle effect from a content file. The file carries no data, so each read gives
    /// a new empty effect.
    /// </summary>
    public class ParticleEffectReader : ContentTypeReader<ParticleEffect>
    {
        /// <summary>
        /// Returns the existing effect if one is given, otherwise a new empty one.
        /// </summary>
        /// <param name="input">Reader positioned after the object's type reader index.</param>
        /// <param name="existingInstance">Effect to read into, or null.</param>
        protected override ParticleEffect Read(ContentReader input, ParticleEffect existingInstance)
        {
            return existingInstance ?? new ParticleEffect();
        }
    }
}
