/*
 * Reads and writes component records and their links to applications through two repositories and
 * a unit of work. A link row with ConsumeType 1 ties a component Id to an app code. Listing uses
 * these links to decide which private components an app may see, then adds the linked app's name
 * from the application config service. Saves and deletes stage their changes and finish with one
 * Commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using TAP.Infrastructure.Data;
using TAP.Utility;


namespace RENLAVIK.InfrastructureData.Impl
{
    /// <summary>
    /// Exported through MEF, so composition supplies this class wherever IComponentService is
    /// imported.
    /// </summary>
    [Export(typeof(IComponentService))]
    public class ComponentServiceImpl : IComponentService
    {
        private readonly IRepository<Entity.ComponentInfo, string> _componentInfoRepository;
        private readonly IRepository<Entity.AppConsume, string> _appConsumeRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IApplicationConfigService _iApplicationConfigService;

        public ComponentServiceImpl(IRepository<Entity.ComponentInfo, string> componentInfoRepository, IUnitOfWork unitOfWork, IRepository<Entity.AppConsume, string> appConsumeRepository, IApplicationConfigService iApplicationConfigService)
        {
            _componentInfoRepository = componentInfoRepository;
            _appConsumeRepository = appConsumeRepository;
            _iApplicationConfigService = iApplicationConfigService;
            _unitOfWork = unitOfWork;
            // Runs when the service is built, ahead of every AutoMapper Map call in the methods
            // below.
            DTO.ModelMapper.MappingInited();
        }

        public void DeleteComponent(string componentId)
        {
            // An unknown Id is not an error: nothing is removed, but Commit still runs.
            var componentInfoDb = _componentInfoRepository.Find(a => a.Id == componentId).FirstOrDefault();
            if (componentInfoDb != null)
            {
                _componentInfoRepository.Remove(componentInfoDb);
            }

            _unitOfWork.Commit();
        }

        public DTO.ComponentInfoDTO GetComponent(string id)
        {
            var result = _componentInfoRepository.Find(a => a.Id == id).FirstOrDefault();
            if (result == null)
            {
                // Callers get null, not an exception, for an unknown Id.
                return null;
            }
            return AutoMapper.Mapper.Map<DTO.ComponentInfoDTO>(result);
        }

        public IEnumerable<DTO.ComponentInfoDTO> GetComponents(string name = null, string appCode = null)
        {
            var result = _componentInfoRepository.Find(a => true);
            // With an app code, the result is the private components linked to that app plus every
            // non-private one. For app A, a private component linked only to app B is dropped.
            // Without an app code, every component is kept, private ones included.
            if (!string.IsNullOrEmpty(appCode))
            {
                var joinResult = from modelComponent in result join modelApp in _appConsumeRepository.Find(p => true) on modelComponent.Id equals modelApp.ConsumeId where modelApp.ConsumeType == 1 && modelApp.Appcode == appCode && modelComponent.AccessLevel == Enums.AccessLevel.Private select modelComponent;
                result = joinResult.Union(from modelComponent in result where modelComponent.AccessLevel != Enums.AccessLevel.Private select modelComponent);
            }
            if (!string.IsNullOrEmpty(name))
            {
                result = result.Where(a => a.ComponentName.Contains(name));
            }
            // Mapping to an array lets the step below set AppName and AppCode on the same objects
            // that are returned.
            var componentsInfoList = AutoMapper.Mapper.Map<DTO.ComponentInfoDTO[]>(result);

            //// 取得相关的应用程序信息
            GetSubSystemForComponent(componentsInfoList);

            return componentsInfoList;
        }

        public bool ServiceExists(string appCode, string serviceName)
        {
            var result = _componentInfoRepository.Find(a => true);
            // Unlike GetComponents, an app code here counts only private components linked to that
            // app, not public ones. With no app code, only non-private components count.
            if (!string.IsNullOrEmpty(appCode))
            {
                var joinResult = from modelComponent in result join modelApp in _appConsumeRepository.Find(p => true) on modelComponent.Id equals modelApp.ConsumeId where modelApp.ConsumeType == 1 && modelApp.Appcode == appCode && modelComponent.AccessLevel == Enums.AccessLevel.Private select modelComponent;
                result = joinResult;
            }
            else
            {
                result = result.Where(modelComponent => modelComponent.AccessLevel != Enums.AccessLevel.Private);
            }
            if (!string.IsNullOrEmpty(serviceName))
            {
                result = result.Where(a => a.ComponentName.Contains(serviceName));
            }

            return result.Any();
        }

        /// <summary>
        /// For each DTO, takes the first link row with its Id, of any ConsumeType, and looks up
        /// that app's config. AppName and AppCode are set only when both exist; otherwise the
        /// mapped values stay. This costs one query per component.
        /// </summary>
        private void GetSubSystemForComponent(DTO.ComponentInfoDTO[] componentInfoDtoList)
        {

            componentInfoDtoList.ForEach(a =>
            {
                var apps = _appConsumeRepository.Find(b => b.ConsumeId == a.Id);
                var appConsumeDb = apps.FirstOrDefault();
                if (appConsumeDb != null)
                {
                    var applicationConfigDb = _iApplicationConfigService.GetApplicationConfig(appConsumeDb.Appcode);
                    if (applicationConfigDb != null)
                    {
                        a.AppName = applicationConfigDb.AppName;
                        a.AppCode = appConsumeDb.Appcode;
                    }
                }
            });
        }

        public void SaveComponent(DTO.ComponentInfoDTO componentInfoDto)
        {
            // ToList fetches the old links before any is removed, so the query is not enumerated
            // during removal. The single link added at the end replaces them.
            var appConsumes = _appConsumeRepository.Find(p => p.ConsumeType == 1 && p.ConsumeId == componentInfoDto.Id).ToList();
            foreach (var appConsume in appConsumes)
            {
                _appConsumeRepository.Remove(appConsume);
            }
            var componentInfoDb = _componentInfoRepository.Get(componentInfoDto.Id);
            var componentInfoModel = AutoMapper.Mapper.Map<Entity.ComponentInfo>(componentInfoDto);

            // An unknown Id means insert, and the entity gets a fresh Guid in place of the DTO's
            // Id.
            if (componentInfoDb == null)
            {
                componentInfoModel.Id = Guid.NewGuid().ToString();
                _componentInfoRepository.Add(componentInfoModel);
            }
            else
            {
                // The tracked entity keeps its own Id, and only these seven fields come from the
                // DTO.
                componentInfoDb.AccessLevel = componentInfoModel.AccessLevel;
                componentInfoDb.ComponentName = componentInfoModel.ComponentName;
                componentInfoDb.ComponentType = componentInfoModel.ComponentType;
                componentInfoDb.ComponentUse = componentInfoModel.ComponentUse;
                componentInfoDb.Config = componentInfoModel.Config;
                componentInfoDb.Location = componentInfoModel.Location;
                componentInfoDb.Remark = componentInfoModel.Remark;
                _componentInfoRepository.Update(componentInfoDb);
            }

            // ConsumeId is the new Guid on insert. On update, it is the Id the mapper copied from
            // the DTO.
            Entity.AppConsume appConsumeEntity = new Entity.AppConsume
            {
                Appcode = componentInfoDto.AppCode,
                ConsumeId = componentInfoModel.Id,
                ConsumeType = 1,
                Id = Guid.NewGuid().ToString()
            };
            _appConsumeRepository.Add(appConsumeEntity);
            // One Commit saves the link removals, the insert or update, and the new link together.
            _unitOfWork.Commit();
        }
    }
}
