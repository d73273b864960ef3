/*
 * Manages per-application resource categories (AppResourceDataSource) and the resources
 * (AppResource) filed under them, and resolves purview lists for either. Methods that touch
 * storage open their own DbContext from DbFactory and dispose it before returning, so no tracked
 * entity outlives a call. Query results are materialized before being mapped to view models.
 * Remote resource retrieval and upload are passed straight to the injected right-resource manager
 * service. Incoming form data arrives as a NameValueCollection, which the injected converter turns
 * into a new entity or FillValue copies onto an existing one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Exceptions;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// Every member is an explicit interface implementation, so callers, including this class
    /// itself, must hold an IManageRightResourceService reference to reach them.
    /// </summary>
    class NativeRightResourceService : IManageRightResourceService
    {
        readonly IRightResourceManagerService _rightResourceManagerService;
        readonly INameValueColloectionConverter<AppResourceDataSource> _appResourceDataSourceConverter;

        public NativeRightResourceService(IRightResourceManagerService rightResourceManagerService, INameValueColloectionConverter<AppResourceDataSource> appResourceDataSourceConverter)
        {
            _rightResourceManagerService = rightResourceManagerService;
            _appResourceDataSourceConverter = appResourceDataSourceConverter;
        }

        IList<AppResourceDataSourceViewModel> IManageRightResourceService.GetAppResourceDataSources(string appCode)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                IQueryable<AppResourceDataSource> query = context.List<AppResourceDataSource>().AsQueryable();
                // A null or empty appCode applies no filter, so categories of every application
                // are returned.
                if (!string.IsNullOrEmpty(appCode))
                {
                    query = query.Where(x => x.AppCode == appCode);
                }
                // ToList runs the ordered query first, so ConvertViewModel works on loaded
                // entities in memory rather than inside the database query.
                return query.OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertViewModel<AppResourceDataSource, AppResourceDataSourceViewModel>()).ToList();
            }
        }

        void IManageRightResourceService.AddAppResourceDataSource(NameValueCollection data)
        {
            // Validation reports only the first missing field in this order, and an empty string
            // counts as missing just like null.
            AppResourceDataSource config = _appResourceDataSourceConverter.Convert(data);
            if (string.IsNullOrEmpty(config.CatalogName))
            {
                throw new ArgumentNullException("CatalogName");
            }
            if (string.IsNullOrEmpty(config.RightNameValue))
            {
                throw new ArgumentNullException("RightNameValue");
            }
            if (string.IsNullOrEmpty(config.GetMode))
            {
                throw new ArgumentNullException("GetMode");
            }
            if (string.IsNullOrEmpty(config.RightType))
            {
                throw new ArgumentNullException("RightType");
            }
            if (string.IsNullOrEmpty(config.AppCode))
            {
                throw new ArgumentNullException("AppCode");
            }
            using(var context = DbFactory.Instance.GetDbContext())
            {
                // The pair (AppCode, RightType) must be unique. For example, adding AppCode "A"
                // with RightType "menu" fails if a category with exactly those two values already
                // exists.
                if(context.Get<AppResourceDataSource>(x=>x.AppCode == config.AppCode && x.RightType == config.RightType) != null)
                {
                    throw new EntityExistsException<AppResourceDataSource>("", "在此子系统下已存在相同的资源分类标识符");
                }
                // The key comes from a database sequence and replaces any Id the converter
                // produced; it is assigned before Add so the entity is inserted with its final
                // key.
                config.Id = context.GetSeqNextVal("S_APPLICATIONRESOURCE").To<decimal>();
                context.List<AppResourceDataSource>().Add(config);
                context.SaveChanges();
            }
        }

        void IManageRightResourceService.ModifyAppResourceDataSource(string id, NameValueCollection data)
        {
            decimal idd = id.To<decimal>();
            using(var context = DbFactory.Instance.GetDbContext())
            {
                AppResourceDataSource source = context.List<AppResourceDataSource>().Get(idd);
                // Only existence is checked here. The required-field and uniqueness checks from
                // the add path are not repeated before FillValue writes the posted values.
                if(source == null)
                {
                    throw new EntityNotFoundException<AppResourceDataSource>(id);
                }
                // The entity is still tracked by this context, so SaveChanges persists whatever
                // FillValue copied onto it.
                source.FillValue(data);
                context.SaveChanges();
            }
        }

        void IManageRightResourceService.DeleteAppResourceDataSource(string id)
        {
            decimal idd = id.To<decimal>();
            using(var context = DbFactory.Instance.GetDbContext())
            {
                AppResourceDataSource source = context.List<AppResourceDataSource>().Get(idd);
                if(source == null)
                {
                    throw new EntityNotFoundException<AppResourceDataSource>(id);
                }
                // A category cannot be removed while any AppResource still points at it through
                // DataSourceId; its resources must be deleted first.
                if(context.List<AppResource>().Any(x=>x.DataSourceId == idd))
                {
                    throw ExceptionManager.Instance.CreateException(new InvalidOperationException(), "此分类下仍然存在资源，无法删除");
                }
                context.List<AppResourceDataSource>().Remove(source);
                context.SaveChanges();
            }
        }

        void IManageRightResourceService.OrderAppResourceDataSource(string[] ids)
        {
            // The ids are handed on in the order received. The stored ordering is written by
            // StaticSaveItemOrder, not by this class.
            StaticSaveItemOrder.OrderItem<AppResourceDataSource, decimal>(ids, 1);
        }

        AppResourceDataSourceViewModel IManageRightResourceService.GetAppResourceDataSource(string id)
        {
            decimal idd = id.To<decimal>();
            using(var context = DbFactory.Instance.GetDbContext())
            {
                AppResourceDataSource source = context.List<AppResourceDataSource>().Get(idd);
                if(source == null)
                {
                    throw new EntityNotFoundException<AppResourceDataSource>(id);
                }
                return source.ConvertViewModel<AppResourceDataSource, AppResourceDataSourceViewModel>();
            }
        }

        int IManageRightResourceService.DeleteAppResources(params string[] ids)
        {
            using(var context = DbFactory.Instance.GetDbContext())
            {
                // Resources whose Id is in ids are removed, and ids that match nothing are
                // ignored. The count returned is whatever SaveChanges reports, so an empty call
                // returns that value with nothing removed.
                context.List<AppResource>().RemoveRange(x=>ids.Contains(x.Id));

                return context.SaveChanges();
            }
        }

        IList<AppResourceViewModel> IManageRightResourceService.GetChildrenAppResources(string superId)
        {
            using(var context = DbFactory.Instance.GetDbContext())
            {
                IQueryable<AppResource> query = context.List<AppResource>().AsQueryable();
                // A null or empty superId selects top-level resources, those whose SuperId is
                // null, rather than applying no filter.
                if (string.IsNullOrEmpty(superId))
                {
                    query = query.Where(x => x.SuperId == null);
                }
                else
                {
                    query = query.Where(x => x.SuperId == superId);
                }
                return query.OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertViewModel<AppResource, AppResourceViewModel>()).ToList();
            }
        }

        AppResourceViewModel IManageRightResourceService.GetAppResource(string id)
        {
            using(var context = DbFactory.Instance.GetDbContext())
            {
                return context.Get<AppResource>(x=>x.Id == id).ConvertViewModel<AppResource, AppResourceViewModel>();
            }
        }

        IList<AppResourceViewModel> IManageRightResourceService.GetAppResources(string appCode, string[] types)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                IQueryable<AppResource> query = context.List<AppResource>().AsQueryable();
                if (!string.IsNullOrEmpty(appCode))
                {
                    query = query.Where(x => x.AppCode == appCode);
                }
                // A null types array skips type filtering, but an empty array matches no resource,
                // because Contains on an empty array is always false.
                if (types != null)
                {
                    query = query.Where(x => types.Contains(x.ResourceType));
                }
                // Results are sorted by OrderNo in the query and then sorted again by the view
                // model's OrderNo after conversion.
                return query.OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertViewModel<AppResource, AppResourceViewModel>()).OrderBy(x=>x.OrderNo).ToList();
            }
        }

        IList<AppResourceViewModel> IManageRightResourceService.GetAppResources(string configId)
        {
            // The category's AppCode and RightType are copied out so its context can close before
            // the other overload opens its own.
            string appcode = "";
            string type = "";
            using (var context = DbFactory.Instance.GetDbContext())
            {
                decimal idd = configId.To<decimal>();
                AppResourceDataSource source = context.Get<AppResourceDataSource>(x => x.Id == idd);
                if (source == null)
                {
                    throw new EntityNotFoundException<AppResourceDataSource>(configId);
                }
                appcode = source.AppCode;
                type = source.RightType;
            }
            // The cast is needed because of the explicit implementation. For example, a category
            // with AppCode "X" and RightType "btn" becomes GetAppResources("X", new[] { "btn" }).
            return ((IManageRightResourceService)this).GetAppResources(appcode, new string[] { type });
        }

        IList<RemoteRightResourceDTO> IManageRightResourceService.GetRemoteResources(string appcode, string resourceType)
        {
            // The single resource type is wrapped in a one-element array to fit the manager's
            // array parameter.
            return _rightResourceManagerService.GetRemoteRightResource(appcode, new string[] { resourceType });
        }

        IList<RemoteRightResourceDTO> IManageRightResourceService.GetRemoteResources(string configId)
        {
            return _rightResourceManagerService.GetRemoteRightResource(configId);
        }

        int IManageRightResourceService.UploadRightResource(string appCode, string resourceType, string[] ids, bool append)
        {
            return _rightResourceManagerService.UploadRightResource(appCode, resourceType, ids, append);
        }

        IList<PurviewItem> IManageRightResourceService.GetPurviews(string resid)
        {
            using(var context = DbFactory.Instance.GetDbContext())
            {
                AppResource resource = context.List<AppResource>().Get(resid);
                // A resource without a loaded DataSource is reported as not found, even if the
                // resource row itself exists.
                if(resource == null || resource.DataSource == null)
                {
                    throw new EntityNotFoundException<AppResource>(resid);
                }
                // Purviews are looked up by the category id as a string, so every resource in the
                // same category gets the same list.
                return ResourcePurviewExtension.GetPurviews(string.Empty, resource.DataSourceId.ToString());
            }
        }

        IList<PurviewItem> IManageRightResourceService.GetPurviews(string appcode, string resourceType)
        {
            using(var context = DbFactory.Instance.GetDbContext())
            {
                AppResourceDataSource source = context.List<AppResourceDataSource>().Where(x => x.AppCode == appcode && x.RightType == resourceType).FirstOrDefault();
                // A missing category yields an empty list here, whereas the resid overload throws
                // when its lookup fails.
                if(source == null)
                {
                    return new List<PurviewItem>();
                }
                return ResourcePurviewExtension.GetPurviews(string.Empty, source.Id.ToString());
            }
        }
    }
}
