/*
 * Pair of string operations: encrypt plain text, decrypt cipher text.
 */
namespace Common.Utils.Encryption
{
    public interface IEncryptionService
    {
        string EncryptString(string plainText);

        string DecryptString(string cipherText);
    }
}
