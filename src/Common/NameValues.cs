namespace IxsaVo.Common
{
    /// <summary>
    /// Names of local tables that SQL is built around.
    /// </summary>
    public static class NameValues
    {
        public static string StandardTable { get; set; } = "Standard";
    }
}
