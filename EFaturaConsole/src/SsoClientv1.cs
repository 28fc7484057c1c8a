/*
 * Connects to an SSO service over WCF net.tcp, with the endpoint address read from the local
 * machine registry, and wraps a few service calls. The base class drives the connection through
 * the overrides here: GetEndPointAddress supplies the address, CreateChannel builds the channel,
 * and Call runs a proxy action with an error callback. GetProxySettings, CheckModuleDetail and
 * GetLicenseInfo each capture the service reply into a local variable from inside those callbacks.
 * HasModule builds on GetLicenseInfo.
 */
using Microsoft.Win32;
using Dorlevel.Framework.Service.Client;
using Dorlevel.Framework.SsoService.SsoContracts;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using Dorlevel.Framework.SsoService.SsoContracts.Interfaces;
using Dorlevel.Framework.SsoService.SsoContracts.Request;
using Dorlevel.Framework.SsoService.SsoContracts.Response;
using Dorlevel.Framework.Utils.Extensions;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text;

namespace EFaturaConsole
{
    public class SsoClientv1 : NWcfClientConnectBase<ISsoServiceImpl, SsoClientv1>
    {
        protected override string GetClientConnAddrKey() { return string.Empty; }
        protected override string Msg_EndPointNotFoundException() { return "Sso servis parametresi bulunamadı"; }
        protected override string Msg_ServiceClosing() { return "SSO servis bağlantısı kapatılıyor..."; }
        protected override string Msg_ServiceClosed() { return "SSO servis bağlantısı kapatıldı."; }
        protected override string Msg_ServiceFaulted() { return "SSO servis bağlantısında hata.."; }
        protected override string GetEndPointAddress()
        {
            // Removes any per-user VirtualStore copy of the 32-bit machine key, because Windows
            // registry virtualization can let such a copy shadow the HKLM values for a virtualized
            // process.
            RegistryKey user32 = Registry.CurrentUser.OpenSubKey("Software\\Classes\\VirtualStore\\MACHINE\\SOFTWARE\\Wow6432Node\\Dorlevel", true);
            if (user32 != null)
            {
                user32.Dispose();
                Registry.CurrentUser.DeleteSubKeyTree("Software\\Classes\\VirtualStore\\MACHINE\\SOFTWARE\\Wow6432Node\\Dorlevel");
            }

            object obj = null;
            // The 32-bit view makes this read the Wow6432Node location on 64-bit Windows, which
            // matches the key deleted above.
            var regBase32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            RegistryKey userSso = regBase32.OpenSubKey("Software\\Dorlevel\\9.0");
            // Versions are tried newest first, 9.0 then 8.0 then 7.0, and only the first subkey
            // that exists is read. If 9.0 exists but has no Sso value, the older keys are not
            // consulted and the throw below follows.
            if (userSso != null)
                obj = userSso.GetValue("Sso", null);
            else if (SubKeyExists(regBase32, "Software\\Dorlevel\\8.0"))
            {
                userSso = regBase32.OpenSubKey("Software\\Dorlevel\\8.0");
                if (userSso != null)
                    obj = userSso.GetValue("Sso", null);
            }
            else
            {
                userSso = regBase32.OpenSubKey("Software\\Dorlevel\\7.0");
                if (userSso != null)
                    obj = userSso.GetValue("Sso", null);
            }
            if (userSso != null)
                userSso.Dispose();
            regBase32.Dispose();

            if (obj == null)
            {
                throw new Exception("Sso servis parametresi bulunamadı");
            }

            return "net.tcp://" + obj;
        }
        private static bool SubKeyExists(RegistryKey baseKey, string name)
        {
            using (var key = baseKey.OpenSubKey(name))
                return key != null;
        }
        protected override ISsoServiceImpl CreateChannel(string addr, TimeSpan? operationTimeout)
        {
            #region - BINDING -
            var binding = new NetTcpBinding(WcfSecurityMode());
            // An infinite receive timeout keeps an idle session from being faulted for inactivity.
            // The size limits and reader quotas below are all raised to Int32.MaxValue so large
            // messages are not rejected by WCF defaults.
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.PortSharingEnabled = true;

            var quotas = new System.Xml.XmlDictionaryReaderQuotas();
            quotas.MaxStringContentLength = Int32.MaxValue;
            quotas.MaxArrayLength = Int32.MaxValue;
            quotas.MaxBytesPerRead = Int32.MaxValue;
            quotas.MaxDepth = Int32.MaxValue;
            quotas.MaxNameTableCharCount = Int32.MaxValue;
            binding.GetType().GetProperty("ReaderQuotas").SetValue(binding, quotas, null);
            #endregion

            var myChannelFactory = new ChannelFactory<ISsoServiceImpl>(binding, new EndpointAddress(addr));
            var channel = myChannelFactory.CreateChannel();
            // The per-call operation timeout is changed only when the caller's value passes the
            // Assigned check; otherwise the channel keeps its default.
            if (operationTimeout.Assigned())
                ((IContextChannel)channel).OperationTimeout = operationTimeout.Value;
            return channel;
        }

        public string GetProxySettings()
        {
            // The error callback only fills response, so a failed call leaves proxySettings as the
            // empty string that is returned.
            GetServiceSettingsResponse response = null;
            var proxySettings = String.Empty;

            Call(proxy =>
            {
                response = proxy.GetServiceConfiguration();

                if (response.ServiceSettings != null && response.ServiceSettings.ProxySettings != null && !String.IsNullOrEmpty(response.ServiceSettings.ProxySettings.ProxyAddress))
                {
                    // Fields are joined with underscores: address proxy:8080, user u and password
                    // p give proxy:8080_u_p. That string is printed Base64-encoded as UTF-8 and is
                    // also returned.
                    proxySettings = String.Format("{0}_{1}_{2}", response.ServiceSettings.ProxySettings.ProxyAddress, response.ServiceSettings.ProxySettings.Username, response.ServiceSettings.ProxySettings.Password);
                    Console.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(proxySettings)));
                }
            }, error => response = new GetServiceSettingsResponse()
            {
                ResultCode = ResultCodes.Error,
                ResultMessage = error.Message
            });

            return proxySettings;
        }

        public bool HasModule(int moduleNo)
        {
            GetLicensesResponse response;
            // Any failure, including an exception from the call or a null Modules list, yields
            // false instead of propagating.
            try
            {
                response = this.GetLicenseInfo();

                if (response.LicenseSummaries == null || !response.LicenseSummaries.Any())
                    return false;

                // Only the first license summary is checked, so modules listed under later
                // summaries are ignored.
                var licenseSummaryDto = response.LicenseSummaries.First();

                return licenseSummaryDto.Modules.Any(t => t.ModuleId == moduleNo);
            }
            catch (Exception)
            {
                return false;
            }


        }

        public BaseResponse CheckModuleDetail(int modulno, string vno)
        {
            BaseResponse response = null;

            Call(proxy => 
            {
                // The first argument is always 0 here. An Error result keeps its code, but its
                // message is replaced with the UndefinedVknError text formatted with vno.
                response = proxy.CheckModuleDetail(0, modulno, vno);
                if (response.ResultCode == ResultCodes.Error)
                {
                    response.ResultMessage = String.Format(Properties.Resources.UndefinedVknError, vno);
                }
            }, error => 
            {
                if (error is ActionNotSupportedException) // Eski versiyon SSO bağlantı şekli
                {
                    response = new BaseResponse() 
                    {
                        ResultCode = ResultCodes.Error,
                        ResultMessage = Properties.Resources.UsingOlderSsoVersion
                    };
                }    
                else
                {
                    if (error is CommunicationException || (error.InnerException != null && error.InnerException is CommunicationException))
                    {
                        // Communication faults, whether direct or wrapped one level as
                        // InnerException, also drop the connection through the base class
                        // Disconnect.
                        this.Disconnect();
                        response = new BaseResponse()
                        {
                            ResultCode = ResultCodes.Error,
                            ResultMessage = String.Format(Properties.Resources.ProblemOnConnectingSso, error.Message)
                        };
                    }
                    else
                    {
                        response = new BaseResponse()
                        {
                            ResultCode = ResultCodes.Error,
                            ResultMessage = String.Format(Properties.Resources.ProblemOnConnectingSso, error.Message)
                        };
                    }
                    
                    response = new BaseResponse()
                    {
                        ResultCode = ResultCodes.Error,
                        ResultMessage = error.Message
                    };
                }
            },
            throwsException: false);

            return response;
        }

        private GetLicensesResponse GetLicenseInfo()
        {
            GetLicensesResponse response = null;
            Call(proxy =>
            {
                // Licences are requested with the fixed argument "0". On error the callback
                // substitutes an Error response holding the exception message, and HasModule then
                // reads that response.
                response = proxy.GetLicences("0");
            }, error => response = new GetLicensesResponse()
            {
                ResultCode = ResultCodes.Error,
                ResultMessage = error.Message
            });

            return response;
        }
    }
}
