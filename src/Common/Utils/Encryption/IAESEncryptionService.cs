namespace Common.Utils.Encryption
{
    /// <summary>
    /// AES service: the public key is the cipher key.
    /// </summary>
    public interface IAESEncryptionService : IEncryptionService
    {
        byte[] GetPublicKey();
    }
}
