/*
 * Shared types for controller channel settings: an enum whose values are the raw work-mode bytes,
 * a struct holding one channel's parameters, and a range check for text typed into an input.
 * Because several names share each value, casting any of them to int gives the same byte. Calling
 * ToString on such a value returns one of its names, and which one is not defined.
 */
namespace BX_struct_space
{
    /// <summary>
    /// 工作模式。每个值就是控制器帧里的工作模式字节；三个部分对同一字节各有名字，
    /// 同一字节的名字取同一个值。
    /// </summary>
    public enum eTriggerMode
    {
        /// <summary>
        /// 0 is not one of the mode bytes below; the examples use it as the starting value before a
        /// read fills in the mode.
        /// </summary>
        CHANNEL_OPENMODE_Info = 0,

        // 0x5A
        CHANNEL_OPENMODE_ELECTRICLEVEL_H = 0x5A, EXT_MODE = 0x5A, _8bit = 0x5A, hardTrigger = 0x5A, 真有效 = 0x5A,
        // 0xA5
        CHANNEL_OPENMODE_ELECTRICLEVEL_L = 0xA5, SOFTWARE_MODE = 0xA5, _expandB1 = 0xA5, softTriggerAdjustment = 0xA5, 假有效 = 0xA5,
        // 0xAA
        CHANNEL_OPENMODE_OPEN_BY_LEVEL = 0xAA, FREQ_MODE_2 = 0xAA, _expandA1 = 0xAA, softTriggerAuto = 0xAA, 电位有效 = 0xAA,
        // 0x5D
        CHANNEL_OPENMODE_CLOSE_BY_LEVEL = 0x5D, TIMER_MODE = 0x5D, _8bitoff = 0x5D, hardTriggerOneGear = 0x5D, 关闭 = 0x5D,
        // 0xAF
        CHANNEL_OPENMODE_LIANDONG = 0xAF, EXT_LIMIT_MODE = 0xAF, _expand0F = 0xAF, softTriggerMultiMode = 0xAF, 同步触发 = 0xAF,
        // 0xAE
        CHANNEL_OPENMODE_LIANDONG4 = 0xAE, INNER_MODE = 0xAE, _expand0E = 0xAE, flashModeInsert = 0xAE, 外部守望 = 0xAE,
        // 0xAC
        CHANNEL_OPENMODE_SOFTWARE = 0xAC, RS485_MODE = 0xAC, _expand0C = 0xAC, flashModeMulti = 0xAC, 软件触发 = 0xAC,
        // 0xAB
        CHANNEL_OPENMODE_PWMUP = 0xAB, EXT_OVER_MODE = 0xAB, _expand0B = 0xAB, flashModeSingle = 0xAB, 脉冲 = 0xAB,
        // 0xA0
        CHANNEL_OPENMODE_PWMDOWN = 0xA0, EXT_MODE_2 = 0xA0, _expand01 = 0xA0, softTriggerSingleMode = 0xA0, 频闪 = 0xA0,
        // 0xAD
        CHANNEL_OPENMODE_CONTIOUS = 0xAD, INNER_MODE_2 = 0xAD, _expand0D = 0xAD, softTriggerSigle2 = 0xAD, 常亮 = 0xAD,
    }

    /// <summary>
    /// 一个通道的参数。用字段而不是属性，界面把它们直接交给 int.TryParse 的 out。
    /// </summary>
    public struct _stuChParm
    {
        public string strCh;
        public int nChNo;
        public bool bOpen;
        /// <summary>
        /// Casting to int gives the mode byte, as the examples print it with {0:X2}; for example,
        /// 频闪 prints A0.
        /// </summary>
        public eTriggerMode eMode;
        public int nBright;
        public int nLightTime;
        public int nLightDelay;
        public int nTwinkleTimes;
        public int nsynchroDelay;
    }

    /// <summary>
    /// 输入范围检查：current 是 min 到 max（含）之间的整数时才算在范围内。
    /// </summary>
    public class RangeValue
    {
        private readonly int min;
        private readonly int max;
        public string current;

        /// <summary>
        /// int.Parse throws FormatException on bounds that are not integer text, so both arguments
        /// must be valid numbers.
        /// </summary>
        public RangeValue(string min, string max)
        {
            this.min = int.Parse(min);
            this.max = int.Parse(max);
        }

        public bool IsInRange()
        {
            int value;
            // A null, empty, non-numeric or beyond-int current fails TryParse and counts as out of
            // range. With min "1" and max "255", "0" gives false and "255" gives true.
            return int.TryParse(current, out value) && value >= min && value <= max;
        }
    }
}
