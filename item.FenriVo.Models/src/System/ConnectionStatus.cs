namespace item.FenriVo.Models.System
{
    /// <summary>
    /// Codes of a model's ConnectionStatus value; the same codes as Services.ComStatus.
    /// </summary>
    public enum ConnectionStatus
    {
        Offline = 0,
        Connected = 1,
        TryConnection = 2,
    }
}
