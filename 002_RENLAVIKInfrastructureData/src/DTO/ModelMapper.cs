/*
 * Registers, once per process, the AutoMapper maps that the DTO classes rely on through the static
 * Mapper, so those maps exist only after MappingInited has run.
 */
using System.Threading;
using AutoMapper;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;



namespace RENLAVIK.InfrastructureData.DTO
{
    internal class ModelMapper
    {
        private static bool _isInited = false;
        private static readonly object _initLock = new object();
        public static void MappingInited()
        {
            // Only the first caller registers maps; callers from other threads wait until it has
            // finished, and a registration that failed is tried again by the next caller.
            lock (_initLock)
            {
                if (!_isInited)
                {
                    Mapper.Initialize(cfg =>
                    {
                        // Lets AutoMapper build a map on first use for any type pair not
                        // registered below, so only pairs that need custom rules are listed.
                        cfg.CreateMissingTypeMaps = true;
                        cfg.CreateMap<ComponentInfo, ComponentInfoDTO>();
                        MappingOrganise(cfg);
                    });
                    _isInited = true;
                }
            }
        }
        private static void MappingOrganise(IMapperConfigurationExpression cfg)
        {
            // MemberList.Destination makes configuration validation require every OrganiseDTO
            // member to be mapped. Members whose names differ from those on Organise are routed by
            // hand, and the nature becomes Institution for ShiYe organisations and Administraion
            // for all others.
            cfg.CreateMap<Organise, OrganiseDTO>(MemberList.Destination)
                .ForMember(a => a.Status, opt => opt.MapFrom(c => c.Status.ConvertToStatusEnum()))
                .ForMember(a => a.OrganiseName, opt => opt.MapFrom(c => c.Name))
                .ForMember(a => a.OrganiseCode, opt => opt.MapFrom(c => c.Code))
                .ForMember(a => a.RegionName, opt => opt.MapFrom(c => c.Region))
                .ForMember(a => a.OrganiseNature, opt => opt.MapFrom(c => c.IsNature(OrganiseNature.ShiYe) ? Enums.OrganizationNature.Institution : Enums.OrganizationNature.Administraion));
        }
    }
}
