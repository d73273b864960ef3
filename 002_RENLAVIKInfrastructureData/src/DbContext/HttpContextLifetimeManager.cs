/*
 * A Unity lifetime manager that keeps one instance per HTTP request by storing it in
 * HttpContext.Current.Items under a key private to this manager.
 */
using System;
using System.Collections;
using System.Web;
using Unity.Lifetime;

namespace RENLAVIK.InfrastructureData.DbContext
{
    public class HttpContextLifetimeManager : LifetimeManager, ITypeLifetimeManager
    {
        /// <summary>
        /// A fresh object per manager, so two registrations never share a slot in Items.
        /// </summary>
        private readonly object _key = new object();

        public override object GetValue(ILifetimeContainer container = null)
        {
            // Unity 5 takes null for a stored null; NoValue makes it create the instance.
            return FindDictionary()[_key] ?? NoValue;
        }

        public override void RemoveValue(ILifetimeContainer container = null)
        {
            FindDictionary().Remove(_key);
        }

        public override void SetValue(object newValue, ILifetimeContainer container = null)
        {
            FindDictionary()[_key] = newValue;
        }

        protected override LifetimeManager OnCreateLifetimeManager()
        {
            // Each registration gets its own manager and so its own key.
            return new HttpContextLifetimeManager();
        }

        private IDictionary FindDictionary()
        {
            // Every get, set and remove throws when called outside a request.
            if (HttpContext.Current == null)
                throw new System.Exception("Use HttpContexLifetime,but HttpContext is null");
            return HttpContext.Current.Items;
        }
    }
}
