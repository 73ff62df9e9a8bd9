// Stand-in for the Unity engine's SystemInfo: the device stand-in supports every render texture format.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}
}
