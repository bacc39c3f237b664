using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// A long kept XOR-encoded in memory, so the plain value never sits in a field.
	/// </summary>
	[System.Serializable]
	public class EncedLong
	{
		private static readonly System.Random keySource = new System.Random();

		[SerializeField]
		private long _key;
		[SerializeField]
		private long _value;

		public EncedLong(long value)
		{
			this._key = ((long)keySource.Next() << 32) ^ keySource.Next();
			this.write(value);
		}

		public long read()
		{
			return this._value ^ this._key;
		}

		private void write(long value)
		{
			this._value = value ^ this._key;
		}

		public void add(long value)
		{
			this.write(this.read() + value);
		}

		public void sub(long value)
		{
			this.write(this.read() - value);
		}
	}
}
