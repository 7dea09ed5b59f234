// Stands in for the TNet networking library (binary serialization of call arguments). The game's server
// is not rebuilt. Format: an int is 4 bytes little-endian; an object is a type byte, then its value.
using System.IO;
using UnityEngine;

namespace TNet
{
	public static class Serialization
	{
		enum Tag : byte { Null, Bool, Byte, Int, Float, String, Vector3, Array }

		public static void WriteInt (BinaryWriter bw, int value) { bw.Write(value); }

		public static int ReadInt (BinaryReader reader) { return reader.ReadInt32(); }

		// Writes null, bool, byte, int, float, string, Vector3 or object[] (of these); anything else throws.
		public static void WriteObject (BinaryWriter bw, object obj)
		{
			switch (obj)
			{
				case null: bw.Write((byte)Tag.Null); break;
				case bool b: bw.Write((byte)Tag.Bool); bw.Write(b); break;
				case byte b: bw.Write((byte)Tag.Byte); bw.Write(b); break;
				case int i: bw.Write((byte)Tag.Int); bw.Write(i); break;
				case float f: bw.Write((byte)Tag.Float); bw.Write(f); break;
				case string s: bw.Write((byte)Tag.String); bw.Write(s); break;
				case Vector3 v: bw.Write((byte)Tag.Vector3); bw.Write(v.x); bw.Write(v.y); bw.Write(v.z); break;
				case object[] arr:
					bw.Write((byte)Tag.Array);
					WriteInt(bw, arr.Length);
					foreach (object o in arr) WriteObject(bw, o);
					break;
				default: throw new System.ArgumentException("TNet can't serialize " + obj.GetType());
			}
		}

		public static object ReadObject (BinaryReader reader)
		{
			byte tag = reader.ReadByte();
			switch ((Tag)tag)
			{
				case Tag.Null: return null;
				case Tag.Bool: return reader.ReadBoolean();
				case Tag.Byte: return reader.ReadByte();
				case Tag.Int: return reader.ReadInt32();
				case Tag.Float: return reader.ReadSingle();
				case Tag.String: return reader.ReadString();
				case Tag.Vector3: return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
				case Tag.Array:
					int count = ReadInt(reader);
					Stream s = reader.BaseStream;
					// Every element takes at least one byte, so a count above the bytes left is corrupt.
					if (count < 0 || (s.CanSeek && count > s.Length - s.Position))
						throw new IOException("Invalid array size: " + count);
					object[] arr = new object[count];
					for (int i = 0; i < count; ++i) arr[i] = ReadObject(reader);
					return arr;
				default: throw new IOException("Unknown type tag: " + tag);
			}
		}
	}
}
