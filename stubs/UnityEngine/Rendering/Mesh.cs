// Stand-in for UnityEngine.Mesh (Unity is not rebuilt here): vertices and triangles kept as given.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private int[] m_Triangles = new int[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = (int[])value.Clone(); }
		}

		public void SetVertices(List<Vector3> inVertices)
		{
			m_Vertices = inVertices.ToArray();
		}

		// One sub-mesh only.
		public void SetTriangles(int[] triangles, int submesh)
		{
			m_Triangles = (int[])triangles.Clone();
		}
	}
}
