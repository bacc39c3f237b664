using UnityEngine;
using SyvoNo.Triglav.Utility;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// One stats parameter: a base value plus its additions (the total), and a charge (0..1) that
	/// says how much of the total is filled, as vitality's life or special's gauge.
	/// Every value is kept encoded in memory.
	/// </summary>
	[System.Serializable]
	public class FloatParameterSet
	{
		/// <summary>
		/// The charge, 0..1 (starts full).
		/// </summary>
		public EncedFloat charge;
		/// <summary>
		/// The total never goes below this (0 unless written).
		/// </summary>
		public EncedFloat totalLowerLimit;
		/// <summary>
		/// The owner's experience and kill counters, for additions that grow with them.
		/// </summary>
		public EncedLong expInst;
		public EncedLong killInst;

		[SerializeField]
		private EncedFloat _base;
		[SerializeField]
		private EncedFloat _baseAdd;
		[SerializeField]
		private EncedFloat _baseAddRandom;
		[SerializeField]
		private EncedFloat _chargedZeroCharge;

		public FloatParameterSet(float baseValue)
		{
			this._base = new EncedFloat(baseValue);
			this._baseAdd = new EncedFloat(0f);
			this._baseAddRandom = new EncedFloat(0f);
			this.charge = new EncedFloat(1f);
			this.totalLowerLimit = new EncedFloat(0f);
			this._chargedZeroCharge = new EncedFloat(0f);
		}

		/// <summary>
		/// Adds to the base for good (as a lasting buff does).
		/// </summary>
		public void addBaseAdd(float value)
		{
			this._baseAdd.write(this._baseAdd.read() + value);
		}

		/// <summary>
		/// Widens the random part: each mathTotal adds Random.Range(0, this).
		/// </summary>
		public void addBaseAddRandom(float value)
		{
			this._baseAddRandom.write(this._baseAddRandom.read() + value);
		}

		/// <summary>
		/// Base plus additions plus a roll of the random part, never below totalLowerLimit.
		/// </summary>
		public float mathTotal()
		{
			float random = this._baseAddRandom.read();
			float total = this.mathTotalNoLimit();
			if (random != 0f)
			{
				total += Random.Range(0f, random);
			}
			return this.limit(total);
		}

		/// <summary>
		/// The total without the random part.
		/// </summary>
		public float mathTotalLow()
		{
			return this.limit(this.mathTotalNoLimit());
		}

		/// <summary>
		/// The total with the whole random part.
		/// </summary>
		public float mathTotalHigh()
		{
			return this.limit(this.mathTotalNoLimit() + this._baseAddRandom.read());
		}

		/// <summary>
		/// The charge 0..1; while the total is 0 the charge set by setChargedZeroCharge (0 unless set).
		/// </summary>
		public float getCharge()
		{
			return this.chargeOf(this.mathTotal());
		}

		/// <summary>
		/// The filled part of the total: charge times total.
		/// </summary>
		public float getCharged()
		{
			float total = this.mathTotal();
			return this.chargeOf(total) * total;
		}

		/// <summary>
		/// Changes the charge by a fraction of the total, clamped to 0..1.
		/// </summary>
		public void diffCharge(float value)
		{
			this.charge.write(Mathf.Clamp01(this.charge.read() + value));
		}

		/// <summary>
		/// Changes the charge by an amount in the total's units (e.g. damage to vitality), clamped to
		/// 0..1. Nothing changes while the total is 0.
		/// </summary>
		public void diffCharged(float value)
		{
			float total = this.mathTotal();
			if (total != 0f)
			{
				this.diffCharge(value / total);
			}
		}

		/// <summary>
		/// The charge to report while the total is 0.
		/// </summary>
		public void setChargedZeroCharge(float value)
		{
			this._chargedZeroCharge.write(value);
		}

		private float mathTotalNoLimit()
		{
			return this._base.read() + this._baseAdd.read();
		}

		private float chargeOf(float total)
		{
			return total == 0f ? this._chargedZeroCharge.read() : this.charge.read();
		}

		private float limit(float total)
		{
			return Mathf.Max(total, this.totalLowerLimit.read());
		}
	}
}
