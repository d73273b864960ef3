/*
 * Flags enum of account kinds on separate bits, so kinds combine; All is 0x01|0x02|0x04 = 0x07.
 */
using System;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 账户类型
    /// </summary>
    [Flags]
    public enum AccountType
    {
        Normal = 0x01,
        SystemManager = 0x02,
        SuperManager = 0x04,
        All = Normal | SystemManager | SuperManager
    }
}
