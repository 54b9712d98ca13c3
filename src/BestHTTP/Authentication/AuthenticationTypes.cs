/*
 * Lists the authentication schemes a request can use, with Unknown as zero.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown = 0,
        Basic = 1,
        Digest = 2
    }
}
