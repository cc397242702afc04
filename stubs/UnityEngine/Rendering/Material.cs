// Stand-in for UnityEngine.Material (Unity is not rebuilt here): keeps every property set on it so it can be read
// back; nothing is drawn. Properties are keyed by Shader.PropertyToID, so a name and its id reach the same value.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Nothing here consults the shader, so HasProperty is true only after a value has been set,
	/// unlike Unity, where it reports whether the material's shader declares the property, whether
	/// or not a value was set.
	/// </summary>
	public class Material : Object
	{
		private readonly Dictionary<int, object> properties = new Dictionary<int, object>();
		private readonly Dictionary<int, Vector2> textureOffsets = new Dictionary<int, Vector2>();
		private readonly Dictionary<int, Vector2> textureScales = new Dictionary<int, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			foreach (KeyValuePair<int, object> property in source.properties)
			{
				properties[property.Key] = property.Value is System.Array array ? array.Clone() : property.Value;
			}
			textureOffsets = new Dictionary<int, Vector2>(source.textureOffsets);
			textureScales = new Dictionary<int, Vector2>(source.textureScales);
		}

		public Shader shader { get; set; }

		// True once a value has been set for the property.
		public bool HasProperty(int nameID) { return properties.ContainsKey(nameID); }
		public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }

		private void Set(int nameID, object value) { properties[nameID] = value; }

		private T Get<T>(int nameID)
		{
			return properties.TryGetValue(nameID, out object value) && value is T typed ? typed : default(T);
		}

		// Unity keeps ints as floats.
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { Set(nameID, value); }
		public void SetInt(string name, int value) { SetInt(Shader.PropertyToID(name), value); }
		public void SetInt(int nameID, int value) { Set(nameID, (float)value); }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { Set(nameID, (Vector4)value); }
		public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
		public void SetVector(int nameID, Vector4 value) { Set(nameID, value); }
		public void SetMatrix(string name, Matrix4x4 value) { SetMatrix(Shader.PropertyToID(name), value); }
		public void SetMatrix(int nameID, Matrix4x4 value) { Set(nameID, value); }
		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { Set(nameID, value); }
		public void SetBuffer(string name, ComputeBuffer value) { SetBuffer(Shader.PropertyToID(name), value); }
		public void SetBuffer(int nameID, ComputeBuffer value) { Set(nameID, value); }
		public void SetConstantBuffer(string name, ComputeBuffer value, int offset, int size) { SetConstantBuffer(Shader.PropertyToID(name), value, offset, size); }
		/// <summary>
		/// This stub ignores offset and size and stores the whole buffer, whereas Unity binds only
		/// that range of the buffer to the property.
		/// </summary>
		public void SetConstantBuffer(int nameID, ComputeBuffer value, int offset, int size) { Set(nameID, value); }

		public void SetFloatArray(string name, List<float> values) { SetFloatArray(Shader.PropertyToID(name), values.ToArray()); }
		public void SetFloatArray(int nameID, List<float> values) { SetFloatArray(nameID, values.ToArray()); }
		public void SetFloatArray(string name, float[] values) { SetFloatArray(Shader.PropertyToID(name), values); }
		public void SetFloatArray(int nameID, float[] values) { Set(nameID, (float[])values.Clone()); }
		public void SetColorArray(string name, List<Color> values) { SetColorArray(Shader.PropertyToID(name), values.ToArray()); }
		public void SetColorArray(int nameID, List<Color> values) { SetColorArray(nameID, values.ToArray()); }
		public void SetColorArray(string name, Color[] values) { SetColorArray(Shader.PropertyToID(name), values); }
		public void SetColorArray(int nameID, Color[] values) { Set(nameID, (Color[])values.Clone()); }
		public void SetVectorArray(string name, List<Vector4> values) { SetVectorArray(Shader.PropertyToID(name), values.ToArray()); }
		public void SetVectorArray(int nameID, List<Vector4> values) { SetVectorArray(nameID, values.ToArray()); }
		public void SetVectorArray(string name, Vector4[] values) { SetVectorArray(Shader.PropertyToID(name), values); }
		public void SetVectorArray(int nameID, Vector4[] values) { Set(nameID, (Vector4[])values.Clone()); }
		public void SetMatrixArray(string name, List<Matrix4x4> values) { SetMatrixArray(Shader.PropertyToID(name), values.ToArray()); }
		public void SetMatrixArray(int nameID, List<Matrix4x4> values) { SetMatrixArray(nameID, values.ToArray()); }
		public void SetMatrixArray(string name, Matrix4x4[] values) { SetMatrixArray(Shader.PropertyToID(name), values); }
		public void SetMatrixArray(int nameID, Matrix4x4[] values) { Set(nameID, (Matrix4x4[])values.Clone()); }

		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return Get<float>(nameID); }
		public int GetInt(string name) { return GetInt(Shader.PropertyToID(name)); }
		public int GetInt(int nameID) { return (int)GetFloat(nameID); }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return (Color)Get<Vector4>(nameID); }
		public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
		public Vector4 GetVector(int nameID) { return Get<Vector4>(nameID); }
		public Matrix4x4 GetMatrix(string name) { return GetMatrix(Shader.PropertyToID(name)); }
		public Matrix4x4 GetMatrix(int nameID) { return Get<Matrix4x4>(nameID); }
		public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
		public Texture GetTexture(int nameID) { return Get<Texture>(nameID); }

		public float[] GetFloatArray(string name) { return GetFloatArray(Shader.PropertyToID(name)); }
		public float[] GetFloatArray(int nameID) { return (float[])Get<float[]>(nameID)?.Clone(); }
		public Color[] GetColorArray(string name) { return GetColorArray(Shader.PropertyToID(name)); }
		public Color[] GetColorArray(int nameID) { return (Color[])Get<Color[]>(nameID)?.Clone(); }
		public Vector4[] GetVectorArray(string name) { return GetVectorArray(Shader.PropertyToID(name)); }
		public Vector4[] GetVectorArray(int nameID) { return (Vector4[])Get<Vector4[]>(nameID)?.Clone(); }
		public Matrix4x4[] GetMatrixArray(string name) { return GetMatrixArray(Shader.PropertyToID(name)); }
		public Matrix4x4[] GetMatrixArray(int nameID) { return (Matrix4x4[])Get<Matrix4x4[]>(nameID)?.Clone(); }

		// Fills the list with the stored values (empty when none are set).
		public void GetFloatArray(string name, List<float> values) { GetFloatArray(Shader.PropertyToID(name), values); }
		public void GetFloatArray(int nameID, List<float> values) { Fill(values, Get<float[]>(nameID)); }
		public void GetColorArray(string name, List<Color> values) { GetColorArray(Shader.PropertyToID(name), values); }
		public void GetColorArray(int nameID, List<Color> values) { Fill(values, Get<Color[]>(nameID)); }
		public void GetVectorArray(string name, List<Vector4> values) { GetVectorArray(Shader.PropertyToID(name), values); }
		public void GetVectorArray(int nameID, List<Vector4> values) { Fill(values, Get<Vector4[]>(nameID)); }
		public void GetMatrixArray(string name, List<Matrix4x4> values) { GetMatrixArray(Shader.PropertyToID(name), values); }
		public void GetMatrixArray(int nameID, List<Matrix4x4> values) { Fill(values, Get<Matrix4x4[]>(nameID)); }

		private static void Fill<T>(List<T> values, T[] stored)
		{
			values.Clear();
			if (stored != null) values.AddRange(stored);
		}

		// A texture's offset defaults to zero and its scale to one.
		public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
		/// <summary>
		/// This stub keeps offset and scale in their own tables, so they never show up in the
		/// texture's _ST vector property, unlike Unity, where setting them changes that vector.
		/// </summary>
		public void SetTextureOffset(int nameID, Vector2 value) { textureOffsets[nameID] = value; }
		public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
		public void SetTextureScale(int nameID, Vector2 value) { textureScales[nameID] = value; }
		public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
		public Vector2 GetTextureOffset(int nameID) { return textureOffsets.TryGetValue(nameID, out Vector2 value) ? value : Vector2.zero; }
		public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
		public Vector2 GetTextureScale(int nameID) { return textureScales.TryGetValue(nameID, out Vector2 value) ? value : Vector2.one; }
	}
}
