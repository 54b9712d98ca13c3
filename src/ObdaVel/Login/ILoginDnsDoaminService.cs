namespace ObdaVel.Login {

    /// <summary>
    /// Login dns doamin 
    /// 管理DNS解析出错的时候重新申请静态ip的登录域名
    /// </summary>
    public interface ILoginDnsDoaminService {
        /// <summary>
        /// Asks for a fallback login domain when DNS resolution fails.
        /// </summary>
        void RequestBackupDomainUrl();
    }
}
