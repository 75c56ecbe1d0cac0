// Stand-in for the legacy networking's wire format: the messages peers exchange and their compact binary encoding.
using System;
using System.Buffers.Binary;
using System.IO;

namespace UnityEngine
{
	internal enum Kind : byte { Welcome, Full, Close, Rpc, Instantiate, Destroy, DestroyPlayer, RemoveView, RemovePlayer, State }

	internal sealed class Msg
	{
		internal Kind kind;
		internal int player;          // Welcome: the client's number; Rpc, Instantiate: the sender; DestroyPlayer, RemovePlayer: whose
		internal NetworkViewID view;  // Rpc, State, Destroy, RemoveView; Instantiate: its first view (what RemoveRPCs drops it by)
		internal string name;         // Rpc: the method; Instantiate: the prefab
		internal int mode = -1;       // Rpc: an RPCMode, or -1 for one player (target)
		internal int target;
		internal double time;         // Rpc: the sender's Network.time when sent
		internal object[] args;       // Rpc; State: the observed state
		internal Vector3 pos;
		internal Quaternion rot;
		internal NetworkViewID[] ids;
	}

	// A frame: 4-byte length, kind, fields. Values carry a type code (arrays: 8 + element type), then their bytes.
	internal static class Wire
	{
		static readonly Type[] _types = { typeof(int), typeof(float), typeof(bool), typeof(string), typeof(Vector3), typeof(Quaternion), typeof(NetworkViewID), typeof(NetworkPlayer) };
		const byte ArrayCode = 8;

		internal static byte[] Encode(Msg m)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write(0);
			w.Write((byte)m.kind);
			switch (m.kind)
			{
				case Kind.Welcome: case Kind.DestroyPlayer: case Kind.RemovePlayer: w.Write(m.player); break;
				case Kind.Destroy: case Kind.RemoveView: Raw(w, m.view, typeof(NetworkViewID)); break;
				case Kind.Rpc: case Kind.State:
					Raw(w, m.view, typeof(NetworkViewID));
					w.Write(m.name);
					w.Write((sbyte)m.mode);
					w.Write(m.target);
					w.Write(m.player);
					w.Write(m.time);
					w.Write((byte)m.args.Length);
					foreach (object a in m.args) Value(w, a);
					break;
				case Kind.Instantiate:
					w.Write(m.name);
					w.Write(m.player);
					Raw(w, m.pos, typeof(Vector3));
					Raw(w, m.rot, typeof(Quaternion));
					Raw(w, m.ids, typeof(NetworkViewID[]));
					break;
			}
			w.Flush();
			byte[] frame = ms.ToArray();
			BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
			return frame;
		}

		// A frame's body (without its length).
		internal static Msg Decode(byte[] body)
		{
			var r = new BinaryReader(new MemoryStream(body));
			var m = new Msg { kind = (Kind)r.ReadByte() };
			switch (m.kind)
			{
				case Kind.Welcome: case Kind.DestroyPlayer: case Kind.RemovePlayer: m.player = r.ReadInt32(); break;
				case Kind.Destroy: case Kind.RemoveView: m.view = (NetworkViewID)Read(r, typeof(NetworkViewID)); break;
				case Kind.Rpc: case Kind.State:
					m.view = (NetworkViewID)Read(r, typeof(NetworkViewID));
					m.name = r.ReadString();
					m.mode = r.ReadSByte();
					m.target = r.ReadInt32();
					m.player = r.ReadInt32();
					m.time = r.ReadDouble();
					m.args = new object[r.ReadByte()];
					for (int i = 0; i < m.args.Length; i++) m.args[i] = Read(r, ReadType(r));
					break;
				case Kind.Instantiate:
					m.name = r.ReadString();
					m.player = r.ReadInt32();
					m.pos = (Vector3)Read(r, typeof(Vector3));
					m.rot = (Quaternion)Read(r, typeof(Quaternion));
					m.ids = (NetworkViewID[])Read(r, typeof(NetworkViewID[]));
					m.view = m.ids.Length > 0 ? m.ids[0] : NetworkViewID.unassigned;
					break;
			}
			return m;
		}

		static void Value(BinaryWriter w, object v)
		{
			if (v == null) throw new ArgumentException("an RPC argument is null");
			WriteType(w, v.GetType());
			Raw(w, v, v.GetType());
		}

		static void WriteType(BinaryWriter w, Type t)
		{
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				w.Write(ArrayCode);
				WriteType(w, t.GetElementType());
				return;
			}
			int code = Array.IndexOf(_types, t);
			if (code < 0) throw new ArgumentException("an RPC argument of type " + t.Name + " can't be sent");
			w.Write((byte)code);
		}

		static Type ReadType(BinaryReader r)
		{
			byte code = r.ReadByte();
			return code == ArrayCode ? ReadType(r).MakeArrayType() : _types[code];
		}

		// Bytes of a value of type t; a null string goes as "", a null array as length -1.
		static void Raw(BinaryWriter w, object v, Type t)
		{
			if (t == typeof(string)) { w.Write((string)v ?? string.Empty); return; }
			if (t.IsArray)
			{
				var a = (Array)v;
				w.Write(a == null ? -1 : a.Length);
				if (a != null)
					foreach (object e in a) Raw(w, e, t.GetElementType());
				return;
			}
			switch (v)
			{
				case int i: w.Write(i); break;
				case float f: w.Write(f); break;
				case bool b: w.Write(b); break;
				case Vector3 p: w.Write(p.x); w.Write(p.y); w.Write(p.z); break;
				case Quaternion q: w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
				case NetworkViewID id: w.Write(id.id); w.Write(id.ownerIndex); w.Write(id.scene); break;
				case NetworkPlayer p: w.Write(p.index); break;
			}
		}

		static object Read(BinaryReader r, Type t)
		{
			if (t == typeof(int)) return r.ReadInt32();
			if (t == typeof(float)) return r.ReadSingle();
			if (t == typeof(bool)) return r.ReadBoolean();
			if (t == typeof(string)) return r.ReadString();
			if (t == typeof(Vector3)) return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			if (t == typeof(Quaternion)) return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			if (t == typeof(NetworkViewID)) return new NetworkViewID(r.ReadInt32(), r.ReadInt32(), r.ReadBoolean());
			if (t == typeof(NetworkPlayer)) return new NetworkPlayer(r.ReadInt32());
			int n = r.ReadInt32();
			if (n < 0) return null;
			Array a = Array.CreateInstance(t.GetElementType(), n);
			for (int i = 0; i < n; i++) a.SetValue(Read(r, t.GetElementType()), i);
			return a;
		}
	}
}
