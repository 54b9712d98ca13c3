using ObdaVel.GameCfg;

namespace ObdaVel.Login
{
    public class LoginDiasterRecoveryModel : ILoginDiasterRecoveryModel
    {
        #region 给接口服务返回的请求结果
        /// <summary>
        /// Result of the last backup-domain request.
        /// </summary>
        private LoginDnsDomainResponseCode _respCode;
        #endregion


        public LoginDiasterRecoveryModel()
        {

        }

        /// <summary>
        /// 请求域名回来的域名host
        /// </summary>
        public string PhpHost { get; set; }

        /// <summary>
        /// 提示弹框的文字
        /// </summary>
        public string TipsMessage { get; set; }

        /// <summary>
        /// 按钮的处理类型
        ///1：跳转谷歌市场  goole:referral自然渠道参数
        ///2：跳转粉丝页
        ///3：跳转URL
        ///4：单按钮，只关闭
        /// </summary>
        public int BtnCode { get; set; }

        /// <summary>
        /// 按钮文本
        /// </summary>
        public string BtnText { get; set; }

        /// <summary>
        /// 按钮如果是access_type是url的时候，打开的url
        /// </summary>
        public string BtnUrl { get; set; }


        /// <summary>
        /// Set to FAIL whenever the request, the parsing or the host lookup fails.
        /// </summary>
        public LoginDnsDomainResponseCode ResponseCode { get { return _respCode; } set { _respCode = value; } }


    }
}
