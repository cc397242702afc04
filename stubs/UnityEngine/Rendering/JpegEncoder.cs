// Stand-in for Unity's JPG encoding (Unity is not rebuilt here): a plain baseline JPEG encoder (YCbCr, no
// subsampling, the example tables of the JPEG standard, Annex K) for Texture2D.EncodeToJPG.
using System;
using System.IO;

namespace UnityEngine
{
	internal static class JpegEncoder
	{
		private static readonly int[] ZigZag =
		{
			0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
			35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
		};

		private static readonly int[] LuminanceQuantization =
		{
			16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
			18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
		};

		private static readonly int[] ChrominanceQuantization =
		{
			17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
			99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
		};

		private static readonly byte[] DcLuminanceBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
		private static readonly byte[] DcChrominanceBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
		private static readonly byte[] DcValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

		private static readonly byte[] AcLuminanceBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
		private static readonly byte[] AcLuminanceValues =
		{
			0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
			0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
			0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
			0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
			0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
			0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
			0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
			0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
			0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
			0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
			0xf9, 0xfa
		};

		private static readonly byte[] AcChrominanceBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
		private static readonly byte[] AcChrominanceValues =
		{
			0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
			0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
			0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
			0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
			0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
			0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
			0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
			0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
			0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
			0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
			0xf9, 0xfa
		};

		private static readonly float[,] Cosines = MakeCosines();

		private static float[,] MakeCosines()
		{
			float[,] c = new float[8, 8];
			for (int u = 0; u < 8; u++)
			{
				for (int x = 0; x < 8; x++)
				{
					c[u, x] = (float)((u == 0 ? Math.Sqrt(0.5) : 1.0) * Math.Cos((2 * x + 1) * u * Math.PI / 16) / 2);
				}
			}
			return c;
		}

		private sealed class Huffman
		{
			public readonly int[] codes = new int[256];
			public readonly int[] sizes = new int[256];
			public readonly byte[] bits;
			public readonly byte[] values;

			public Huffman(byte[] bits, byte[] values)
			{
				this.bits = bits;
				this.values = values;
				int code = 0;
				int k = 0;
				for (int length = 1; length <= 16; length++)
				{
					for (int i = 0; i < bits[length - 1]; i++)
					{
						codes[values[k]] = code;
						sizes[values[k]] = length;
						code++;
						k++;
					}
					code <<= 1;
				}
			}
		}

		private sealed class BitWriter
		{
			private readonly Stream stream;
			private int buffer;
			private int count;

			public BitWriter(Stream stream)
			{
				this.stream = stream;
			}

			public void Write(int value, int length)
			{
				for (int i = length - 1; i >= 0; i--)
				{
					buffer = (buffer << 1) | ((value >> i) & 1);
					count++;
					if (count == 8) Emit();
				}
			}

			private void Emit()
			{
				stream.WriteByte((byte)buffer);
				if (buffer == 0xFF) stream.WriteByte(0);
				buffer = 0;
				count = 0;
			}

			// Pads the last byte with one bits.
			public void Flush()
			{
				while (count != 0) Write(1, 1);
			}
		}

		// Pixels are bottom row first, as in a Texture2D.
		public static byte[] Encode(Color32[] pixels, int width, int height, int quality)
		{
			quality = Math.Max(1, Math.Min(100, quality));
			int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
			int[] luminanceTable = ScaleTable(LuminanceQuantization, scale);
			int[] chrominanceTable = ScaleTable(ChrominanceQuantization, scale);
			Huffman dcLuminance = new Huffman(DcLuminanceBits, DcValues);
			Huffman acLuminance = new Huffman(AcLuminanceBits, AcLuminanceValues);
			Huffman dcChrominance = new Huffman(DcChrominanceBits, DcValues);
			Huffman acChrominance = new Huffman(AcChrominanceBits, AcChrominanceValues);

			using (MemoryStream jpg = new MemoryStream())
			{
				jpg.Write(new byte[] { 0xFF, 0xD8 }, 0, 2);
				WriteSegment(jpg, 0xE0, new byte[] { (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });

				byte[] tables = new byte[2 * 65];
				for (int t = 0; t < 2; t++)
				{
					int[] table = t == 0 ? luminanceTable : chrominanceTable;
					tables[t * 65] = (byte)t;
					for (int k = 0; k < 64; k++) tables[t * 65 + 1 + k] = (byte)table[ZigZag[k]];
				}
				WriteSegment(jpg, 0xDB, tables);

				WriteSegment(jpg, 0xC0, new byte[]
				{
					8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3,
					1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1
				});

				MemoryStream huffmanTables = new MemoryStream();
				WriteHuffmanTable(huffmanTables, 0x00, dcLuminance);
				WriteHuffmanTable(huffmanTables, 0x10, acLuminance);
				WriteHuffmanTable(huffmanTables, 0x01, dcChrominance);
				WriteHuffmanTable(huffmanTables, 0x11, acChrominance);
				WriteSegment(jpg, 0xC4, huffmanTables.ToArray());

				WriteSegment(jpg, 0xDA, new byte[] { 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

				BitWriter writer = new BitWriter(jpg);
				float[] y = new float[64];
				float[] cb = new float[64];
				float[] cr = new float[64];
				int previousY = 0, previousCb = 0, previousCr = 0;
				for (int blockY = 0; blockY < height; blockY += 8)
				{
					for (int blockX = 0; blockX < width; blockX += 8)
					{
						for (int row = 0; row < 8; row++)
						{
							// JPEG rows run top to bottom; edge pixels repeat past the image.
							int sourceRow = height - 1 - Math.Min(blockY + row, height - 1);
							for (int column = 0; column < 8; column++)
							{
								Color32 c = pixels[sourceRow * width + Math.Min(blockX + column, width - 1)];
								int i = row * 8 + column;
								y[i] = 0.299f * c.r + 0.587f * c.g + 0.114f * c.b - 128f;
								cb[i] = -0.168736f * c.r - 0.331264f * c.g + 0.5f * c.b;
								cr[i] = 0.5f * c.r - 0.418688f * c.g - 0.081312f * c.b;
							}
						}
						previousY = EncodeBlock(writer, y, luminanceTable, previousY, dcLuminance, acLuminance);
						previousCb = EncodeBlock(writer, cb, chrominanceTable, previousCb, dcChrominance, acChrominance);
						previousCr = EncodeBlock(writer, cr, chrominanceTable, previousCr, dcChrominance, acChrominance);
					}
				}
				writer.Flush();

				jpg.Write(new byte[] { 0xFF, 0xD9 }, 0, 2);
				return jpg.ToArray();
			}
		}

		private static int[] ScaleTable(int[] baseTable, int scale)
		{
			int[] table = new int[64];
			for (int i = 0; i < 64; i++) table[i] = Math.Max(1, Math.Min(255, (baseTable[i] * scale + 50) / 100));
			return table;
		}

		private static void WriteSegment(Stream stream, byte marker, byte[] data)
		{
			int length = data.Length + 2;
			stream.Write(new byte[] { 0xFF, marker, (byte)(length >> 8), (byte)length }, 0, 4);
			stream.Write(data, 0, data.Length);
		}

		private static void WriteHuffmanTable(Stream stream, byte classAndId, Huffman table)
		{
			stream.WriteByte(classAndId);
			stream.Write(table.bits, 0, 16);
			stream.Write(table.values, 0, table.values.Length);
		}

		// Returns the block's DC value, which the next block of the component is coded against.
		private static int EncodeBlock(BitWriter writer, float[] samples, int[] quantization, int previousDc, Huffman dc, Huffman ac)
		{
			float[] rows = new float[64];
			for (int row = 0; row < 8; row++)
			{
				for (int u = 0; u < 8; u++)
				{
					float sum = 0f;
					for (int x = 0; x < 8; x++) sum += Cosines[u, x] * samples[row * 8 + x];
					rows[row * 8 + u] = sum;
				}
			}
			int[] coefficients = new int[64];
			for (int u = 0; u < 8; u++)
			{
				for (int v = 0; v < 8; v++)
				{
					float sum = 0f;
					for (int row = 0; row < 8; row++) sum += Cosines[v, row] * rows[row * 8 + u];
					int natural = v * 8 + u;
					coefficients[natural] = (int)Math.Round(sum / quantization[natural]);
				}
			}

			int dcValue = coefficients[0];
			WriteValue(writer, dc, 0, dcValue - previousDc);

			int zeros = 0;
			for (int k = 1; k < 64; k++)
			{
				int value = coefficients[ZigZag[k]];
				if (value == 0)
				{
					zeros++;
					continue;
				}
				while (zeros >= 16)
				{
					writer.Write(ac.codes[0xF0], ac.sizes[0xF0]);
					zeros -= 16;
				}
				WriteValue(writer, ac, zeros, value);
				zeros = 0;
			}
			if (zeros > 0) writer.Write(ac.codes[0x00], ac.sizes[0x00]);
			return dcValue;
		}

		// The run of zeros before it and the size of the value as one symbol, then the value's bits.
		private static void WriteValue(BitWriter writer, Huffman table, int run, int value)
		{
			int magnitude = Math.Abs(value);
			int size = 0;
			while (magnitude > 0)
			{
				size++;
				magnitude >>= 1;
			}
			int symbol = (run << 4) | size;
			writer.Write(table.codes[symbol], table.sizes[symbol]);
			if (size > 0) writer.Write(value < 0 ? value - 1 : value, size);
		}
	}
}
