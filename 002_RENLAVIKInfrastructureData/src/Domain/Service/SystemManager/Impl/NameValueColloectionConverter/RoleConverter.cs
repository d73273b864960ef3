/*
 * Builds a Role from form values, taking Id out so it is parsed as an int and set after the rest
 * is converted.
 */
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl.NameValueColloectionConverter
{
    internal class RoleConverter : INameValueColloectionConverter<Role>
    {
        #region Methods

        Role INameValueColloectionConverter<Role>.Convert(NameValueCollection nv)
        {
            if (nv == null)
            {
                return null;
            }

            // An empty collection yields a blank Role rather than running the conversion.
            if (nv.Keys.Count == 0)
            {
                return new Role();
            }

            int id = 0;

            if (nv.AllKeys.Contains("Id"))
            {
                // A missing or unparsable Id leaves 0, so "abc" gives a Role with Id 0.
                int.TryParse(nv["Id"], out id);
                nv.Remove("Id");
            }

            var role = nv.Convert<Role>();
            role.Id = id;
            return role;
        }

        #endregion
    }
}
