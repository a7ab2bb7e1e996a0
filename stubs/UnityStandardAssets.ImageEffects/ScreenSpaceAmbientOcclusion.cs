// Stand-in for the standard assets' ambient occlusion image effect: only its enabled state is used.
namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : UnityEngine.MonoBehaviour { }
}
