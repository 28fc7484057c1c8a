// Stands in for the product's SSO service (a licence and settings server reached over WCF
// net.tcp), which cannot be had here. It serves the same contract on this machine. It answers
// GetServiceConfiguration from its own settings and, as a licence server, always refuses: no
// company has a licensed module, and every module check fails.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dorlevel.Framework.SsoService.SsoContracts.Dto;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using Dorlevel.Framework.SsoService.SsoContracts.Interfaces;
using Dorlevel.Framework.SsoService.SsoContracts.Response;

namespace SsoService
{
    /// <summary>
    /// The SSO service stand-in: its settings as configured, no licences.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SsoServiceStandIn : ISsoServiceImpl
    {
        private readonly ProxySettingsDto _proxySettings;

        public SsoServiceStandIn(ProxySettingsDto proxySettings)
        {
            _proxySettings = proxySettings;
        }

        public GetServiceSettingsResponse GetServiceConfiguration()
        {
            return new GetServiceSettingsResponse
            {
                ResultCode = ResultCodes.Success,
                ServiceSettings = new ServiceSettingsDto { ProxySettings = _proxySettings }
            };
        }

        public GetLicensesResponse GetLicences(string companyNo)
        {
            return new GetLicensesResponse
            {
                ResultCode = ResultCodes.Error,
                ResultMessage = string.Format("{0} numaralı firma için lisans bulunamadı.", companyNo),
                LicenseSummaries = new List<LicenseSummaryDto>()
            };
        }

        public BaseResponse CheckModuleDetail(int companyNo, int moduleNo, string taxNumber)
        {
            return new BaseResponse
            {
                ResultCode = ResultCodes.Error,
                ResultMessage = string.Format("{0} vergi numarası için {1} numaralı modül lisansı bulunamadı.", taxNumber, moduleNo)
            };
        }

        /// <summary>
        /// Opens a host for the service on the net.tcp address, with the binding the client uses.
        /// </summary>
        public static ServiceHost Open(string address, ProxySettingsDto proxySettings)
        {
            var host = new ServiceHost(new SsoServiceStandIn(proxySettings));
            host.AddServiceEndpoint(typeof(ISsoServiceImpl), new NetTcpBinding(SecurityMode.None), new Uri(address));
            host.Open();
            return host;
        }
    }
}
