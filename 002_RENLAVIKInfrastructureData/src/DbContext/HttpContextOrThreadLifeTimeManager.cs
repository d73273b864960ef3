using System.Web;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;

namespace RENLAVIK.InfrastructureData.DbContext
{
    /// <summary>
    /// Chooses per call: request storage when HttpContext.Current exists, otherwise per-thread
    /// storage.
    /// </summary>
    public class HttpContextOrThreadLifeTimeManager : LifetimeManager
    {
        #region Fields

        /// <summary>
        /// Both stores are kept, so a value set inside a request is not visible from a non-request
        /// thread on the same thread id, and vice versa.
        /// </summary>
        private readonly ILifetimePolicy http;
        private readonly ILifetimePolicy noHttp;

        #endregion

        #region Constructors

        public HttpContextOrThreadLifeTimeManager()
        {
            http = new HttpContextLifetimeManager();
            noHttp = new PerThreadLifetimeManager();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The check runs on every call, so the same manager serves web requests and background
        /// threads alike.
        /// </summary>
        public override object GetValue()
        {
            if (HttpContext.Current != null)
            {
                return http.GetValue();
            }
            return noHttp.GetValue();
        }

        public override void RemoveValue()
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

        public override void SetValue(object newValue)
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

        #endregion
    }
}
