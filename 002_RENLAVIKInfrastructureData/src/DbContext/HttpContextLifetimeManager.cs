using System;
using System.Collections;
using System.Web;
using Microsoft.Practices.Unity;

namespace RENLAVIK.InfrastructureData.DbContext
{
    /// <summary>
    /// Keeps one instance per web request in HttpContext.Items; the value goes away with the
    /// request.
    /// </summary>
    public class HttpContextLifetimeManager : LifetimeManager
    {
        /// <summary>
        /// A fresh object per manager gives each registration its own slot, so two registrations
        /// never collide in Items.
        /// </summary>
        private readonly object _key = new object();

        public override object GetValue()
        {
            return FindDictionary()[_key];
        }

        public override void RemoveValue()
        {
            FindDictionary().Remove(_key);
        }

        public override void SetValue(object newValue)
        {
            FindDictionary()[_key] = newValue;
        }

        private IDictionary FindDictionary()
        {
            // Any get, set or remove outside a web request throws rather than falling back.
            if (HttpContext.Current == null)
                throw new Exception("Use HttpContexLifetime,but HttpContext is null");
            return HttpContext.Current.Items;
        }
    }
}
