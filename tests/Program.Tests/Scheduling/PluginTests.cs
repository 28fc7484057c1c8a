using System;
using System.IO;
using System.Linq;
using Dorlevel.Schedule;
using ScheduleAlgorithmBridge;
using ScheduleDataModel;
using Xunit;

namespace Program.Tests.Scheduling
{
    /// <summary>
    /// The two plug-ins, BaseAlgorithm.dll (general) and Algorithm.dll (injection moulding), as the
    /// host reaches them through the bridge.
    /// </summary>
    public class PluginTests : IDisposable
    {
        private readonly string iupDir = Path.Combine(Path.GetTempPath(), "IUP_" + Guid.NewGuid().ToString("N"));
        private readonly BridgeClass bridge = new BridgeClass();

        public PluginTests()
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

        [Fact]
        public void GeneralAlgorithm_AddsItsSixteenOptions()
        {
            var list = new OptionListFixture();
            bridge.GetAlgorithmScheduleOptionList(iupDir, "BaseAlgorithm", list);

            Assert.Equal(16, list.ScheduleOptionCount);
            var first = list["SiralamaKriteri"];
            Assert.Equal(TValueType.vtComboBox, first.ValueType);
            Assert.Equal(Enum.GetNames(typeof(BaseAlgorithm.TAlgorithmSortType)), first.Values.Select(x => x.Key));
            Assert.Equal("NONE", list["SiralamaKriteri5"].Values.First().Key);
            Assert.Equal(11, list["SiralamaKriteri5"].Values.Count);
            Assert.Contains("jsSplittingToAllAlternative", list["IsBolmePolitikasi"].Values.Select(x => x.Value));
            Assert.Equal("H", list["DontCheckPreReqQuantiy"].Default);
            Assert.Equal(TValueType.vtCheckBox, list["OmruBitenKaynaginBakimPlaniYapilsin"].ValueType);
            Assert.Equal("E", list["OmruBitenKaynaginBakimPlaniYapilsin"].Default);
        }

        [Fact]
        public void InjectionAlgorithm_AddsItsTenOptions()
        {
            var list = new OptionListFixture();
            bridge.GetAlgorithmScheduleOptionList(iupDir, "Algorithm", list);

            Assert.Equal(10, list.ScheduleOptionCount);
            Assert.Equal("prpMergedPairs", list["Kaynaklar"].Default);
            Assert.Contains("prpMachineProdResourcePairs", list["Kaynaklar"].Values.Select(x => x.Key));
            Assert.Equal("H", list["DontCheckPreReqQuantiy"].Default);
            Assert.Equal("E", list["HazirlikSuresi"].Default);
            Assert.Equal(TValueType.vtInteger, list["DayRange"].ValueType);
            Assert.Equal("7", list["DayRange"].Default);
        }

        [Fact]
        public void GetScheduleOptionList_WithoutListIsWrappedError()
        {
            var ex = Assert.Throws<BaseAlgorithmException>(() => bridge.GetAlgorithmScheduleOptionList(iupDir, "BaseAlgorithm", null));
            Assert.IsType<BaseAlgorithmException>(ex.InnerException);
        }
    }
}
