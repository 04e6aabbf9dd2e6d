/*
 * Checks the single rules the features rest on, using the same GameTest helpers. These cover block
 * counts and colours, bomb and laser patterns, board descent and loss, aim limits and the ball
 * anchor. They also cover result rewards and level gates, boosters, offer expiry, map files and ad
 * retry. Most tests lay an exact board with Lay or Board.AddBlock after "level 1" and call game
 * methods directly rather than playing a shot.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the features rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void BlocksLoseCountChangeColourByLastDigitAndBreakAtZero()
    {
        Start();
        Do("level 1");
        // The colour index is (count − 1) mod 10. So 12 → 1, 11 → 0 and 10 → 9.
        Block block = Board.AddBlock(1, 0, 3, 12);
        Assert.Equal(Game.blockColors[1], block.sprite.color);
        block.TakeDamage();
        Assert.Equal(11, block.GetCount());
        Assert.Equal(Game.blockColors[0], block.sprite.color);
        block.TakeDamage();
        Assert.Equal(Game.blockColors[9], block.sprite.color);
        // Breaking at zero removes the block and scores 1. A laser (id 18) survives any damage.
        block.TakeDamage(999);
        Assert.DoesNotContain(block, Board.blocks);
        Assert.Equal(1, Game.score);
        Block laser = Board.AddBlock(18, 0, 3, 1);
        laser.TakeDamage(999);
        Assert.Contains(laser, Board.blocks);
    }

    [Theory]
    [InlineData(7, "row")]
    [InlineData(8, "column")]
    [InlineData(9, "cross")]
    [InlineData(10, "square")]
    [InlineData(18, "row")]
    [InlineData(19, "column")]
    [InlineData(20, "cross")]
    public void BombsAndLasersHitTheirPattern(int id, string pattern)
    {
        Start();
        Do("level 1");
        string row = "1:5 1:5 1:5 1:5 1:5 1:5 1:5";
        // Five rows of count-5 plain blocks, 34 of them, surround the special block at column 3,
        // row 7.
        Lay(row, row, "1:5 1:5 1:5 " + id + ":1 1:5 1:5 1:5", row, row);
        Block center = At(3, 7);
        // Bombs (ids ≤ 10) have count 1, so one hit sets them off. Lasers fire when a pooled
        // ball's collider enters them.
        if (id <= 10)
        {
            center.TakeDamage();
        }
        else
        {
            Host.SendAll(center.gameObject, "OnTriggerEnter2D", SimplePool.Spawn("Ball", Vector3.zero, Quaternion.identity).GetComponent<Collider2D>());
        }
        foreach (Block block in Board.blocks.Where(b => b.id == 1))
        {
            int dx = Math.Abs(block.x - 3), dy = Math.Abs(block.y - 7);
            // Row means same y, column means same x, cross means either, and square means the 3×3
            // around the centre. Only blocks inside the pattern may have lost count.
            bool hit = pattern == "row" ? dy == 0 : pattern == "column" ? dx == 0 : pattern == "cross" ? dx == 0 || dy == 0 : dx <= 1 && dy <= 1;
            Assert.True(hit == (block.GetCount() < 5), $"block at {block.x},{block.y}");
        }
        // The score counts the plain blocks removed, plus 1 for a bomb, which breaks itself. A
        // laser stays on the board and adds nothing.
        Assert.Equal(34 - Board.blocks.Count(b => b.id == 1) + (id <= 10 ? 1 : 0), Game.score);
    }

    [Fact]
    public void BoardMovesDownWarnsAtRowZeroAndLosesBelowIt()
    {
        Start();
        Do("level 1");
        Board.firstRow = 1;
        Lay("1:50 0 0 0 0 0 18");
        // Reaching row 0 does not lose; it makes blocks wobble. By 1.25 s the wobble has stopped
        // and the block is back on its tile.
        Assert.False(Board.ScrollDown(1));
        Do("wait 0.25");
        Assert.NotEqual(0, At(0, 0).transform.localRotation.z);
        Do("wait 1");
        Assert.Equal(0, At(0, 0).transform.localRotation.z);
        Assert.Equal(Board.GetTilePosition(0, 0), (Vector2)At(0, 0).transform.localPosition);
        // Moving below row 0 loses, and a single block is left.
        Assert.True(Board.ScrollDown(1));
        Assert.Single(Board.blocks);
    }

    [Fact]
    public void FirstBallToLandSetsTheAnchorAndAimStaysAboveTheHorizon()
    {
        Start();
        Do("level 1");
        Lay("0 0 0 1:99 0 0 0");
        // This aim is pulled down to 10° above the horizon, so shootDir.y = sin 10° × ballSpeed.
        Do("shoot 2.7 -3.85");
        Assert.Equal(Mathf.Sin(10 * Mathf.Deg2Rad) * Game.ballSpeed, Game.shootDir.y, 3);
        Do("wait 20");
        // The first ball to land sets the anchor. The anchor object moves there, and show reports
        // its x to two decimals.
        float x = Game.GetAnchorPos().x;
        Assert.NotEqual(0, x);
        Assert.Equal(x, Game.ballAnchor.transform.position.x);
        Assert.Contains($"ready to aim from x = {x:0.00}", Do("show"));
    }

    [Fact]
    public void ResultPaysRewardsAtFiftyAndAHundredGatesEveryThirdLevelPastFiveAndCloses()
    {
        Start(Prefs("key_current_level", "5", "key_reward_progress", "48", "key_star", "6", "key_star_level_1", "1",
            "key_star_level_2", "1", "key_star_level_3", "1", "key_star_level_4", "3"));
        Do("level 1");
        // Replaying level 1, saved at 1 star, wins 3: stars go 6 → 8 and progress 48 → 50.
        // Reaching 50 pays 50 gems, and the current level stays 5.
        Board.Explode(b => true, 999);
        Do("wait 2.5");
        Assert.Equal(50, Info.m_Diamond);
        Assert.Equal(50, Info.m_RewardProgress);
        Assert.Equal(8, Info.m_Star);
        Assert.Equal(5, Info.m_CurrentLevel);
        Do("click CloseResult");
        Assert.True(Open(PopupName.PopupMainMenu));
        // Progress 99 plus 3 stars reaches 102. That pays 100 gems (50 → 150) and carries 2.
        Info.m_RewardProgress = 99;
        Do("level 5");
        Board.Explode(b => true, 999);
        Do("wait 2.5");
        Assert.Equal(150, Info.m_Diamond);
        Assert.Equal(2, Info.m_RewardProgress);
        // Level 6 is gated by a video, as every third level past five is. Next plays the video,
        // stores IsVideo_Lv_6 and loads map 6.
        Assert.Contains("Ad: watch a video to play on", Do("show"));
        Assert.Contains("rewarded video watched", Printed(() => Do("click Next", "wait 1")));
        Assert.Equal(1, PlayerPrefs.GetInt("IsVideo_Lv_6"));
        Assert.Equal(6, Game.currentMap);
        Assert.Equal(5, Board.blocks.Count);
    }

    [Fact]
    public void BoostersLightAllClearTheBottomRowPlaceRaysAndHoldTheBoard()
    {
        Start();
        Do("level 1");
        Lay("2:99 0 0 0 0 0 0", "0 3:5 0 0 0 0 21", "4:1 4:1 0 0 0 0 0");
        Game.DoBoost(BOOST_TYPE.LIGHTING);
        // Lightning takes 1 from every block: 99 → 98 and 5 → 4, and the two count-1 blocks break.
        Assert.Equal(new[] { 98, 4 }, Board.blocks.Select(b => b.GetCount()).ToArray());
        Board.AddBlock(21, 6, Board.firstRow, 1);
        // Clearing the bottom line leaves only block 2 and the 21 just added.
        Game.DoBoost(BOOST_TYPE.REMOVE_BOTTOM_LINE);
        Assert.Equal(new[] { 2, 21 }, Board.blocks.Select(b => b.id).ToArray());
        Game.DoBoost(BOOST_TYPE.PLACE_4_RAYS);
        // Four ray blocks (ids 18–20) are placed within the visible rows.
        Assert.Equal(4, Board.blocks.Count(b => b.id >= 18 && b.id <= 20 && b.y < Board.visibleRows));
        // IRONBLOCK holds the board for one shot: block 2 stays at row 7 and moves to 6 only after
        // the next shot.
        Game.DoBoost(BOOST_TYPE.IRONBLOCK);
        Do("shoot -2.7 -3.3", "wait 8");
        Assert.Equal(7, Board.blocks.Find(b => b.id == 2).y);
        Do("shoot 2.7 -3.3", "wait 8");
        Assert.Equal(6, Board.blocks.Find(b => b.id == 2).y);
    }

    [Fact]
    public void OfferExpiresAfterThirtyDaysAndTheButtonGoesWhenNoneIsOpen()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Offer 1 opened 90 s short of 30 days ago and is still open. Offer 2 is 1 s past 30 days,
        // so its state is 1 and it shows EXPIRED.
        Start(Prefs("OfferTime1", (now - 30 * 24 * 3600 + 90).ToString(), "OfferShowed1", "1",
            "OfferTime2", (now - 30 * 24 * 3600 - 1).ToString(), "OfferShowed2", "1"));
        Assert.Equal(new[] { 0, 1 }, Info.m_OffersState);
        Assert.True(PlayScene.Instance.buttonOffer.activeSelf);
        Do("click Offer");
        Assert.Matches("Ends: OFFER ENDS IN 00:01:[23]\\d\n.*\n  \\[BuyOffer2: \\$9.99\\] \\(greyed\\)\n  Ends: EXPIRED", Do("show"));
        // Buying the last open offer hides the button, and no offer is available.
        Info.SetOfferPurchased(0);
        Assert.False(PlayScene.Instance.buttonOffer.activeSelf);
        Assert.False(Info.IsOfferAvailable());
    }

    [Fact]
    public void LevelsPlayTheMapFilesInTurn()
    {
        Start(Prefs("key_current_level", "7"));
        Do("level 6");
        // Level 6 plays its own map: four id-1 blocks and one id-2 block, with 10 balls.
        Assert.Equal(new[] { 1, 1, 1, 1, 2 }, Board.blocks.Select(b => b.id).OrderBy(i => i).ToArray());
        Assert.Contains("Balls: x10", Do("show"));
    }

    [Fact]
    public void AdsRetryAfterThirtySecondsOffline()
    {
        // While offline no reward video loads and no level shows an ad icon. Back online, the
        // retry comes after 30 s, not at 29.
        Application.internetReachability = NetworkReachability.NotReachable;
        Start();
        Assert.False(AdmobController.Instance.IsRewardVideoLoaded());
        Assert.DoesNotContain(" ad ", Do("show"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Do("wait 29");
        Assert.False(AdmobController.Instance.IsRewardVideoLoaded());
        Do("wait 1.1");
        Assert.True(AdmobController.Instance.IsRewardVideoLoaded());
    }
}
