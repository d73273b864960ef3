/*
 * Entry point for publishing a MsgBase, with the sending object passed alongside.
 */
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface
{
    public interface IMsgCenter
    {
        void SendMsg(object sender, MsgBase msg);
    }
}
