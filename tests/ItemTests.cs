/*
 * Drives item flows end to end through the built game and UI scenes: buying from a shop, moving
 * items between a storage chest and the inventory, taking a treasure box item, selling, reordering
 * and removing slots, and the data-set sorting and JSON these rely on. Each test builds a player
 * with Game or Scene.Game, spawns a shopper, chest or box, then acts only through button onClick
 * handlers and slot clicks. It checks the item info panel, the shop or storage list, the inventory
 * slots, the saved storage and the player's record. Most tests end by asserting that
 * EngineHost.exceptions stayed empty.
 */
using System.Collections.Generic;
using System.Linq;
using SyvoNo.Triglav;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ItemTests : SceneTest
	{
		/// <summary>The entries a shop or storage list shows: the template's live, active siblings.</summary>
		static List<GameObject> Listed(GameObject template) { return template.transform.parent.Cast<Transform>().Select(t => t.gameObject).Where(g => g != template && g && g.activeSelf).ToList(); }
		static Text Txt(GameObject g, string name) { return g.GetComponentsInChildren<Text>(true).First(t => t.name == name); }
		static string[] Names(GameObject template) { return Listed(template).Select(g => Txt(g, "name").text).ToArray(); }
		static void Touch(GameObject item) { item.GetComponent<Button>().onClick.Invoke(); }
		/// <summary>The listed items in order, each touched to show it in the item info panel (the last stays shown).</summary>
		static string[] Ids(Ui ui, GameObject template) { return Listed(template).Select(g => { Touch(g); return ui.itemInfo.itemID; }).ToArray(); }
		static Text Param(GameObject row) { return Txt(row, "param"); }
		static void Click(Ui ui, string name) { ui.button(ui.itemInfo, name).onClick.Invoke(); }
		static void ClickIn(CanvasGroup set, string name) { set.GetComponentsInChildren<Button>(true).First(b => b.name == name).onClick.Invoke(); }
		static bool CanClick(Ui ui, string name) { return ui.button(ui.itemInfo, name).interactable; }
		static List<string> Played(Ui ui) { return ui.audioLibrary.GetComponentsInChildren<AudioSource>(true).SelectMany(s => s.playedClips).Select(c => c.name).ToList(); }
		/// <summary>
		/// Returns null for an empty slot, because a falsy slot object yields null rather than an
		/// item id.
		/// </summary>
		static string Slot(int i) { var s = UIInventoryController.getSlot(i); return s ? s.itemID : null; }
		static string[] Stored() { var l = new List<StorageDataSet>(); Gatekeeper.loadStorageItems(l); return l.Select(s => s.itemID).ToArray(); }
		/// <summary>
		/// Replaces the whole saved storage with one StorageDataSet per id, in the given order.
		/// </summary>
		static void Store(params string[] ids) { Gatekeeper.saveStorageItems(ids.Select(i => new StorageDataSet(i)).ToList()); }
		/// <summary>Runs on until the saved toast that a storage change shows has ended (its flag is static).</summary>
		static void ToastEnds() { Scene.Frames(130); }
		static CharacterRecordData Record { get { return PlayerController.getRecord(); } }
		/// <summary>
		/// Sets rankMin and rankMax to the same rank, so each Kiosk draws stock from one rank;
		/// `infinite` keeps bought items listed.
		/// </summary>
		static ShopperController Shopper(int rank, int count = 6, bool infinite = false)
		{
			return Scene.Build<ShopperController>("Shopper", s => { s.shopParams = new ShopRequestDataSet { shopName = "Kiosk" + rank, rankMin = rank, rankMax = rank, itemCount = count }; s.isInfinitySupply = infinite; });
		}
		/// <summary>
		/// The chest gets a SpriteRenderer because opening and closing storage swap its sprite, as
		/// the storage test checks.
		/// </summary>
		static StorageController Chest() { return Scene.Build<StorageController>("Chest", c => c.gameObject.AddComponent<SpriteRenderer>()); }
		static Ui Game(long gold = 0, Universe.PlayerClass cls = Universe.PlayerClass.Sword, string name = "hero")
		{
			// Gold is added to the new player's stats before the UI scene is built.
			Scene.Game(cls, name).stats.gold.add(gold);
			return UiScene.Build();
		}

		[Fact]
		public void J26_Shop_StockPricesAgainstGold_BuyThroughItemInfo_InfiniteSupply()
		{
			var ui = Game(950);
			Shopper(3).doOpenShop();
			var tpl = ui.shop.itemTemplate;
			var p = ui.itemInfo;
			// The price text turns red when it exceeds gold: 1,000 against 950 here, so "move"
			// stays disabled.
			Assert.True(ui.shop.isOpen);
			Assert.Equal("Kiosk3", ui.shop.nameText.text);
			Assert.Equal("950", ui.shop.goldText.text);
			Assert.Equal(new[] { "x02_301", "p01_801", "p01_701", "x01_122" }, Ids(ui, tpl));
			Touch(Listed(tpl)[0]);
			Assert.Equal("1,000", Param(p.price_paramRoot).text);
			Assert.Equal(Color.red, Param(p.price_paramRoot).color);
			Assert.False(CanClick(ui, "move"));

			// Entry 2 costs 900, which 950 gold covers, so the price shows green and the buy is
			// allowed.
			Touch(Listed(tpl)[2]);
			Assert.Equal(ItemInfoRequestOwer.Shop, p.requestOwner);
			Assert.Equal("900", Param(p.price_paramRoot).text);
			Assert.Equal(Color.green, Param(p.price_paramRoot).color);
			Assert.True(CanClick(ui, "move"));
			Click(ui, "move");
			// One frame passes before the slot, gold and listing are checked.
			Scene.Frames(1);
			Assert.False(p.isOpen);
			Assert.Equal("p01_701", Slot(0));
			// 950 - 900 = 50 is left, and the shop header shows it too.
			Assert.Equal(50, PlayerController.instance.stats.gold.read());
			Assert.Equal("50", ui.shop.goldText.text);
			Assert.Equal(1, Record.buyItems);
			Assert.Equal(900, Record.buyGold);
			Assert.Contains("toInventory", Played(ui));
			// The bought entry leaves the finite stock, so three of the four remain.
			Assert.Equal(new[] { "Ring of the Hunt", "Scapegoat Doll", "Banana" }, Names(tpl));
			// List prices have no thousands separator, unlike the panel's "1,000". With 50 gold,
			// 1000 and 300 are red and the affordable 10 is white, not green.
			Assert.Equal(new[] { "1000", "300", "10" }, Listed(tpl).Select(g => Txt(g, "price").text));
			Assert.Equal(new[] { Color.red, Color.red, Color.white }, Listed(tpl).Select(g => Txt(g, "price").color));

			ui.shop.doClose();
			// A rank-0 shopper with zero count and infinite supply still lists two items.
			Shopper(0, 0, true).doOpenShop();
			Scene.Frames(1);
			Assert.Equal(new[] { "p01_801", "x01_122" }, Ids(ui, tpl));
			// The last entry touched by Ids is x01_122, so this buys it for 10 and gold goes from
			// 50 to 40.
			Click(ui, "move");
			Scene.Frames(1);
			Assert.Equal("x01_122", Slot(1));
			Assert.Equal(40, PlayerController.instance.stats.gold.read());
			// With infinite supply the bought item stays listed.
			Assert.Equal(new[] { "p01_801", "x01_122" }, Ids(ui, tpl));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J28_Storage_OpenLoadsSaved_MoveToInventoryAndBack_CountAndSave()
		{
			var ui = Game();
			// Saved as x01_122, a01_201, w01_101, but listed in the reverse order below, which
			// matches the StorageDataSet sort order checked in J32.
			Store("x01_122", "a01_201", "w01_101");
			var chest = Chest();
			chest.doOpenStorage();
			var tpl = ui.storage.itemTemplate;
			Assert.True(ui.storage.isOpen);
			Assert.Same(ui.storage.open, chest.GetComponent<SpriteRenderer>().sprite);
			Assert.Equal(new[] { "w01_101", "a01_201", "x01_122" }, Ids(ui, tpl));
			// The count reads stored items over the capacity, 3/15.
			Assert.Equal("3/15", ui.storage.countText.text);
			Assert.True(ui.storage.addSlotButton.gameObject.activeSelf);

			// The last entry touched by Ids is x01_122, and it is the one moved out.
			Assert.Equal(ItemInfoRequestOwer.Storage, ui.itemInfo.requestOwner);
			Assert.True(CanClick(ui, "move"));
			Click(ui, "move");
			Scene.Frames(1);
			Assert.Equal("x01_122", Slot(0));
			Assert.Equal(new[] { "w01_101", "a01_201" }, Ids(ui, tpl));
			Assert.Equal("2/15", ui.storage.countText.text);
			// A move saves at once: storage drops the item and the "hero" character data gains it.
			Assert.Equal(new[] { "w01_101", "a01_201" }, Stored());
			Assert.Equal(new[] { "x01_122" }, Gatekeeper.loadCharacterData("hero").items);

			UIInventoryController.instance.onSlotClick(0);
			// Opening a slot while storage is open sets the panel to the ToStorage owner, which
			// offers "upload" instead of "move".
			Assert.Equal(ItemInfoRequestOwer.ToStorage, ui.itemInfo.requestOwner);
			Assert.True(CanClick(ui, "upload"));
			Click(ui, "upload");
			Scene.Frames(1);
			Assert.Null(Slot(0));
			// The uploaded item is listed last again, after w01_101 and a01_201.
			Assert.Equal(new[] { "w01_101", "a01_201", "x01_122" }, Ids(ui, tpl));
			Assert.Equal("3/15", ui.storage.countText.text);
			Assert.Equal(new[] { "w01_101", "a01_201", "x01_122" }, Stored());
			Assert.Empty(Gatekeeper.loadCharacterData("hero").items);

			ui.storage.doClose();
			Scene.Frames(1);
			Assert.False(ui.storage.isOpen);
			Assert.Same(ui.storage.close, chest.GetComponent<SpriteRenderer>().sprite);
			Assert.Empty(Listed(tpl));
			// The storage change started the saved toast, so the test waits it out before checking
			// exceptions.
			ToastEnds();
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J30_ItemInfo_DrawsItem_ButtonsByOwner_ToInventory_SlotActionsAndLock()
		{
			var player = Scene.Game();
			player.stats.kill.add(100);
			player.stats.experience.add(1000);
			var ui = UiScene.Build();
			var p = ui.itemInfo;
			System.Func<GameObject, string> text = row => Param(row).text;
			System.Func<GameObject, Color> color = row => Param(row).color;
			// These helpers read a parameter row's text, its color, and the fill of its gauge.
			System.Func<GameObject, float> gauge = row => row.GetComponentInChildren<UIBarGaugeController>().quantity;

			var box = Scene.Build<TreasuryBoxController>("Box", b => b.itemID = "z01_401");
			box.doOpen();
			Assert.Equal("Crown of the Deep", ui.treasuryBoxView.nameText.text);
			ui.button(ui.treasuryBoxView, "item").onClick.Invoke();
			Assert.Equal(Color.magenta, p.nameText.color);
			// An artifact draws a magenta name, the artifact glow color and its picture.
			Assert.Equal(p.artifactGlowColor, p.glowImage.color);
			Assert.Same(ItemLiblary.pictures["z01_401"], p.picture_paramRoot.GetComponentInChildren<Image>().sprite);
			Assert.Equal(new[] { "-10", "5", "3" }, new[] { p.special_paramRoot, p.reflect_paramRoot, p.leech_paramRoot }.Select(text));
			// Changing the library's stats and reopening shows the panel reads them on each open:
			// special -3600 displays "No Delay" instead of a number.
			ItemLiblary.instance.getItemStats("z01_401").special = -3600;
			ui.button(ui.treasuryBoxView, "item").onClick.Invoke();
			Assert.Equal("No Delay", text(p.special_paramRoot));
			// A treasure box opening enables only the non-inventory button set, and no price is
			// shown.
			Assert.Equal(new[] { false, false, false, true }, new[] { p.inventoryButtonSet, p.tradeFromInventryButtonSet, p.storageFromInventryButtonSet, p.exceptInventoryOwnerButtonSet }.Select(c => c.interactable));
			Assert.False(p.price_paramRoot.activeSelf);
			Click(ui, "move");
			Scene.Frames(1);
			Assert.Equal("z01_401", Slot(0));
			Assert.Equal(1, Record.pickUpArtifactItems);
			Assert.False(ui.treasuryBoxView.isOpen);
			// Taking the item destroys the box, so its Unity truthiness is false, and adds to
			// pickUpArtifactItems.
			Assert.False(box);

			// With the Shop owner the price is shown: 60 is red against the player's gold, and
			// this item shows "+100" gold and no description.
			p.open("p01_150", ItemInfoRequestOwer.Shop, true);
			Assert.False(p.description_paramRoot.activeSelf);
			Assert.Equal(Color.white, p.nameText.color);
			Assert.Equal("+100", text(p.gold_paramRoot));
			Assert.Equal("60", text(p.price_paramRoot));
			Assert.Equal(Color.red, color(p.price_paramRoot));

			UIInventoryController.addItem("x02_301");
			// Slot 1 holds x02_301, since slot 0 already has the artifact.
			UIInventoryController.instance.onSlotClick(1);
			Assert.Equal("Ring of the Hunt", p.nameText.text);
			Assert.Equal(Color.yellow, p.nameText.color);
			Assert.Equal("\"It grows with every kill.\"", text(p.description_paramRoot));
			Assert.False(p.picture_paramRoot.activeSelf);
			Assert.Equal("1", text(p.strength_paramRoot));
			Assert.Equal(Color.white, color(p.strength_paramRoot));
			// The gauges read 0.25 from 100 kills and 0.2 from 1000 experience, given the stats
			// added at the start.
			Assert.Equal(.25f, gauge(p.strength_killOn_paramRoot), 3);
			Assert.Equal(.2f, gauge(p.dexterity_ExpOn_paramRoot), 3);
			Assert.Equal(Color.green, Txt(p.strength_killOn_paramRoot, "basedon").color);
			Assert.Equal(Color.green, Txt(p.attackSpeed_killOn_paramRoot, "basedon").color);
			Assert.False(p.defense_paramRoot.activeSelf);
			Assert.False(p.price_paramRoot.activeSelf);
			// An inventory slot with no shop or storage open enables only the inventory button set
			// and shows the lock toggle.
			Assert.Equal(new[] { true, false, false, false }, new[] { p.inventoryButtonSet, p.tradeFromInventryButtonSet, p.storageFromInventryButtonSet, p.exceptInventoryOwnerButtonSet }.Select(c => c.interactable));
			Assert.True(p.lockButton.gameObject.activeSelf);
			var texts = new Dictionary<SystemLanguage, string> { { SystemLanguage.French, "Il grandit" }, { SystemLanguage.German, "Er wächst" }, { SystemLanguage.Japanese, "倒す" }, { SystemLanguage.Chinese, "每次" }, { SystemLanguage.Spanish, "Crece" }, { SystemLanguage.Russian, "Растёт" }, { SystemLanguage.Polish, "It grows" } };
			foreach (var kv in texts)
			{
				Universe.Language = kv.Key;
				UIInventoryController.instance.onSlotClick(1);
				// The description is reloaded in the set language each time the slot is clicked
				// again.
				Assert.StartsWith("\"" + kv.Value, text(p.description_paramRoot));
			}
			// Dropdown values 2 and 3 both select a Chinese text, for this item and for x01_122
			// alike.
			foreach (var chinese in new[] { 2, 3 })
			{
				ui.option.languageDropDown.value = chinese;
				UIInventoryController.instance.onSlotClick(1);
				Assert.StartsWith("\"每次", text(p.description_paramRoot));
				p.open("x01_122", ItemInfoRequestOwer.Storage, true);
				Assert.StartsWith("\"Ripe today", text(p.description_paramRoot));
			}
			Universe.Language = SystemLanguage.Japanese;
			p.open("x01_122", ItemInfoRequestOwer.Storage, true);
			Assert.Equal("バナナ", p.nameText.text);
			// The nosave row is shown for x01_122.
			Assert.True(p.nosave_paramRoot.activeSelf);
			Universe.Language = SystemLanguage.English;

			p.open("a01_202", ItemInfoRequestOwer.Trade, true);
			// With the Trade owner, stats are colored by sign, 5 green and -1 red, and the 90
			// price is green.
			Assert.Equal(new[] { "5", "-1", "-1" }, new[] { p.defense_paramRoot, p.dexterity_paramRoot, p.speed_paramRoot }.Select(text));
			Assert.Equal(new[] { Color.green, Color.red, Color.red }, new[] { p.defense_paramRoot, p.dexterity_paramRoot, p.speed_paramRoot }.Select(color));
			Assert.Equal("90", text(p.price_paramRoot));
			Assert.Equal(Color.green, color(p.price_paramRoot));
			Assert.True(p.tradeFromInventryButtonSet.interactable);
			Assert.False(p.lockButton.gameObject.activeSelf);

			UIInventoryController.instance.onSlotClick(0);
			// "forward" swaps slot 0 with slot 1, and the panel and the inventory selection follow
			// the item to index 1.
			Click(ui, "forward");
			Assert.Equal(new[] { "x02_301", "z01_401" }, new[] { Slot(0), Slot(1) });
			Assert.Equal(1, p.ownerSlotIndex);
			Assert.Equal(1, UIInventoryController.instance.selectedSlotIndex);
			Click(ui, "back");
			// A second "back" at index 0 leaves the order as is; the sound list below still
			// records three "move" clips for the three clicks.
			Click(ui, "back");
			Assert.Equal(0, p.ownerSlotIndex);
			Assert.Equal("z01_401", Slot(0));
			p.lockButton.isOn = true;
			// The toggle writes the lock flag straight to the slot, and turning it off allows the
			// sale below.
			Assert.True(UIInventoryController.getSlot(0).isLock);
			p.lockButton.isOn = false;
			Shopper(0).doOpenShop();
			UIInventoryController.instance.onSlotClick(0);
			Assert.Equal(ItemInfoRequestOwer.Trade, p.requestOwner);
			// Selling z01_401 from slot 0 empties it and adds 1200 gold, shown as "1,200" with a
			// separator, and counts in sellItems and sellGold.
			ClickIn(p.tradeFromInventryButtonSet, "sell");
			Assert.Null(Slot(0));
			Assert.Equal(1200, PlayerController.instance.stats.gold.read());
			Assert.Equal("1,200", ui.shop.goldText.text);
			Assert.Equal(1, Record.sellItems);
			Assert.Equal(1200, Record.sellGold);

			ui.shop.doClose();
			UIInventoryController.instance.onSlotClick(1);
			var unloaded = 0;
			// The handler counts m_onUnload calls, which "remove" must fire once.
			UIInventoryController.getSlot(1).m_onUnload += () => unloaded++;
			Click(ui, "remove");
			Assert.Null(Slot(1));
			Assert.Equal(1, unloaded);
			Assert.False(p.isOpen);
			// All clips played in this test, in order, including the lock toggle sounds.
			Assert.Equal(new[] { "toInventory", "move", "move", "move", "lock", "unlock", "sell", "remove" }, Played(ui));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J32_DataSets_StorageJsonRoundTripAndSort_ShopPriceSort()
		{
			Scene.Game();
			var list = new List<StorageDataSet> { new StorageDataSet("x01_122"), new StorageDataSet("a01_202"), new StorageDataSet(""), new StorageDataSet("w01_101"), new StorageDataSet("a01_201") };
			var json = StorageDataSet.listConvertToJson(list);
			// The empty id is left out and a trailing comma follows the last entry.
			Assert.Equal("[\"x01_122\",\"a01_202\",\"w01_101\",\"a01_201\",]", json);
			var back = new List<StorageDataSet> { new StorageDataSet("s01_901") };
			// The prefilled s01_901 entry does not survive the read, so the result has only the
			// four parsed items.
			StorageDataSet.jsonToItemList(json, ItemLiblary.instance.items, Universe.PlayerClass.Sword, back);
			back.Sort();
			// The sort groups by item type, Sword before Armor before Freshy, and orders by id
			// within a type: a01_201 before a01_202.
			Assert.Equal(new[] { "w01_101", "a01_201", "a01_202", "x01_122" }, back.Select(s => s.itemID));
			Assert.Equal(new[] { ItemType.Sword, ItemType.Armor, ItemType.Armor, ItemType.Freshy }, back.Select(s => s.itemType));

			var prices = new List<ShopPriceDataSet>
			{
				new ShopPriceDataSet(true, false, "ring", "", ItemType.Ring, 250, 4, 3),
				new ShopPriceDataSet(true, false, "dear", "", ItemType.Armor, 90, 3, 2),
				new ShopPriceDataSet(true, false, "potion", "", ItemType.Potion, 1, 1, 3),
				new ShopPriceDataSet(true, false, "cheap", "", ItemType.Armor, 40, 3, 1),
				new ShopPriceDataSet(true, false, "sword", "", ItemType.Sword, 300, 3, 1),
			};
			prices.Sort();
			// Sword, then the armors with 40 before 90, then ring and potion.
			Assert.Equal(new[] { "sword", "cheap", "dear", "ring", "potion" }, prices.Select(s => s.itemID));
		}

		[Fact]
		public void Rules_FullInventory_NothingIsBoughtTakenOrMovedOut()
		{
			var ui = Game(1000);
			// The inventory takes eight items; the ninth add returns false.
			for (int i = 0; i < 8; i++) Assert.True(UIInventoryController.addItem("a01_201"));
			Assert.False(UIInventoryController.addItem("a01_201"));
			Shopper(0).doOpenShop();
			Touch(Listed(ui.shop.itemTemplate)[1]);
			// With the inventory full, "move" is disabled even though 1000 gold covers the price.
			Assert.False(CanClick(ui, "move"));
			Click(ui, "move");
			Scene.Frames(1);
			Assert.Equal(1000, PlayerController.instance.stats.gold.read());
			// Clicking anyway changes nothing: gold, the two listed items and buyItems stay as
			// they were.
			Assert.Equal(2, Listed(ui.shop.itemTemplate).Count);
			Assert.Equal(0, Record.buyItems);
			ui.shop.doClose();

			var box = Scene.Build<TreasuryBoxController>("Box", b => b.itemID = "x01_122");
			box.doOpen();
			ui.button(ui.treasuryBoxView, "item").onClick.Invoke();
			Assert.False(CanClick(ui, "move"));
			Click(ui, "move");
			Scene.Frames(1);
			// The box survives and its view stays open, and no pickup is counted.
			Assert.True(box);
			Assert.True(ui.treasuryBoxView.isOpen);
			Assert.Equal(0, Record.pickUpRareItems + Record.banana);
			ui.treasuryBoxView.close();

			Store("w01_101");
			Chest().doOpenStorage();
			Assert.Equal(new[] { "w01_101" }, Ids(ui, ui.storage.itemTemplate));
			Assert.False(CanClick(ui, "move"));
			Click(ui, "move");
			Scene.Frames(1);
			// The storage item stays listed and saved when there is no room.
			Assert.Single(Listed(ui.storage.itemTemplate));
			Assert.Equal(new[] { "w01_101" }, Stored());
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Rules_UnknownId_NotAddedAndDroppedFromTheStorage()
		{
			var ui = Game();
			Assert.False(UIInventoryController.addItem("zz_999"));
			// A failed add leaves slot 0 as the first empty slot.
			Assert.Equal(0, UIInventoryController.getEmptySlotIndex());
			Store("zz_999", "s01_901");
			Chest().doOpenStorage();
			// The unknown id is dropped when storage opens, so the count reads 1/15.
			Assert.Equal(new[] { "s01_901" }, Ids(ui, ui.storage.itemTemplate));
			Assert.Equal("1/15", ui.storage.countText.text);
			Assert.True(ItemLiblary.checkCantStorageUpload("zz_999", Universe.PlayerClass.Sword));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Rules_Gold_OneShortDoesNotBuy_ExactPriceDoes()
		{
			// 299 gold is one short of the doll's 300 price.
			var ui = Game(299);
			Shopper(0).doOpenShop();
			var doll = Listed(ui.shop.itemTemplate)[0];
			Touch(doll);
			Assert.Equal("p01_801", ui.itemInfo.itemID);
			Assert.Equal(Color.red, Param(ui.itemInfo.price_paramRoot).color);
			Assert.False(CanClick(ui, "move"));
			Click(ui, "move");
			// This buy has no frame wait, so the refusal and the later purchase are checked
			// straight after the click.
			Assert.Null(Slot(0));
			Assert.Equal(299, PlayerController.instance.stats.gold.read());
			Assert.Equal(0, Record.buyItems);

			PlayerController.instance.stats.gold.add(1);
			Touch(doll);
			Assert.True(CanClick(ui, "move"));
			Click(ui, "move");
			Assert.Equal("p01_801", Slot(0));
			// The exact price buys it: 300 - 300 = 0.
			Assert.Equal(0, PlayerController.instance.stats.gold.read());
		}

		[Fact]
		public void Rules_LockedOrEmptySlot_IsNotSold()
		{
			var ui = Game();
			UIInventoryController.addItem("a01_201");
			UIInventoryController.instance.onSlotClick(0);
			// Locking the slot through the panel, then closing, leaves the lock on the slot.
			ui.itemInfo.lockButton.isOn = true;
			ui.itemInfo.close();
			Shopper(0).doOpenShop();
			UIInventoryController.instance.onSlotClick(0);
			Assert.Equal(ItemInfoRequestOwer.Trade, ui.itemInfo.requestOwner);
			Assert.Equal("40", Param(ui.itemInfo.price_paramRoot).text);
			ClickIn(ui.itemInfo.tradeFromInventryButtonSet, "sell");
			Assert.Equal("a01_201", Slot(0));
			// The locked item stays in slot 0 and the panel stays open.
			Assert.True(ui.itemInfo.isOpen);

			UIInventoryController.removeItem(0);
			// Selling from an emptied slot, and from a shop entry touched after it, both do
			// nothing.
			ClickIn(ui.itemInfo.tradeFromInventryButtonSet, "sell");
			Touch(Listed(ui.shop.itemTemplate)[0]);
			ClickIn(ui.itemInfo.tradeFromInventryButtonSet, "sell");
			Assert.Equal(0, PlayerController.instance.stats.gold.read());
			Assert.Equal(0, Record.sellItems);
			// No gold, no sellItems and no sell sound result.
			Assert.DoesNotContain("sell", Played(ui));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Rules_Storage_FullChestAndNoStorageItemRefuseUpload()
		{
			var ui = Game();
			// Fills the chest to its capacity of 15.
			Store(Enumerable.Repeat("s01_901", 15).ToArray());
			UIInventoryController.addItem("a01_201");
			UIInventoryController.addItem("c01_601");
			Chest().doOpenStorage();
			Assert.Equal("15/15", ui.storage.countText.text);
			// Two frames pass before the full count's color is checked.
			Scene.Frames(2);
			Assert.NotEqual(Color.white, ui.storage.countText.color);
			UIInventoryController.instance.onSlotClick(0);
			Assert.False(CanClick(ui, "upload"));
			// Clicking the disabled "upload" leaves the item in slot 0 and storage at 15.
			Click(ui, "upload");
			Scene.Frames(1);
			Assert.Equal("a01_201", Slot(0));
			Assert.Equal(15, Stored().Length);

			Touch(Listed(ui.storage.itemTemplate)[0]);
			Click(ui, "move");
			Scene.Frames(1);
			Assert.Equal("14/15", ui.storage.countText.text);
			// Freeing one place brings the count to 14/15 with a white color and enables upload
			// again.
			Assert.Equal(Color.white, ui.storage.countText.color);
			UIInventoryController.instance.onSlotClick(0);
			Assert.True(CanClick(ui, "upload"));
			UIInventoryController.instance.onSlotClick(1);
			Assert.Equal("Guild Seal", ui.itemInfo.nameText.text);
			// c01_601 cannot be uploaded even with room free.
			Assert.False(CanClick(ui, "upload"));
			ToastEnds();
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Rules_ShopReopen_SameShopperKeepsItsStock_AnotherRebuilds()
		{
			var ui = Game(1000);
			var tpl = ui.shop.itemTemplate;
			// Rank 1 with count 1 still lists three entries; the last two are p01_801 and x01_122.
			var shopper = Shopper(1, 1);
			shopper.doOpenShop();
			var ids = Ids(ui, tpl);
			Assert.Equal(new[] { "p01_801", "x01_122" }, ids.Skip(1));
			// Ids left x01_122, the last entry, in the panel, so this buys it for 10.
			Click(ui, "move");
			ui.shop.doClose();
			shopper.doOpenShop();
			Scene.Frames(1);
			// Reopening the same shopper keeps its stock minus the bought entry.
			Assert.Equal(ids.Take(2), Ids(ui, tpl));
			Click(ui, "move");
			Scene.Frames(1);
			// The second buy is p01_801 for 300: 1000 - 10 - 300 = 690.
			Assert.Equal(690, PlayerController.instance.stats.gold.read());
			Assert.Single(Listed(tpl));

			// A new shopper with the same parameters builds fresh stock, so both bought items are
			// listed again.
			Shopper(1, 1).doOpenShop();
			Scene.Frames(1);
			Assert.Equal(new[] { "p01_801", "x01_122" }, Ids(ui, tpl).Skip(1));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Rules_StoredJson_ReadBackForAnotherClass()
		{
			Scene.Game();
			// The storage is saved by a Sword player, then the engine is reset and an Axe player
			// named axeman opens it.
			Store("w01_101");
			EngineHost.Reset();
			var ui = Game(0, Universe.PlayerClass.Axe, "axeman");
			Chest().doOpenStorage();
			Assert.Equal(new[] { "w01_101" }, Ids(ui, ui.storage.itemTemplate));
			// The same stored id reads as "Hand Axe" for the Axe class, with damage 4 to 8.
			Assert.Equal("Hand Axe", ui.itemInfo.nameText.text);
			Assert.Equal(new[] { "4", "8" }, new[] { "paramlow", "paramhigh" }.Select(n => Txt(ui.itemInfo.damage_paramRoot, n).text));
			Click(ui, "move");
			Assert.Equal("w01_101", Slot(0));
			// Moving it out empties the saved storage, which starts the saved toast.
			Assert.Empty(Stored());
			ToastEnds();
			Assert.Empty(EngineHost.exceptions);
		}
	}
}
