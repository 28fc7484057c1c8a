using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceModel;

namespace Dorlevel.Framework.Service.Client
{
    /// <summary>
    /// The base of a WCF service client: one instance per client type, holding one channel that
    /// is made on first use and made again after it has failed.
    /// </summary>
    public abstract class NWcfClientConnectBase<TInterface, TClient>
        where TInterface : class
        where TClient : NWcfClientConnectBase<TInterface, TClient>, new()
    {
        private static readonly object InstanceLock = new object();
        private static TClient _instance;

        private TInterface _channel;

        public static TClient Instance()
        {
            lock (InstanceLock)
            {
                if (_instance == null)
                    _instance = new TClient();
                return _instance;
            }
        }

        /// <summary>
        /// The appSettings key that holds the service address; empty when GetEndPointAddress gives it.
        /// </summary>
        protected abstract string GetClientConnAddrKey();
        protected abstract string Msg_EndPointNotFoundException();
        protected abstract string Msg_ServiceClosing();
        protected abstract string Msg_ServiceClosed();
        protected abstract string Msg_ServiceFaulted();
        protected abstract string GetEndPointAddress();
        protected abstract TInterface CreateChannel(string addr, TimeSpan? operationTimeout);

        protected virtual SecurityMode WcfSecurityMode()
        {
            return SecurityMode.None;
        }

        /// <summary>
        /// Runs the action on the channel. On an error the channel is dropped unless it is still
        /// usable, onError gets the exception, and the exception goes on only when throwsException
        /// is set, so by default onError's answer is the call's answer.
        /// </summary>
        protected void Call(Action<TInterface> action, Action<Exception> onError = null, TimeSpan? operationTimeout = null, bool throwsException = false)
        {
            try
            {
                if (_channel == null)
                    _channel = CreateChannel(GetAddress(), operationTimeout);

                action(_channel);
            }
            catch (Exception ex)
            {
                if (ex is EndpointNotFoundException)
                    Trace.TraceError(Msg_EndPointNotFoundException());

                var state = _channel is ICommunicationObject channel ? channel.State : CommunicationState.Closed;
                if (state != CommunicationState.Opened && state != CommunicationState.Created)
                    Disconnect();

                if (onError != null)
                    onError(ex);

                if (throwsException)
                    throw;
            }
        }

        /// <summary>
        /// Closes the channel, or aborts it when it has failed, and drops it.
        /// </summary>
        public void Disconnect()
        {
            var channel = _channel as ICommunicationObject;
            _channel = null;
            if (channel == null)
                return;

            try
            {
                if (channel.State == CommunicationState.Faulted)
                {
                    Trace.TraceWarning(Msg_ServiceFaulted());
                    channel.Abort();
                    return;
                }

                Trace.TraceInformation(Msg_ServiceClosing());
                channel.Close();
                Trace.TraceInformation(Msg_ServiceClosed());
            }
            catch (Exception)
            {
                channel.Abort();
            }
        }

        private string GetAddress()
        {
            var key = GetClientConnAddrKey();
            var address = string.IsNullOrEmpty(key) ? null : ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(address) ? GetEndPointAddress() : address;
        }
    }
}
