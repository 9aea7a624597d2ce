namespace IxsaVo.Model
{
    /// <summary>
    /// Inspection conditions an item is set to by its corrective actions; the values are the
    /// ConditionId of the server's condition list.
    /// </summary>
    public enum ConditionType
    {
        Pass = 1,
        Fail = 2
    }
}
