namespace IxsaVo.enums
{
    /// <summary>
    /// Message severities, from success through warning and error to info.
    /// </summary>
    public enum enumType
    {
        Success,
        Warning,
        Error,
        Info
    }
}
