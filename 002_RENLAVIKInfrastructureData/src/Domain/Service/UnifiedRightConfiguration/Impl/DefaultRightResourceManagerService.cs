/*
 * Loads resource rows from a subsystem's configured receivers and stores them as AppResource rows
 * keyed through the primary key builder. UploadRightResource uses the first receiver found for an
 * app code and optional type, and can keep only the given ids. It then hands the rows to
 * SaveResources. In replace mode SaveResources deletes the stored rows for that app and type; in
 * append mode it updates matching rows and inserts the rest. The GetRemoteRightResource methods
 * collect rows from every receiver chosen by app code and types, or by data source ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Logger;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    ///   子系统资源管理服务，通过此服务将子系统资源库数据同步到
    /// </summary>
    internal class DefaultRightResourceManagerService : IRightResourceManagerService
    {
        private readonly IRightResourceReciverBuilder _reciverBuilder;
        private readonly IRightResourcePrimaryKeyBuilder _primaryKeyBuilder;
        

        public DefaultRightResourceManagerService(IRightResourceReciverBuilder reciverBuilder, IRightResourcePrimaryKeyBuilder primaryKeyBuilder)
        {
            _reciverBuilder = reciverBuilder;
            _primaryKeyBuilder = primaryKeyBuilder;
        }
       

        public int UploadRightResource(string appCode, string resourceType = null, string[] ids = null, bool append = true)
        {
            // A null resourceType is passed as null, so the receivers are not filtered by type.
            var receivers = _reciverBuilder.GetRightResourceReceivers(appCode, resourceType == null ? null : new[] { resourceType });
            // First throws InvalidOperationException when no data source matches; when several
            // match, only the first is used.
            var receiver = receivers.First();

            var rows = receiver.LoadRightResources().AsQueryable();
            // The ids are compared with the remote ids before the primary keys are built from
            // them.
            if (ids != null) rows = rows.Where(x => ids.Contains(x.Id));
            // The type saved is the receiver's own type, which comes from the matched data source,
            // so it is set even when resourceType is null. append=false selects replace mode.
            return SaveResources(appCode, receiver.ResourceType, rows.ToList(), !append);
        }

        /// <summary>
        /// Returns the number of rows inserted; in append mode, rows that were only updated are not
        /// counted.
        /// </summary>
        private int SaveResources(string appCode, string resourceType , IList<RemoteRightResourceDTO> re, bool deleteold)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var resourceModels = MakeRightResourceEntitys(appCode, resourceType, re).ToList();
                resourceModels.ForEach(x =>
                {
                    x.AppCode = appCode;
                    x.ResourceType = resourceType;
                });
                if (deleteold)
                {
                    // The removals and the inserts below are committed together by the single
                    // SaveChanges call.
                    context.List<AppResource>().RemoveRange(x => x.AppCode == appCode && x.ResourceType == resourceType);
                }
                else
                {
                    //查询出已经存在的资源记录
                    var exists = context.List<AppResource>(x => x.AppCode == appCode && x.ResourceType == resourceType).ToDictionary(x => x.Id);
                    resourceModels.ForEach(x =>
                    {
                        //如果存在则更新
                        if (exists.ContainsKey(x.Id))
                        {
                            // Only Name, Description, OrderNo and SuperId are copied onto stored
                            // rows; DataSourceId and Authorizable keep their stored values.
                            var e = exists[x.Id];
                            e.Name = x.Name;
                            e.Description = x.Description;
                            e.OrderNo = x.OrderNo;
                            e.SuperId = x.SuperId;
                        }
                    });
                    // For example, with 5 remote rows of which 3 are already stored, the 3 are
                    // updated and the method returns 2.
                    resourceModels.RemoveAll(x => exists.ContainsKey(x.Id));  //除往表中添加同时存在的资源
                }
                context.List<AppResource>().AddRange(resourceModels);
                context.SaveChanges();
                return resourceModels.Count;
            }
        }

        /// <summary>
        /// Looks up the data source id for the app and type in a separate context, then builds the
        /// Id and SuperId through the key builder. With the default builder, type "M", id "12" and
        /// super id "1" give Id "M12" and SuperId "M1".
        /// </summary>
        private IEnumerable<AppResource> MakeRightResourceEntitys(string appCode, string type, IEnumerable<RemoteRightResourceDTO> data)
        {
            decimal datasourceId;
            using (var context = DbFactory.Instance.GetDbContext())
            {
                datasourceId = context.Get<AppResourceDataSource>(x => x.AppCode == appCode && x.RightType == type).Id;
            }
            // ToList runs every key-builder call here, so the caller receives finished entities.
            return data.Select(x => new AppResource
            {
                AppCode = appCode,
                Name = x.Name,
                SuperId = _primaryKeyBuilder.BuildPrimaryKey(appCode, type, x.SuperId),
                OrderNo = x.OrderNo,
                ResourceType = type,
                Description = string.Empty,
                DataSourceId = datasourceId,
                Id = _primaryKeyBuilder.BuildPrimaryKey(appCode, type, x.Id),
                Authorizable = x.Authorizable
            }).ToList();
        }

        #region IRightResourceManagerService 实现

        /// <summary>
        /// Any receiver failure is logged and rethrown wrapped with a message about the upload mode
        /// and parameters.
        /// </summary>
        IList<RemoteRightResourceDTO> IRightResourceManagerService.GetRemoteRightResource(string appCode, string[] resourceType)
        {
            var result = new List<RemoteRightResourceDTO>();
            try
            {
                foreach (var rights in _reciverBuilder
                                           .GetRightResourceReceivers(appCode, resourceType)
                                           .Select(receiver => receiver
                                                                    .LoadRightResources()
                                                                    .ToList()))
                {
                    result.AddRange(rights);
                }
            }
            catch (System.Exception e)
            {
                LoggerManager.Error("读取子系统资源时出现错误", e);
                throw new System.Exception("读取子系统资源时出现错误，请确定设置了正确的上传方式与上传参数", e);
            }

            // This check runs after all receivers have loaded, and it rejects the whole result if
            // any row lacks an Id or a Name.
            if (result.Any(x => string.IsNullOrEmpty(x.Id) || string.IsNullOrEmpty(x.Name)))
            {
                throw new System.Exception("上传的资源存在Id或Name为空的属性，请检查上传方式与上传参数。");
            }
            return result;
        }

        /// <summary>
        /// Unlike the app-code overload, this one neither wraps receiver errors nor checks for
        /// empty Id or Name.
        /// </summary>
        IList<RemoteRightResourceDTO> IRightResourceManagerService.GetRemoteRightResource(string configId)
        {
            var result = new List<RemoteRightResourceDTO>();
            foreach (var rights in _reciverBuilder
                                       .GetRightResourceReceivers(new[] { configId })
                                       .Select(receiver => receiver
                                                                .LoadRightResources()
                                                                .ToList()))
            {
                result.AddRange(rights);
            }
            return result;
        }

        #endregion
    }
}
