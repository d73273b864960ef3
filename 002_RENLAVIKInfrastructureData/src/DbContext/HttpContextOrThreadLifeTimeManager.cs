/*
 * A Unity lifetime manager that picks its storage on each call. Inside an HTTP request it uses a
 * per-request manager, and otherwise it uses Unity's per-thread manager. The same registration
 * thus gives one instance per request in web code and one per thread in background work.
 */
using System.Web;
using Unity.Lifetime;

namespace RENLAVIK.InfrastructureData.DbContext
{
    public class HttpContextOrThreadLifeTimeManager : LifetimeManager, ITypeLifetimeManager
    {
        #region Fields

        /// <summary>
        /// Each wrapped manager owns a separate store; a value set through one is never seen
        /// through the other.
        /// </summary>
        private readonly LifetimeManager http;
        private readonly LifetimeManager noHttp;

        #endregion

        #region Constructors

        public HttpContextOrThreadLifeTimeManager()
        {
            http = new HttpContextLifetimeManager();
            noHttp = new PerThreadLifetimeManager();
        }

        #endregion

        #region Methods

        public override object GetValue(ILifetimeContainer container = null)
        {
            // The store is chosen on each call, so a get outside a request does not find a value
            // set during one.
            if (HttpContext.Current != null)
            {
                return http.GetValue();
            }
            return noHttp.GetValue();
        }

        public override void RemoveValue(ILifetimeContainer container = null)
        {
            if (HttpContext.Current != null)
            {
                http.RemoveValue();
            }
            else
            {
                noHttp.RemoveValue();
            }
        }

        public override void SetValue(object newValue, ILifetimeContainer container = null)
        {
            if (HttpContext.Current != null)
            {
                http.SetValue(newValue);
            }
            else
            {
                noHttp.SetValue(newValue);
            }
        }

        protected override LifetimeManager OnCreateLifetimeManager()
        {
            return new HttpContextOrThreadLifeTimeManager();
        }

        #endregion
    }
}
