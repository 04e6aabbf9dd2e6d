using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game: the player's data, the level in play, aiming and shooting, the end of each turn,
/// gems and boosters.
/// </summary>
public class GManager : MonoBehaviour
{
    public static GManager Instance;

    public PlayerInfo playerInfo;

    public string uniqueId;

    public int currentMap;

    public int score;

    public int star;

    public Vector2 shootDir;

    public List<Sprite> ballSprites = new List<Sprite>();

    public List<Color> blockColors = new List<Color>();

    public float ballSpeed = 12f;

    // Aiming never goes lower than this angle over the horizon, in degrees.
    public float minAngle = 10f;

    // The ball that waits at the launch anchor; its position is the first anchor of a level.
    public SpriteRenderer ballAnchor;

    public Text textBallCount;

    public Text textDiamond;

    public IngameBottomBar bottomBar;

    public ScoreBar scoreBar;

    public ButtonFaster buttonFaster;

    public List<ButtonBooster> buttonBoosters = new List<ButtonBooster>();

    public PanelDailyGift panelDailyGift;

    private List<Ball> balls = new List<Ball>();

    private List<BallAdd> ballAdds = new List<BallAdd>();

    private static int mapCount;

    private Vector3 startAnchor;

    private Vector3 anchorPos;

    // Set once the first ball of a turn has landed and moved the anchor.
    private bool anchorSet;

    private int numBall;

    // Balls of this turn still to launch, and launched but not back yet.
    private int ballsLeft;

    private int ballsOut;

    private bool playing;

    private bool shooting;

    private bool aiming;

    private bool ironBlock;

    private Coroutine shootRoutine;

    private void Awake()
    {
        Instance = this;
        uniqueId = SystemInfo.deviceUniqueIdentifier;
        startAnchor = anchorPos = ballAnchor.transform.position;
        playerInfo.Load();
    }

    private void Start()
    {
        UIManager.Instance.ShowPopup(PopupName.PopupMainMenu);
        playerInfo.CheckSaleOffer();
        if (playerInfo.m_DailyGiftDay != System.DateTime.Now.Day)
        {
            UIManager.Instance.ShowPopup(PopupName.PopupDailyGift);
            panelDailyGift.Setup(playerInfo.m_DailyGiftCount % 7 + 1);
        }
        StartCoroutine(coRequestProfile());
    }

    /// <summary>
    /// Asks the user server for this device's profile (a further one is taken over) and creates
    /// it when there is none.
    /// </summary>
    private IEnumerator coRequestProfile()
    {
        PlayerInfo.UnityCallBack getUser = new PlayerInfo.UnityCallBack(RequestID.RQ_GETUSER);
        ProfileServer.GetUser(playerInfo.GetUniqueID(), getUser.OnSuccess, getUser.OnException);
        while (!getUser.finished)
        {
            yield return null;
        }
        if (!getUser.success)
        {
            PlayerInfo.UnityCallBack createUser = new PlayerInfo.UnityCallBack(RequestID.RQ_CREATEUSER);
            ProfileServer.CreateUser(playerInfo.GetUniqueID(), playerInfo.ToJsonString(), createUser.OnSuccess, createUser.OnException);
        }
    }

    private void Update()
    {
        // The scripts change m_Diamond directly, so the counter follows it every frame.
        textDiamond.text = playerInfo.m_Diamond.ToString();
        textBallCount.text = "x" + numBall;
    }

    /// <summary>
    /// Level n plays map file ((n - 1) mod count) + 1: its first line is "balls star2 star3", the
    /// rest are the rows.
    /// </summary>
    public void LoadMap(int map)
    {
        if (mapCount == 0)
        {
            while (Resources.Load<TextAsset>("Maps/" + (mapCount + 1)) != null)
            {
                mapCount++;
            }
        }
        string text = Resources.Load<TextAsset>("Maps/" + ((map - 1) % mapCount + 1)).text;
        string[] lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
        string[] head = lines[0].Split(' ');
        currentMap = map;
        score = 0;
        star = 0;
        numBall = int.Parse(head[0]);
        scoreBar.FirstSetup(int.Parse(head[1]), int.Parse(head[2]));
        scoreBar.Setup();
        Board.Instance.Setup(lines.Skip(1).ToArray());
        anchorPos = startAnchor;
        ironBlock = false;
        playing = true;
        NextAim();
        AdmobController.Instance.ShowAdBanner();
    }

    private void NextAim()
    {
        shooting = false;
        ballAnchor.transform.position = anchorPos;
        ballAnchor.gameObject.SetActive(true);
        RefreshBallAnchorSprite();
        bottomBar.SetState(0);
    }

    public void RefreshBallAnchorSprite()
    {
        ballAnchor.sprite = ballSprites[playerInfo.m_UsingBall];
    }

    public void PushToBallList(Ball ball)
    {
        balls.Add(ball);
    }

    public void PushToBallAddList(BallAdd ballAdd)
    {
        ballAdds.Add(ballAdd);
    }

    /// <summary>
    /// Sent every frame while the slider is held: aims from the anchor at the pointer.
    /// </summary>
    public void OnSlideDown()
    {
        if (!playing || shooting)
        {
            return;
        }
        Vector2 dir = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - anchorPos);
        dir = dir.normalized;
        float low = Mathf.Sin(minAngle * Mathf.Deg2Rad);
        if (dir.y < low)
        {
            float side = Mathf.Cos(minAngle * Mathf.Deg2Rad);
            dir = new Vector2(dir.x < 0 ? -side : side, low);
        }
        shootDir = dir * ballSpeed;
        aiming = true;
    }

    public void OnCancelSlide()
    {
        aiming = false;
    }

    public void OnSlideUp(bool touched)
    {
        if (touched && aiming && playing && !shooting)
        {
            shootRoutine = StartCoroutine(coShoot());
        }
        aiming = false;
    }

    private IEnumerator coShoot()
    {
        shooting = true;
        anchorSet = false;
        Vector3 from = anchorPos;
        ballAnchor.gameObject.SetActive(false);
        bottomBar.SetState(1);
        for (ballsLeft = numBall; ballsLeft > 0; ballsLeft--)
        {
            ballsOut++;
            SimplePool.Spawn("Ball", from, Quaternion.identity);
            yield return new WaitForSeconds(0.08f);
        }
        shootRoutine = null;
        CheckTurnEnd();
    }

    /// <summary>
    /// The first ball to land in a turn sets the next anchor's x.
    /// </summary>
    public Vector3 GetAnchorPos(Vector3 position)
    {
        if (!anchorSet)
        {
            anchorSet = true;
            anchorPos.x = position.x;
        }
        return anchorPos;
    }

    public Vector3 GetAnchorPos()
    {
        return anchorPos;
    }

    public Vector2 GetRandomForce()
    {
        float angle = Random.Range(minAngle, 180f - minAngle) * Mathf.Deg2Rad;
        float up = Random.Range(0, 2) == 0 ? 1 : -1;
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle) * up) * ballSpeed;
    }

    public void OnBallMoveBackComplete(Ball ball)
    {
        ballsOut--;
        CheckTurnEnd();
    }

    private void CheckTurnEnd()
    {
        if (shooting && ballsLeft == 0 && ballsOut == 0)
        {
            EndTurn();
        }
    }

    /// <summary>
    /// All balls are back: touched power-ups go, then the level is won, lost or goes on.
    /// </summary>
    private void EndTurn()
    {
        shooting = false;
        Board.Instance.RemoveContacted();
        if (!Board.Instance.HasNormalBlock())
        {
            Win();
            return;
        }
        bool lost = !ironBlock && Board.Instance.ScrollDown(1);
        ironBlock = false;
        if (lost)
        {
            playing = false;
            bottomBar.SetState(-1);
            UIManager.Instance.ShowPopupWithDelay(PopupName.PopupContinue, 0.3f);
        }
        else
        {
            NextAim();
        }
    }

    private void Win()
    {
        playing = false;
        ballAnchor.gameObject.SetActive(false);
        bottomBar.SetState(-1);
        UIManager.Instance.ShowPopupWithDelay(PopupName.PopupResult, 0.5f);
    }

    public void AddBall(int count)
    {
        numBall += count;
    }

    public void OnBreakBlock(Block block)
    {
        score++;
        scoreBar.Setup();
        if (!Board.Instance.HasNormalBlock())
        {
            // The last numbered block broke: the balls still flying come home.
            if (shooting)
            {
                if (shootRoutine != null)
                {
                    StopCoroutine(shootRoutine);
                }
                ballsLeft = 0;
                foreach (Ball ball in balls.Where(b => b.IsShooting()))
                {
                    ball.ForceMoveBack();
                }
                CheckTurnEnd();
            }
            else if (playing)
            {
                Win();
            }
        }
    }

    public void AddDiamond(int value, bool showEffect = false)
    {
        playerInfo.m_Diamond += value;
        playerInfo.Save();
        if (showEffect)
        {
            GameObject effect = SimplePool.Spawn("EffectDiamondAdd", textDiamond.transform.position, Quaternion.identity);
            effect.transform.SetParent(PlayScene.Instance.gameObject.transform);
            effect.GetComponent<AddDiamondEffect>().Setup(value);
        }
    }

    public void AddBooster(BOOST_TYPE boostType, int amount)
    {
        playerInfo.SetBoostAmount(boostType, playerInfo.GetBoostAmount(boostType) + amount);
        for (int i = 0; i < buttonBoosters.Count; i++)
        {
            buttonBoosters[i].Setup();
        }
    }

    public void DoBoost(BOOST_TYPE boostType)
    {
        switch (boostType)
        {
            case BOOST_TYPE.LIGHTING:
                Board.Instance.Explode(b => true, 1);
                break;
            case BOOST_TYPE.ADDBALL:
                AddBall(numBall);
                break;
            case BOOST_TYPE.REMOVE_BOTTOM_LINE:
                if (Board.Instance.HasNormalBlock())
                {
                    Board.Instance.ExplodeH(Board.Instance.blocks.Where(Board.IsNormal).Min(b => b.y), 999);
                }
                break;
            case BOOST_TYPE.PLACE_4_RAYS:
                Board.Instance.AddRays(4);
                break;
            case BOOST_TYPE.IRONBLOCK:
                ironBlock = true;
                break;
        }
    }

    public void Faster(int state)
    {
        Time.timeScale = state + 1;
        buttonFaster.SetState(state);
    }

    public void Continue(int rows)
    {
        Board.Instance.ScrollDown(-rows);
        playing = true;
        NextAim();
    }

    /// <summary>
    /// Clears the balls and the board; with replay, loads the current map after the delay.
    /// </summary>
    public void Restart(bool replay, float delay = 0)
    {
        if (shootRoutine != null)
        {
            StopCoroutine(shootRoutine);
        }
        foreach (Ball ball in balls)
        {
            ball.ForceDespawn();
        }
        foreach (BallAdd ballAdd in ballAdds)
        {
            ballAdd.ForceDespawn();
        }
        Board.Instance.Clear();
        playing = shooting = false;
        ballsLeft = ballsOut = 0;
        ballAnchor.gameObject.SetActive(false);
        bottomBar.SetState(-1);
        if (replay)
        {
            StartCoroutine(coReplay(delay));
        }
        else
        {
            AdmobController.Instance.HideAdBanner();
        }
    }

    private IEnumerator coReplay(float delay)
    {
        yield return new WaitForSeconds(delay);
        LoadMap(currentMap);
    }
}
