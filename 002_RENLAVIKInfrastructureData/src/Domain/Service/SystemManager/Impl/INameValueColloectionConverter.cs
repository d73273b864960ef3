/*
 * Builds a T from a NameValueCollection; T must be a reference type and is covariant, so a
 * converter also fits wider target types.
 */
using System;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    public interface INameValueColloectionConverter<out T> where T : class
    {
        T Convert(NameValueCollection nv);
    }
}
