/*
 * Holds disaster-recovery login data: a PHP host, a tip message, one button's code, text and URL,
 * and a response code.
 */
namespace ObdaVel.Login {
    public interface ILoginDiasterRecoveryModel {
        string PhpHost { get; set; }
        string TipsMessage { get; set; }
        int BtnCode { get; set; }
        string BtnText { get; set; }
        string BtnUrl { get; set; }
        LoginDnsDomainResponseCode ResponseCode { get; set; }
    }


}
