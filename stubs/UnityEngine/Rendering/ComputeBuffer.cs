// Stand-in for UnityEngine.ComputeBuffer (Unity is not rebuilt here): keeps the data set on it in memory.
using System;

namespace UnityEngine
{
	public sealed class ComputeBuffer : IDisposable
	{
		private Array data;

		public ComputeBuffer(int count, int stride)
		{
			this.count = count;
			this.stride = stride;
		}

		public int count { get; private set; }
		public int stride { get; private set; }

		public void SetData(Array data)
		{
			this.data = (Array)data.Clone();
		}

		// Copies back as many elements as both hold.
		public void GetData(Array data)
		{
			if (this.data == null) return;
			Array.Copy(this.data, data, Math.Min(this.data.Length, data.Length));
		}

		public void Release()
		{
			data = null;
		}

		public void Dispose()
		{
			Release();
		}
	}
}
