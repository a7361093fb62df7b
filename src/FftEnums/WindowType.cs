/*
 * Names the FFT window choices as an enum whose 25 members each take one value from 0 through 24,
 * none repeated.
 */
namespace Agilent.SA.MAC.FftEnums {
    /// <summary>
    /// Specifies the FFT window.
    /// </summary>
    public enum WindowType {
        DSP_WINDOW_UNIFORM = 0,
        DSP_WINDOW_TRIANGULAR = 1,
        DSP_WINDOW_HANN = 2,
        DSP_WINDOW_HAMMING = 3,
        DSP_WINDOW_BLACKMAN = 4,
        DSP_WINDOW_BLACKMAN_HARRIS3 = 5,
        DSP_WINDOW_BLACKMAN_HARRIS4 = 6,
        DSP_WINDOW_LOWLEAK = 7,
        DSP_WINDOW_GAUSSTOP = 8,
        DSP_WINDOW_FLAT4 = 9,
        DSP_WINDOW_FLAT5 = 10,
        /// <summary>
        /// FLATTOP holds 11, between FLAT5 and FLAT6, so the numbers don't follow the FLAT name
        /// order; every value is set explicitly, so moving a line changes no value.
        /// </summary>
        DSP_WINDOW_FLATTOP = 11,
        DSP_WINDOW_FLAT6 = 12,
        DSP_WINDOW_FLAT7 = 13,
        DSP_WINDOW_P501 = 14,
        DSP_WINDOW_P601 = 15,
        DSP_WINDOW_KAISER70 = 16,
        DSP_WINDOW_KAISER80 = 17,
        DSP_WINDOW_KAISER90 = 18,
        DSP_WINDOW_KAISER100 = 19,
        DSP_WINDOW_KAISER110 = 20,
        DSP_WINDOW_KAISER120 = 21,
        DSP_WINDOW_GAUSS60 = 22,
        DSP_WINDOW_GAUSS70 = 23,
        DSP_WINDOW_GAUSS80 = 24,
    }
}
