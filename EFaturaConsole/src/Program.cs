using EFaturaContracts;
using EFaturaContracts.Result;
using Dorlevel.Framework.Service.Client;
using Dorlevel.Framework.SsoService.SsoContracts;
using Dorlevel.Framework.SsoService.SsoContracts.Interfaces;
using System;
using System.ServiceModel;
using System.Text;

namespace EFaturaConsole
{
    internal static class Program
    {
        private static void Main(string[] args)
        {

            if (args.Length == 0)
            {
                Console.WriteLine("Wrong type of arguments");
                return;
            }

            switch (args[0])
            {
                case "getdeviceinfo":
                    if (args.Length != 2)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    DeviceProvider.GetDeviceInfo(args[1]);
                    break;

                case "getdeviceinfobypassword":
                    if (args.Length < 2)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    DeviceProvider.GetDeviceInfoByPassword(args[1], (args.Length == 3 ? args[2] : null));
                    break;

                case "getslotInfo":
                    if (args.Length != 4)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    int slotId;
                    if (!int.TryParse(args[3], out slotId))
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    DeviceProvider.GetSlotInfo(args[1], args[2], slotId);
                    break;

                case "getlibraryinfo":
                    if (args.Length != 2)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    DeviceProvider.GetLibraryInfo(args[1]);
                    break;

                case "signdata":
                    if (args.Length != 3)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    DeviceProvider.SignData(args[1], args[2]);
                    break;

                case "render": //Old Version
                    if (args.Length != 3)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    XmlProvider.RenderMeOld(args[1], args[2]);
                    break;

                case "renderxslt": //New Version
                    if (args.Length != 4)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    XmlProvider.RenderXslt(args[1], args[2], args[3]);
                    break;

                case "getProxy":
                    if (args.Length != 1)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    NWcfClientConnectBase<ISsoServiceImpl, SsoClientv1>.Instance().GetProxySettings();
                    break;

                case "hasModule":
                    if (args.Length != 2)
                    {
                        Console.WriteLine("Wrong type of arguments");
                        return;
                    }
                    bool hasModule = NWcfClientConnectBase<ISsoServiceImpl, SsoClientv1>.Instance().HasModule(Convert.ToInt32(args[1]));
                    Console.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(hasModule ? "1" : "0")));
                    break;

                case "checkModuleDetail":
                    if (args.Length != 3)
                    {
                        var error = new BaseResult();
                        error.ResultCode = EFaturaContracts.Result.ResultCodes.Error;
                        error.ResultMessage = "Wrong type of arguments";
                        Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(error)));
                        return;
                    }

                    var response = NWcfClientConnectBase<ISsoServiceImpl, SsoClientv1>.Instance().CheckModuleDetail(Convert.ToInt32(args[1]), args[2]);

                    var result = new BaseResult();
                    result.ResultCode = (int)response.ResultCode == 0 ? EFaturaContracts.Result.ResultCodes.Success : EFaturaContracts.Result.ResultCodes.Error;
                    result.ResultMessage = response.ResultMessage;
                    Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(result)));

                    break;

                default:
                    Console.WriteLine("Wrong type of arguments");
                    break;
            }

#if DEBUG
#else          
            System.Diagnostics.Process.GetCurrentProcess().Kill();
#endif        
        }
    }
}
