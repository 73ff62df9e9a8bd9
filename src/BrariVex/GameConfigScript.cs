using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Marker component of the scene object "GameConfig", which GameApp.Init picks up.
    /// </summary>
    public class GameConfigScript : MonoBehaviour
    {
    }
}
