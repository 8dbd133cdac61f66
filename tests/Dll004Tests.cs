/*
 * Tests DigltalPower_Dll with the same send-and-parse pattern as the 002 tests. It connects in the
 * constructor, so each test starts on a live connection, and Dispose closes it. Besides channel
 * set and read, it covers the version and serial replies, a four-channel switch-and-brightness
 * command and the filter value. Each of these is parsed by a library method that fills ref
 * arguments. The server is built with "V2.3.1" and "SN20261213", which the version test expects
 * back.
 */
using System;
using BX_struct_space;
using DigltalPower_Dll_space;
using Xunit;

namespace Tests
{
    /// <summary>DigltalPower_Dll (004) over TCP against the controller stand-in, called as MainWindow calls it.</summary>
    public class Dll004Tests : IDisposable
    {
        readonly TestController controller = new TestController();
        readonly DigltalPower_Dll dll = new DigltalPower_Dll();

        public Dll004Tests()
        {
            delegateRecvInfo1 recv = controller.Received;
            dll.RegistEvent1(ref recv);
            // Connecting here means a failed connect fails every test at setup.
            Assert.True(dll.connectTCPIP("127.0.0.1", controller.Port));
        }

        public void Dispose()
        {
            dll.UnconnectTCP();
            controller.Dispose();
        }

        object[] Read(string reply)
        {
            return TestController.Read(dll.getreadInfo, reply);
        }

        string Exchange(string frame)
        {
            return controller.Exchange(dll.SendData, frame);
        }

        static _stuChParm Parm(string ch)
        {
            // 255 and 65535 are the largest 8-bit and 16-bit values and 0 is the smallest, so the
            // round trip covers both ends of those ranges.
            return new _stuChParm
            {
                strCh = ch, bOpen = false, eMode = eTriggerMode.CHANNEL_OPENMODE_LIANDONG4, nBright = 255,
                nLightTime = 65535, nLightDelay = 0, nTwinkleTimes = 20, nsynchroDelay = 100,
            };
        }

        [Fact]
        public void Connect_reads_version_and_serial_number_then_disconnects()
        {
            string version = "", sn = "";
            Assert.True(dll.getDeviceVersion(Exchange(dll.getDeviceVersion()), ref version));
            Assert.True(dll.getSNRecv(Exchange(dll.getSN()), ref sn));
            Assert.Equal("V2.3.1", version);
            Assert.Equal("SN20261213", sn);
            // UnconnectTCP runs here and again in Dispose, where its result is not checked.
            Assert.True(dll.UnconnectTCP());
        }

        [Fact]
        public void Channel_parameters_are_taken_and_every_field_reads_back()
        {
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getData(Parm("03")))));

            dll.setCH("03");
            // TestController.Read starts delay at -1, so reading back 0 shows that the parser
            // wrote that field.
            Assert.Equal(new object[] { 3, false, eTriggerMode.CHANNEL_OPENMODE_LIANDONG4, false, 255, 65535, 0, 20, 100 }, Read(Exchange(dll.getReadData())));
        }

        [Fact]
        public void Heartbeat_is_answered()
        {
            Assert.Equal("heatOK", dll.getstatus(Exchange(dll.HeartOrder())));
        }

        [Fact]
        public void Trigger_switch_and_brightness_are_acknowledged()
        {
            dll.setCH("01");
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getsoftTriggerData())));
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getSwitchData(false))));
            // This library takes the level directly (99) in getBrightData, instead of a setter
            // followed by a separate frame builder.
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getBrightData(99))));

            object[] read = Read(Exchange(dll.getReadData()));
            Assert.Equal(false, read[1]);
            Assert.Equal(99, read[4]);
        }

        [Fact]
        public void Four_switches_and_brightnesses_come_back_in_the_reply()
        {
            bool[] sent = { true, false, false, true };
            int[] brights = { 0, 17, 128, 255 };
            // The reply to the four-channel command carries the switches and levels.
            // getSwitchBrightReturn copies them into the arrays along with a status text. Levels 0
            // and 255 cover both ends.
            string reply = Exchange(dll.getSwitchBrightData(sent, brights));

            bool[] onoff = new bool[4];
            int[] bright = new int[4];
            string info = "";
            Assert.True(dll.getSwitchBrightReturn(reply, ref onoff, ref bright, ref info));
            Assert.Equal(sent, onoff);
            Assert.Equal(brights, bright);
            Assert.Equal("配置成功", info);
        }

        [Fact]
        public void Filter_is_set_and_read_back()
        {
            // 4660 is 0x1234. getfilter must read the same value back from the server.
            Assert.Equal("配置成功", dll.getfilterstatus(Exchange(dll.getFilterData(4660))));
            int filter = 0;
            Assert.True(dll.getfilter(Exchange(dll.readFilterData()), ref filter));
            Assert.Equal(4660, filter);
        }

        [Fact]
        public void getRealIP_passes_a_good_address_and_explains_a_bad_one()
        {
            string message = "";
            Assert.Equal(0, dll.getRealIP("127.0.0.1", ref message));
            // "127.0.0" has only three parts, so it is refused and the message is set.
            Assert.NotEqual(0, dll.getRealIP("127.0.0", ref message));
            Assert.Equal("无效的IP地址", message);
        }

        [Fact]
        public void A_channel_outside_01_to_04_is_refused()
        {
            Assert.Equal("通道号不对，大于", dll.getstatus(Exchange(dll.getData(Parm("07")))));
        }

        [Fact]
        public void Replies_with_a_wrong_checksum_or_cut_short_are_rejected()
        {
            Assert.Equal("校验码错误", dll.getstatus(TestController.Hex("$040100*06\r\n")));

            string version = "";
            // The first reply has checksum digits "00" and the second is cut off before its
            // checksum. getDeviceVersion returns false for both.
            Assert.False(dll.getDeviceVersion(TestController.Hex("$07V2.3.1*00\r\n"), ref version));
            Assert.False(dll.getDeviceVersion(TestController.Hex("$07V2.3"), ref version));

            bool[] onoff = new bool[4];
            int[] bright = new int[4];
            string info = "";
            string reply = Exchange(dll.getSwitchBrightData(new[] { true, true, true, true }, new[] { 1, 2, 3, 4 }));
            // Overwriting hex digits 52–55 with "3030" or keeping only the first 40 hex digits
            // makes the parser return false.
            string badSum = reply.Substring(0, 52) + "3030" + reply.Substring(56);
            Assert.False(dll.getSwitchBrightReturn(badSum, ref onoff, ref bright, ref info));
            Assert.False(dll.getSwitchBrightReturn(reply.Substring(0, 40), ref onoff, ref bright, ref info));

            int filter = 0;
            Assert.False(dll.getfilter(TestController.Hex("$25123400*00\r\n"), ref filter));
            // For this hand-built reply getfilterstatus returns an empty string, where getstatus
            // above returned an error text.
            Assert.Equal("", dll.getfilterstatus(TestController.Hex("$2400*00\r\n")));

            dll.setCH("01");
            string read = Exchange(dll.getReadData());
            // These are the same two corruptions as in the 002 tests, applied to a real read
            // reply. Read returns null for both.
            Assert.Null(Read(read.Substring(0, 62) + "3030" + read.Substring(66)));
            Assert.Null(Read(read.Substring(0, 40)));
        }
    }
}
