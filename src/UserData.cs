using System;
using System.Collections.Generic;

/// <summary>
/// A player's profile as the user server keeps it; PlayerInfo.SyncData takes it over when its level
/// is further along.
/// </summary>
[Serializable]
public class UserData
{
    public int m_CurrentLevel;

    public int m_Star;

    public int m_Diamond;

    public int m_UsingBall;

    public int m_RewardProgress;

    public int m_DailyGiftDay;

    public int m_DailyGiftCount;

    public int m_UserRate;

    public List<int> m_LevelStars = new List<int>();

    public List<int> m_BoostAmount = new List<int>();

    public List<int> m_BallUnlocked = new List<int>();

    public List<int> m_OffersState = new List<int>();
}
