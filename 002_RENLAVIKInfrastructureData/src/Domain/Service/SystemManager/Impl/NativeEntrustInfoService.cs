/*
 * Manages delegations between users, stored as EntrustInfo rows in which Status 1 marks an active
 * delegation and 0 an ended one. Entrust creates a row, EndEnstrust ends all active rows of one
 * delegator, and InvalidEnstrust and ModifyEntrust change a single row by id. The two list methods
 * read rows by user or by person. Each method uses its own context and saves at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData;
using TAP.Persistence;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// 委托管理服务
    /// </summary>
    class NativeEntrustInfoService : IManageEntrustInfoService, ISoltetroComponent
    {
        #region 增加委托信息
        /// <summary>
        /// 增加一个委托信息
        /// </summary>
        /// <param name="entruster">委托人</param>
        /// <param name="enstrustedUser">被委托人</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endtTime">结束时间</param>
        void IManageEntrustInfoService.Entrust(String entruster, String enstrustedUser, string fromPersonId, string toPersonId, DateTime beginTime, DateTime? endtTime)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // The key is a new uppercase GUID string. Both OpUserId and FromUserId are set to
                // the delegator. A null end time leaves the delegation open-ended, which
                // GetCurrentEntrustInfos treats as still valid.
                var entrustinfo = new EntrustInfo()
                {
                    Id = Guid.NewGuid().ToString().ToUpper(),
                    StartDate = beginTime,
                    Status = 1,
                    OpUserId = entruster,
                    ToUserId = enstrustedUser,
                    FromUserId = entruster,
                    EndDate = endtTime,
                    ToPersonId = toPersonId,
                    FromPersonId = fromPersonId,
                };

                ctx.List<EntrustInfo>().Add(entrustinfo);
                ctx.SaveChanges();
            }
        }

        #endregion

        #region 解除委托信息
        /// <summary>
        /// 解除委托信息
        /// </summary>
        /// <param name="entruster">委托人</param>
        void IManageEntrustInfoService.EndEnstrust(String entruster)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // The matching rows are loaded into a list first, and then changed in memory.
                var entrustinfos = ctx.List<EntrustInfo>(x => x.FromUserId == entruster && x.Status == 1).ToList();
                foreach (var entrustinfo in entrustinfos)
                {
                    entrustinfo.Status = 0;
                    // An existing end date is kept; only open-ended rows get the current time. For
                    // example, EndDate null becomes now, while an EndDate of next month stays as
                    // it is.
                    entrustinfo.EndDate = entrustinfo.EndDate ?? DateTime.Now;
                }
                ctx.SaveChanges();
            }
        }

        #endregion

        #region 获取当前有效委托信息
        /// <summary>
        /// 获取当前有效委托信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        IList<EntrustInfoViewModel> IManageEntrustInfoService.GetCurrentEntrustInfos(String userid)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // A delegation counts as current when its Status is 1 and it has no end date or
                // one later than now. The user may be on either side. A Status 1 row that ended
                // yesterday is excluded.
                return ctx.List<EntrustInfo>(x => x.Status == 1).AsQueryable()
                    .Where(x => !x.EndDate.HasValue || x.EndDate > DateTime.Now)
                    .Where(x => x.FromUserId == userid || x.ToUserId == userid).ToList()
                    .Select(x => x.ConvertViewModel<EntrustInfo, EntrustInfoViewModel>()).ToList();
            }
        }

        #endregion



        IList<EntrustInfoViewModel> IManageEntrustInfoService.GetEntrustInfos(string personId)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // This returns every row for the person on the delegating side, whatever its
                // status or dates.
                return ctx.List<EntrustInfo>(x => true).AsQueryable()
                    .Where(x => x.FromPersonId == personId)
                    .ToList().Select(x => x.ConvertViewModel<EntrustInfo, EntrustInfoViewModel>()).ToList();
            }
        }
        /// <summary>
        /// 失效委托信息
        /// </summary>
        /// <param name="id"></param>
        void IManageEntrustInfoService.InvalidEnstrust(string id)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // An unknown id changes nothing, and SaveChanges still runs with no pending
                // changes.
                var entrustInfo = ctx.List<EntrustInfo>(x => x.Id == id).FirstOrDefault();
                if (entrustInfo != null)
                {
                    entrustInfo.Status = 0;
                }
                ctx.SaveChanges();
            }
        }

        void IManageEntrustInfoService.ModifyEntrust(string id, short status, string entruster, string enstrustedUser, string fromPersonId, string toPersonId, DateTime beginTime, DateTime? endtTime)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // When the id matches, all fields are overwritten, and OpUserId and FromUserId
                // both take the delegator. An unknown id is ignored.
                var entrustInfo = ctx.List<EntrustInfo>(x => x.Id == id).FirstOrDefault();
                if (entrustInfo != null)
                {
                    entrustInfo.StartDate = beginTime;
                    entrustInfo.Status = status;
                    entrustInfo.OpUserId = entruster;
                    entrustInfo.ToUserId = enstrustedUser;
                    entrustInfo.FromUserId = entruster;
                    entrustInfo.EndDate = endtTime;
                    entrustInfo.ToPersonId = toPersonId;
                    entrustInfo.FromPersonId = fromPersonId;
                }
                ctx.SaveChanges();
            }
        }
    }
}
