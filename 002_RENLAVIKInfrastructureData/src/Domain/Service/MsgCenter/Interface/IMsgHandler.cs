/*
 * Handler side: receives the sender and a MsgBase, whose MsgType tells which subclass it is.
 */
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface
{
    interface IMsgHandler
    {
        void HandleMsg(object sender, MsgBase msg);
    }
}
