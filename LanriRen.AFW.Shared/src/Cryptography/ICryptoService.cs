namespace LanriRen.AFW.Shared.Cryptography
{
    /// <summary>
    /// An interface for crypting objects of different kind.
    /// </summary>
    public interface ICryptoService
    {
        /// <summary>
        /// Returns a hash string for the plain text; the MD5 implementation throws on null input.
        /// </summary>
        string GeneratePasswordHash(string plainText);
    }
}
