/*
 * Declares management of entrustment records between an entruster and an entrusted user, each with
 * person ids and a time window: listing current or all, creating, ending, invalidating and
 * modifying them.
 */
using System;
using System.Collections.Generic;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageEntrustInfoService : ISoltetroComponent
    {
        /// <summary>
        /// 获取当前正在进行的授权信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        IList<EntrustInfoViewModel> GetCurrentEntrustInfos(string userid);

        /// <summary>
        /// 通过uid获取授权信息
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        IList<EntrustInfoViewModel> GetEntrustInfos(string personId);

        /// <summary>
        /// beginTime is required, while endtTime is nullable.
        /// </summary>
        void Entrust(string entruster, string enstrustedUser, string fromPersonId, string toPersonId, DateTime beginTime, DateTime? endtTime);

        void EndEnstrust(string entruster);

        void InvalidEnstrust(string id);

        /// <summary>
        /// Status here is a short, not a ModelStateEnum.
        /// </summary>
        void ModifyEntrust(string id, short status, string entruster, string enstrustedUser, string fromPersonId, string toPersonId, DateTime beginTime, DateTime? endtTime);
    }
}
