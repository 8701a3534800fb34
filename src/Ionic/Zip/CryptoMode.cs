/*
 * Direction flag for cryptographic work: Encrypt is zero and Decrypt is one.
 */
namespace Ionic.Zip
{
    internal enum CryptoMode
    {
        Encrypt,
        Decrypt
    }

}
