public enum RewardVideoType
{
    GET_DIAMOND,
    CONTINUE,
    UNLOCK_BALL,
    UNLOCK_LEVEL
}
