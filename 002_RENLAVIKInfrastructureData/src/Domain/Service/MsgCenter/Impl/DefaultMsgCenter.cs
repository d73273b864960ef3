/*
 * Passes each message to every handler it was built with, in array order and on the caller's
 * thread; an exception from one handler stops the rest.
 */
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;

namespace RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Impl
{
    class DefaultMsgCenter : IMsgCenter
    {
        private readonly IMsgHandler[] _msgHandlers;

        public DefaultMsgCenter(IMsgHandler[] handlers)
        {
            _msgHandlers = handlers;
        }

        public void SendMsg(object sender, MsgBase msg)
        {
            foreach (var handler in _msgHandlers)
            {
                handler.HandleMsg(sender, msg);
            }
        }
    }
}
