using System.Threading;
using AutoMapper;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;



namespace RENLAVIK.InfrastructureData.DTO
{
    /// <summary>
    /// Registers AutoMapper maps once per process through the static Mapper.
    /// </summary>
    internal class ModelMapper
    {
        private static int _isInited = 0;
        public static void MappingInited()
        {
            // The atomic 0→1 swap lets only the first caller register maps, even when called from
            // several threads. Later callers return at once and may run before registration has
            // finished.
            if (System.Threading.Interlocked.CompareExchange(ref _isInited, 1, 0) == 0)
            {
                Mapper.Initialize(cfg =>
                {
                    cfg.CreateMissingTypeMaps = true;
                    cfg.CreateMap<ComponentInfo, ComponentInfoDTO>();
                    MappingOrganise(cfg);
                });
            }
        }
        private static void MappingOrganise(IMapperConfigurationExpression cfg)
        {
            // MemberList.Destination makes AutoMapper's configuration check require every
            // OrganiseDTO member to be mapped.
            cfg.CreateMap<Organise, OrganiseDTO>(MemberList.Destination)
                .ForMember(a => a.Status, opt => opt.MapFrom(c => c.Status.ConvertToStatusEnum()))
                .ForMember(a => a.OrganiseName, opt => opt.MapFrom(c => c.Name))
                .ForMember(a => a.OrganiseCode, opt => opt.MapFrom(c => c.Code))
                .ForMember(a => a.RegionName, opt => opt.MapFrom(c => c.Region))
                .ForMember(a => a.OrganiseNature, opt => opt.MapFrom(c => c.IsNature(OrganiseNature.ShiYe) ? Enums.OrganizationNature.Institution : Enums.OrganizationNature.Administraion));
        }
    }
}
