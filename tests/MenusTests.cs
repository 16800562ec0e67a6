/*
 * Tests of the menu scenes and the store: moving through trucks in car selection, the more-games
 * link, lock display in level selection, and the store popup that a locked level opens, covering
 * failed, paid, offline and unlisted purchases. StoreTests share OpenStore, which starts level
 * selection with a given truck, taps level 3 and waits for the store to appear.
 */
using UnityEngine;
using Xunit;
using static Play;

public class MenusTests {
	[Fact]
	public void TruckSelectionMovesBetweenTrucksAndSavesTheChoice() {
		Start("carselection");
		Assert.False(Active("btnPrevCar"));
		for(int i = 0; i < 3; i++) Tap("btnNextCar");
		// The camera needs 0.7 s to settle at the fourth truck, at z 75, after three moves.
		Frames(0.7f);
		Assert.Equal(75, Find("Main Camera").transform.position.z, 2);
		// At the last truck Next is hidden and Prev shown, the reverse of the first truck.
		Assert.False(Active("btnNextCar"));
		Assert.True(Active("btnPrevCar"));
		Tap("btnGo");
		Frames(0.3f);
		Assert.Equal("levelselection", Application.loadedLevelName);
		Assert.Equal(3, PlayerPrefs.GetInt("selectedcar"));
		// Reloading places the camera at the saved truck at once, with no frames stepped.
		Load("carselection");
		Assert.Equal(75, Find("Main Camera").transform.position.z);
		Tap("btnBack");
		Frames(0.3f);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void MoreGamesOpensItsLinkEvenWhilePaused() {
		Start("carselection");
		// The object named "0" is the more-games button; the opened link is read back from the
		// captured log.
		Tap("0");
		Assert.Contains("OpenURL https://example.com/more-games", Log.ToString());
		Start("gameplay");
		Tap("btnPause");
		// Tapping again with the pause panel open shows the link still works while timeScale is 0.
		Tap("0");
		Assert.Contains("OpenURL https://example.com/more-games", Log.ToString());
	}

	[Fact]
	public void LevelSelectionShowsLocksAndStartsAnOpenLevel() {
		New();
		carselection.selectedCar = 1;
		// Lock entries are kept per truck as level{n}player{car}locked; "2" shows as cleared, "1"
		// as open, and level 2, with no entry, as locked.
		CommonFunctions.changeGameDictionary("level0player1locked", "2");
		CommonFunctions.changeGameDictionary("level1player1locked", "1");
		// Set to 0 first to show that loading level selection restores it to 1.
		Time.timeScale = 0;
		Load("levelselection");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new[] { "cleared", "open", "locked" }, new[] { Material("level0"), Material("level1"), Material("level2") });
		Tap("level1");
		Assert.Equal("gameplay", Application.loadedLevelName);
		Assert.Equal(1, levelselection.selectedLevel);
		Assert.True(Active("truck1"));
	}
}

public class StoreTests {
	static void OpenStore(int car) {
		Start("levelselection", car);
		Tap("level3");
		Frames(0.5f);
	}

	[Fact]
	public void LockedLevelOpensTheStoreAndAnUnpaidPurchaseFails() {
		OpenStore(2);
		Assert.False(Active("goGUI"));
		Assert.Equal("levelselection", Application.loadedLevelName);
		Assert.True(Active("popupStore"));
		Assert.Equal("Unlock All\nLevels of Clancy\nFor $2.99", Text("title"));
		Tap("btnPurchase");
		Frames(0.5f);
		// Without a paid purchase set up, buying fails and level 3 stays locked.
		Assert.Equal("Oops!\n Purchase failed", Text("tmStoreMsg"));
		Assert.Equal("locked", Material("level3"));
		Tap("btnStoreMessageDone");
		Frames(0.3f);
		Assert.True(Active("goGUI"));
		Assert.False(Active("popupStoreMessage"));
	}

	[Fact]
	public void PaidPurchaseUnlocksEveryLevelOfThatTruck() {
		OpenStore(1);
		AndroidInAppPurchaseManager.Instance.MakeNextPurchasePaid();
		Tap("btnPurchase");
		Frames(0.5f);
		Assert.StartsWith("Congratulations!", Text("tmStoreMsg"));
		for(int i = 0; i < CommonFunctions.totalLevels; i++) Assert.NotEqual("locked", Material("level" + i));
		// The purchase was made with truck 1, so truck 0's level 3 keeps "0".
		Assert.Equal("0", CommonFunctions.getGameDictionaryData("level3player0locked"));
	}

	[Fact]
	public void WithoutConnectionTheStoreSaysSoAndBackClosesIt() {
		Start("levelselection");
		// With the network off, a message appears in place of the store.
		Host.SetNetwork(false);
		Tap("level3");
		Frames(0.5f);
		Assert.Equal("INTERNET CONNECTION\nIS NOT AVAILABLE\nTRY AFTER SOME TIME", Text("tmStoreMsg"));
		Assert.True(Active("btnStoreMessageDone"));
		Assert.False(Active("popupStore"));
		// The network is back before the retry, so the second tap opens the store, which Back then
		// closes.
		Host.SetNetwork(true);
		Tap("btnStoreMessageDone");
		Frames(0.3f);
		Tap("level3");
		Frames(0.5f);
		Tap("btnStoreBack");
		Frames(0.3f);
		Assert.False(Active("popupStore"));
		Assert.True(Active("goGUI"));
	}

	[Fact]
	public void ProductMissingFromTheListingIsNotOffered() {
		New();
		// Emptied after New and before Load, so the product is missing when the store looks it up.
		AndroidInAppPurchaseManager.Listing.Clear();
		Load("levelselection");
		Tap("level3");
		Frames(0.5f);
		Assert.Equal("Products are not\navailable for purchase\nTry later", Text("tmStoreMsg"));
		Assert.False(Active("popupStore"));
	}
}
