/*
 * Holds an ordered list of LevelTheme entries, which starts empty.
 */
using System.Collections.Generic;

namespace Descension
{
    public class MapTheme
    {
        public List<LevelTheme> level_data = new List<LevelTheme>();
    }
}
