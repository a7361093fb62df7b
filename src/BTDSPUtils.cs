using System;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.Common.MemoryManager;


namespace Agilent.SA.MAC {

    /// <summary>
    /// General measurement-related utilities
    /// </summary>
    public class BTDSPUtils {

        #region Class and instance members

        // predefined resampler windows and coefficients
        static double[] ms_resampWindow25V = {
                                                 0.0023388305, 0.0134110114, 0.0381813151, 0.0827398151, 0.1520106971, 
                                                 0.2481129561, 0.3689727226, 0.5076192763, 0.6524786745, 0.7887524466, 
                                                 0.9006904958, 0.974314871, 1.000000000, 0.974314871, 0.9006904958, 
                                                 0.7887524466, 0.6524786745, 0.5076192763, 0.3689727226, 0.2481129561, 
                                                 0.1520106971, 0.0827398151, 0.0381813151, 0.0134110114, 0.0023388305};

        /// <summary>
        /// Each row is one polyphase branch of 25 taps, and the rows are used in turn. With two
        /// rows, this table produces two output points per cycle.
        /// </summary>
        static double[][] ms_resampCoeffs15to10V = {new double [] {-9.116862071665473e-20,1.901496864859017e-18,-1.4883241153281447e-18,3.2252336460543177e-18,-5.9254424759657395e-18,9.671549943259637e-18,-1.4382715721173836e-17,1.9787218128657663e-17,-2.543389989193151e-17,3.0745910250190796e-17,-3.51093036432892e-17,3.797921351410262e-17,1.00000000000000000,3.797921351410262e-17,-3.51093036432892e-17,3.0745910250190796e-17,-2.543389989193151e-17,1.9787218128657663e-17,-1.4382715721173836e-17,9.671549943259637e-18,-5.9254424759657395e-18,3.2252336460543177e-18,-1.4883241153281447e-18,1.901496864859017e-18,-9.116862071665473e-20,}, new double[] {5.955782962065425e-05,-0.0003712050010733496,0.001157475244174138,-0.0027723053818261988,0.005692530316778786,-0.010530240908921983,0.01806887159011221,-0.029378224375227496,0.046153425026099024,-0.07173362900126641,0.114679475681968,-0.20675603713012314,0.6366197723675814,0.6202681113903694,-0.19113245946994667,0.10042708060177297,-0.05934011789069874,0.0359067186808336,-0.021354120970132617,0.012150277971833053,-0.0064515343590159585,0.0030984589561586923,-0.0012793147435608894,0.0004065578583184304,-6.473677132679811e-05,}};
        
        /// <summary>
        /// Sixteen polyphase branches of 25 taps each, used in turn by ResamplerReal10to32. The row
        /// order must match the sixteen entries of its incrementV table.
        /// </summary>
        static double[][] ms_resampCoeffs10to32V = {new double [] {-9.11686207166547e-20, 1.90149686485902e-18, -1.48832411532814e-18, 3.22523364605432e-18, -5.92544247596574e-18, 9.67154994325964e-18, -1.43827157211738e-17, 1.97872181286577e-17, -2.54338998919315e-17, 3.07459102501908e-17, -3.51093036432892e-17, 3.79792135141026e-17, 1.00000000000000000, 3.79792135141026e-17, -3.51093036432892e-17, 3.07459102501908e-17, -2.54338998919315e-17, 1.97872181286577e-17, -1.43827157211738e-17, 9.67154994325964e-18, -5.92544247596574e-18, 3.22523364605432e-18, -1.48832411532814e-18, 1.90149686485902e-18, -9.11686207166547e-20}, new double [] {-5.29631288815683e-05, 0.000332109969662042, -0.00104312337254135, 0.00252067142096199, -0.00523341928999761, 0.00981933681419862, -0.0171699630351715, 0.0286611316421849, -0.0468307164360632, 0.0776763402536118, -0.141262961754585, 0.37507933534646, 0.846927992503372, -0.196470128038622, 0.103083782901995, -0.0630204269982133, 0.0400436560830106, -0.0252892338019278, 0.0154699666950555, -0.00898007725742949, 0.00483992911781733, -0.00235149884237393, 0.000979903774205503, -0.000313761352553642, 5.02746451819962e-05}, new double [] {5.55800603912292e-05, -0.000346717369921866, 0.00108225163552293, -0.00259542654947531, 0.00533770795306403, -0.00989356682864345, 0.0170207833952809, -0.0277731481134665, 0.0438584963008187, -0.0687277957613624, 0.111526337243891, -0.20838291373927, 0.784213303576537, 0.458442410226395, -0.163000031356455, 0.0883643088360375, -0.052932667949264, 0.0322769018615963, -0.0192902211813183, 0.0110135932620748, -0.00586272840746377, 0.00282111581464708, -0.00116658293179744, 0.000371191537210468, -5.91658707390506e-05},new double [] {1.20405763308549e-05, -7.52825117942664e-05, 0.00023563014063822, -0.00056695994723767, 0.00117082038660328, -0.00218160859096883, 0.00377944789284779, -0.00622671405332117, 0.00997375740977225, -0.01599375632142, 0.0271186131387102, -0.0569450849823449, 0.993586851144206, 0.064537762979991, -0.0288682010831432, 0.0166743416967996, -0.0102903846291302, 0.00638435238378503, -0.00385901521690778, 0.00222091685386919, -0.00118925850292776, 0.000574889456989252, -0.000238594041778326, 7.61428833576305e-05, -1.21666556641625e-05}, new double [] {-4.48018565931038e-05, 0.00028079424138579, -0.000881416947611943, 0.00212834301515292, -0.00441476486546922, 0.00827333861580749, -0.0144431374945083, 0.024053574570987, -0.0391624797731275, 0.0645569724620743, -0.115843764168053, 0.292397191811935, 0.900316316157106, -0.175438315087161, 0.0901007054640415, -0.0546251305448321, 0.034555129211583, -0.0217627579451787, 0.0132876864949476, -0.00770276353885523, 0.00414720335847108, -0.00201329744676627, 0.00083842099894794, -0.000268314497324199, 4.29732093852219e-05}, new double [] {5.87069775122625e-05, -0.000366061867737292, 0.0011420324943837, -0.00273704317426639, 0.00562450660918981, -0.0104146944025922, 0.017893738466642, -0.0291449223308204, 0.045904157650944, -0.0716344744786093, 0.115359940218702, -0.211599942106152, 0.71358548794489, 0.540755407604609, -0.179961506741175, 0.0960950267395978, -0.0571788630388952, 0.0347343594901558, -0.0207084838434172, 0.0118033203229378, -0.00627527596893078, 0.00301674101689215, -0.00124653219975214, 0.000396386519502511, -6.31496677023797e-05}, new double [] {2.34966955293268e-05, -0.000146842341132685, 0.000459352028922554, -0.00110451459959165, 0.00227898028848879, -0.00424184077332371, 0.00733800419492948, -0.0120651860631943, 0.0192678012047917, -0.0307454239256736, 0.0516305122068287, -0.105496146601546, 0.974495358404433, 0.135637902773416, -0.0585145805010726, 0.0334189390496453, -0.020510885153488, 0.0126839135536146, -0.00765025969258608, 0.00439608952871732, -0.00235132886907575, 0.0011356276869041, -0.000470981194211735, 0.000150218027135736, -2.39913628036286e-05}, new double [] {-3.50143463285594e-05, 0.000219343367663369, -0.000688113865657337, 0.00166036860100261, -0.00344090922928558, 0.0064406844721347, -0.0112258798792567, 0.0186533336706826, -0.0302653405728031, 0.0495949302856937, -0.0878793145202714, 0.212063076418324, 0.943165320744382, -0.145095789128327, 0.0728142891739391, -0.0437602326050238, 0.0275550115662833, -0.0173048999113562, 0.0105455235229381, -0.00610464876054505, 0.00328331033328776, -0.00159259845402291, 0.000662784520909208, -0.000211991076009848, 3.3936981826142e-05}, new double [] {5.95578296206543e-05, -0.00037120500107335, 0.00115747524417414, -0.0027723053818262, 0.00569253031677879, -0.010530240908922, 0.0180688715901122, -0.0293782243752275, 0.046153425026099, -0.0717336290012664, 0.114679475681968, -0.206756037130123, 0.636619772367581, 0.620268111390369, -0.191132459469947, 0.100427080601773, -0.0593401178906987, 0.0359067186808336, -0.0213541209701326, 0.0121502779718331, -0.00645153435901596, 0.00309845895615869, -0.00127931474356089, 0.00040655785831843, -6.47367713267981e-05}, new double [] {3.3936981826142e-05, -0.000211991076009848, 0.000662784520909208, -0.00159259845402291, 0.00328331033328776, -0.00610464876054505, 0.0105455235229381, -0.0173048999113562, 0.0275550115662833, -0.0437602326050238, 0.0728142891739391, -0.145095789128327, 0.943165320744382, 0.212063076418324, -0.0878793145202714, 0.0495949302856937, -0.0302653405728031, 0.0186533336706826, -0.0112258798792567, 0.0064406844721347, -0.00344090922928558, 0.00166036860100261, -0.000688113865657337, 0.000219343367663369, -3.50143463285594e-05}, new double [] {-2.39913628036286e-05, 0.000150218027135736, -0.000470981194211735, 0.0011356276869041, -0.00235132886907575, 0.00439608952871732, -0.00765025969258608, 0.0126839135536146, -0.020510885153488, 0.0334189390496453, -0.0585145805010726, 0.135637902773416, 0.974495358404433, -0.105496146601546, 0.0516305122068287, -0.0307454239256736, 0.0192678012047917, -0.0120651860631943, 0.00733800419492948, -0.00424184077332371, 0.00227898028848879, -0.00110451459959165, 0.000459352028922554, -0.000146842341132685, 2.34966955293268e-05}, new double [] {-6.31496677023797e-05, 0.000396386519502511, -0.00124653219975214, 0.00301674101689215, -0.00627527596893078, 0.0118033203229378, -0.0207084838434172, 0.0347343594901558, -0.0571788630388952, 0.0960950267395978, -0.179961506741175, 0.540755407604609, 0.71358548794489, -0.211599942106152, 0.115359940218702, -0.0716344744786093, 0.045904157650944, -0.0291449223308204, 0.017893738466642, -0.0104146944025922, 0.00562450660918981, -0.00273704317426639, 0.0011420324943837, -0.000366061867737292, 5.87069775122625e-05}, new double [] {4.29732093852219e-05, -0.000268314497324199, 0.00083842099894794, -0.00201329744676627, 0.00414720335847108, -0.00770276353885523, 0.0132876864949476, -0.0217627579451787, 0.034555129211583, -0.0546251305448321, 0.0901007054640415, -0.175438315087161, 0.900316316157106, 0.292397191811935, -0.115843764168053, 0.0645569724620743, -0.0391624797731275, 0.024053574570987, -0.0144431374945083, 0.00827333861580749, -0.00441476486546922, 0.00212834301515292, -0.000881416947611943, 0.00028079424138579, -4.48018565931038e-05}, new double [] {-1.21666556641625e-05, 7.61428833576305e-05, -0.000238594041778326, 0.000574889456989252, -0.00118925850292776, 0.00222091685386919, -0.00385901521690778, 0.00638435238378503, -0.0102903846291302, 0.0166743416967996, -0.0288682010831432, 0.064537762979991, 0.993586851144206, -0.0569450849823449, 0.0271186131387102, -0.01599375632142, 0.00997375740977225, -0.00622671405332117, 0.00377944789284779, -0.00218160859096883, 0.00117082038660328, -0.00056695994723767, 0.00023563014063822, -7.52825117942664e-05, 1.20405763308549e-05}, new double [] {-5.91658707390506e-05, 0.000371191537210468, -0.00116658293179744, 0.00282111581464708, -0.00586272840746377, 0.0110135932620748, -0.0192902211813183, 0.0322769018615963, -0.052932667949264, 0.0883643088360375, -0.163000031356455, 0.458442410226395, 0.784213303576537, -0.20838291373927, 0.111526337243891, -0.0687277957613624, 0.0438584963008187, -0.0277731481134665, 0.0170207833952809, -0.00989356682864345, 0.00533770795306403, -0.00259542654947531, 0.00108225163552293, -0.000346717369921866, 5.55800603912292e-05}, new double [] {5.02746451819962e-05, -0.000313761352553642, 0.000979903774205503, -0.00235149884237393, 0.00483992911781733, -0.00898007725742949, 0.0154699666950555, -0.0252892338019278, 0.0400436560830106, -0.0630204269982133, 0.103083782901995, -0.196470128038622, 0.846927992503372, 0.37507933534646, -0.141262961754585, 0.0776763402536118, -0.0468307164360632, 0.0286611316421849, -0.0171699630351715, 0.00981933681419862, -0.00523341928999761, 0.00252067142096199, -0.00104312337254135, 0.000332109969662042, -5.29631288815683e-05}};
        
        /// <summary>
        /// These 31 taps are symmetric about the centre tap (index 15). RRCFiltShortHalfLength
        /// relies on that centre.
        /// </summary>
        static double[] ms_rrcFilterShortV = {-0.011553456916013683, -0.01530300201831399, -0.017619298373706734, -0.017766502803290805, -0.015132096441562723, -0.009317283882237692, -0.0002097447089550003, 0.01197197022574351, 0.026670031152358158, 0.043018281639222215, 0.059911012218922075, 0.07610310951372103, 0.09033090002151417, 0.10144003949832336, 0.1085055298569241, 0.11092958178940651, 0.1085055298569241, 0.10144003949832336, 0.09033090002151417, 0.07610310951372103, 0.059911012218922075, 0.043018281639222215, 0.026670031152358158, 0.01197197022574351, -0.0002097447089550003, -0.009317283882237692, -0.015132096441562723, -0.017766502803290805, -0.017619298373706734, -0.01530300201831399, -0.011553456916013683 };

        const double PI_BY_TWO = 1.5707963267948966;
        const double TWO_PI = 6.283185307179586;

       /// <summary>
        /// Gets the Resampler Filter length, which is internally used in resample operation.
        /// </summary>
        public static int ResampFiltLength {
            // This is 25, the number of taps the arbitrary resamplers convolve for each output
            // point.
            get { return ms_resampWindow25V.Length; }
        }

        /// <summary>
        /// Gets the Resampler Filter Half Length, which is internally used in resample operation.
        /// </summary>
        public static int ResampFiltHalfLength {
            // This is 12, the number of taps on each side of the window centre.
            get { return ms_resampWindow25V.Length >> 1; }
        }

        /// <summary>
        /// Gets the Root Raised Cosine Filter which post-pads input with an impulse in 
        /// the digital modulation signal to represent the last data bit
        /// </summary>
        public static double[] RRCFiltShort {
            // Callers get the shared static array itself, so writing into it changes the filter
            // for every later user.
            get { return ms_rrcFilterShortV; }
        }

        /// <summary>
        /// Gets item count of the Filter which post-pads input with an impulse in 
        /// the digital modulation signal to represent the last data bit
        /// </summary>
        public static int RRCFiltShortLength {
            get { return ms_rrcFilterShortV.Length; }
        }

        /// <summary>
        /// Gets half item count of the Filter which post-pads input with an impulse in 
        /// the digital modulation signal to represent the last data bit
        /// </summary>
        public static int RRCFiltShortHalfLength {
            // For the 31-tap filter this is 15, the index of the centre tap.
            get { return ms_rrcFilterShortV.Length >> 1; }
        }

        /// <summary>
        /// FIR filtering with Complex input and Real Coeffs.
        /// Normalize resampled points with sum of coeffitients 
        /// output will be re-allocated to fit output length.
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="inputPairs">Number pairs to be filtered</param>
        /// <param name="coeffsV">FIR Filter Coeffitients</param>
        /// <param name="outputV">Output signal</param>
        /// <returns>False if operation fails</returns>
        public static bool FIRComplexReal(ArraySegmentEx<float> inputV, int inputPairs, double[] coeffsV, ArraySegmentEx<float> outputV) {
            // The valid part of the convolution needs at least one full set of taps, so shorter
            // input is refused.
            if (inputV == null || coeffsV == null || inputPairs < coeffsV.Length)
                return false;

            // The tap sum gives the output unity gain at DC. A tap set that sums to zero would
            // divide by zero below.
            double norm = 0; //normalize
            for (int i = 0; i < coeffsV.Length; i++) {
                norm += coeffsV[i];  
            }

            // This keeps only the fully overlapped positions. For example, 100 pairs with 25 taps
            // give 76 pairs, or 152 floats.
            if (outputV.Length != ((inputPairs - (coeffsV.Length - 1)) * 2)) 
                outputV.Resize((inputPairs - (coeffsV.Length - 1)) * 2);

            double sumI, sumQ;
            for (int i = 0; i < outputV.Length; i += 2) {
                sumI = sumQ = 0;
                int jj = 0;
                // The taps are walked from last to first, so this is a true convolution rather
                // than a correlation. For symmetric taps the result is the same.
                for (int j = coeffsV.Length - 1; j >= 0; j--) {
                    sumI += inputV[i + jj] * coeffsV[j];
                    sumQ += inputV[i + jj + 1] * coeffsV[j];
                    jj += 2;
                }
                outputV[i] = (float)(sumI / norm);
                outputV[i + 1] = (float)(sumQ / norm);
            }

            return true;
        }

        /// <summary>
        /// Arbitrary resampler for a Complex input signal.
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="inputLenCmplx">Number pairs to be resampled</param>
        /// <param name="clientClockDelay">Known Clock Delay for client's soecific application</param>
        /// <param name="inputSamplePerSymbol">Input Samples Per Symbol</param>
        /// <param name="outputSamplePerSymbol">Desired Number Samples Per Symbol</param>
        /// <param name="outputV">Output signal</param>
        /// <returns>False if operation fails</returns>
        public static bool ArbResamplerComplex(ArraySegmentEx<float> inputV, int inputLenCmplx, double clientClockDelay, double inputSamplePerSymbol, double outputSamplePerSymbol, ArraySegmentEx<float> outputV) {
            // For example, 10 samples per symbol in and 32 out gives a ratio of 3.2. Each output
            // point then advances 1/3.2 = 0.3125 input samples.
            double ratio = outputSamplePerSymbol / inputSamplePerSymbol;
            double sinc, sumI, sumQ, minTimeDelta, resampPeriod;
            int iResamples, iOffset, resampOffCalc;
            const int startIdx = 0;
            double[] ResampWindowV = ms_resampWindow25V;
            int resampOffset;
            // A full 25-tap window must fit at least once.
            if (inputV == null || inputLenCmplx == 0 || inputLenCmplx < ResampWindowV.Length) {
                return false;
            }
            /*Check for delay result calculation for resampLen, we want to be as close to the 
             *nominal so calc resampler end based on delay from window center when possible
             */
            if ((startIdx + clientClockDelay) < ((ResampWindowV.Length - 1) / 2))
                iResamples = (int)Math.Floor((inputLenCmplx - clientClockDelay - startIdx - ((ResampWindowV.Length - 1) / 2))
                             * ratio);
            else
                iResamples = (int)Math.Floor((inputLenCmplx - clientClockDelay - startIdx - ResampWindowV.Length + 1)
                             * ratio);

            //If for some reason the size requested is too large, set it back
            if (iResamples > outputV.MaxLength >> 1)
                iResamples = outputV.MaxLength >> 1;

            //output will be re-allocated to fit output length
            if (outputV.Length != (iResamples << 1)) 
                outputV.Resize(iResamples << 1);
            
            // Only the whole part of clientClockDelay shifts the read position. It is doubled to
            // count floats of interleaved I/Q.
            iOffset = (((int)Math.Floor(clientClockDelay)) + startIdx) << 1;
            minTimeDelta = 1.0 / ratio;
            // i indexes floats and j counts complex output points. j sets the output's time on the
            // input grid.
            for (int i = 0, j = 0; i < outputV.Length; i += 2, j++) {
                // With a ratio of 3.2, j = 4 lands at 1.25 input samples. Rounding then centres
                // the window on input sample 1.
                resampPeriod = minTimeDelta * j;
                // The window is centred on the input sample nearest the output time, with 12 taps
                // on each side.
                resampOffset = (int)Math.Floor(resampPeriod + 0.5);
                // This is the relative input index of the first window tap. It may be negative
                // before iOffset is added.
                resampOffCalc = resampOffset - ((ResampWindowV.Length - 1) / 2);
                // The point is cleared before the bounds test. If the loop stops here, the output
                // is cut back to the points already computed.
                outputV[i] = 0;
                outputV[i + 1] = 0;
                // The start tap is converted to an absolute float index into interleaved I/Q.
                resampOffCalc = iOffset + (resampOffCalc << 1);
                // Since "+startIdx" after "clientClockDelay" furthers convolving window data
                // further down inputData index, we need to add "ResampWindowV.Length"
                if (((resampOffset - ((ResampWindowV.Length - 1) / 2)) + clientClockDelay + startIdx + ResampWindowV.Length) > inputLenCmplx) {
                    outputV.Resize(i);
                    break;
                }
                // The sum of the windowed sinc weights is collected so the result can be
                // normalised.
                sumI = 0;
                for (int k = resampOffset - ((ResampWindowV.Length - 1) / 2); k <= resampOffset + ((ResampWindowV.Length - 1) / 2); k++) {
                    double dSignPhase = Math.PI * (k - resampPeriod);

                    // When the tap sits on the output time, sin(x)/x would be 0/0. Its limit is 1,
                    // so the window value is used alone.
                    if ((k - resampPeriod) < 1e-08 && (k - resampPeriod) > -1e-08)
                        sinc = ms_resampWindow25V[k - resampOffset + ((ResampWindowV.Length - 1) / 2)];
                    else
                        sinc = Math.Sin(dSignPhase) / dSignPhase * ms_resampWindow25V[k - resampOffset + ((ResampWindowV.Length - 1) / 2)];
                    // The weights are summed as used, which gives unity DC gain whatever the
                    // fractional offset.
                    sumI += sinc;
                    outputV[i] += (float)(inputV[resampOffCalc] * sinc);
                    outputV[i + 1] += (float)(inputV[resampOffCalc + 1] * sinc);
                    resampOffCalc += 2;
                }
                // Dividing by the weight sum corrects the gain lost from truncating the sinc to 25
                // taps.
                outputV[i] = (float)(outputV[i] / sumI);
                outputV[i + 1] = (float)(outputV[i + 1] / sumI);
            }

            return true;
        }

        /// <summary>
        /// Arbitrary resampler for a Real (and not complex) input signal.
        /// </summary>
        /// <param name="inputV">Input Real signal</param>
        /// <param name="inputLen">Number of samples to be resampled</param>
        /// <param name="clientClockDelay">Known Clock Delay for client's soecific application</param>
        /// <param name="inputSamplePerSymbol">Input Samples Per Symbol</param>
        /// <param name="outputSamplePerSymbol">Desired Number Samples Per Symbol</param>
        /// <param name="outputV">Output signal</param>
        /// <returns>False if operation fails</returns>
        public static bool ArbResamplerReal(double[] inputV, int inputLen, double clientClockDelay, double inputSamplePerSymbol, double outputSamplePerSymbol, double[] outputV) {
            // The ratio works the same way as in the complex resampler, but it counts single real
            // samples.
            double ratio = outputSamplePerSymbol / inputSamplePerSymbol;
            double sinc, sum, minTimeDelta, resampPeriod;
            int iResamples, iOffset, resampOffCalc;
            const int startIdx = 0;
            double[] ResampWindowV = ms_resampWindow25V;
            int resampOffset;
            // A full 25-tap window must fit at least once.
            if (inputV == null || inputLen == 0 || inputLen < ResampWindowV.Length) {
                return false;
            }
            /*Check for delay result calculation for resampLen, we want to be as close to the 
             *nominal so calc resampler end based on delay from window center when possible
             */
            if ((startIdx + clientClockDelay) < ((ResampWindowV.Length - 1) / 2))
                iResamples = (int)Math.Floor((inputLen - clientClockDelay - startIdx - ((ResampWindowV.Length - 1) / 2))
                             * ratio);
            else
                iResamples = (int)Math.Floor((inputLen - clientClockDelay - startIdx - ResampWindowV.Length + 1)
                             * ratio);
            // The caller's array is filled, so the point count is limited to its length.
            if (iResamples > outputV.Length)
                iResamples = outputV.Length;
            
            iOffset = ((int)Math.Floor(clientClockDelay)) + startIdx;
            minTimeDelta = 1.0 / ratio;
            // There is one real sample per output point, so i and j move together.
            for (int i = 0, j = 0; i < iResamples; i++, j++) {
                resampPeriod = minTimeDelta * j;
                resampOffset = (int)Math.Floor(resampPeriod + 0.5);
                resampOffCalc = resampOffset - ((ResampWindowV.Length - 1) / 2);
                outputV[i] = 0;
                // The read start for this point is iOffset plus the first tap's relative index.
                resampOffCalc = iOffset + resampOffCalc;
                // Since "+startIdx" after "clientClockDelay" furthers convolving window data
                // further down inputData index, we need to add "ResampWindowV.Length"
                if (((resampOffset - ((ResampWindowV.Length - 1) / 2)) + clientClockDelay + startIdx + ResampWindowV.Length) > inputLen)
                    break;
                sum = 0;
                for (int k = resampOffset - ((ResampWindowV.Length - 1) / 2); k <= resampOffset + ((ResampWindowV.Length - 1) / 2); k++) {
                    double dSignPhase = Math.PI * (k - resampPeriod);

                    // This handles the same 0/0 case as the complex version by using the window
                    // value alone at zero distance.
                    if ((k - resampPeriod) < 1e-08 && (k - resampPeriod) > -1e-08)
                        sinc = ms_resampWindow25V[k - resampOffset + ((ResampWindowV.Length - 1) / 2)];
                    else
                        sinc = Math.Sin(dSignPhase) / dSignPhase * ms_resampWindow25V[k - resampOffset + ((ResampWindowV.Length - 1) / 2)];
                    sum += sinc;
                    outputV[i] += inputV[resampOffCalc] * sinc;
                    resampOffCalc += 1;
                }
                // The point is normalised by the weight sum for unity DC gain.
                outputV[i] = (outputV[i] / sum);
            }

            return true;
        }

        /// <summary>
        /// 2X up-converting resampler to go from 15x to 10x
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="inputPairs">Number pairs to be resampled</param>
        /// <param name="outputV">Output resampled signal</param>
        /// <returns>False if operation fails</returns>
        public static bool ResamplerComplex15to10(ArraySegmentEx<float> inputV, int inputPairs, ArraySegmentEx<float> outputV) {
            // Increments count floats. After phase 0 the input moves 4 floats (2 pairs), and after
            // phase 1 it moves 2 floats (1 pair). That gives 2 outputs per 3 input pairs, the 2/3
            // ratio passed below.
            int[] incrementV = { 4, 2 };

            return FIRComplexRealResamp(inputV, inputPairs, ms_resampCoeffs15to10V, incrementV, 2.0 / 3.0, outputV);
        }

        /// <summary>
        /// 3.2X up-converting resampler to go from 10x to 32x
        /// </summary>
        /// <param name="inputV">Input Real signal</param>
        /// <param name="inputLength">Number of samples to be resampled</param>
        /// <param name="outputV">Output resampled signal</param>
        /// <returns>False if operation fails</returns>
        public static bool ResamplerReal10to32(double[] inputV, int inputLength, double[] outputV) {
            // Increments count real samples per phase. The sixteen entries sum to 5, so 16 outputs
            // come from every 5 inputs, which is 3.2.
            int[] incrementV = { 0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 0, 1, 0, 0, 1, 0 };
            return FIRRealRealResamp(inputV, inputLength, ms_resampCoeffs10to32V, incrementV, 3.2, outputV);
        }

        /// <summary>
        /// Removes a certain frequency offset from a complex data.
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="startSample">Offset start</param>
        /// <param name="stopSample">Offset stop</param>
        /// <param name="fs">Sampling Frequency</param>
        /// <param name="freqOffs">Frequency offset</param>
        /// <param name="outputV">Output shifted frequency signal</param>
        /// <returns>False if operation fails</returns>
        public static bool RemoveFrequencyOffset(ArraySegmentEx<float> inputV, int startSample, int stopSample, double fs, double freqOffs, ArraySegmentEx<float> outputV) {
            // Sample indices become float indices into interleaved I/Q.
            int offsetStart = startSample * 2;
            int offsetStop = stopSample * 2;
            // Both ends must be within the input. A stop below the start gives a negative size
            // below.
            if (inputV == null || offsetStart >= inputV.Length || offsetStop >= inputV.Length)
                return false;

            // The range is inclusive. For example, samples 10 to 19 give 10 pairs, or 20 floats.
            if (outputV.Length != (offsetStop - offsetStart) + 2) 
                outputV.Resize((offsetStop - offsetStart) + 2);

            double cosW, sinW, i, q;
            // m walks the input from the start sample, and n walks the output from zero.
            for (int m = offsetStart, n = 0; m <= offsetStop; m += 2, n += 2) {
                // The angle is measured from the first output point, so that point is never
                // rotated.
                sinW = Math.Sin(TWO_PI * freqOffs * n / fs);
                cosW = Math.Cos(TWO_PI * freqOffs * n / fs);
                // These two lines multiply (I + jQ) by e^(-jθ), which rotates the sample clockwise
                // by θ.
                i = (inputV[m] * cosW) + (inputV[m + 1] * sinW);
                q = (inputV[m + 1] * cosW) - (inputV[m] * sinW);
                outputV[n] = (float)i;
                outputV[n + 1] = (float)q;
            }

            return true;
        }

        /// <summary>
        /// Generates a Diff Phase vector from an I/Q input vector
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="pitch">Point matching delay to calculate diff phase</param>
        /// <param name="outputV">Deff Phase vector</param>
        /// <returns>False if operation fails</returns>
        public static bool GenerateDiffPhase(ArraySegmentEx<float> inputV, int pitch, ArraySegmentEx<float> outputV) {
            // There must be more than pitch pairs to give any output. A pitch of zero would break
            // the modulo below.
            if (inputV == null || inputV.Length <= (2 * pitch) || pitch <= 0)
                    return false;

            // The output has pairs minus pitch points. For example, 10 pairs with a pitch of 3
            // give 7 phase differences.
            if (outputV.Length != ((inputV.Length - (2 * pitch)) >> 1)) 
                outputV.Resize((inputV.Length - (2 * pitch)) >> 1);

            double currentPhase, deltaPhase;
            // This is a circular buffer of the last pitch phases. When read, phaseV[phaseVPtr]
            // holds the phase from exactly pitch samples earlier.
            double[] phaseV = new double[pitch];
            int phaseVPtr = 0;

            // i advances only when a difference is written. j walks every input pair.
            for (int i = 0, j = 0; i < outputV.Length; j += 2) {
                // atan2 approximation
                if (inputV[j] >= 0 && (float)inputV[j] < float.MinValue) {
                    currentPhase = PI_BY_TWO;   // PI/2.
                } else if (inputV[j + 1] >= 0 && (float)inputV[j + 1] < float.MinValue) {
                    currentPhase = 0;
                } else
                    currentPhase = Math.Atan2(inputV[j + 1], inputV[j]);

                // The first pitch samples only fill the buffer and produce no output.
                if (j >= (2 * pitch)) {
                    // The slot is read before it is overwritten, so it still holds the older
                    // phase.
                    deltaPhase = currentPhase - phaseV[phaseVPtr];
                    // Both phases come from atan2 in [-π, π], so the difference lies in [-2π, 2π].
                    // One correction of 2π always brings it back to [-π, π].
                    if (deltaPhase > Math.PI) {
                        deltaPhase -= TWO_PI;
                    } else if (deltaPhase < -Math.PI) {
                        deltaPhase += TWO_PI;
                    }
                    outputV[i++] = (float)deltaPhase;
                }

                // store the new phase
                phaseV[phaseVPtr] = currentPhase;
                // The pointer wraps modulo pitch, so each slot is reused every pitch samples.
                phaseVPtr = (phaseVPtr + 1) % pitch;
            }

            return true;
        }

        /// <summary>
        /// Generates a Diff Phase vector from an I/Q input vector,
        /// between the two points indicated by the args
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="startIdx">index to start examining the signal at (remember a pitch-length for seed)</param>
        /// <param name="length">number of sample point to convert (not Complex floats)</param>
        /// <param name="pitch">Point matching delay to calculate diff phase</param>
        /// <param name="outputV">Deff Phase vector</param>
        /// <returns>False if operation fails</returns>
        public static bool GenerateDiffPhase(ArraySegmentEx<float> inputV, int startIdx, int length, int pitch, ArraySegmentEx<float> outputV) {
            // startIdx must be at least pitch so the buffer can be seeded from samples before it.
            // The range must lie within the input.
            if (inputV == null || pitch <= 0 || length == 0 || startIdx < pitch || ((startIdx + length) * 2) > inputV.Length)
                return false;

            // length counts complex points, and one phase difference is produced per point.
            if (outputV.Length != length)
                outputV.Resize(length);

            double currentPhase, deltaPhase;
            double[] phaseV = new double[pitch];
            int phaseVPtr = 0;

            // Reading starts pitch samples before startIdx so the buffer is full when the first
            // difference is due.
            for (int i = 0, j = (startIdx - pitch) * 2; j < inputV.Length && i < outputV.Length; j += 2) {
                // atan2 approximation
                if (inputV[j] >= 0 && (float)inputV[j] < float.MinValue) {
                    currentPhase = PI_BY_TWO;   // PI/2.
                } else if (inputV[j + 1] >= 0 && (float)inputV[j + 1] < float.MinValue) {
                    currentPhase = 0;
                } else
                    currentPhase = Math.Atan2(inputV[j + 1], inputV[j]);

                // Output starts only at startIdx. Earlier samples are seed only.
                if (j >= (2 * startIdx)) {
                    deltaPhase = currentPhase - phaseV[phaseVPtr];
                    // The same single 2π correction applies, because both phases are in [-π, π].
                    if (deltaPhase > Math.PI) {
                        deltaPhase -= TWO_PI;
                    } else if (deltaPhase < -Math.PI) {
                        deltaPhase += TWO_PI;
                    }
                    outputV[i++] = (float)deltaPhase;
                }

                // store the new phase
                phaseV[phaseVPtr] = currentPhase;
                phaseVPtr = (phaseVPtr + 1) % pitch;
            }

            return true;
        }

        /// <summary>
        /// Returns the remainder of x divided by y, rounded toward negative infinity.
        /// </summary>
        /// <param name="x">Numerator</param>
        /// <param name="y">Denominator</param>
        /// <returns>Remainder of the division</returns>
        public static double DivRemainder(double x, double y) {
            // The result takes the sign of y. For example, DivRemainder(-1, 3) = -1 - (-1 × 3) =
            // 2, where the % operator would give -1.
            return x - (Math.Floor(x / y) * y);
        }

        /// <summary>
        /// Generates a power vector
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="inputPairs">Total number of pairs</param>
        /// <param name="outputV">Power vector</param>
        /// <returns>Peak power in inputV</returns>
        public static double GeneratePowerVector(ArraySegmentEx<float> inputV, int inputPairs, ArraySegmentEx<float> outputV) {
            // initialize return peakPower 
            double peakPower = -999;

            // This makes the output exactly one power value per complex pair.
            if (outputV == null || outputV.Length != inputPairs)
                    outputV.Resize(inputPairs);
              
            // This offset converts V² into dBm for the current input.
            double offsetDb = ActiveInput.GetVoltsSqToDbm();

            for (int i = 0, j = 0; i < inputPairs * 2; i += 2, j++) {
                // The power vector stays in linear V². Only the peak is converted to dBm.
                outputV[j] = (inputV[i] * inputV[i]) + (inputV[i + 1] * inputV[i + 1]);
                // set peak power
                if (outputV[j] > peakPower)
                    peakPower = outputV[j];
            }
            // convert v*v to dbm and add reference offset
            peakPower = 10 * Math.Log10(peakPower) + offsetDb;

            // If no value exceeds -999, or all power is zero, the log gives a non-finite or very
            // low result.
            return peakPower;
        }

        /// <summary>
        /// Finds edges in the burst given a average power level (Vsqr) 
        /// </summary>
        /// <param name="inputV">Power vector to search</param>
        /// <param name="peakPowerdBm">Peak Power in dBm used as control for the edges</param>
        /// <param name="slideWinLen">Slide average window length</param>
        /// <param name="risingEdge">Rising edge of the signal</param>
        /// <param name="fallingEdge">Falling edge of the signal</param>
        /// <param name="risingEdgeOnly">Optional arg to indicate that we dont' want a burst end/falling edge defined,
        /// just the beginning/rising edge (useful for EVM2 frac of CDMA)</param>
        /// <returns>Indication of whether edges were detected, true means edges found</returns>
        public static bool FindBurstEdges(ArraySegmentEx<float> inputV, double peakPowerdBm, int slideWinLen, ref int risingEdge, ref int fallingEdge, bool risingEdgeOnly = false) {
            // The threshold below equals 10^((peakPowerdBm - 30) / 10), which is 30 dB under the
            // peak.
            double edgeVsqr;
            bool findStopEdge = false;  // indicates if the stop edge detection succeed
            bool findStartEdge = false; // indicates if the start edge detection succeed
            bool findEdges = false;     // indicates if the start&stop edge detection succeed

            // -1 marks an edge that was not found, and both edges start that way.
            risingEdge = -1;
            fallingEdge = -1;

            int windowSize = slideWinLen;

            // At least one full averaging window must fit.
            if (inputV == null || inputV.Length < windowSize) {
                return findEdges;
            }

            // control for the edge calculation
            edgeVsqr = Math.Pow(10.0, (peakPowerdBm - 10.0) / 10.0) * .01;

            // Find the rising edge by searching from left to right
            double sum = 0.0, lastAvg = 0.0, avg = 0.0;
            // The average starts at the first sample, so input that already begins above the
            // threshold gives no rising edge inside the first window.
            lastAvg = inputV[0];
            // While the window fills, the average is taken over the samples seen so far. This lets
            // an edge inside the first window be found.
            for (int i = 0; i < windowSize; i++) {
                sum += inputV[i];
                avg = sum / (i + 1);
                // This test uses a strict "greater than". The sliding loop below uses "greater or
                // equal".
                if (avg > edgeVsqr && lastAvg < edgeVsqr) {
                    risingEdge = i;
                    findStartEdge = true;
                }
                lastAvg = avg;
                if (findStartEdge) { break; }
            }
            // The first loop may not have filled the window, so sum is not always a full window
            // here. It is full whenever that loop ran to completion, which is the only case that
            // reaches this loop.
            for (int i = windowSize; i < inputV.Length; i++) {
                sum += inputV[i];
                sum -= inputV[i - windowSize];
                avg = sum / windowSize;
                if (avg >= edgeVsqr && lastAvg < edgeVsqr) {
                    // The reported edge is the first sample of the window whose average crossed
                    // the threshold.
                    risingEdge = i - windowSize;
                    findStartEdge = true;
                }
                lastAvg = avg;
                if (findStartEdge) { break; }
            }

            if (!risingEdgeOnly) {
                // Find the falling edge by searching forward from the rising edge
                edgeVsqr = Math.Pow(10.0, (peakPowerdBm - 10.0) / 10.0) * .01;
                int w_size = slideWinLen;
                if (findStartEdge) {
                    // A full window must fit after the rising edge to seed the falling-edge
                    // average.
                    if (risingEdge + w_size >= inputV.Length)
                        return findEdges;
                    sum = 0.0;
                    for (int i = risingEdge; i < risingEdge + w_size; i++) {
                        sum += inputV[i];
                    }
                    // The falling-edge search starts from the average of the window that begins at
                    // the rising edge.
                    lastAvg = sum / w_size;

                    int j = risingEdge + w_size;
                    // The window slides one sample at a time. The first average at or below the
                    // threshold, after one above it, marks the fall.
                    for (int i = j; i < inputV.Length; i++) {
                        sum += inputV[i];
                        sum -= inputV[i - w_size];
                        // sum is a double, so this is real division even though w_size is an int.
                        avg = sum / w_size;
                        if (avg <= edgeVsqr && lastAvg > edgeVsqr) {
                            // The falling edge is placed at the centre of the window that crossed.
                            // For example, crossing at i = 200 with a window of 10 gives 195.
                            fallingEdge = i - (w_size / 2);
                            findStopEdge = true;
                        }
                        lastAvg = avg;
                        if (findStopEdge) { break; }
                    }
                }
                // Both edges must be found for success.
                if (findStartEdge & findStopEdge) {
                    findEdges = true;
                } else
                    // in a half duplex communications the falling edges can occur and may not be detected
                    // since no power is transmitted other than noise. So this is an expected case and verification
                    // should consider this case not a failure case.
                    findEdges = false;
            } else {
                // not interested in the fallEdge, so scrap the "search failed" result.
                if (findStartEdge) {
                    // Only the rising edge decides the result in this mode, and fallingEdge stays
                    // -1.
                    findEdges = true;
                }
            }

            return findEdges;
        }

        /// <summary>
        ///  This method will take an int and put it into a binary representation and put it 
        /// into the array at the specified start point.  If the starting index and size do 
        /// not work out to be the same as the size of the binary representation, only the 
        /// lower n bits will be written.
        /// </summary>
        /// <param name="d">the integer to convert</param>
        /// <param name="size">the number of bits to write starting at start pointer</param>
        /// <param name="b">the array to write the bits into</param>
        /// <param name="start">the start index</param>
        public static void Deci2Bin(int d, int size, int[] b, int start = 0) {

            // The assert checks size against the whole array, not against start + size.
            AssertUtil.DebugAssert("Deci2Bin", b.Length >= size);

            // Every target bit is cleared first, although the loop below writes each one again.
            for (int i = 0; i < size; i++)
                b[i + start] = 0;

            // Bits are written most significant first, so the least significant bit goes in the
            // last slot. For example, d = 5 with size 4 gives 0,1,0,1.
            b[start + size - 1] = d & 0x01;

            // Only the low size bits of d are written. Higher bits are dropped.
            for (int i = size - 2; i >= 0; i--) {
                d >>= 1;

                // For a negative d the arithmetic shift brings in ones, so the high slots fill
                // with 1.
                b[i + start] = d & 0x01;
            }
        }

        /// <summary>
        /// This method will take an array of bits reprenting a binary pattern and return 
        /// an integer representation of it.  The arrays can only accept ints 0 and 1.  Any
        /// other type is not suppoted.
        /// </summary>
        /// <param name="b">Bits to convert</param>
        /// <param name="size">number of bits to use</param>
        /// <param name="start">start of the array to use</param>
        /// <param name="LSBfirst">Set this to true if the buffer is arranged with the LSB first</param>
        /// <returns>Integer value of the bits</returns>
        public static int Bin2Deci(int[] b, int size, int start = 0, bool LSBfirst = false) {

            // The assert requires the whole slice to be inside the array.
            AssertUtil.DebugAssert("Bin2Deci", b != null && !(b.Length < size + start));
            int i;
            int ret = 0;

            if (LSBfirst) {
                // With the LSB first, b[start] has weight 1 and b[start + 1] has weight 2, and so
                // on.
                for (i = 0; i < size; i++)
                    ret += b[i + start] << i;
            }
            else {
                // With the MSB first, 0,1,0,1 over 4 bits gives 5. The bits are added rather than
                // OR'd, so values other than 0 or 1 change the sum.
                for (i = 0; i < size; i++)
                    ret += b[i + start] << ((size - i) - 1);
            }
            return ret;
        }

        #endregion Class and instance members

        #region Private class members

        /// <summary>
        /// FIR filtering with Complex input and Real Coeffs
        /// </summary>
        /// <param name="inputV">Input Complex signal</param>
        /// <param name="inputLength">Samples to be filtered</param>
        /// <param name="coeffsV">FIR Filter Coeffitients</param>
        /// <param name="incrementV">Input Sample Inrement</param>
        /// <param name="resampRatio">Resamp Ratio</param>
        /// <param name="outputV">Output signal</param>
        /// <returns>False if operation fails</returns>
        private static bool FIRComplexRealResamp(ArraySegmentEx<float> inputV, int inputLength, double[][] coeffsV, int[] incrementV, double resampRatio, ArraySegmentEx<float> outputV) {
            // All branches are assumed to have as many taps as row 0.
            if (inputV == null || inputLength == 0 || coeffsV == null || inputLength < coeffsV[0].Length)
                return false;

            int j = 0;

            // calculate normalization value for EACH Poly filter
            double[] norm = new double[coeffsV.Length];
            // Each branch is normalised by its own tap sum, so every phase has unity DC gain.
            for (int phase = 0; phase < coeffsV.Length; phase++) {
                for (int tap = 0; tap < coeffsV[0].Length; tap++) {
                    norm[phase] = norm[phase] + coeffsV[phase][tap];
                }
            }

            // The output length is the number of fully overlapped positions times the ratio,
            // floored, in pairs and then doubled for floats.
            if (outputV.Length != ((int)Math.Floor((inputLength - coeffsV[0].Length + 1) * resampRatio) * 2)) 
                outputV.Resize((int)Math.Floor((inputLength - coeffsV[0].Length + 1) * resampRatio) * 2);

            double sumI, sumQ;
            // k is the float offset of the window start. It moves by the increment of the branch
            // just used.
            for (int i = 0, k = 0; i < outputV.Length; i += 2) {
                sumI = sumQ = 0;
                int m = 0;
                for (int l = coeffsV[0].Length - 1; l >= 0; l--) {
                    sumI += inputV[k + m] * coeffsV[j][l];
                    sumQ += inputV[k + m + 1] * coeffsV[j][l];
                    m += 2;
                }
                outputV[i] = (float)(sumI / norm[j]);
                outputV[i + 1] = (float)(sumQ / norm[j]);
                // The increment is taken for the current branch before j moves on. The table order
                // must match the row order.
                k += incrementV[j];
                // The branch index cycles through all rows.
                j = (j + 1) % coeffsV.Length;
            }

            return true;
        }

        /// <summary>
        /// FIR filtering with Real input and Real Coeffs
        /// </summary>
        /// <param name="inputV">Input Real signal</param>
        /// <param name="inputLength">Samples to be filtered</param>
        /// <param name="coeffsV">FIR Filter Coeffitients</param>
        /// <param name="incrementV">Input Sample Inrement</param>
        /// <param name="resampRatio">Resamp Ratio</param>
        /// <param name="outputV">Output signal</param>
        /// <returns>False if operation fails</returns>
        private static bool FIRRealRealResamp(double[] inputV, int inputLength, double[][] coeffsV, int[] incrementV, double resampRatio, double[] outputV) {
            // All branches are assumed to have as many taps as row 0.
            if (inputV == null || inputLength == 0 || coeffsV == null || inputLength < coeffsV[0].Length) {
                return false;
            }

            // resampOffset selects the branch and also indexes incrementV.
            int resampOffset = 0;

            // calculate normalization value for EACH Poly filter
            double[] norm = new double[coeffsV.Length];
            // Each branch is normalised by its own tap sum, so every phase has unity DC gain.
            for (int phase = 0; phase < coeffsV.Length; phase++) {
                for (int tap = 0; tap < coeffsV[0].Length; tap++) {
                    norm[phase] = norm[phase] + coeffsV[phase][tap];
                }
            }

            // For example, 100 inputs with 25 taps give floor(76 × 3.2) - 1 = 242 points. The
            // count is limited to the length of the caller's array.
            int outLen = (int)Math.Floor((inputLength - coeffsV[0].Length + 1) * resampRatio) - 1;
            if (outLen > outputV.Length)
                outLen = outputV.Length;

            double sum;
            // k counts real input samples and moves only when a branch's increment is 1.
            for (int i = 0, k = 0; i < outLen; i++) {
                sum = 0;
                int m = 0;
                for (int j = coeffsV[0].Length - 1; j >= 0; j--) {
                    sum += inputV[k + m] * coeffsV[resampOffset][j];
                    m++;
                }
                outputV[i] = (sum / norm[resampOffset]);
                // The increment is taken for the current branch before the branch index moves on.
                k += incrementV[resampOffset];
                resampOffset = (resampOffset + 1) % coeffsV.Length;
            }

            return true;
        }
        #endregion Private class members
    }
}
