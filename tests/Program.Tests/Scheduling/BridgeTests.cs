/*
 * Checks BridgeClass against a temporary plug-in folder whose name contains IUP, which is created
 * for each test and deleted after it. A path without IUP and an assembly with no algorithm both
 * give an empty listing, and IsAlgorithm answers false for that assembly. A file that is not an
 * assembly ends the listing with a BaseAlgorithmException carrying the bridge's own message.
 */
using System;
using System.IO;
using Dorlevel.Schedule;
using ScheduleAlgorithmBridge;
using ScheduleDataModel;
using Xunit;

namespace Program.Tests.Scheduling
{
    /// <summary>
    /// BridgeClass as the host calls it: listing and checking the DLLs of a plug-in folder.
    /// </summary>
    public class BridgeTests : IDisposable
    {
        /// <summary>
        /// The IUP part of the name is needed, because GetAlgorithmList returns empty for a path
        /// without it.
        /// </summary>
        private readonly string iupDir = Path.Combine(Path.GetTempPath(), "IUP_" + Guid.NewGuid().ToString("N"));
        private readonly BridgeClass bridge = new BridgeClass();

        public BridgeTests()
        {
            Directory.CreateDirectory(iupDir);
        }

        public void Dispose()
        {
            Directory.Delete(iupDir, true);
        }

        /// <summary>
        /// Copies the assembly that holds type T into the IUP folder.
        /// </summary>
        private void CopyAssemblyOf<T>()
        {
            string file = typeof(T).Assembly.Location;
            File.Copy(file, Path.Combine(iupDir, Path.GetFileName(file)));
        }

        [Fact]
        public void GetAlgorithmList_FolderWithoutIupIsNotScanned()
        {
            // The folder of the assembly that defines BaseScheduleAlgorithm is used as a path
            // without IUP. This is asserted first, so the empty result can only come from the
            // path.
            string dir = Path.GetDirectoryName(typeof(BaseScheduleAlgorithm).Assembly.Location);
            Assert.DoesNotContain("IUP", dir);
            Assert.Equal(string.Empty, bridge.GetAlgorithmList(dir));
        }

        [Fact]
        public void GetAlgorithmList_DllWithoutPluginIsLeftOut_AndIsAlgorithmIsFalse()
        {
            CopyAssemblyOf<IScheduleData>();
            Assert.Equal(string.Empty, bridge.GetAlgorithmList(iupDir));
            Assert.False(bridge.IsAlgorithm(iupDir, "ScheduleDataModel"));
        }

        [Fact]
        public void GetAlgorithmList_DllThatCannotLoadEndsTheListing()
        {
            // A text file with a .dll name is enough to make loading fail.
            File.WriteAllText(Path.Combine(iupDir, "Broken.dll"), "not an assembly");
            var ex = Assert.Throws<BaseAlgorithmException>(() => bridge.GetAlgorithmList(iupDir));
            Assert.Equal("Algoritmanın kontrolu sırasında hata", ex.Message);
        }
    }
}
