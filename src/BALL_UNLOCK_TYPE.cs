/// <summary>
/// Skin unlock kinds; GameScene gives even skins BUY, odd WATCH_AD.
/// </summary>
public enum BALL_UNLOCK_TYPE
{
    BUY,
    WATCH_AD
}
