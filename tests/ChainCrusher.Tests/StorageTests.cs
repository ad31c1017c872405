/*
 * Tests EasyStorage on its own, without a game. Selected points CHAINCRUSHER_SAVE_DIR at a folder
 * before the device is built, selects SaveData and checks the device. The queued ReqSave and
 * ReqLoad are expected to finish within two update calls, while save and load act at once. A
 * missing file gives NOFILE, and a device that was never selected gives CONNECT.
 */
using System;
using System.IO;
using jalvator.easy;
using Xunit;

namespace ChainCrusher.Tests
{
    public class StorageTests
    {
        private static EasyStorage Selected(string dir)
        {
            Environment.SetEnvironmentVariable("CHAINCRUSHER_SAVE_DIR", dir);
            EasyStorage dev = new EasyStorage();
            dev.select("SaveData");
            Assert.Equal(EasyStorage.RESULT.OK, dev.checkDevice());
            return dev;
        }

        [Fact]
        public void SavedFileIsReadBackQueuedAndDirect()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cc-st-" + Guid.NewGuid().ToString("N"));
            EasyStorage dev = Selected(dir);
            // The callback writes the string and returns true for a good save.
            dev.ReqSave("a.data", s => { new BinaryWriter(s).Write("hello"); return true; });
            dev.update();
            // The test expects the file to exist after the second update.
            dev.update();
            Assert.True(File.Exists(Path.Combine(dir, "SaveData", "a.data")));

            string read = null;
            dev.ReqLoad("a.data", s => { read = new BinaryReader(s).ReadString(); return true; });
            dev.update();
            dev.update();
            Assert.Equal("hello", read);
            Assert.Equal(EasyStorage.ERROR.NONE, dev.error);

            // A second device on the same folder reads the file directly, without queuing.
            Assert.True(Selected(dir).load("a.data", s => new BinaryReader(s).ReadString() == "hello"));
        }

        [Fact]
        public void MissingFileAndMissingDeviceAreErrors()
        {
            EasyStorage dev = Selected(Path.Combine(Path.GetTempPath(), "cc-st-" + Guid.NewGuid().ToString("N")));
            // Starts as Stream.Null, so the Assert.Null below proves the callback ran and was
            // passed null.
            Stream got = Stream.Null;
            dev.ReqLoad("none.data", s => { got = s; return false; });
            dev.update();
            dev.update();
            Assert.Null(got);
            Assert.Equal(EasyStorage.ERROR.NOFILE, dev.error);
            Assert.False(dev.load("none.data", s => true));
            Assert.Equal(EasyStorage.ERROR.NOFILE, dev.error);

            // With no select call this device never gets a folder, so both the direct save and the
            // queued load report CONNECT.
            EasyStorage none = new EasyStorage();           // no device selected
            Assert.False(none.save("a.data", s => true));
            Assert.Equal(EasyStorage.ERROR.CONNECT, none.error);
            none.ReqLoad("a.data", s => { got = s; return false; });
            none.update();
            Assert.Equal(EasyStorage.ERROR.CONNECT, none.error);
        }
    }
}
