namespace weibo4net.Entities
{
    /// <summary>
    /// One trend element of NetDefine.HotTrends; no caller reads its fields.
    /// </summary>
    public class Trend
    {
    }
}
