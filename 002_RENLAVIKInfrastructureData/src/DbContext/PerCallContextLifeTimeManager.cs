/*
 * A Unity lifetime manager that keeps its instance in CallContext, so the value follows the
 * current call context rather than the thread or request.
 */
using System;
using System.Runtime.Remoting.Messaging;
using Unity.Lifetime;

namespace RENLAVIK.InfrastructureData.DbContext
{
    public class PerCallContextLifeTimeManager : LifetimeManager, ITypeLifetimeManager
    {
        /// <summary>
        /// A new GUID per manager names that manager's own data slot.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString();

        public override object GetValue(ILifetimeContainer container = null)
        {
            // Unity 5 takes null for a stored null; NoValue makes it create the instance.
            return CallContext.GetData(_key) ?? NoValue;
        }

        public override void SetValue(object newValue, ILifetimeContainer container = null)
        {
            CallContext.SetData(_key, newValue);
        }

        public override void RemoveValue(ILifetimeContainer container = null)
        {
            // Frees the named slot rather than storing null in it.
            CallContext.FreeNamedDataSlot(_key);
        }

        protected override LifetimeManager OnCreateLifetimeManager()
        {
            return new PerCallContextLifeTimeManager();
        }
    }
}
