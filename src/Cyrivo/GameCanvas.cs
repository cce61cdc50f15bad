using UnityEngine;

namespace Cyrivo
{
    /// <summary>
    /// The root of a game's panels.
    /// </summary>
    public class GameCanvas : MonoBehaviour
    {
        public T GetPanel<T>() where T : Component
        {
            return GetComponentInChildren<T>(includeInactive: true);
        }
    }
}
