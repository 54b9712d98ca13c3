/*
 * Obdavel.Lobby differs in case from ObdaVel.Lobby, so C# treats them as separate namespaces.
 */
namespace Obdavel.Lobby
{
    public enum RegistAwardHttpServiceEvent
    {
        EVENT_RETURN_REGIST_AWARD_INFO,
        EVENT_RETURN_GET_REGIST_AWARD_RES,
    }

    public enum RegistPacksHttpServiceEvent
    {
        EVENT_RETURN_GET_REGIST_PACKS_RES,
    }
}
