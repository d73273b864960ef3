/*
 * Serves version records read-only: the add, modify and delete members always throw
 * NotSupportedException.
 */
using System;
using System.Data.Entity;
using System.Linq;
using AutoMapper;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Impl
{
    internal class VersionServiceImpl : IVersionService
    {
        void IVersionService.AddVersion(VersionDTO ver)
        {
            throw new NotSupportedException();
        }

        void IVersionService.ModifyVersion(VersionDTO ver)
        {
            throw new NotSupportedException();
        }

        void IVersionService.DeleteVersion(string id)
        {
            throw new NotSupportedException();
        }

        VersionDTO IVersionService.GetVersion(string id)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Reads VersionInfo by string id in a fresh context and maps it with AutoMapper
                // before the context is disposed. An unknown id gives null.
                var version = context.List<VersionInfo>().FirstOrDefault(x => x.Id == id);
                if (version == null)
                    return null;

                return Mapper.Map<VersionInfo, VersionDTO>(version);
            }
        }
    }
}
