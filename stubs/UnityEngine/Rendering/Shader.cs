// Stand-in for UnityEngine.Shader (Unity is not rebuilt here): a name, and stable ids for property names.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		// The same name always gives the same id within the process.
		public static int PropertyToID(string name)
		{
			lock (propertyIds)
			{
				if (!propertyIds.TryGetValue(name, out int id))
				{
					id = propertyIds.Count + 1;
					propertyIds[name] = id;
				}
				return id;
			}
		}

		// There is no shader source here: any name finds a shader of that name.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (shaders)
			{
				if (!shaders.TryGetValue(name, out Shader shader) || shader == null)
				{
					shader = new Shader();
					shader.name = name;
					shaders[name] = shader;
				}
				return shader;
			}
		}
	}
}
