using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Each spectrum is exposed both as a double array and as an ArraySegmentEx&lt;float&gt;.
    /// InSpectrum, FilterOffset, SymbolRate and ValidSweptPoints have setters only, so a value
    /// given to them cannot be read back through this interface and must be kept by the caller if
    /// it is needed later. The Category strings group these properties in designers that honour
    /// System.ComponentModel.Category, such as a property grid. Editing a string moves its property
    /// into a different group there.
    /// </summary>
    public interface IFreqDomainFilterEngine : IMac
    {
        /// <summary>
        /// Center frequency in Hz
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        double CenterFrequency { get; set; }

        /// <summary>
        /// Frequency span in Hz
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        double Span { get; set; }

        /// <summary>
        /// Spectrum array size
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        int NumberOfPoints { get; set; }

        /// <summary>
        /// Spectrum to be filtered
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        double[] InSpectrum{set;}

        /// <summary>
        /// Spectrum to be filtered
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        ArraySegmentEx<float> InSpectrumArraySegmentFloat { set; }

        /// <summary>
        /// An integer from 0 to 100 percent
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        double RollOffFactor { get; set; }

        /// <summary>
        /// An offset (+/- Hz) at which the filter should be evaluated at the center frequency.  
        /// This has an effect for filter shapes whose computation depends on the center frequency (ex. IBW)
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        double FilterOffset { set; }

        /// <summary>
        /// Used in calculation of shapes parameters (ex. alph).
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        double SymbolRate { set; }

        /// <summary>
        /// The live portion of the swept data array.
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        int ValidSweptPoints { set; }

        /// <summary>
        /// FilterType
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        FreqDomainFilterEngine.FilterShape FilterType { get; set; }

        /// <summary>
        /// FilterSpectrum property
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Results")]
        double[] FilterSpectrum{get;}

        /// <summary>
        /// ArraySegmentEx<float> property
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        ArraySegmentEx<float> FilterSpectrumArraySegmentFloat { get; }

        /// <summary>
        /// Output Spectrum
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Results")]
        double[] OutSpectrum{get;}

        /// <summary>
        /// Output Spectrum
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Parameters")]
        ArraySegmentEx<float> OutSpectrumArraySegmentFloat { get; }

        /// <summary>
        /// An estimate of the filter's BW at the center frequency.
        /// </summary>
        [System.ComponentModel.Category("FreqDomainFilterEngine Results")]
        double OutPassBandFrequency { get; }
    }
}
