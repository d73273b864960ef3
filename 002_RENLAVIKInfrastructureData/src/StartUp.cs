/*
 * Registers the data layer's types with a Unity container in three steps: internal mappings, then
 * public service mappings, then a model-mapping call. Many services follow one pattern. The plain
 * implementation is registered under a name, and the unnamed default is a caching wrapper whose
 * InjectionConstructor takes that named implementation plus the default cache provider. Unity
 * keeps the last registration for a given type and name, so the order of calls here decides which
 * mapping wins.
 */
namespace RENLAVIK.InfrastructureData
{
    using RENLAVIK.InfrastructureData.DbContext;
    using RENLAVIK.InfrastructureData.DbContext.Impl;
    using RENLAVIK.InfrastructureData.Domain.Dao.Impl;
    using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
    using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Impl;
    using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
    using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl;
    using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl.NameValueColloectionConverter;
    using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
    using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration;
    using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl;
    using RENLAVIK.InfrastructureData.Entity;
    using RENLAVIK.InfrastructureData.Impl;
    using RENLAVIK.InfrastructureData.Impl.Cache;
    using RENLAVIK.InfrastructureData.PartialInterface;
    using RENLAVIK.InfrastructureData.PartialInterface.Impl;
    using RENLAVIK.InfrastructureData.PartialInterface.Impl.Cache;
    using RENLAVIK.InfrastructureData.DTO;
    using Unity;
    using Unity.Extension;
    using Unity.Injection;

    /// <summary>
    ///预留的类初始化处理类
    /// </summary>
    public class Startup : UnityContainerExtension
    {
        /// <summary>
        /// Unity calls this once when the extension is added to a container. Mapping runs first, so
        /// ModelMapper.MappingInited runs only after every registration below is in place.
        /// </summary>
        protected override void Initialize()
        {
            MapInnerInterface();
            MapOutterInterface();
            ModelMapper.MappingInited();
        }

        #region 内部接口
        /// <summary>
        /// 初始化内部映射
        /// </summary>
        private void MapInnerInterface()
        {
            // This registration is named, so the handler sits beside other IMsgHandler mappings
            // instead of becoming the default one.
            Container.RegisterType<IMsgHandler, CacheCleaner>("CacheCleaner");
            // The lifetime manager replaces Unity's default of building a new instance on every
            // resolve. Resolves inside the scope that manager keeps share the instance it holds.
            Container.RegisterType<IUnitOfWorkContext, EfUnitOfWorkContext>(new HttpContextOrThreadLifeTimeManager());
            Container.RegisterType<IAccountDao, DefaultAccountDao>();
            Container.RegisterType<IDepartmentDao, DefaultDepartmentDao>();
            Container.RegisterType<IDistrictDao, DefaultDistrictDao>();
            Container.RegisterType<IOrganiseDao, DefaultOrganiseDao>();
            Container.RegisterType<IRoleDao, DefaultRoleDao>();
            Container.RegisterType<IUserDao, DefaultUserDao>();
            Container.RegisterType<IUserDepartmentDao, DefaultUserDepartmentDao>();
            Container.RegisterType<IMsgCenter, DefaultMsgCenter>();
            Container.RegisterType<IResourcePurviewSearch, DefaultResourcePurviewSearch>("DefaultResourcePurviewSearch");
            // The buffered search wraps the concrete DefaultResourcePurviewSearch, resolved by
            // name, together with the default cache provider. MapOutterInterface runs later and
            // registers this interface again, so its mapping is the one unnamed resolves get.
            Container.RegisterType<IResourcePurviewSearch, BufferResourcePurviewSearch>(new InjectionConstructor(new ResolvedParameter<DefaultResourcePurviewSearch>("DefaultResourcePurviewSearch"), new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>()));


            // Converters are registered per closed generic type, so the converters for Role and
            // for AppResourceDataSource resolve to different classes.
            Container.RegisterType<INameValueColloectionConverter<Role>, RoleConverter>();
            Container.RegisterType<INameValueColloectionConverter<AppResourceDataSource>, AppResourceDataSourceConverter>();

            Container.RegisterType<IManageCodeService, NativeManageCodeService>();
            Container.RegisterType<IManageRoleGroupService, NativeRoleGroupService>();
            Container.RegisterType<IManageDepartmentSerice, NativeDepartmentSerice>();
        }

        #endregion

        #region 外部服务
        /// <summary>
        /// 初始化外部映射
        /// </summary>
        private void MapOutterInterface()
        {
            //缓存接口
            Container.RegisterType<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider, RENLAVIK.InfrastructureData.Cache.MemoryCacheProvider>();
            // The unnamed registration just above makes MemoryCacheProvider the default that every
            // caching wrapper here receives. The memory, null and Redis providers named here exist
            // alongside it and are reached only by resolving with their names.
            Container.RegisterType<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider, RENLAVIK.InfrastructureData.Cache.MemoryCacheProvider>("MemoryCacheProvider");
            Container.RegisterType<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider, RENLAVIK.InfrastructureData.Cache.NullCacheProvider>("NullCacheProvider");
            Container.RegisterType<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider, RENLAVIK.InfrastructureData.Cache.RedisL2WithDependencyCacheProvider>("RedisCacheProvider");

            //全局代码服务
            Container.RegisterType<ICodeService, NativeCodeServiceImpl>("NativeCodeService");
            // Resolve<ICodeService>() builds CacheCodeServiceImpl around the named native service.
            // Resolve<ICodeService>("NativeCodeService") returns the uncached implementation that
            // is passed into that wrapper.
            Container.RegisterType<ICodeService, CacheCodeServiceImpl>(new InjectionConstructor(new ResolvedParameter<ICodeService>("NativeCodeService"), new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>()));

            //系统参数服务
            Container.RegisterType<IApplicationConfigService, NativeApplicationConfigServiceImpl>("NativeApplicationConfigService");
            Container.RegisterType<IApplicationConfigService, CacheApplicationConfigServiceImpl>(
                new InjectionConstructor(new ResolvedParameter<IApplicationConfigService>("NativeApplicationConfigService"), new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>()));

            //短语服务
            Container.RegisterType<IPhraseInfoService, DefaultPhraseInfoService>();

            //组织机构服务
            Container.RegisterType<IOrganiseService, DefaultOrganiseService>("DefaultOrganiseService");
            // Besides the named default service and the cache provider, the organisation wrapper
            // takes an Organise repository as a third constructor argument.
            Container.RegisterType<IOrganiseService, CacheOrganiseService>(new InjectionConstructor(new ResolvedParameter<IOrganiseService>("DefaultOrganiseService"),
                new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>(), new ResolvedParameter<TAP.Infrastructure.Data.IRepository<Organise, string>>()));

            //部门服务
            Container.RegisterType<IDepartmentService, DefaultDepartmentService>("DefaultDepartmentService");
            // Unlike the other wrappers, this one has no InjectionConstructor, so Unity picks the
            // constructor and fills its parameters itself. Nothing here routes the named
            // DefaultDepartmentService into it.
            Container.RegisterType<IDepartmentService, CacheDepartmentService>();

            //Right allocate Service
            Container.RegisterType<IResourceRightService, DefaultResourceRightService>();

            //用户服务
            Container.RegisterType<IUserService, DefaultUserService>("DefaultUserService");
            // The user wrapper receives four arguments: the named default user service, the
            // default cache provider, and repositories for UserDepartment and Department.
            Container.RegisterType<IUserService, CacheUserService>(
                new InjectionConstructor(new ResolvedParameter<IUserService>("DefaultUserService"),
                    new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>(), new ResolvedParameter<TAP.Infrastructure.Data.IRepository<UserDepartment, string>>(), new ResolvedParameter<TAP.Infrastructure.Data.IRepository<Department, string>>()));

            //组织架构获取服务
            Container.RegisterType<IOrganizationFullService, DefaultOrganizationFullServiceImpl>();
            //行政区划
            Container.RegisterType<IDistrictService, DefaultDistrictService>("DefaultDistrictService");

            // As with departments, the district wrapper has no InjectionConstructor. This unnamed
            // mapping is the one that DistrictWarmupSource resolves.
            Container.RegisterType<IDistrictService, CacheDistrictServiceWithPreLoad>();
            //序列号服务
            Container.RegisterType<ISerialNoService, SerialNoServiceImpl>();

            //资源权限搜索服务
            Container.RegisterType<IResourcePurviewSearch, DefaultResourcePurviewSearch>("DefaultResourcePurviewSearch");
            // These calls repeat the name and the default that MapInnerInterface registered.
            // Because they run later, they replace those mappings, and the wrapper now receives
            // the named interface registration rather than the concrete class.
            Container.RegisterType<IResourcePurviewSearch, BufferResourcePurviewSearch>(new InjectionConstructor(new ResolvedParameter<IResourcePurviewSearch>("DefaultResourcePurviewSearch"), new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>()));
            // This is the default right search that OrgAndUserWarmupSource receives. The SSO
            // variant registered below is named, so it does not replace it.
            Container.RegisterType<IRightSearchService, DefaultRightSearchService>();

            //菜单服务
            Container.RegisterType<IMenuService, NativeMenuServiceImpl>("NativeMenuServiceImpl");
            // Menus follow the same pattern as codes and configuration: the named native menu
            // service goes into the cache wrapper.
            Container.RegisterType<IMenuService, CacheMenuServiceImpl>(new InjectionConstructor(new ResolvedParameter<IMenuService>("NativeMenuServiceImpl"), new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>()));
            //工作日服务
            Container.RegisterType<IWorkdayService, NativeWorkdayServiceImpl>();
            //单点登录用户生成服务
            Container.RegisterType<IRightSearchService, SsoRightSearchService>("SsoRightSearchService");

            //组件化服务
            Container.RegisterType<IComponentService, ComponentServiceImpl>();

            Container.RegisterType<IAccountProvider, AccountProviderImpl>();
            // The pattern is reversed here. AccountProviderImpl stays the default, and the cache
            // wrapper is reached only by resolving the name CacheAccountProvider. The wrapper's
            // first argument resolves IAccountProvider without a name, which yields
            // AccountProviderImpl.
            Container.RegisterType<IAccountProvider, CacheAccountProvider>("CacheAccountProvider",new InjectionConstructor(new ResolvedParameter<IAccountProvider>(), new ResolvedParameter<RENLAVIK.InfrastructureData.Cache.IL2WithDependencyCacheProvider>()));

            //权限树服务
            Container.RegisterType<IResourcePurviewComputer, DefaultResourcePurviewComputer>();
            // Both receivers are named, so neither is the default and both stay resolvable side by
            // side.
            Container.RegisterType<IRightResourceReceiver, SqlRightResourceReceiver>("SqlRightResourceReceiver");
            Container.RegisterType<IRightResourceReceiver, UrlRightResourceReceiver>("UrlRightResourceReceiver");
            Container.RegisterType<IRightResourceReciverBuilder, RightResourceReciverBuilder>();
            Container.RegisterType<IResourcePurviewManager, DefaultResourcePurviewManager>();
            Container.RegisterType<IRightResourcePrimaryKeyBuilder, DefaultRightResourcePrimaryKeyBuilder>();
            Container.RegisterType<IRightResourceManagerService, DefaultRightResourceManagerService>();
            Container.RegisterType<IManageRightResourceService, NativeRightResourceService>();

            //预热资源
            Container.RegisterType<TAP.Infrastructure.Util.IWarmupSource, DistrictWarmupSource>("DistrictWarmupSource");
            // Both warmup sources are named, so the second does not overwrite the first, and
            // ResolveAll of IWarmupSource returns both.
            Container.RegisterType<TAP.Infrastructure.Util.IWarmupSource, OrgAndUserWarmupSource>("OrgAndUserWarmupSource");

            // Registers the existing singleton instance, so every resolve returns that same
            // object.
            Container.RegisterInstance<TAP.Utility.Exceptions.IExceptionManager>(TAP.Utility.Exceptions.ExceptionManager.Instance);

            //阶段步骤服务
            Container.RegisterType<WorkflowDefinition.StepPosition.IStepToPositionService, WorkflowDefinition.StepPosition.StepToPositionServiceImpl>();


            Container.RegisterType<IOrganiseGradeService, OrganiseGradeService>();
            Container.RegisterType<IVersionService, VersionServiceImpl>();
        }

      

        #endregion
    }
}
