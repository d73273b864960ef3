using System;
using System.Runtime.Remoting.Messaging;
using Microsoft.Practices.Unity;

namespace RENLAVIK.InfrastructureData.DbContext
{
    /// <summary>
    /// Stores the value in the logical call context under a per-manager key, so it follows the call
    /// rather than a single thread.
    /// </summary>
    public class PerCallContextLifeTimeManager : LifetimeManager
    {
        /// <summary>
        /// A new GUID per instance keeps each registration's slot distinct.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString();

        public override object GetValue()
        {
            return CallContext.GetData(_key);
        }

        public override void SetValue(object newValue)
        {
            CallContext.SetData(_key, newValue);
        }

        public override void RemoveValue()
        {
            CallContext.FreeNamedDataSlot(_key);
        }
    }
}
