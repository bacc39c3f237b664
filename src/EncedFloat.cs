using System;
using UnityEngine;

namespace SyvoNo.Triglav.Utility
{
	/// <summary>
	/// A float kept in memory as its bits XOR a per-instance key.
	/// </summary>
	[Serializable]
	public class EncedFloat
	{
		private static readonly System.Random keySource = new System.Random();

		[SerializeField]
		private int _key;
		[SerializeField]
		private int _value;

		public EncedFloat(float value)
		{
			this._key = keySource.Next() ^ (keySource.Next() << 1);
			this.write(value);
		}

		public float read()
		{
			return BitConverter.Int32BitsToSingle(this._value ^ this._key);
		}

		public void write(float value)
		{
			this._value = BitConverter.SingleToInt32Bits(value) ^ this._key;
		}
	}
}
