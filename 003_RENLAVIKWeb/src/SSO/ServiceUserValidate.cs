using System.ServiceModel;

using TAP.Utility;

using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 服务用户验证
    /// </summary>
    internal class ServiceUserValidate
    {
    }
}
