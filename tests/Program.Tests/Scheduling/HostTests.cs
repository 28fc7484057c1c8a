using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests.Scheduling
{
    /// <summary>
    /// The bridge's jobs as the stand-in host (stubs/ScheduleHost) calls them, with both plug-ins
    /// in a folder whose path holds "IUP".
    /// </summary>
    public class HostTests : IDisposable
    {
        private readonly string iupDir = Path.Combine(Path.GetTempPath(), "IUP_host_" + Guid.NewGuid().ToString("N"));

        public HostTests()
        {
            Directory.CreateDirectory(iupDir);
            foreach (Type t in new[] { typeof(BaseAlgorithm.AlgorithmImplementation), typeof(Algorithm.AlgorithmImplementation) })
            {
                string file = t.Assembly.Location;
                File.Copy(file, Path.Combine(iupDir, Path.GetFileName(file)));
            }
        }

        public void Dispose()
        {
            Directory.Delete(iupDir, true);
        }

        private static string[] Host(out int exitCode, params string[] args)
        {
            StringWriter output = new StringWriter();
            exitCode = ScheduleHost.Program.Run(args, output);
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string Input(string text)
        {
            string path = Path.Combine(iupDir, "input.txt");
            File.WriteAllText(path, text);
            return path;
        }

        private class Record
        {
            public string Order, Op, Machine, Quantity;
            public DateTime Start, End;
        }

        /// <summary>The records "run" prints, each checked to lie in one day's 08:00-17:00.</summary>
        private static List<Record> Records(string[] lines)
        {
            List<Record> records = lines.Skip(2).Select(l => l.Split('\t')).Select(f => new Record
            {
                Order = f[0], Op = f[1], Machine = f[2], Quantity = f[5],
                Start = DateTime.ParseExact(f[3], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                End = DateTime.ParseExact(f[4], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
            }).ToList();
            Assert.All(records, r => Assert.True(r.Start.Date == r.End.Date && r.Start.Hour >= 8 && r.End.TimeOfDay <= new TimeSpan(17, 0, 0)));
            return records;
        }

        private static readonly string Sample =
            "start 2024-01-01T08:00\nend 2024-01-12T17:00\n" +
            "machine 1 TORNA-1 mtSingleProcessor 6 tuMinute 1 08:00-17:00 0\n" +
            "machine 2 TORNA-2 mtSingleProcessor 6 tuMinute 1 08:00-17:00 0\n" +
            "order IE-001 MAMUL-A 10 2024-01-03T17:00 1\norder IE-002 MAMUL-B 10 2024-01-04T17:00 2\n" +
            "operation IE-001 OP10 10 1,2\noperation IE-001 OP20 10 1,2\n" +
            "operation IE-002 OP10 10 1,2\noperation IE-002 OP20 10 1,2\n";

        [Fact]
        public void Test_PrintsTheBridgeAnswer()
        {
            int rc;
            Assert.Equal(new[] { "Test Comm OK." }, Host(out rc, "test"));
        }

        [Fact]
        public void List_And_Check_FindBothPlugins()
        {
            int rc;
            string[] names = Host(out rc, "list", iupDir)[0].Split(new[] { "|#|" }, StringSplitOptions.None);
            Assert.Equal(new[] { "Algorithm", "BaseAlgorithm" }, names.OrderBy(n => n));
            Assert.Equal(new[] { "True" }, Host(out rc, "check", iupDir, "Algorithm"));
        }

        [Fact]
        public void Options_PrintsThePluginsOptionsWithTheirValues()
        {
            int rc;
            string[] general = Host(out rc, "options", iupDir, "BaseAlgorithm");
            Assert.Equal(0, rc);
            Assert.Contains(general, l => l.StartsWith("IsBolmePolitikasi (vtComboBox)"));
            Assert.Contains(general, l => l.Trim().StartsWith("jsSplittingAuto"));
            string[] injection = Host(out rc, "options", iupDir, "Algorithm");
            Assert.Contains(injection, l => l.StartsWith("DayRange (vtInteger)") && l.EndsWith("varsayılan: 7"));
        }

        /// <summary>
        /// Both algorithms place the four operations on the two machines, one at a time per
        /// machine, in route order and within 08:00-17:00; the injection algorithm's trial run of
        /// the general one leaves nothing behind.
        /// </summary>
        [Theory]
        [InlineData("BaseAlgorithm")]
        [InlineData("Algorithm")]
        public void Run_SchedulesEveryOperationWithinTheCalendar(string algorithm)
        {
            int rc;
            string[] lines = Host(out rc, "run", iupDir, algorithm, Input(Sample));
            Assert.Equal(0, rc);
            Assert.Equal("ExecuteAlgoritm: 1", lines[0]);
            List<Record> records = Records(lines);
            Assert.Equal(4, records.Count);
            Assert.All(records, r => Assert.Equal("10", r.Quantity));
            foreach (var m in records.GroupBy(r => r.Machine))
            {
                var onMachine = m.OrderBy(r => r.Start).ToList();
                for (int i = 1; i < onMachine.Count; i++)
                    Assert.True(onMachine[i].Start >= onMachine[i - 1].End);
            }
            foreach (var o in records.GroupBy(r => r.Order))
                Assert.True(o.Single(r => r.Op == "OP20").Start >= o.Single(r => r.Op == "OP10").End);
        }

        /// <summary>
        /// The injection algorithm first runs the general one as a trial; the host clears that
        /// trial (CalculateStandartDeviationsAndReset), so with setups between products the
        /// injection schedule is its own, not the trial's left behind. Work longer than a day
        /// goes on in the next day's 08:00-17:00.
        /// </summary>
        [Fact]
        public void Run_InjectionAlgorithm_SchedulesAfresh_AfterTheGeneralTrial()
        {
            string input = Input(Sample.Replace(" 0\n", " 15\n").Replace(" 10 ", " 60 ")
                + "order IE-003 MAMUL-A 60 2024-01-04T17:00 2\noperation IE-003 OP10 60 1\noperation IE-003 OP20 60 1,2\n");
            int rc;
            string[] general = Host(out rc, "run", iupDir, "BaseAlgorithm", input);
            string[] injection = Host(out rc, "run", iupDir, "Algorithm", input);
            Assert.Equal(0, rc);
            Assert.Contains(Records(injection), r => r.Start.Date > new DateTime(2024, 1, 1));
            Assert.Contains(injection, l => l.EndsWith("sitSetupTime"));
            Assert.NotEqual(general, injection);
        }

        /// <summary>
        /// Splitting to all alternatives: machine 1 is free three days before machine 2, so it
        /// makes 270 ahead and the other 130 are shared, both machines ending on the 4th at 14:30.
        /// </summary>
        [Fact]
        public void Run_SplittingToAllAlternatives_CountsEveryFreeDayBeforeTheOtherMachine()
        {
            string input = Input(Sample.Substring(0, Sample.IndexOf("order")).Replace("2024-01-12", "2024-01-31") +
                "order IE-A MAMUL-A 270 2024-01-02T17:00 1\norder IE-B MAMUL-B 400 2024-01-03T17:00 2\n" +
                "operation IE-A OP10 270 2\noperation IE-B OP10 400 1,2\noption IsBolmePolitikasi jsSplittingToAllAlternative\n");
            int rc;
            List<Record> split = Records(Host(out rc, "run", iupDir, "BaseAlgorithm", input)).Where(r => r.Order == "IE-B").ToList();
            Assert.Equal(new[] { "65", "65" }, split.Where(r => r.Start.Day == 4).Select(r => r.Quantity));
            Assert.All(split, r => Assert.True(r.End <= new DateTime(2024, 1, 4, 14, 30, 0)));
        }

        /// <summary>
        /// The plug-ins need numeric machine codes (the name is the machine's MachineInfo code);
        /// a letter in one ends the run in the algorithm's own message.
        /// </summary>
        [Fact]
        public void Run_MachineCodeThatIsNotANumber_EndsInTheAlgorithmsMessage()
        {
            int rc;
            string[] lines = Host(out rc, "run", iupDir, "BaseAlgorithm", Input(Sample.Replace("machine 1 ", "machine M1 ").Replace("1,2", "M1,2")));
            Assert.Equal(1, rc);
            Assert.Contains(lines, l => l.Contains("birlikte yapılabilir kuralına uygunluğunun kontrolu sırasında hata"));
        }
    }
}
