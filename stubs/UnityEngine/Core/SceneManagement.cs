// Stand-in for UnityEngine.SceneManagement (Unity is not rebuilt here): the one running scene.
// Objects in the running world belong to it; prefab assets and destroyed objects have no valid scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly int handle;

		internal Scene(int handle)
		{
			this.handle = handle;
		}

		public bool IsValid() => handle != 0;

		public string name => handle != 0 ? SceneManager.activeSceneName : null;

		public int rootCount => GetRootGameObjects().Length;

		// The live objects without a parent, in the order they were made (instance ids count down).
		public GameObject[] GetRootGameObjects() => handle == 0 ? new GameObject[0] : Object.registry
			.Where(e => e.Value is GameObject g && g.IsAlive && !g.isAsset && g.transform.parent == null)
			.OrderByDescending(e => e.Key).Select(e => (GameObject)e.Value).ToArray();

		public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
		public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
		public override bool Equals(object other) => other is Scene s && s.handle == handle;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		internal static string activeSceneName = "Main";

		public static Scene GetActiveScene() => new Scene(1);
	}
}
