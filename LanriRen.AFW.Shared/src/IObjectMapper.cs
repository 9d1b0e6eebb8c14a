namespace LanriRen.AFW.Shared
{
    /// <summary>
    /// Marks an object mapper.
    /// </summary>
    public interface IObjectMapper
    {
    }
}
