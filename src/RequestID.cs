public enum RequestID
{
    RQ_GETUSER,
    RQ_CREATEUSER
}
