// Stands in for the desktop scheduling application (the host) that loads the scheduling
// plug-ins through ScheduleAlgorithmBridge.BridgeClass: a console program that builds the
// host's data in memory from an input file and calls the bridge as the application does.
using System;
using System.IO;
using System.Linq;
using ScheduleAlgorithmBridge;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// The stand-in host's commands:
    /// <code>
    /// ScheduleHost.exe test
    /// ScheduleHost.exe list    &lt;plug-in folder&gt;
    /// ScheduleHost.exe check   &lt;plug-in folder&gt; &lt;algorithm&gt;
    /// ScheduleHost.exe options &lt;plug-in folder&gt; &lt;algorithm&gt;
    /// ScheduleHost.exe run     &lt;plug-in folder&gt; &lt;algorithm&gt; &lt;input file&gt;
    /// </code>
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return Run(args, Console.Out);
        }

        /// <summary>Runs one command, writing its answer to output; returns the exit code.</summary>
        public static int Run(string[] args, TextWriter output)
        {
            string command = args.Length > 0 ? args[0] : "";
            BridgeClass bridge = new BridgeClass();
            try
            {
                if (command == "test" && args.Length == 1)
                {
                    output.WriteLine(bridge.TestCommunication("ScheduleHost"));
                }
                else if (command == "list" && args.Length == 2)
                {
                    output.WriteLine(bridge.GetAlgorithmList(args[1]));
                }
                else if (command == "check" && args.Length == 3)
                {
                    output.WriteLine(bridge.IsAlgorithm(args[1], args[2]));
                }
                else if (command == "options" && args.Length == 3)
                {
                    OpenFolder(bridge, args[1], args[2]);
                    ScheduleOptionList options = new ScheduleOptionList();
                    bridge.GetAlgorithmScheduleOptionList(args[1], args[2], options);
                    WriteOptions(options, output);
                }
                else if (command == "run" && args.Length == 4)
                {
                    OpenFolder(bridge, args[1], args[2]);
                    return RunAlgorithm(bridge, args[1], args[2], InputFile.Read(args[3]), output);
                }
                else
                {
                    output.WriteLine("Kullanım: ScheduleHost.exe test | list <klasör> | check <klasör> <algoritma> | options <klasör> <algoritma> | run <klasör> <algoritma> <girdi dosyası>");
                    return 2;
                }
                return 0;
            }
            catch (Exception ex)
            {
                for (Exception e = ex; e != null; e = e.InnerException)
                    output.WriteLine("Hata: " + e.Message);
                return 1;
            }
        }

        /// <summary>
        /// As the application does before it offers an algorithm: lists the plug-ins of the
        /// folder. This also loads every plug-in DLL of the folder, so a plug-in that builds on
        /// another one (Algorithm on BaseAlgorithm) finds it: under Mono the bridge's
        /// "folder\name.dll" path does not lead to the folder's other DLLs.
        /// </summary>
        private static void OpenFolder(BridgeClass bridge, string folder, string name)
        {
            if (!bridge.GetAlgorithmList(folder).Split(new[] { "|#|" }, StringSplitOptions.None).Contains(name))
                throw new ArgumentException(folder + " klasöründe " + name + " adlı algoritma yok");
        }

        /// <summary>
        /// As the application does: asks the plug-in for its options, takes the chosen value of
        /// each (from the input file, else the default), runs the plug-in over the data and
        /// shows the schedule it saved.
        /// </summary>
        private static int RunAlgorithm(BridgeClass bridge, string folder, string name, InputFile input, TextWriter output)
        {
            ScheduleOptionList offered = new ScheduleOptionList();
            bridge.GetAlgorithmScheduleOptionList(folder, name, offered);

            string unknown = input.Options.Keys.FirstOrDefault(k => offered.GetScheduleOptionByName(k) == null);
            if (unknown != null)
                throw new ArgumentException(name + " algoritmasında '" + unknown + "' adlı seçenek yok");

            ScheduleOptionList chosen = new ScheduleOptionList();
            foreach (ScheduleOption option in offered)
            {
                // A combo box without a default shows its first value.
                string value;
                if (!input.Options.TryGetValue(option.Name, out value))
                    value = option.DefaultValue == "" && option.Values.Count > 0 ? option.Values[0].Value : option.DefaultValue;
                ScheduleOptionValue offeredValue = option.Values.FirstOrDefault(v => v.Value == value);
                if (option.Values.Count > 0 && offeredValue == null)
                    throw new ArgumentException("'" + option.Name + "' seçeneği için '" + value + "' değeri seçilemez");
                chosen.AddScheduleOption(option.Name, option.Title, option.DefaultValue, option.ValueType);
                chosen.Last().Values.AddScheduleOptionValue(offeredValue != null ? offeredValue.Name : value, offeredValue != null ? offeredValue.Title : option.Title, value);
            }

            int result = bridge.ExecuteAlgoritm(folder, name, input.Data, chosen);
            output.WriteLine("ExecuteAlgoritm: " + result);
            output.WriteLine("İş emri\tOperasyon\tMakine\tBaşlangıç\tBitiş\tMiktar\tTür");
            foreach (Job job in input.Data.Jobs)
            {
                foreach (Operation operation in job.Operations)
                {
                    foreach (JobScheduleInfo r in operation.Records.OrderBy(x => x.StartDate))
                    {
                        Machine machine = input.Data.GetMachine(r.MachineCode);
                        output.WriteLine(string.Join("\t", job.ProductionOrder.Number, operation.Code,
                            r.MachineCode + " " + (machine != null ? machine.MachineInfo.Code : "?"),
                            r.StartDate.ToString("yyyy-MM-dd HH:mm"), r.EndDate.ToString("yyyy-MM-dd HH:mm"), r.OperationQuantity, r.ScheduleInfoType));
                    }
                }
            }
            return 0;
        }

        private static void WriteOptions(ScheduleOptionList options, TextWriter output)
        {
            foreach (ScheduleOption option in options)
            {
                output.WriteLine(option.Name + " (" + option.ValueType + ") \"" + option.Title + "\" varsayılan: " + option.DefaultValue);
                foreach (ScheduleOptionValue value in option.Values)
                    output.WriteLine("    " + value.Value + " \"" + value.Title + "\"");
            }
        }
    }
}
