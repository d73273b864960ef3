namespace RENLAVIK.Web
{
    /// <summary>
    /// 令牌服务名
    /// </summary>
    public static class ServiceBindingNames
    {
        /// <summary>
        /// 认证
        /// </summary>
        public static readonly string AuthenticationService = "NetTcpBinding_IAuthenticationService";

        /// <summary>
        /// 权鉴
        /// </summary>
        public static readonly string AuthorityService = "NetTcpBinding_IAuthorityService";

        /// <summary>
        /// 配置
        /// </summary>
        public static readonly string ConfigService = "BasicHttpBinding_IConfigService_WebCommon";

        /// <summary>
        /// 单点登录服务
        /// </summary>
        public static readonly string SSOMenuCacheService = "BasicHttpBinding_ISSOMenuCacheService";
    }
}
