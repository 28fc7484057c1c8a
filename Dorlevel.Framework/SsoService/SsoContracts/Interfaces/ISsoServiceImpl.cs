using System.ServiceModel;
using Dorlevel.Framework.SsoService.SsoContracts.Response;

namespace Dorlevel.Framework.SsoService.SsoContracts.Interfaces
{
    /// <summary>
    /// The SSO service: its settings, a company's licences and a module check for a tax number.
    /// </summary>
    [ServiceContract]
    public interface ISsoServiceImpl
    {
        [OperationContract]
        GetServiceSettingsResponse GetServiceConfiguration();

        [OperationContract]
        GetLicensesResponse GetLicences(string companyNo);

        [OperationContract]
        BaseResponse CheckModuleDetail(int companyNo, int moduleNo, string taxNumber);
    }
}
