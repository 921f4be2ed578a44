/*
 * Stores an int alongside its four low-to-high bytes and a copy of those bytes ANDed with a
 * per-instance random mask. The setter writes all three and IsValid compares them. When they
 * disagree, the getter rebuilds the int from the byte copy. Save and Load keep it in PlayerPrefs
 * as a nine-byte record through ProtectedTools: a fresh random mask, the four value bytes, then
 * the four masked bytes. Every operator reads through Value.
 */
using System;
using UnityEngine;

namespace ProtectedSystem
{
	/// <summary>
	/// Holds an int with a byte copy and a masked copy; reads compare the three to detect edits made
	/// outside the setter.
	/// </summary>
	public class ProtectedParameter:IProtectedPrefs
	{
		private int _value;
		private readonly byte[] _bValue=new byte[4];
		private readonly bool _range;
		private readonly int _min, _max;
		private byte _control;
		private readonly byte[] _bValueControl= new byte[4];

		public ProtectedParameter()
		{
			_range=false;
		}

		/// <summary>
		/// Bounds are inclusive. With min 0 and max 10, setting 15 stores 10 and setting -3 stores
		/// 0.
		/// </summary>
		public ProtectedParameter(int min, int max)
		{
			_range=true;
			_min=min;
			_max=max;
		}

		public void Init()
		{
			// Integer Random.Range excludes the upper bound, so the mask is 0..254. A zero mask
			// makes every masked byte zero, so only the int and byte copies are compared.
			_control=(byte)UnityEngine.Random.Range(0, 255);
		}

		public int Value
		{
			get
			{
				if (!IsValid)
				{
					_value=_bValue[0]+(_bValue[1]<<8)+(_bValue[2] <<16)+(_bValue[3]<<24);
				}
				return _value;
			}
			set
			{
				if (_range)
				{
					if (value<_min) value=_min;
					if (value>_max) value=_max;
				}
				// Sets up the mask lazily if Init was never called, and rolls it again whenever it
				// is zero.
				if (_control==0) Init();
				_value=value;
				_bValue[0]=(byte)(_value);
				_bValue[1]=(byte)(_value>>8);
				_bValue[2]=(byte)(_value>>16);
				_bValue[3]=(byte)(_value>>24);
				_bValueControl[0]=(byte) (_bValue[0]&_control);
				_bValueControl[1]=(byte) (_bValue[1]&_control);
				_bValueControl[2]=(byte) (_bValue[2]&_control);
				_bValueControl[3]=(byte) (_bValue[3]&_control);
			}
		}

		public bool IsValid
		{
			get
			{
				if (_value!=_bValue[0]+(_bValue[1]<<8)+(_bValue[2] <<16)+(_bValue[3]<<24) ||
					_bValueControl[0]!=(byte) (_bValue[0]&_control) ||
					_bValueControl[1]!=(byte) (_bValue[1]&_control) ||
					_bValueControl[2]!=(byte) (_bValue[2]&_control) ||
					_bValueControl[3]!=(byte) (_bValue[3]&_control) )
				{
					Debug.LogWarning("Parameter Cheat");
					return false;
				}
				return true;
			}
		}

		public string GetEncryptionValue()
		{
			var key=new byte[9];
			int value=Value;
			// Each save picks a new mask, so the same value gives different stored strings.
			key[0]=(byte)UnityEngine.Random.Range(0, 255);
			key[1]=(byte)value;
			key[2]=(byte)(value>>8);
			key[3]=(byte)(value>>16);
			key[4]=(byte)(value>>24);
			key[5]=(byte)(key[1]&key[0]);
			key[6]=(byte)(key[2]&key[0]);
			key[7]=(byte)(key[3]&key[0]);
			key[8]=(byte)(key[4]&key[0]);
			return ProtectedTools.EncryptString(key);			
		}

		public void SetEncryptionValue(string value)
		{
			// Empty, too-short or mismatched records are ignored, and the current value stays.
			if (string.IsNullOrEmpty(value)) return;
			var key=ProtectedTools.DencryptString(value);
			if (key.Length<9) return;

			int decoded=key[1]+(key[2]<<8)+(key[3]<<16)+(key[4]<<24);
			if ((key[1]&key[0])!=key[5] ||
				(key[2]&key[0])!=key[6] ||
				(key[3]&key[0])!=key[7] ||
				(key[4]&key[0])!=key[8]) return;

			// Goes through the setter, so the range clamp applies and the copies are rebuilt with
			// this instance's mask.
			Value=decoded;
		}

		public void Load(string key)
		{
			SetEncryptionValue(PlayerPrefs.GetString(key));
		}

		public void Save(string key)
		{
			PlayerPrefs.SetString(key, GetEncryptionValue());
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public static bool operator >(int c1, ProtectedParameter c2)
		{
			return c1>c2.Value;
		}

		public static bool operator <(int c1, ProtectedParameter c2)
		{
			return c1<c2.Value;
		}

		public static bool operator >=(int c1, ProtectedParameter c2)
		{
			return c1>=c2.Value;
		}

		public static bool operator <=(int c1, ProtectedParameter c2)
		{
			return c1<=c2.Value;
		}

		public static bool operator ==(int c1, ProtectedParameter c2)
		{
			return c1==c2.Value;
		}

		public static bool operator ==(ProtectedParameter c2, int c1)
		{
			return c1==c2.Value;
		}

		public static bool operator >(ProtectedParameter c1, int c2)
		{
			return c1.Value>c2;
		}

		public static bool operator <(ProtectedParameter c1, int c2)
		{
			return c1.Value<c2;
		}

		public static bool operator >=(ProtectedParameter c1, int c2)
		{
			return c1.Value>=c2;
		}

		public static bool operator <=(ProtectedParameter c1, int c2)
		{
			return c1.Value<=c2;
		}

		public static bool operator !=(ProtectedParameter c2, int c1)
		{
			return !(c2==c1);
		}

		public static bool operator !=(int c1, ProtectedParameter c2)
		{
			return !(c1==c2.Value);
		}

		/// <summary>
		/// Changes the instance in place and returns it. At the upper bound the value stays put, so
		/// max 10 at 10 remains 10.
		/// </summary>
		public static ProtectedParameter operator ++(ProtectedParameter c)
		{
			c.Value++;
			return c;
		}

		public static ProtectedParameter operator --(ProtectedParameter c)
		{
			c.Value--;
			return c;
		}

		/// <summary>
		/// Returns a plain int and leaves the parameter unchanged.
		/// </summary>
		public static int operator +(ProtectedParameter c, int v)
		{
			return c.Value+v;
		}

		public static int operator -(ProtectedParameter c, int v)
		{
			return c.Value-v;
		}
		
		public static int operator +(int v, ProtectedParameter c)
		{
			return c.Value+v;
		}

		public static int operator -(int v, ProtectedParameter c)
		{
			return v-c.Value;
		}
		
	}
}
