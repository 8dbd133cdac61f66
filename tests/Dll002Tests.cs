/*
 * Drives 数字电源控制系统_Dll against a controller server on a loopback port picked at start. Each test
 * builds a frame with the library and sends it with SendData. The server's reply comes back
 * through the delegate registered in the constructor and is parsed by the library again. Frames
 * travel as hex text of ASCII, two hex digits per character, so character offsets double in the
 * substrings below. The server keeps channel state between calls in one test, so a set followed by
 * a read checks what was stored.
 */
using System;
using BX_struct_space;
using Xunit;
using 数字电源控制系统_Dll_space;

namespace Tests
{
    /// <summary>数字电源控制系统_Dll (002) over TCP against the controller stand-in.</summary>
    public class Dll002Tests : IDisposable
    {
        readonly TestController controller = new TestController();
        readonly 数字电源控制系统_Dll dll = new 数字电源控制系统_Dll();

        public Dll002Tests()
        {
            // Registered once per test instance, before any connect, so replies on either
            // connection in a test reach the same queue.
            delegateRecvInfo1 recv = controller.Received;
            dll.RegistEvent1(ref recv);
        }

        public void Dispose()
        {
            dll.UnconnectTCP();
            controller.Dispose();
        }

        object[] Read(string reply)
        {
            // Returns null when getreadInfo refuses the reply. Otherwise it returns the nine
            // fields in order: channel, open, mode, mode2, bright, time, delay, twinkle, synchro.
            return TestController.Read(dll.getreadInfo, reply);
        }

        string Exchange(string frame)
        {
            return controller.Exchange(dll.SendData, frame);
        }

        static _stuChParm Parm(string ch, eTriggerMode mode)
        {
            // Every numeric field gets a different value, so a swapped field in a read-back would
            // show.
            return new _stuChParm
            {
                strCh = ch, bOpen = false, eMode = mode, nBright = 200, nLightTime = 300,
                nLightDelay = 40, nTwinkleTimes = 5, nsynchroDelay = 25,
            };
        }

        [Fact]
        public void Connects_sends_receives_and_disconnects_with_and_without_a_local_address()
        {
            Assert.True(dll.connectTCPIP("127.0.0.1", controller.Port));
            Assert.Equal("heatOK", dll.getstatus(Exchange(dll.HeartOrder())));
            Assert.True(dll.UnconnectTCP());

            // The second connect names a local address with port 0, which leaves the local port to
            // the system. The first connection is closed beforehand.
            Assert.True(dll.connectTCPIP("127.0.0.1", controller.Port, "127.0.0.1", 0));
            Assert.Equal("heatOK", dll.getstatus(Exchange(dll.HeartOrder())));
        }

        [Fact]
        public void Setters_configure_a_channel_that_reads_back()
        {
            Assert.True(dll.connectTCPIP("127.0.0.1", controller.Port));
            // The setters change the library's pending channel settings. getData with no argument
            // then sends them as one frame, and the read expects each one back, with channel "03"
            // as int 3.
            dll.setCH("03");
            dll.setCHswitch(false);
            dll.setMode(eTriggerMode.flashModeMulti);
            dll.setMode2(true);
            dll.setBright(77);
            dll.setLightTime(1000);
            dll.setLightDelay(12);
            dll.setTwinkle(9);
            dll.setSynchroDelay(600);
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getData())));

            Assert.Equal(new object[] { 3, false, eTriggerMode.flashModeMulti, true, 77, 1000, 12, 9, 600 }, Read(Exchange(dll.getReadData())));
        }

        [Fact]
        public void Channel_parameters_from_the_struct_come_back_from_a_read()
        {
            Assert.True(dll.connectTCPIP("127.0.0.1", controller.Port));
            // getData takes channel 02 from the struct. setCH("02") comes before getReadData so
            // the read asks for the same channel.
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getData(Parm("02", eTriggerMode.softTriggerSingleMode)))));

            dll.setCH("02");
            Assert.Equal(new object[] { 2, false, eTriggerMode.频闪, false, 200, 300, 40, 5, 25 }, Read(Exchange(dll.getReadData())));
        }

        [Fact]
        public void Trigger_switch_brightness_and_timer_are_acknowledged_and_stored()
        {
            Assert.True(dll.connectTCPIP("127.0.0.1", controller.Port));
            dll.setCH("04");
            // The trigger, switch and brightness commands each get the generic acknowledgement,
            // and the timer gets its own "OK-Timer". The final read checks that the switch is off
            // and the brightness is 150.
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getsoftTriggerData())));
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getSwitchData(false))));
            dll.setBright(150);
            Assert.Equal("配置成功", dll.getstatus(Exchange(dll.getlightData())));
            Assert.Equal("OK-Timer", dll.getstatus(Exchange(dll.getTimerData("04", 2500))));

            object[] read = Read(Exchange(dll.getReadData()));
            Assert.Equal(false, read[1]);
            Assert.Equal(150, read[4]);
        }

        [Fact]
        public void A_channel_outside_01_to_04_is_refused()
        {
            Assert.True(dll.connectTCPIP("127.0.0.1", controller.Port));
            // getstatus gives the channel-number error text for the reply to a set on channel
            // "05".
            Assert.Equal("通道号不对，大于", dll.getstatus(Exchange(dll.getData(Parm("05", eTriggerMode.常亮)))));
        }

        [Fact]
        public void Address_or_port_that_does_not_parse_does_not_connect()
        {
            // Each call returns false: 256 is not a valid octet, 70000 is above 65535, and "local"
            // is not an address.
            Assert.False(dll.connectTCPIP("127.0.0.256", controller.Port));
            Assert.False(dll.connectTCPIP("127.0.0.1", 70000));
            Assert.False(dll.connectTCPIP("127.0.0.1", controller.Port, "local", 0));
        }

        [Fact]
        public void Replies_with_a_wrong_checksum_or_cut_short_are_rejected()
        {
            // These replies are built by hand rather than taken from the server. Only the two
            // checksum digits differ between the accepted one and the rejected one.
            Assert.Equal("配置成功", dll.getstatus(TestController.Hex("$000100*01\r\n")));
            Assert.Equal("校验码错误", dll.getstatus(TestController.Hex("$000100*02\r\n")));

            // The set frame itself is fed to the read parser, which accepts it. Overwriting hex
            // digits 62–65 with "3030" (text "00") makes the parser refuse it, and so does cutting
            // the frame to 50 hex digits (25 characters).
            string read = dll.getData(Parm("01", eTriggerMode.常亮));
            Assert.NotNull(Read(read));
            Assert.Null(Read(read.Substring(0, 62) + "3030" + read.Substring(66)));
            Assert.Null(Read(read.Substring(0, 50)));
        }

        [Fact]
        public void Each_mode_travels_as_its_own_byte_and_parses_back()
        {
            eTriggerMode[] modes =
            {
                eTriggerMode.hardTrigger, eTriggerMode.softTriggerAdjustment, eTriggerMode.softTriggerAuto,
                eTriggerMode.hardTriggerOneGear, eTriggerMode.softTriggerMultiMode, eTriggerMode.flashModeInsert,
                eTriggerMode.flashModeMulti, eTriggerMode.flashModeSingle, eTriggerMode.softTriggerSingleMode,
                eTriggerMode.softTriggerSigle2,
            };
            foreach (eTriggerMode m in modes)
            {
                // For each of the ten modes, the enum value travels as two uppercase hex
                // characters at text offset 6 (hex digits 12–15). Parsing the same frame gives the
                // value back.
                string frame = dll.getData(Parm("01", m));
                Assert.Equal(TestController.Hex(((int)m).ToString("X2")), frame.Substring(12, 4));
                Assert.Equal((int)m, (int)(eTriggerMode)Read(frame)[2]);
            }
        }
    }
}
