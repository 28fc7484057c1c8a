// Stands in for the desktop scheduling application (the host): where the application reads its
// orders, machines and chosen options from its database, the stand-in reads a small text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// Reads the stand-in's input file: one record per line, fields separated by blanks, "#"
    /// starts a comment. Dates are yyyy-MM-ddTHH:mm, times HH:mm.
    /// <code>
    /// start     2024-01-01T08:00
    /// end       2024-01-12T17:00
    /// machine   code name type runTime runTimeUnit perQuantity HH:mm-HH:mm setupMinutes
    /// order     number product quantity deliveryDate priority
    /// operation orderNumber code quantity machineCode[,machineCode...]
    /// option    name value
    /// param     group key value
    /// apart     productA productB    (may not be produced at the same time)
    /// after     productA productB    (B may not follow A on a machine)
    /// </code>
    /// </summary>
    public class InputFile
    {
        public InputFile()
        {
            Data = new ScheduleData();
            Options = new Dictionary<string, string>();
        }

        /// <summary>The host objects built from the file.</summary>
        public ScheduleData Data { get; }

        /// <summary>The option values the file chooses, by option name.</summary>
        public Dictionary<string, string> Options { get; }

        public static InputFile Read(string path)
        {
            InputFile input = new InputFile();
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                int comment = line.IndexOf('#');
                if (comment >= 0)
                    line = line.Substring(0, comment);
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0)
                    continue;
                try
                {
                    input.ReadRecord(f);
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
                {
                    throw new FormatException(path + " satır " + (i + 1) + ": " + ex.Message);
                }
            }
            return input;
        }

        private void ReadRecord(string[] f)
        {
            switch (f[0])
            {
                case "start":
                    Data.StartDate = ParseDate(f[1]);
                    break;
                case "end":
                    Data.EndDate = ParseDate(f[1]);
                    break;
                case "machine":
                    string[] window = f[7].Split('-');
                    TimeSpan dayStart = TimeSpan.Parse(window[0], CultureInfo.InvariantCulture);
                    TimeSpan dayEnd = TimeSpan.Parse(window[1], CultureInfo.InvariantCulture);
                    if (dayStart >= dayEnd)
                        throw new FormatException("'" + f[7] + "' çalışma saatleri geçerli değil");
                    Data.Machines.Add(new Machine(Data, f[1], f[2], ParseEnum<TMachineType>(f[3]), ParseNumber(f[4]), ParseEnum<TTimeUnit>(f[5]),
                        ParseNumber(f[6]), dayStart, dayEnd, ParseNumber(f[8])));
                    break;
                case "order":
                    ProductionOrder order = new ProductionOrder(f[1], f[2], ParseNumber(f[3]), Data.StartDate, ParseDate(f[4]), int.Parse(f[5], CultureInfo.InvariantCulture));
                    Data.Jobs.Add(new Job(Data, order, new Product(f[2])));
                    break;
                case "operation":
                    Job job = Data.Jobs.FirstOrDefault(j => j.ProductionOrder.Number == f[1]);
                    if (job == null)
                        throw new FormatException(f[1] + " numaralı iş emri tanımlı değil");
                    List<Machine> machines = new List<Machine>();
                    foreach (string code in f[4].Split(','))
                    {
                        Machine machine = Data.GetMachine(code);
                        if (machine == null)
                            throw new FormatException(code + " kodlu makine tanımlı değil");
                        machines.Add(machine);
                    }
                    job.Operations.Add(new Operation(job, f[2], ParseNumber(f[3]), machines));
                    break;
                case "option":
                    Options[f[1]] = string.Join(" ", f.Skip(2));
                    break;
                case "param":
                    Data.Parameters.Add(new SpecialParameter { GroupCode = f[1], KeyCode = f[2], Value = string.Join(" ", f.Skip(3)) });
                    break;
                case "apart":
                    Data.Rules.Add(ScheduleData.ApartRule(f[1], f[2]));
                    break;
                case "after":
                    Data.Rules.Add(ScheduleData.AfterRule(f[1], f[2]));
                    break;
                default:
                    throw new FormatException("bilinmeyen kayıt türü '" + f[0] + "'");
            }
        }

        private static DateTime ParseDate(string text)
        {
            return DateTime.ParseExact(text, new[] { "yyyy-MM-dd'T'HH:mm", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        private static double ParseNumber(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static T ParseEnum<T>(string text) where T : struct
        {
            T value;
            if (!Enum.TryParse(text, out value))
                throw new FormatException("'" + text + "' geçerli bir " + typeof(T).Name + " değeri değil");
            return value;
        }
    }
}
