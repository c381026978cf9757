using UnityEngine;

namespace Pelnerix.OMG.Audio
{
    /// <summary>
    /// Sound setup of the game; AudioManager keeps its banks grouped by Category.
    /// </summary>
    public class AudioConfiguration : ScriptableObject
    {
        public enum Category
        {
            Master,
            Music,
            Gui,
            Game
        }
    }
}
