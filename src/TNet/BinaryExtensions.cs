/*
 * Writes and reads count-prefixed object arrays through Serialization, handing back arrays from a
 * shared per-length cache. Every array returned by ReadArray or CombineArrays is reused by the
 * next call that asks for the same length, so callers must finish with it first.
 */
using System.Collections.Generic;

namespace TNet
{
	public static class BinaryExtensions
	{
		static Dictionary<byte, object[]> mTemp = new Dictionary<byte, object[]>();

		static object[] GetTempBuffer (int count)
		{
			object[] arr;

			// The key is the count cast to byte, so lengths 3 and 259 share a slot; the length
			// check replaces a mismatched array.
			if (!mTemp.TryGetValue((byte)count, out arr) || arr.Length != count)
			{
				arr = new object[count];
				mTemp[(byte)count] = arr;
			}
			return arr;
		}

		static int ReadCount (System.IO.BinaryReader reader)
		{
			int size = Serialization.ReadInt(reader);
			System.IO.Stream s = reader.BaseStream;

			// Rejects negative counts and, on seekable streams, counts larger than the bytes left.
			if (size < 0 || (s.CanSeek && size > s.Length - s.Position))
				throw new System.IO.IOException("Invalid array size: " + size);
			return size;
		}

		public static void WriteArray(this System.IO.BinaryWriter bw, params object[] objs) {
			Serialization.WriteInt(bw, objs.Length);
			if (objs.Length == 0)
			{
				return;
			}
			for (int i = 0, imax = objs.Length; i < imax; ++i)
			{
				Serialization.WriteObject(bw, objs[i]);
			}
		}

		public static object[] ReadArray (this System.IO.BinaryReader reader)
		{
			int size = ReadCount(reader);
			if (size == 0)
			{
				// An empty array reads back as null, not as a zero-length array.
				return null;
			}
			object[] arr = GetTempBuffer(size);

			for (int i = 0; i < size; ++i)
			{
				arr[i] = Serialization.ReadObject(reader);
			}
			return arr;
		}

		/// <summary>
		/// Read the array of objects into an external array.
		/// </summary>
		public static object[] ReadArray (this System.IO.BinaryReader reader, object obj)
		{
			// One extra slot holds obj at index 0, ahead of the values read.
			int size = ReadCount(reader) + 1;
			object[] arr = GetTempBuffer(size);
			
			arr[0] = obj;

			for (int i = 1; i < size; ++i)
			{
				arr[i] = Serialization.ReadObject(reader);
			}
			return arr;
		}

		public static object[] CombineArrays (object obj, params object[] objs)
		{
			int size = objs.Length;
			object[] arr = GetTempBuffer(size + 1);

			arr[0] = obj;
			for (int i = 0; i < size; ++i) arr[i + 1] = objs[i];
			return arr;
		}
	}
}
