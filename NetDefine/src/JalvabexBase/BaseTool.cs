namespace JalvabexBase
{
    /// <summary>
    /// Base of the library's tool classes (TalnenexTool); its tools are static.
    /// </summary>
    public class BaseTool
    {
    }
}
