/*
 * Exercises the storage expansion panel's purchase flow against StandInStore. Its static flags
 * decide whether the store comes up (available) and whether it pays a purchase (paysPurchases).
 * Open saves a starting slot count, builds the game and the UI, opens a chest's storage and clicks
 * its add-slot button to show the panel. The helpers read pack buttons and price texts by
 * reflection on field names built from a pack size. Response reports which response text is
 * showing, and Universe gives the slot count after each purchase.
 */
using System.Linq;
using SyvoNo.Triglav;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class PurchaseTests : SceneTest
	{
		/// <summary>
		/// Pack sizes in the order Enabled reports them; each n needs public fields buttonAdd{n}
		/// and price{n} on the panel.
		/// </summary>
		static readonly int[] packs = { 5, 10, 20, 30, 50, 100 };
		Ui ui;
		UIStorageExpansionPanelController x => ui.storageExpansion;

		public PurchaseTests()
		{
			// The flags are static, so every test starts from here: the store is reachable but
			// refuses to pay.
			StandInStore.available = true;
			StandInStore.paysPurchases = false;
		}

		/// <summary>The game with the UI, the chest opened and the expansion panel opened from its button.</summary>
		void Open(int savedSlots = 15)
		{
			Gatekeeper.saveStorageSlotCount(savedSlots);
			Scene.Game();
			ui = UiScene.Build();
			Scene.Build<StorageController>("Chest", c => c.gameObject.AddComponent<SpriteRenderer>()).doOpenStorage();
			ui.storage.addSlotButton.onClick.Invoke();
		}
		void Reopen() { Close(); ui.storage.addSlotButton.onClick.Invoke(); }
		void Close() { ui.button(x, "close").onClick.Invoke(); }
		Button Pack(int n) { return (Button)typeof(UIStorageExpansionPanelController).GetField("buttonAdd" + n).GetValue(x); }
		string Price(int n) { return ((Text)typeof(UIStorageExpansionPanelController).GetField("price" + n).GetValue(x)).text; }
		bool[] Enabled() { return packs.Select(n => Pack(n).interactable).ToArray(); }
		/// <summary>Which response text shows: "complete", "cancel", "failed" or null; the waiting cover must be down.</summary>
		string Response()
		{
			Assert.False(ui.waitCover.isOpen);
			Assert.False(ui.uiRoot.interactionBlocker.activeSelf);
			if (!x.responseDialog.interactable) return null;
			// Single throws unless exactly one of the three texts is active, so a dialog showing
			// none or two fails the test.
			return new[] { x.responceText_complete, x.responceText_cancel, x.responceText_failed }.Single(t => t.gameObject.activeSelf).name;
		}

		[Fact]
		public void J29_StorageExpansion_RefusedThenPaidPurchaseThroughStore()
		{
			Open();
			Assert.True(x.isOpen);
			Assert.False(ui.storage.GetComponent<CanvasGroup>().interactable);
			// At 15 slots every pack fits under the 135 cap, the largest giving 15 + 100 = 115.
			Assert.Equal(new[] { true, true, true, true, true, true }, Enabled());
			Assert.Equal("$0.99", Price(5));
			Assert.Equal("$9.99", Price(100));
			Assert.False(x.offlineCover.interactable);

			Pack(10).onClick.Invoke();
			Assert.Equal("failed", Response());
			Assert.Equal(15, Universe.getStorageSlotCount());

			StandInStore.paysPurchases = true;
			Pack(10).onClick.Invoke();
			Assert.Equal("complete", Response());
			Assert.Equal(25, Universe.getStorageSlotCount());

			Close();
			Assert.False(x.isOpen);
			Assert.True(ui.storage.GetComponent<CanvasGroup>().interactable);
			Assert.Equal("0/25", ui.storage.countText.text);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Cap_NoPackPast135()
		{
			Open(100);
			// From 100 slots, 100 + 30 = 130 still fits but 100 + 50 = 150 does not.
			Assert.Equal(new[] { true, true, true, true, false, false }, Enabled());
			StandInStore.paysPurchases = true;
			// Invoking onClick ignores interactable, so the panel itself must refuse the disabled
			// pack.
			Pack(50).onClick.Invoke();
			Assert.Equal("failed", Response());
			Assert.Equal(100, Universe.getStorageSlotCount());

			Pack(30).onClick.Invoke();
			Reopen();
			// At 130 only the 5-pack fits, since 130 + 10 = 140 exceeds 135.
			Assert.Equal(new[] { true, false, false, false, false, false }, Enabled());
			Pack(5).onClick.Invoke();
			Assert.Equal("complete", Response());
			Close();
			Assert.Equal(135, Universe.getStorageSlotCount());
			Assert.Equal("0/135", ui.storage.countText.text);
			Assert.False(ui.storage.addSlotButton.gameObject.activeSelf);
		}

		[Fact]
		public void UserCancelled_ShowsCancelTextNotFailure()
		{
			Open();
			ui.iap.OnPurchaseFailed(null, PurchaseFailureReason.UserCancelled);
			Assert.Equal("cancel", Response());
			ui.iap.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
			Assert.Equal("failed", Response());
			Assert.Equal(15, Universe.getStorageSlotCount());
		}

		[Fact]
		public void StoreOffline_CoverThenRetryOnReopen()
		{
			StandInStore.available = false;
			StandInStore.paysPurchases = true;
			Open();
			Assert.True(x.offlineCover.interactable);
			Assert.Equal(new bool[6], Enabled());
			Assert.Equal("", Price(5));
			Pack(5).onClick.Invoke();
			Assert.Equal("failed", Response());
			Assert.Equal(15, Universe.getStorageSlotCount());

			StandInStore.available = true;
			// The first reopen retries store setup; the second shows the panel in its now-ready
			// state.
			Reopen();
			Assert.True(ui.iap.initialized && !ui.iap.initFaild);
			Reopen();
			Assert.False(x.offlineCover.interactable);
			Assert.Equal(new[] { true, true, true, true, true, true }, Enabled());
			Assert.Equal("$0.99", Price(5));
			Pack(5).onClick.Invoke();
			Assert.Equal(20, Universe.getStorageSlotCount());
		}
	}
}
