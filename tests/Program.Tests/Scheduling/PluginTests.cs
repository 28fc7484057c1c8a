/*
 * Copies the BaseAlgorithm and Algorithm plug-in assemblies into a new IUP-named temporary folder
 * for each test. It then asks the bridge, by assembly name, to fill a ScheduleOptionList with each
 * plug-in's options, and checks their count, value types, allowed values and defaults. Passing a
 * null list shows how the bridge wraps errors: the thrown BaseAlgorithmException holds another
 * BaseAlgorithmException inside.
 */
using System;
using System.IO;
using System.Linq;
using Dorlevel.Schedule;
using ScheduleAlgorithmBridge;
using ScheduleDataModel;
using ScheduleHost;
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
            // Each assembly is found through a type it defines, so the folder holds just the two
            // plug-in files.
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

        /// <summary>
        /// Single throws if the name is missing or repeated, so every lookup also checks that the
        /// name appears exactly once.
        /// </summary>
        private static ScheduleOption Option(ScheduleOptionList list, string name)
        {
            return list.Single(o => o.Name == name);
        }

        [Fact]
        public void GeneralAlgorithm_AddsItsSixteenOptions()
        {
            var list = new ScheduleOptionList();
            // The plug-in is chosen by name within the folder, and the given list is filled in
            // place.
            bridge.GetAlgorithmScheduleOptionList(iupDir, "BaseAlgorithm", list);

            Assert.Equal(16, list.ScheduleOptionCount);
            var first = Option(list, "SiralamaKriteri");
            Assert.Equal(TValueType.vtComboBox, first.ValueType);
            // The first sort criterion offers every name of TAlgorithmSortType in enum order.
            // SiralamaKriteri5 instead starts with NONE and holds 11 entries.
            Assert.Equal(Enum.GetNames(typeof(BaseAlgorithm.TAlgorithmSortType)), first.Values.Select(x => x.Name));
            Assert.Equal("NONE", Option(list, "SiralamaKriteri5").Values.First().Name);
            Assert.Equal(11, Option(list, "SiralamaKriteri5").Values.Count);
            Assert.Contains("jsSplittingToAllAlternative", Option(list, "IsBolmePolitikasi").Values.Select(x => x.Value));
            Assert.Equal("H", Option(list, "DontCheckPreReqQuantiy").DefaultValue);
            Assert.Equal(TValueType.vtCheckBox, Option(list, "OmruBitenKaynaginBakimPlaniYapilsin").ValueType);
            Assert.Equal("E", Option(list, "OmruBitenKaynaginBakimPlaniYapilsin").DefaultValue);
        }

        [Fact]
        public void InjectionAlgorithm_AddsItsTenOptions()
        {
            var list = new ScheduleOptionList();
            bridge.GetAlgorithmScheduleOptionList(iupDir, "Algorithm", list);

            Assert.Equal(10, list.ScheduleOptionCount);
            // The injection plug-in's list differs from the general one: Kaynaklar defaults to
            // prpMergedPairs, and DayRange is an integer option whose default is the string "7".
            Assert.Equal("prpMergedPairs", Option(list, "Kaynaklar").DefaultValue);
            Assert.Contains("prpMachineProdResourcePairs", Option(list, "Kaynaklar").Values.Select(x => x.Name));
            Assert.Equal("H", Option(list, "DontCheckPreReqQuantiy").DefaultValue);
            Assert.Equal("E", Option(list, "HazirlikSuresi").DefaultValue);
            Assert.Equal(TValueType.vtInteger, Option(list, "DayRange").ValueType);
            Assert.Equal("7", Option(list, "DayRange").DefaultValue);
        }

        [Fact]
        public void GetScheduleOptionList_WithoutListIsWrappedError()
        {
            // With no list the plug-in call fails, and the bridge rethrows that failure as a
            // BaseAlgorithmException whose inner exception is of the same type.
            var ex = Assert.Throws<BaseAlgorithmException>(() => bridge.GetAlgorithmScheduleOptionList(iupDir, "BaseAlgorithm", null));
            Assert.IsType<BaseAlgorithmException>(ex.InnerException);
        }
    }
}
