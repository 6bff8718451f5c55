/*
 * Lists authentication schemes, with Unknown as the default value zero.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
