/*
 * Holds the player's progress (level, stars, diamonds, boosters, ball skins, offer states) in
 * public fields and mirrors each value to PlayerPrefs. Load reads everything back and then grants
 * starter gifts on first open. The Set methods write PlayerPrefs and the in-memory list together.
 * A get-user reply reaches SyncData through the nested callback, and it overwrites local data only
 * when the remote level is higher. Offer changes re-run IsOfferAvailable and toggle the offer
 * button in PlayScene.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Tracks one request: the handlers set finished and success so a caller can poll them, and
    /// route the reply by the RequestID given at construction.
    /// </summary>
    public class UnityCallBack
    {
        public bool finished;

        public bool success;

        public string profileString;

        public int error = -1;

        private RequestID m_RequestID;

        public UnityCallBack(RequestID id)
        {
            m_RequestID = id;
        }

        /// <summary>
        /// Marks the request done before routing; a get-user reply goes to the shared PlayerInfo's
        /// SyncData, which the nested class may call even though it is private.
        /// </summary>
        public void OnSuccess(string data)
        {
            finished = true;
            success = true;
            switch (m_RequestID)
            {
                case RequestID.RQ_GETUSER:
                    DebugLog.Log("Get User Success");
                    GManager.Instance.playerInfo.SyncData(data);
                    break;
                case RequestID.RQ_CREATEUSER:
                    DebugLog.Log("Create User Success");
                    break;
            }
        }

        /// <summary>
        /// Only sets the flags and logs; no player data changes on failure.
        /// </summary>
        public void OnException()
        {
            finished = true;
            success = false;
            switch (m_RequestID)
            {
                case RequestID.RQ_GETUSER:
                    DebugLog.Log("Get User Fail");
                    break;
                case RequestID.RQ_CREATEUSER:
                    DebugLog.Log("Create User Fail");
                    break;
            }
        }
    }

    public int m_CurrentLevel;

    public int m_Star;

    public int m_Diamond;

    public int m_UsingBall;

    public int m_RewardProgress;

    public int m_DailyGiftDay;

    public int m_DailyGiftCount;

    public int m_UserRate;

    /// <summary>
    /// Index i holds the stars earned on level i+1; Load fills one entry per level below
    /// m_CurrentLevel.
    /// </summary>
    public List<int> m_LevelStars = new List<int>();

    /// <summary>
    /// One count per BOOST_TYPE, indexed by the enum's integer value.
    /// </summary>
    public List<int> m_BoostAmount = new List<int>();

    /// <summary>
    /// Per skin id, 1 once unlocked and 0 otherwise.
    /// </summary>
    public List<int> m_BallUnlocked = new List<int>();

    /// <summary>
    /// Per offer pack: 0 still open, 1 expired, 2 purchased, as written by SetOfferExpired and
    /// SetOfferPurchased.
    /// </summary>
    public List<int> m_OffersState = new List<int>();

    public string GetUniqueID()
    {
        return GManager.Instance.uniqueId;
    }

    /// <summary>
    /// JsonUtility serializes the public fields of this component, so the m_ fields above form the
    /// payload.
    /// </summary>
    public string ToJsonString()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// An empty reply, or a remote level equal to or below the local one, leaves everything
    /// untouched. For example, local level 12 and remote level 15 means every field and list is
    /// replaced and persisted.
    /// </summary>
    private void SyncData(string data)
    {
        if (data != string.Empty)
        {
            DebugLog.Log("Sync Data : " + data);
            UserData userData = JsonUtility.FromJson<UserData>(data);
            if (userData.m_CurrentLevel > m_CurrentLevel)
            {
                m_CurrentLevel = userData.m_CurrentLevel;
                m_Star = userData.m_Star;
                m_Diamond = userData.m_Diamond;
                m_UsingBall = userData.m_UsingBall;
                m_RewardProgress = userData.m_RewardProgress;
                m_DailyGiftCount = userData.m_DailyGiftCount;
                m_DailyGiftDay = userData.m_DailyGiftDay;
                m_UserRate = userData.m_UserRate;
                // The lists are taken from the parsed object as they are, so their lengths follow
                // the remote data.
                m_LevelStars = userData.m_LevelStars;
                m_BoostAmount = userData.m_BoostAmount;
                m_BallUnlocked = userData.m_BallUnlocked;
                m_OffersState = userData.m_OffersState;
                // Each list needs its own save routine because Save writes only the scalar fields.
                Save();
                SaveStarLevelsToPrep();
                SaveBoostAmountToPrep();
                SaveBallUnlocked();
                SaveOfferState();
                // Marks first open as done so a later Load does not grant the new-player gifts on
                // top of synced data.
                PlayerPrefs.SetInt(KeyString.KEY_FIRST_OPEN, 1);
                PlayScene.Instance.panelMainMenu.Reload();
                if (IsOfferAvailable())
                {
                    PlayScene.Instance.buttonOffer.SetActive(true);
                }
                else
                {
                    PlayScene.Instance.buttonOffer.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs once per install: the flag is set before granting 300 diamonds and 2 of each of the
    /// five boosters, so the grant never repeats.
    /// </summary>
    private void InitNewPlayer()
    {
        if (PlayerPrefs.GetInt(KeyString.KEY_FIRST_OPEN, 0) == 0)
        {
            PlayerPrefs.SetInt(KeyString.KEY_FIRST_OPEN, 1);
            GManager.Instance.AddDiamond(300, true);
            GManager.Instance.AddBooster(BOOST_TYPE.LIGHTING, 2);
            GManager.Instance.AddBooster(BOOST_TYPE.ADDBALL, 2);
            GManager.Instance.AddBooster(BOOST_TYPE.REMOVE_BOTTOM_LINE, 2);
            GManager.Instance.AddBooster(BOOST_TYPE.PLACE_4_RAYS, 2);
            GManager.Instance.AddBooster(BOOST_TYPE.IRONBLOCK, 2);
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt(KeyString.KEY_CURRENT_LEVEL, m_CurrentLevel);
        PlayerPrefs.SetInt(KeyString.KEY_STAR, m_Star);
        PlayerPrefs.SetInt(KeyString.KEY_DIAMOND, m_Diamond);
        PlayerPrefs.SetInt(KeyString.KEY_USING_BALL, m_UsingBall);
        PlayerPrefs.SetInt(KeyString.KEY_REWARD_PROGRESS, m_RewardProgress);
        PlayerPrefs.SetInt(KeyString.KEY_DAILY_GIFT, m_DailyGiftDay);
        PlayerPrefs.SetInt(KeyString.KEY_DAILY_COUNT, m_DailyGiftCount);
        PlayerPrefs.SetInt(KeyString.KEY_RATE_US, m_UserRate);
    }

    /// <summary>
    /// Missing keys default to level 1 and zero for everything else. The lists are appended to, so
    /// they are expected to start empty.
    /// </summary>
    public void Load()
    {
        m_CurrentLevel = PlayerPrefs.GetInt(KeyString.KEY_CURRENT_LEVEL, 1);
        m_Star = PlayerPrefs.GetInt(KeyString.KEY_STAR, 0);
        m_Diamond = PlayerPrefs.GetInt(KeyString.KEY_DIAMOND, 0);
        m_UsingBall = PlayerPrefs.GetInt(KeyString.KEY_USING_BALL, 0);
        m_RewardProgress = PlayerPrefs.GetInt(KeyString.KEY_REWARD_PROGRESS, 0);
        m_DailyGiftDay = PlayerPrefs.GetInt(KeyString.KEY_DAILY_GIFT, 0);
        m_DailyGiftCount = PlayerPrefs.GetInt(KeyString.KEY_DAILY_COUNT, 0);
        m_UserRate = PlayerPrefs.GetInt(KeyString.KEY_RATE_US, 0);
        // Reads stars for levels 1 to m_CurrentLevel-1; for example, current level 4 loads levels
        // 1, 2 and 3 into indices 0, 1 and 2.
        for (int i = 0; i < m_CurrentLevel - 1; i++)
        {
            int level = i + 1;
            int stars = PlayerPrefs.GetInt(KeyString.KEY_STAR_LEVEL + level, 0);
            m_LevelStars.Add(stars);
        }
        // Five booster slots; each key is the booster prefix followed by the enum's name, matching
        // SetBoostAmount and SaveBoostAmountToPrep.
        for (int j = 0; j < 5; j++)
        {
            BOOST_TYPE boostType = (BOOST_TYPE)j;
            m_BoostAmount.Add(PlayerPrefs.GetInt(KeyString.KEY_BOOSTER + boostType, 0));
        }
        for (int k = 0; k < GlobalConfig.MAX_BALL_SKIN; k++)
        {
            m_BallUnlocked.Add(PlayerPrefs.GetInt(KeyString.KEY_BALL_UNLOCKED + k, 0));
        }
        for (int l = 0; l < GlobalConfig.MAX_OFFER_PACK; l++)
        {
            m_OffersState.Add(PlayerPrefs.GetInt(KeyString.KEY_OFFER_STATE + l, 0));
        }
        InitNewPlayer();
    }

    public void CheckSaleOffer()
    {
        // IsOfferAvailable may mark packs expired while it decides the button state.
        if (IsOfferAvailable())
        {
            PlayScene.Instance.buttonOffer.SetActive(true);
        }
        else
        {
            PlayScene.Instance.buttonOffer.SetActive(false);
        }
    }

    /// <summary>
    /// Level keys are 1-based: index 0 is written under the level 1 key, matching Load.
    /// </summary>
    public void SaveStarLevelsToPrep()
    {
        for (int i = 0; i < m_LevelStars.Count; i++)
        {
            int level = i + 1;
            PlayerPrefs.SetInt(KeyString.KEY_STAR_LEVEL + level, m_LevelStars[i]);
        }
    }

    public void SaveBoostAmountToPrep()
    {
        for (int i = 0; i < m_BoostAmount.Count; i++)
        {
            BOOST_TYPE boostType = (BOOST_TYPE)i;
            PlayerPrefs.SetInt(KeyString.KEY_BOOSTER + boostType, m_BoostAmount[i]);
        }
    }

    public void SaveBallUnlocked()
    {
        for (int i = 0; i < m_BallUnlocked.Count; i++)
        {
            PlayerPrefs.SetInt(KeyString.KEY_BALL_UNLOCKED + i, m_BallUnlocked[i]);
        }
    }

    public void SaveOfferState()
    {
        for (int i = 0; i < m_OffersState.Count; i++)
        {
            PlayerPrefs.SetInt(KeyString.KEY_OFFER_STATE + i, m_OffersState[i]);
        }
    }

    /// <summary>
    /// No bounds check; the type's integer value must be below the list length, which is five after
    /// Load.
    /// </summary>
    public int GetBoostAmount(BOOST_TYPE boostType)
    {
        return m_BoostAmount[(int)boostType];
    }

    public void SetBoostAmount(BOOST_TYPE boostType, int amount)
    {
        PlayerPrefs.SetInt(KeyString.KEY_BOOSTER + boostType, amount);
        m_BoostAmount[(int)boostType] = amount;
    }

    /// <summary>
    /// Levels are 1-based; a level with no stored entry reports 0 stars, such as level 5 when only
    /// four entries exist.
    /// </summary>
    public int GetStarLevel(int level)
    {
        if (m_LevelStars.Count >= level)
        {
            return m_LevelStars[level - 1];
        }
        return 0;
    }

    /// <summary>
    /// Writes PlayerPrefs first, then updates or appends in memory. Appending keeps index level-1
    /// only when level is exactly Count+1, the next level in order.
    /// </summary>
    public void SetStarLevel(int level, int star)
    {
        PlayerPrefs.SetInt(KeyString.KEY_STAR_LEVEL + level, star);
        if (m_LevelStars.Count >= level)
        {
            m_LevelStars[level - 1] = star;
        }
        else
        {
            m_LevelStars.Add(star);
        }
    }

    public int GetBallUnlocked(int id)
    {
        return m_BallUnlocked[id];
    }

    public void SetBallUnlocked(int id)
    {
        PlayerPrefs.SetInt(KeyString.KEY_BALL_UNLOCKED + id, 1);
        m_BallUnlocked[id] = 1;
    }

    public int GetOfferPurchased(int id)
    {
        return m_OffersState[id];
    }

    /// <summary>
    /// State 2 marks the pack purchased; the offer button is then refreshed from the remaining
    /// packs.
    /// </summary>
    public void SetOfferPurchased(int id)
    {
        PlayerPrefs.SetInt(KeyString.KEY_OFFER_STATE + id, 2);
        m_OffersState[id] = 2;
        if (IsOfferAvailable())
        {
            PlayScene.Instance.buttonOffer.SetActive(true);
        }
        else
        {
            PlayScene.Instance.buttonOffer.SetActive(false);
        }
    }

    /// <summary>
    /// Also called from inside IsOfferAvailable. Because the state is set to 1 before the re-check,
    /// the nested check skips this pack and the recursion ends.
    /// </summary>
    public void SetOfferExpired(int id)
    {
        PlayerPrefs.SetInt(KeyString.KEY_OFFER_STATE + id, 1);
        m_OffersState[id] = 1;
        if (IsOfferAvailable())
        {
            PlayScene.Instance.buttonOffer.SetActive(true);
        }
        else
        {
            PlayScene.Instance.buttonOffer.SetActive(false);
        }
    }

    /// <summary>
    /// True when at least one pack is still in state 0 and not expired. State i is matched to
    /// panelOffer.packs[i], so both must share one order. Open packs found expired are switched to
    /// state 1 during the scan.
    /// </summary>
    public bool IsOfferAvailable()
    {
        bool result = false;
        for (int i = 0; i < m_OffersState.Count; i++)
        {
            if (m_OffersState[i] == 0)
            {
                if (PlayScene.Instance.panelOffer.packs[i].IsExpired())
                {
                    SetOfferExpired(i);
                }
                else
                {
                    result = true;
                }
            }
        }
        return result;
    }
}
