/*
 * Turns submitted form values into an AppResourceDataSource, leaving its Id unset.
 */
using System;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl.NameValueColloectionConverter
{
    public class AppResourceDataSourceConverter : INameValueColloectionConverter<AppResourceDataSource>
    {
        #region INameValueColloectionConverter Members

        AppResourceDataSource INameValueColloectionConverter<AppResourceDataSource>.Convert(NameValueCollection nv)
        {
            if (nv == null)
            {
                // Unlike RoleConverter, a null collection throws instead of yielding null.
                throw new ArgumentNullException("nv");
            }
            // Id is removed from the caller's collection itself, so it stays gone after the call
            // and the result keeps its default Id.
            nv.Remove("Id");

            return nv.Convert<AppResourceDataSource>();
        }

        #endregion
    }
}
