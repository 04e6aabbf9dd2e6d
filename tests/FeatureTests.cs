/*
 * Plays whole game features end to end on top of GameTest. Each test starts the game from given
 * saved prefs and drives it with typed commands through Do. It then checks Info, Board, Game and
 * PlayerPrefs, or the text that Do("show") returns. Time moves only on a "wait" command, so store
 * and ad callbacks that come on a later frame are seen only after one. A purchase fails unless
 * StandInStore.PayNextPurchase is called just before the click that buys.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One test a feature of the game, played from the typed commands of example/.</summary>
public class FeatureTests : GameTest
{
    [Fact]
    public void FirstStartGivesGemsBoostersTheMenuAndGiftDayOne()
    {
        // An empty prefs dictionary is a first start. It pays 300 gems and boosters 3,2,2,2,2,
        // opens the menu and offers gift day 1; claiming it closes the popup and sets the count to
        // 1.
        Start(new System.Collections.Generic.Dictionary<string, string>());
        Assert.Equal(300, Info.m_Diamond);
        Assert.Equal(new[] { 3, 2, 2, 2, 2 }, Info.m_BoostAmount);
        Assert.True(Open(PopupName.PopupMainMenu));
        Assert.Contains("Day1: 1 Lightning (dim) <- today", Do("show"));
        Do("click Get");
        Assert.False(Open(PopupName.PopupDailyGift));
        Assert.Equal(1, Info.m_DailyGiftCount);
    }

    [Fact]
    public void LevelMapShowsSnakeRowsStatesAndAdIconsAndRecyclesRows()
    {
        // Level 3 is current, with levels 1 and 2 saved at 3 and 1 stars. Rows run as a snake, 1–5
        // left to right and 6–10 right to left. An ad icon marks every third level from 6 (6, 9, …
        // 51).
        Start(Prefs("key_current_level", "3", "key_star_level_1", "3", "key_star_level_2", "1"));
        string map = Do("show");
        Assert.Contains("[1 passed *** >] [2 passed * >] [3 current >] [4 locked >] [5 locked ^]", map);
        Assert.Contains("[10 locked ^] [9 locked ad <] [8 locked <] [7 locked <] [6 locked ad <]", map);
        // Level 4 is locked, so choosing it leaves the menu open.
        Do("level 4");
        Assert.True(Open(PopupName.PopupMainMenu));
        // Scrolling 2200 brings row 51 into view while level 1 drops out, so map rows are
        // recycled; scrolling back restores them.
        Do("scroll 2200");
        map = Do("show");
        Assert.Contains("[51 locked ad >] [52 locked >]", map);
        Assert.DoesNotContain("[1 passed", map);
        Do("scroll -2200");
        Assert.Contains("[1 passed *** >]", Do("show"));
        // Unlocking level 6 by video stores IsVideo_Lv_6 = 1 and removes its ad icon.
        Do("unlock 6");
        Assert.Equal(1, PlayerPrefs.GetInt("IsVideo_Lv_6"));
        Assert.Contains("[6 locked <]", Do("show"));
        Do("level 2");
        Assert.False(Open(PopupName.PopupMainMenu));
        Assert.Equal(2, Game.currentMap);
    }

    [Fact]
    public void PlayingShootsBreaksScoresAndMovesTheBoardDown()
    {
        Start();
        // A shot with positive y fires nothing: the board total stays 12 and the game is still
        // ready to aim from x 0.
        Do("level 1", "shoot 0 1", "wait 1");
        Assert.Contains("ready to aim from x = 0.00", Do("show"));
        Assert.Equal(12, Board.blocks.Sum(b => b.GetCount()));
        Do("shoot 0 -1", "wait 0.3");
        Assert.DoesNotContain("ready to aim", Do("show"));
        Do("wait 6");
        Assert.True(Board.blocks.Sum(b => b.GetCount()) < 12);
        // Level 1 starts with five blocks and each broken block scores one, so the score equals 5
        // minus the blocks left.
        Assert.Equal(5 - Board.blocks.Count, Game.score);
        Assert.True(Game.star >= 1);
        Assert.All(Board.blocks, b => Assert.True(b.y <= 5));
        Assert.Contains("ready to aim", Do("show"));
    }

    [Fact]
    public void PowerUpsAndBombsFireAsBallsPass()
    {
        Start();
        Do("level 1");
        // Each laid cell is either "id:count" or 0 for empty. Ids 5, 7, 18, 20 and 21 must all go
        // once balls pass. The 60 and 40 blocks must be hit by bombs or rays, and the ball count
        // must rise from 10 to 11.
        Lay("0 0 0 1:60 0 0 0", "0 0 0 20 0 0 3:40", "0 0 0 21 0 0 0", "7:1 0 0 18 0 0 5:30");
        Do("shoot 0 -1", "wait 8");
        Assert.DoesNotContain(Board.blocks, b => new[] { 5, 7, 18, 20, 21 }.Contains(b.id));
        Assert.True(Board.blocks.Find(b => b.id == 1).GetCount() < 50);
        Assert.True(Board.blocks.Find(b => b.id == 3).GetCount() <= 30);
        Assert.Contains("Balls: x11", Do("show"));
        // A single 24 is laid, and passing it empties the whole board.
        Lay("0 0 0 24 0 0 0");
        Do("shoot 0 -1", "wait 8");
        Assert.Empty(Board.blocks);
    }

    [Fact]
    public void SpeedButtonCyclesOneTwoThree()
    {
        Start();
        // A ball must be in flight before Speed is clicked. Each click steps Time.timeScale 1 → 2
        // → 3 and back to 1.
        Do("level 1", "shoot 0 -1", "wait 0.1", "click Speed");
        Assert.Equal(2, Time.timeScale);
        Assert.Contains("[Speed: x2]", Do("show"));
        Do("click Speed");
        Assert.Equal(3, Time.timeScale);
        Do("click Speed");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("[Speed: x1]", Do("show"));
    }

    [Fact]
    public void BoostersUseOwnedThenGemsThenSendToOfferOrShop()
    {
        // The one owned AddBall is spent first: boosters go to 0 and balls from 10 to 20. Next it
        // costs 100 gems, 150 → 50, and balls double to 40. With 50 gems left it opens the starter
        // pack. Once both offers are bought it opens the shop, and gems stay at 50.
        Start(Prefs("key_diamond", "150", "key_boosterADDBALL", "1"));
        Do("level 1", "click AddBall");
        Assert.Equal(0, Info.GetBoostAmount(BOOST_TYPE.ADDBALL));
        Assert.Contains("Balls: x20", Do("show"));
        Assert.Contains("[AddBall] Price: 100 gems", Do("show"));
        Do("click AddBall");
        Assert.Equal(50, Info.m_Diamond);
        Assert.Contains("Balls: x40", Do("show"));
        Do("click AddBall");
        Assert.True(Open(PopupName.PopupStarterPack));
        Do("click CloseOffer");
        Info.SetOfferPurchased(0);
        Info.SetOfferPurchased(1);
        Do("click AddBall");
        Assert.True(Open(PopupName.PopupShop));
        Assert.Equal(50, Info.m_Diamond);
    }

    [Fact]
    public void WinningShowsStarsSavesProgressAndNextPlaysOn()
    {
        Start(Prefs("key_boosterLIGHTING", "3"));
        // Three Lightning boosts clear level 1 with three stars. Reward progress shows 3%, level 2
        // is saved as current and level 1 keeps 3 stars.
        Do("level 1", "click Lightning", "click Lightning", "click Lightning", "wait 2");
        Assert.True(Open(PopupName.PopupResult));
        Assert.Contains("Stage: Stage - 1\n  Stars:  (star) (star) (star)\n  (reward progress 3%)", Do("show"));
        Assert.Equal(2, PlayerPrefs.GetInt(KeyString.KEY_CURRENT_LEVEL));
        Assert.Equal(3, PlayerPrefs.GetInt(KeyString.KEY_STAR_LEVEL + 1));
        Assert.Equal(3, Info.m_Star);
        // Next loads map 2, whose block id 18 sits at column 3, row 7.
        Do("click Next", "wait 1");
        Assert.False(Open(PopupName.PopupResult));
        Assert.Equal(2, Game.currentMap);
        Assert.Equal(18, At(3, 7).id);
    }

    [Fact]
    public void LosingOffersContinuesForGemsOrVideoThenFailedAndRetry()
    {
        Start(Prefs("key_diamond", "250"));
        Do("level 1");
        // With firstRow at 0, a row of 99s cannot be cleared in one shot, so moving the board down
        // loses and offers a continue.
        Board.firstRow = 0;
        Lay("1:99 1:99 1:99 1:99 1:99 1:99 1:99");
        Do("shoot 0 -1", "wait 8");
        Assert.True(Open(PopupName.PopupContinue));
        // Continuing by video puts every block back at row 0. Continuing for gems costs 200 (250 →
        // 50) and leaves them at row 2.
        Do("click ContinueAd");
        Assert.All(Board.blocks, b => Assert.Equal(0, b.y));
        Do("shoot 0 -1", "wait 8", "click Continue");
        Assert.Equal(50, Info.m_Diamond);
        Assert.All(Board.blocks, b => Assert.Equal(2, b.y));
        Lay("1:99 1:99 1:99 1:99 1:99 1:99 1:99");
        // At 50 gems, under the 200 price, Continue opens the starter pack. Once both offers are
        // bought it opens the shop.
        Do("shoot 0 -1", "wait 8", "click Continue");
        Assert.True(Open(PopupName.PopupStarterPack));
        Info.SetOfferPurchased(0);
        Info.SetOfferPurchased(1);
        Do("click CloseOffer", "click Continue");
        Assert.True(Open(PopupName.PopupShop));
        Do("click CloseShop", "click CloseContinue", "wait 1");
        Assert.True(Open(PopupName.PopupFailed));
        // Retry replays level 1 from its five blocks, and no gems are taken.
        Do("click Retry", "wait 1");
        Assert.Equal(5, Board.blocks.Count);
        Assert.Equal(50, Info.m_Diamond);
    }

    [Fact]
    public void ShopSellsGemsPacksAndBallSkinsAndAVideoGivesGems()
    {
        Start(Prefs("key_diamond", "150"));
        Do("click Shop");
        Assert.Contains("[BuyGem1: $2.99] Gems: 1200", Do("show"));
        // The first click goes unpaid and leaves 150 gems. A paid BuyGem1 adds 1200 (150 → 1350).
        Do("click BuyGem1", "wait 0.1");
        Assert.Equal(150, Info.m_Diamond);
        StandInStore.PayNextPurchase();
        Do("click BuyGem1", "wait 0.1");
        Assert.Equal(1350, Info.m_Diamond);
        Do("click Packs");
        Assert.Contains("[BuyPack2: $49.99]", Do("show"));
        StandInStore.PayNextPurchase();
        // Pack 1 pays 4000 gems (1350 → 5350) and 40 remove-bottom-line boosters.
        Do("click BuyPack1", "wait 0.1");
        Assert.Equal(5350, Info.m_Diamond);
        Assert.Equal(40, Info.GetBoostAmount(BOOST_TYPE.REMOVE_BOTTOM_LINE));
        // Ball 2 costs 100 gems (5350 → 5250) and is put in use. Watching for ball 3 unlocks it
        // and puts it in use.
        Do("click Balls", "click BuyBall2");
        Assert.Equal(5250, Info.m_Diamond);
        Assert.Contains("Ball2: 28mm (ball2) InUse: in use", Do("show"));
        Do("click WatchBall3");
        Assert.Equal(3, Info.m_UsingBall);
        Assert.Equal(1, Info.GetBallUnlocked(3));
        // An AdmobController is added on a new Managers object before the gems video. The video
        // then pays 30 gems, 5250 → 5280.
        new GameObject("Managers").AddComponent<AdmobController>();
        Do("click UseBall2", "click Gems", "click WatchVideo");
        Assert.Equal(2, Info.m_UsingBall);
        Assert.Equal(5280, Info.m_Diamond);
    }

    [Fact]
    public void StarterOfferCountsDownAndIsBoughtOnce()
    {
        Start();
        Do("click Offer");
        // The countdown reads about 30 days in hours, matched as 710 to 729 hours.
        Assert.Matches("OFFER ENDS IN 7[12]\\d:\\d\\d:\\d\\d", Do("show"));
        StandInStore.PayNextPurchase();
        Do("click BuyOffer1", "wait 0.1");
        // Offer 1 goes grey and PURCHASED, but the offer button stays while offer 2 is still open.
        // Buying offer 2 too hides it.
        Assert.Equal(4000, Info.m_Diamond);
        Assert.Contains("[BuyOffer1: $1.99] (greyed)\n  Ends: PURCHASED", Do("show"));
        Assert.True(PlayScene.Instance.buttonOffer.activeSelf);
        StandInStore.PayNextPurchase();
        Do("click BuyOffer2", "wait 0.1");
        Assert.Equal(50, Info.GetBoostAmount(BOOST_TYPE.ADDBALL));
        Assert.False(PlayScene.Instance.buttonOffer.activeSelf);
    }

    [Fact]
    public void DailyGiftGivesTheDaysRewardOnceADay()
    {
        // Six gifts already taken makes today day 7, worth 150 gems. Gems read 150 before and
        // after Get and after a same-day relaunch, so the reward lands once and the popup does not
        // return.
        Start(Prefs("key_daily_gift", "0", "key_daily_count", "6"));
        Assert.Contains("Day7: 150 gems (dim) <- today", Do("show"));
        Assert.Equal(150, Info.m_Diamond);
        Do("click Get");
        Assert.Equal(7, Info.m_DailyGiftCount);
        Relaunch();
        Assert.False(Open(PopupName.PopupDailyGift));
        Assert.Equal(150, Info.m_Diamond);
    }

    [Fact]
    public void HowToPlayPagesBackAndNext()
    {
        Start();
        Do("click HowToPlay");
        // How to Play has four pages. Back is greyed on page 1 and NextPage on page 4.
        Assert.Contains("PageCount: 1/4\n  [Back] (greyed)", Do("show"));
        Do("click NextPage", "click NextPage", "click NextPage");
        Assert.Contains("Page4: ", Do("show"));
        Assert.Contains("PageCount: 4/4\n  [Back]\n  [NextPage] (greyed)", Do("show"));
        Do("click Back");
        Assert.Contains("PageCount: 3/4", Do("show"));
    }

    [Fact]
    public void AdsShowFromLevelThreeBannerInPlayAndRemoveAdsStopsThem()
    {
        Start();
        // Printed captures console text: no interstitial before map 3, one from map 3.
        Game.currentMap = 2;
        Assert.Equal("", Printed(() => AdmobController.Instance.ShowInterstitial()));
        Game.currentMap = 3;
        Assert.Contains("interstitial shown", Printed(() => AdmobController.Instance.ShowInterstitial()));
        Do("level 1");
        Assert.True(BannerView.AnyShowing);
        // The banner shows during play and hides back on the main menu.
        Game.Restart(false);
        UIManager.Instance.ShowPopup(PopupName.PopupMainMenu);
        Assert.False(BannerView.AnyShowing);
        // A paid RemoveAds stops both the map-3 interstitial and the banner in play.
        StandInStore.PayNextPurchase();
        Do("click Shop", "click RemoveAds", "wait 0.1");
        Game.currentMap = 3;
        Assert.Equal("", Printed(() => AdmobController.Instance.ShowInterstitial()));
        Do("click CloseShop", "level 1");
        Assert.False(BannerView.AnyShowing);
    }

    [Fact]
    public void StoreInitialisesReportsPurchasesAndFailuresAndRestoreIsNotHere()
    {
        // Start must print the store's initialisation PASS. The paid purchase callback runs only
        // after a frame has passed.
        Assert.Contains("OnInitialized: PASS", Printed(() => Start()));
        bool paid = false, unpaid = false;
        StandInStore.PayNextPurchase();
        Purchaser.Instance.BuyIAP("gem2", () => paid = true);
        Assert.False(paid);
        Do("wait 0.1");
        Assert.True(paid);
        string log = Printed(() =>
        {
            // An unpaid purchase logs OnPurchaseFailed and never calls its callback.
            Purchaser.Instance.BuyIAP("gem2", () => unpaid = true);
            Do("wait 0.1");
        });
        Assert.Contains("OnPurchaseFailed", log);
        Assert.False(unpaid);
        Assert.Contains("Not supported on this platform", Printed(() => Do("click Shop", "click Restore")));
    }

    [Fact]
    public void ProgressIsKeptAcrossStartsAndAFurtherCloudProfileIsTakenOver()
    {
        Start(Prefs("key_boosterLIGHTING", "3"));
        Do("level 1", "click Lightning", "click Lightning", "click Lightning", "wait 2");
        Relaunch();
        Assert.Contains("[1 passed *** >] [2 current >]", Do("show"));
        // Progress is written to profiles/<uniqueId>.json under the save folder.
        string profile = Path.Combine(save, "profiles", Game.uniqueId + ".json");
        Assert.Contains("\"m_CurrentLevel\":1", File.ReadAllText(profile));
        // A profile further on (level 12, 5000 gems, offer states 2 and 1) is taken over on
        // relaunch. Level 11 shows as passed with two stars, level 12 as current with its ad icon,
        // and the offer button is hidden.
        UserData further = new UserData { m_CurrentLevel = 12, m_Diamond = 5000, m_OffersState = { 2, 1 } };
        further.m_LevelStars.AddRange(Enumerable.Repeat(2, 11));
        further.m_BoostAmount.AddRange(new[] { 1, 1, 1, 1, 1 });
        further.m_BallUnlocked.AddRange(new int[GlobalConfig.MAX_BALL_SKIN]);
        File.WriteAllText(profile, JsonUtility.ToJson(further));
        Relaunch();
        Assert.Contains("[11 passed ** >] [12 current ad >]", Do("show"));
        Assert.False(PlayScene.Instance.buttonOffer.activeSelf);
        // A profile behind the local one, at level 3, is not taken: level stays 12 and gems 5000.
        File.WriteAllText(profile, JsonUtility.ToJson(new UserData { m_CurrentLevel = 3 }));
        Relaunch();
        Assert.Equal(12, Info.m_CurrentLevel);
        Assert.Equal(5000, Info.m_Diamond);
    }
}
