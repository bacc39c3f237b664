using System;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// Kind of an item, one bit each; NoStorage is an extra bit that keeps the item out of the storage.
	/// </summary>
	[Flags]
	public enum ItemType
	{
		Other = 1 << 0,
		Reserved = 1 << 1,
		Potion = 1 << 2,
		Puppet = 1 << 3,
		Ring = 1 << 4,
		Armor = 1 << 5,
		Helm = 1 << 6,
		Gloves = 1 << 7,
		Boots = 1 << 8,
		Sword = 1 << 9,
		Shield = 1 << 10,
		Axe = 1 << 11,
		Mantle = 1 << 12,
		Dagger = 1 << 13,
		Nosave = 1 << 14,
		Freshy = 1 << 15,
		NoStorage = 1 << 16,
	}

	/// <summary>
	/// Colour quality of an item; Default lets the id prefix decide ("x" rare, "z" artifact).
	/// </summary>
	public enum ItemQuality
	{
		Default,
		Normal,
		Rare,
		Artifact,
	}

	/// <summary>
	/// How a parameter compares with the base item's.
	/// </summary>
	public enum ItemParameterQuality
	{
		Normal,
		Lesser,
		Greater,
	}

	/// <summary>
	/// Who asked the item info panel to open.
	/// </summary>
	public enum ItemInfoRequestOwer
	{
		Inventory,
		Trade,
		TreasuryBox,
		Shop,
		Storage,
		ToStorage,
	}
}
