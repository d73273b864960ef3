/*
 * Runs one service call on a fresh channel from a ChannelFactory, in two forms: one for calls with
 * no result and one that returns the call's result. Each call creates, uses and ends its own
 * channel, by Close or by Abort, so no channel is shared between calls.
 */
using System;
using System.ServiceModel;

namespace RENLAVIK.Web
{
    internal static class BaseConnector
    {
        public static void OpenConnector<T>(this ChannelFactory<T> channelFactory, Action<T> func)
        {
            var channel = channelFactory.CreateChannel();
            var client = channel as ICommunicationObject;
            try
            {
                func(channel);
                // Close is tried only while the channel is not faulted, because Close on a faulted
                // channel throws; a faulted channel is left to the Abort below.
                if (client.State != CommunicationState.Faulted)
                {
                    client.Close();
                }
            }
            finally
            {
                // Also reached when func or Close throws: a channel not cleanly closed is aborted,
                // and the exception still propagates to the caller.
                if (client.State != CommunicationState.Closed)
                {
                    client.Abort();
                }
            }
        }

        public static TU OpenConnector<T, TU>(this ChannelFactory<T> channelFactory, Func<T, TU> func)
        {
            var channel = channelFactory.CreateChannel();
            var client = channel as ICommunicationObject;
            try
            {
                var response = func(channel);
                if (client.State != CommunicationState.Faulted)
                {
                    client.Close();
                }

                return response;
            }
            finally
            {
                if (client.State != CommunicationState.Closed)
                {
                    client.Abort();
                }
            }
        }
    }
}
