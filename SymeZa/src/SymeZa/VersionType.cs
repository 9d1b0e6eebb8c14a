namespace SymeZa
{
    /// <summary>
    /// Category of a version in versionlist.xml (attribute Type).
    /// </summary>
    public enum VersionType
    {
        Stable,
        Beta
    }
}
