namespace Agilent.SA.MAC {
    using Agilent.SA.MAC;

    /// <summary>
    /// Specifies WMAN preamble channel estimation type.
    /// Only used in WiMaxVsaDigDemodWMANReadPreambleResult calls
    /// </summary>
    public enum WiMaxVsaDigDemodWMANPmblChanEst {
        /// <summary>
        /// 802.16Rev2 14.3.1 spectrum shaping algorithm soft decoding based on all 852 preamble tones
        /// </summary>
        vsaDigDemodWMANPmblChanEstAll       = 0,
        /// <summary>
        /// 802.16 Cor2 with even symbol on even tones only
        /// </summary>
        vsaDigDemodWMANPmblChanEstEven      = 1,
        /// <summary>
        /// 802.16 Cor2 with even symbol on even tones, odd symbol on odd tones
        /// </summary>
        vsaDigDemodWMANPmblChanEstAAS       = 2,
        /// <summary>
        /// Windowed 1/4 of all 852 tones
        /// </summary>
        vsaDigDemodWMANPmblChanEstSub       = 3,
        /// <summary>
        /// 802.16-2004 Cor2 with partial windowing, a = 1/128
        /// </summary>
        vsaDigDemodWMANPmblChanEst80216a2x128 = 4,
        /// <summary>
        /// Erroneous channel estimation type (used only be specific API)
        /// </summary>
        vsaDigDemodWMANPmblChanEstNone = -1,
    }

    /// <summary>
    /// Specifies WMAN preamble synchronization offsets in number of samples.
    /// Used to investigate SNR by varying sync position
    /// </summary>
    public enum WiMaxVsaDigDemodWMANPmblSync {
        /// <summary>
        /// Default synchoronization offset where 15 samples are before the main correlaton peak and the remaining 101 are after this peak
        /// </summary>
        vsaDigDemodWMANPmblSync4x64     = 0,  
        /// <summary>
        /// Erroneous sync type (used only be specific API)
        /// </summary>
        vsaDigDemodWMANPmblSyncNone     = -1,
    }

    /// <summary>
    /// Specifies WMAN subframe type.
    /// Used in WiMAX VSA WMAN subframe status functions
    /// </summary>
    public enum WiMaxVsaDigDemodWMANSubframeInfo
    {
        /// <summary>
        /// preamble
        /// </summary>
        vsaDigDemodWMANSubframeInfoPmbl = 0,

        /// <summary>
        /// frame control header
        /// </summary>
        vsaDigDemodWMANSubframeInfoFCH = 1,
        
        /// <summary>
        /// burst region in downlink subframe
        /// </summary>
        vsaDigDemodWMANSubframeInfoBurst = 2,
        
        /// <summary>
        /// unkown
        /// </summary>
        vsaDigDemodWMANSubframeInfoUnk = 3,

        /// <summary>
        /// all of preamble, frame control header, and burst region in downlink subframe
        /// </summary>
        vsaDigDemodWMANSubframeInfoAll = 4
    }
    /// <summary>
    /// Standards for WMAN
    /// </summary>
    public enum WiMaxVsaDigDemodWMANStd
    {
        /// <summary>
        /// 802.16
        /// </summary>
        vsaDigDemodWMANStd80216a = 0,

        /// <summary>
        /// 802.16-2004
        /// </summary>
        vsaDigDemodWMANStd80216d = 1,

        /// <summary>
        /// 802.16-2004 - Defualt
        /// </summary>
        vsaDigDemodWMANStdDef = 1
    };
}
