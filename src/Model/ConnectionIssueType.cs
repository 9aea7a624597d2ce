namespace IxsaVo.Model
{
    /// <summary>
    /// Kinds of connection problem that a caller can report.
    /// </summary>
    public enum ConnectionIssueType
    {
        NoInternet,
        PoorConnection,
        Timeout,
        Unknown,
        ServerSyncError
    }
}
