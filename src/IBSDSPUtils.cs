/*
 * Static signal-processing helpers for complex I/Q and real sample arrays: FIR filtering,
 * fixed-ratio polyphase resampling, arbitrary-ratio windowed-sinc resampling, frequency-offset
 * removal and differential phase. Complex data is held as I,Q pairs in one flat array, so sample n
 * sits at indices 2n and 2n+1 and most index arithmetic steps by two. The two fixed-ratio
 * resamplers pass a coefficient table and an increment pattern to private polyphase workers, while
 * the arbitrary-ratio resamplers build their taps on the fly from the 25-point window. Methods
 * return false on rejected input and hand results back through out or ref arrays, and none of them
 * writes the static tables.
 */
namespace Agilent.SA.MAC
{
    using System;
    using Agilent.Common.MemoryManager;

public class IBSDSPUtils {
	/// <summary>
	/// Symmetric 25-point taper peaking at 1 in index 12; the arbitrary resamplers multiply it by a
	/// sinc to form each tap, and ResampFiltLength and ResampFiltHalfLength report 25 and 12 from
	/// it.
	/// </summary>
	private static double[] ms_resampWindow25V = {                         0.0023388305,           0.0134110114,           
        0.0381813151,           0.0827398151,           0.1520106971,           
        0.2481129561,           0.3689727226,           0.5076192763,           
        0.6524786745,           0.7887524466,           0.9006904958,           
        0.974314871,            1,                      0.974314871,            
        0.9006904958,           0.7887524466,           0.6524786745,           
        0.5076192763,           0.3689727226,           0.2481129561,           
        0.1520106971,           0.0827398151,           0.0381813151,           
        0.0134110114,           0.0023388305            };
    
	/// <summary>
	/// Two phases of 25 taps for the 2/3 complex resampler; the first row is, within rounding, a
	/// unit impulse at tap 12, so it passes the centred input sample, while the second row
	/// interpolates between samples.
	/// </summary>
	private static double[][] ms_resampCoeffs15to10V = {
		new double[] {	-9.116862071665473E-20,	1.901496864859017E-18,	-1.4883241153281447E-18,	3.2252336460543177E-18,	-5.9254424759657395E-18,	9.671549943259637E-18,	-1.4382715721173836E-17,	1.9787218128657663E-17,	-2.543389989193151E-17,	3.0745910250190796E-17,	-3.51093036432892E-17,	3.797921351410262E-17,	1,	3.797921351410262E-17,	-3.51093036432892E-17,	3.0745910250190796E-17,	-2.543389989193151E-17,	1.9787218128657663E-17,	-1.4382715721173836E-17,	9.671549943259637E-18,	-5.9254424759657395E-18,	3.2252336460543177E-18,	-1.4883241153281447E-18,	1.901496864859017E-18,	-9.116862071665473E-20},
		new double[] {	5.955782962065425E-05,	-0.0003712050010733496,	0.001157475244174138,	-0.0027723053818261988,	0.005692530316778786,	-0.010530240908921983,	0.01806887159011221,	-0.029378224375227496,	0.046153425026099024,	-0.07173362900126641,	0.114679475681968,	-0.20675603713012314,	0.6366197723675814,	0.6202681113903694,	-0.19113245946994667,	0.10042708060177297,	-0.05934011789069874,	0.0359067186808336,	-0.021354120970132617,	0.012150277971833053,	-0.0064515343590159585,	0.0030984589561586923,	-0.0012793147435608894,	0.0004065578583184304,	-6.473677132679811E-05	}
		}; 
	
	/// <summary>
	/// Sixteen 25-tap phases for the 3.2x real resampler, used in row order; the first row is,
	/// within rounding, a unit impulse at tap 12. It pairs with a 16-entry increment pattern whose
	/// steps add up to 5, giving 16 outputs for every 5 input samples.
	/// </summary>
	private static double[][] ms_resampCoeffs10to32V = {
		new double[] {	-9.11686207166547e-20,	1.90149686485902e-18,	-1.48832411532814e-18,	3.22523364605432e-18,	-5.92544247596574e-18,	9.67154994325964e-18,	-1.43827157211738e-17,	1.97872181286577e-17,	-2.54338998919315e-17,	3.07459102501908e-17,	-3.51093036432892e-17,	3.79792135141026e-17,	1,	3.79792135141026e-17,	-3.51093036432892e-17,	3.07459102501908e-17,	-2.54338998919315e-17,	1.97872181286577e-17,	-1.43827157211738e-17,	9.67154994325964e-18,	-5.92544247596574e-18,	3.22523364605432e-18,	-1.48832411532814e-18,	1.90149686485902e-18,	-9.11686207166547e-20},
        new double[] {	-5.29631288815683e-05,	0.000332109969662042,	-0.00104312337254135,	0.00252067142096199,	-0.00523341928999761,	0.00981933681419862,	-0.0171699630351715,	0.0286611316421849,	-0.0468307164360632,	0.0776763402536118,	-0.141262961754585,	0.37507933534646,	0.846927992503372,	-0.196470128038622,	0.103083782901995,	-0.0630204269982133,	0.0400436560830106,	-0.0252892338019278,	0.0154699666950555,	-0.00898007725742949,	0.00483992911781733,	-0.00235149884237393,	0.000979903774205503,	-0.000313761352553642,	5.02746451819962e-05	},
		new double[] {	5.55800603912292e-05,	-0.000346717369921866,	0.00108225163552293,	-0.00259542654947531,	0.00533770795306403,	-0.00989356682864345,	0.0170207833952809,	-0.0277731481134665,	0.0438584963008187,	-0.0687277957613624,	0.111526337243891,	-0.20838291373927,	0.784213303576537,	0.458442410226395,	-0.163000031356455,	0.0883643088360375,	-0.052932667949264,	0.0322769018615963,	-0.0192902211813183,	0.0110135932620748,	-0.00586272840746377,	0.00282111581464708,	-0.00116658293179744,	0.000371191537210468,	-5.91658707390506E-05	},
		new double[] {	1.20405763308549e-05,	-7.52825117942664e-05,	0.00023563014063822,	-0.00056695994723767,	0.00117082038660328,	-0.00218160859096883,	0.00377944789284779,	-0.00622671405332117,	0.00997375740977225,	-0.01599375632142,	0.0271186131387102,	-0.0569450849823449,	0.993586851144206,	0.064537762979991,	-0.0288682010831432,	0.0166743416967996,	-0.0102903846291302,	0.00638435238378503,	-0.00385901521690778,	0.00222091685386919,	-0.00118925850292776,	0.000574889456989252,	-0.000238594041778326,	7.61428833576305E-05,	-1.21666556641625E-05},
		new double[] {	-4.48018565931038E-05,	0.00028079424138579,	-0.000881416947611943,	0.00212834301515292,	-0.00441476486546922,	0.00827333861580749,	-0.0144431374945083,	0.024053574570987,	-0.0391624797731275,	0.0645569724620743,	-0.115843764168053,	0.292397191811935,	0.900316316157106,	-0.175438315087161,	0.0901007054640415,	-0.0546251305448321,	0.034555129211583,	-0.0217627579451787,	0.0132876864949476,	-0.00770276353885523,	0.00414720335847108,	-0.00201329744676627,	0.00083842099894794,	-0.000268314497324199,	4.29732093852219E-05},
		new double[] {	5.87069775122625E-05,	-0.000366061867737292,	0.0011420324943837,	-0.00273704317426639,	0.00562450660918981,	-0.0104146944025922,	0.017893738466642,	-0.0291449223308204,	0.045904157650944,	-0.0716344744786093,	0.115359940218702,	-0.211599942106152,	0.71358548794489,	0.540755407604609,	-0.179961506741175,	0.0960950267395978,	-0.0571788630388952,	0.0347343594901558,	-0.0207084838434172,	0.0118033203229378,	-0.00627527596893078,	0.00301674101689215,	-0.00124653219975214,	0.000396386519502511,	-6.31496677023797E-05},
		new double[] {	2.34966955293268e-05,	-0.000146842341132685,	0.000459352028922554,	-0.00110451459959165,	0.00227898028848879,	-0.00424184077332371,	0.00733800419492948,	-0.0120651860631943,	0.0192678012047917,	-0.0307454239256736,	0.0516305122068287,	-0.105496146601546,	0.974495358404433,	0.135637902773416,	-0.0585145805010726,	0.0334189390496453,	-0.020510885153488,	0.0126839135536146,	-0.00765025969258608,	0.00439608952871732,	-0.00235132886907575,	0.0011356276869041,	-0.000470981194211735,	0.000150218027135736,	-2.39913628036286E-05},
		new double[] {	-3.50143463285594E-05,	0.000219343367663369,	-0.000688113865657337,	0.00166036860100261,	-0.00344090922928558,	0.0064406844721347,	-0.0112258798792567,	0.0186533336706826,	-0.0302653405728031,	0.0495949302856937,	-0.0878793145202714,	0.212063076418324,	0.943165320744382,	-0.145095789128327,	0.0728142891739391,	-0.0437602326050238,	0.0275550115662833,	-0.0173048999113562,	0.0105455235229381,	-0.00610464876054505,	0.00328331033328776,	-0.00159259845402291,	0.000662784520909208,	-0.000211991076009848,	3.3936981826142E-05	},
		new double[] {	5.95578296206543E-05,	-0.00037120500107335,	0.00115747524417414,	-0.0027723053818262,	0.00569253031677879,	-0.010530240908922,	0.0180688715901122,	-0.0293782243752275,	0.046153425026099,	-0.0717336290012664,	0.114679475681968,	-0.206756037130123,	0.636619772367581,	0.620268111390369,	-0.191132459469947,	0.100427080601773,	-0.0593401178906987,	0.0359067186808336,	-0.0213541209701326,	0.0121502779718331,	-0.00645153435901596,	0.00309845895615869,	-0.00127931474356089,	0.00040655785831843,	-6.47367713267981E-05	},
		new double[] {	3.3936981826142E-05,	-0.000211991076009848,	0.000662784520909208,	-0.00159259845402291,	0.00328331033328776,	-0.00610464876054505,	0.0105455235229381,	-0.0173048999113562,	0.0275550115662833,	-0.0437602326050238,	0.0728142891739391,	-0.145095789128327,	0.943165320744382,	0.212063076418324,	-0.0878793145202714,	0.0495949302856937,	-0.0302653405728031,	0.0186533336706826,	-0.0112258798792567,	0.0064406844721347,	-0.00344090922928558,	0.00166036860100261,	-0.000688113865657337,	0.000219343367663369,	-3.50143463285594E-05},
		new double[] {	-2.39913628036286e-05,	0.000150218027135736,	-0.000470981194211735,	0.0011356276869041,	-0.00235132886907575,	0.00439608952871732,	-0.00765025969258608,	0.0126839135536146,	-0.020510885153488,	0.0334189390496453,	-0.0585145805010726,	0.135637902773416,	0.974495358404433,	-0.105496146601546,	0.0516305122068287,	-0.0307454239256736,	0.0192678012047917,	-0.0120651860631943,	0.00733800419492948,	-0.00424184077332371,	0.00227898028848879,	-0.00110451459959165,	0.000459352028922554,	-0.000146842341132685,	2.34966955293268E-05},
		new double[] {	-6.31496677023797E-05,	0.000396386519502511,	-0.00124653219975214,	0.00301674101689215,	-0.00627527596893078,	0.0118033203229378,	-0.0207084838434172,	0.0347343594901558,	-0.0571788630388952,	0.0960950267395978,	-0.179961506741175,	0.540755407604609,	0.71358548794489,	-0.211599942106152,	0.115359940218702,	-0.0716344744786093,	0.045904157650944,	-0.0291449223308204,	0.017893738466642,	-0.0104146944025922,	0.00562450660918981,	-0.00273704317426639,	0.0011420324943837,	-0.000366061867737292,	5.87069775122625E-05},
		new double[] {	4.29732093852219E-05,	-0.000268314497324199,	0.00083842099894794,	-0.00201329744676627,	0.00414720335847108,	-0.00770276353885523,	0.0132876864949476,	-0.0217627579451787,	0.034555129211583,	-0.0546251305448321,	0.0901007054640415,	-0.175438315087161,	0.900316316157106,	0.292397191811935,	-0.115843764168053,	0.0645569724620743,	-0.0391624797731275,	0.024053574570987,	-0.0144431374945083,	0.00827333861580749,	-0.00441476486546922,	0.00212834301515292,	-0.000881416947611943,	0.00028079424138579,	-4.48018565931038E-05},
		new double[] {	-1.21666556641625E-05,	7.61428833576305E-05,	-0.000238594041778326,	0.000574889456989252,	-0.00118925850292776,	0.00222091685386919,	-0.00385901521690778,	0.00638435238378503,	-0.0102903846291302,	0.0166743416967996,	-0.0288682010831432,	0.064537762979991,	0.993586851144206,	-0.0569450849823449,	0.0271186131387102,	-0.01599375632142,	0.00997375740977225,	-0.00622671405332117,	0.00377944789284779,	-0.00218160859096883,	0.00117082038660328,	-0.00056695994723767,	0.00023563014063822,	-7.52825117942664E-05,	1.20405763308549E-05},
		new double[] {	-5.91658707390506E-05,	0.000371191537210468,	-0.00116658293179744,	0.00282111581464708,	-0.00586272840746377,	0.0110135932620748,	-0.0192902211813183,	0.0322769018615963,	-0.052932667949264,	0.0883643088360375,	-0.163000031356455,	0.458442410226395,	0.784213303576537,	-0.20838291373927,	0.111526337243891,	-0.0687277957613624,	0.0438584963008187,	-0.0277731481134665,	0.0170207833952809,	-0.00989356682864345,	0.00533770795306403,	-0.00259542654947531,	0.00108225163552293,	-0.000346717369921866,	5.55800603912292E-05},
		new double[] {		5.02746451819962E-05,	-0.000313761352553642,	0.000979903774205503,	-0.00235149884237393,	0.00483992911781733,	-0.00898007725742949,	0.0154699666950555,	-0.0252892338019278,	0.0400436560830106,	-0.0630204269982133,	0.103083782901995,	-0.196470128038622,	0.846927992503372,	0.37507933534646,	-0.141262961754585,	0.0776763402536118,	-0.0468307164360632,	0.0286611316421849,	-0.0171699630351715,	0.00981933681419862,	-0.00523341928999761,	0.00252067142096199,	-0.00104312337254135,	0.000332109969662042,	-5.29631288815683E-05	}
	};
	
	private const double PI_BY_TWO = Math.PI/2;
	private const double TWO_PI = 2*Math.PI;
	
	/// <summary>
	/// Symmetric 31-tap filter with its peak at index 15. RRCFiltShort returns this same array, so
	/// a caller that writes into it changes it for every later user.
	/// </summary>
	private static double[] ms_rrcFilterShortV = {  
		-0.011553456916013683,  -0.01530300201831399,   -0.017619298373706734,  
		-0.017766502803290805,  -0.015132096441562723,  -0.009317283882237692,  
        -0.0002097447089550003, 0.01197197022574351,    0.026670031152358158,   
        0.043018281639222215,   0.059911012218922075,   0.07610310951372103,    
        0.09033090002151417,    0.10144003949832336,    0.1085055298569241,	
        0.11092958178940651,    0.1085055298569241,     0.10144003949832336,    
        0.09033090002151417,    0.07610310951372103,    0.059911012218922075,   
        0.043018281639222215,   0.026670031152358158,   0.01197197022574351,	
		-0.0002097447089550003, -0.009317283882237692,  -0.015132096441562723,	
		-0.017766502803290805,  -0.017619298373706734,  -0.01530300201831399,   
        -0.011553456916013683};
		
        public static int ResampFiltLength { 
			get { 
				return ms_resampWindow25V.Length;
			}
		}
		
		public static int ResampFiltHalfLength {
			get {
				return ms_resampWindow25V.Length >> 1;
			}
		}
		
		public static double[] RRCFiltShort { 
			get { 
				return ms_rrcFilterShortV;
			}
		}
		
		public static int RRCFiltShortLength { 
			get { 
				return ms_rrcFilterShortV.Length;
			}
		}
		
		/// <summary>
		/// Integer half of the tap count: 31 &gt;&gt; 1 = 15, which is also the index of the centre
		/// tap.
		/// </summary>
		public static int RRCFiltShortHalfLength {
			get {
				return ms_rrcFilterShortV.Length >> 1;
			}
		}
		/// <summary>
		/// Convolves interleaved I/Q input with real taps, keeping only fully overlapped positions,
		/// so inputPairs − (L − 1) output pairs result, each divided by the tap sum for unit gain
		/// at DC. Returns false with outputV null when an array is null or inputPairs &lt; L, and
		/// inputV must hold at least 2·inputPairs doubles. Example: 40 pairs through the 31-tap
		/// RRCFiltShort give 10 pairs (20 doubles).
		/// </summary>
		public static bool FIRComplexReal(double[] inputV, int inputPairs, double[] coeffsV, out double[] outputV) {
	
			outputV = null;
			
			if (inputV == null || coeffsV == null || inputPairs < coeffsV.Length) {
				return false;
			}
			
			double coeffSum = 0;
			double realSum, imagSum;
			
			// The tap sum is the divisor below; a zero sum makes every output infinite or NaN
			// rather than throwing.
			for (int k=0; k<coeffsV.Length; k++) {
				coeffSum +=	coeffsV[k];
			}
			
			
			outputV = new double[2*(inputPairs - (coeffsV.Length - 1))];
			for (int i=0; i<outputV.Length; i+=2) {
				realSum = imagSum = 0;
				// Taps are read from last to first while the input moves forward, which is true
				// convolution; output pair i/2 uses input pairs i/2 through i/2 + L − 1.
				for (int j=coeffsV.Length - 1, k=0; j>=0; j--, k+=2) {
					realSum += inputV[i+k] * coeffsV[j];
					imagSum += inputV[i+k+1] * coeffsV[j];
				}
				outputV[i] = realSum/coeffSum;
				outputV[i+1] = imagSum/coeffSum;
			}
		
			return true;
		}
		
		/// <summary>
		/// Resamples interleaved I/Q by outputSamplePerSymbol / inputSamplePerSymbol with
		/// windowed-sinc interpolation. Output k falls at input time t = k / ratio, and the 25 taps
		/// centred on the nearest input sample are weighted by sinc(distance) times the window,
		/// then divided by the sum of the weights actually used. The whole-sample part of
		/// clientClockDelay skips that many input pairs. Returns false with outputV null on null
		/// input or fewer than 25 pairs.
		/// </summary>
		public static bool ArbResamplerComplex(double[] inputV, int inputLenCmplx, double clientClockDelay, double inputSamplePerSymbol, double outputSamplePerSymbol, out double[] outputV) {
		
			double ratio = outputSamplePerSymbol/inputSamplePerSymbol;
			double filtSum;	//Needed to normalize for edge effects
			double filtVal;
			int numOut;
			int generateDelay = 0;
			double[] filtV = ms_resampWindow25V;

			outputV = null;
			
			//only perform operation on valid input sequences...
			if (inputV == null || inputLenCmplx == 0 || inputLenCmplx < filtV.Length) {
				return false;
			}

            // With a delay under half the window (12), N − delay − 12 input samples are usable,
            // otherwise N − delay − 24; that count times ratio, floored, is the output count.
            // Example: N = 100, delay 0, 4 samples per symbol in and 2 out gives ratio 0.5 and 44
            // outputs (88 doubles) at t = 0, 2, …, 86.
            if (generateDelay + clientClockDelay < (filtV.Length - 1) / 2.0)
            {
                numOut = (int)Math.Floor((inputLenCmplx - clientClockDelay - generateDelay - (filtV.Length - 1) / 2.0) * ratio);
            }
            else
            {
                numOut = (int)Math.Floor((inputLenCmplx - clientClockDelay - generateDelay - filtV.Length + 1.0) * ratio);
            }

            outputV = new double[numOut << 1];
            // The start offset is counted in doubles: floor(delay) pairs times two.
            int startVal = (int)(Math.Floor(clientClockDelay) + generateDelay)<<1;
			
			int outIdx;
			double tStep = 1.0/ratio;
		
			int k=0;		//index for output (stepped x 2 when accessed)
			int centerSymbol;

			double sinVal;
			double t;
			
			for (int j=0; j<outputV.Length; j+=2, k++) {

				t = tStep*k;
				// t is the output instant measured in input samples, and centerSymbol rounds it to
				// the nearest sample, e.g. t = 2.6 gives 3.
				centerSymbol = (int)Math.Floor(t+0.5);
				filtSum = 0;
				outputV[j] = outputV[j+1] = 0;
				
				outIdx = (startVal + (centerSymbol - (filtV.Length-1)/2)*2);

				//Avoid buffer indexing errors
				if ((centerSymbol - (filtV.Length-1)/2) + clientClockDelay + generateDelay + filtV.Length > inputLenCmplx) {
					// Once the window would run past the last input pair, the loop stops and the
					// remaining outputs keep the zeros they were allocated with.
					break;
				}

				// Tap n sits at input position centerSymbol − 12 + n, so i is that position minus
				// t, and it grows by one per tap.
				double i = centerSymbol - t - (filtV.Length-1)/2.0;
				for (int n=0; n<filtV.Length; i++, n++) {
					
					// Near zero distance the sinc is 1, so the window value is used directly to
					// avoid 0/0.
					if (i < 1e-8 && i > -1e-8) {
						filtVal = filtV[n];
					} else {
						sinVal = Math.Sin(Math.PI * i)/(Math.PI * i);
						filtVal = sinVal*filtV[n];
					}
			
					// Taps before the start of the input are skipped and left out of filtSum, so
					// early outputs are scaled over only the taps that exist.
					if (outIdx >= 0) {
						filtSum +=	filtVal;
						
						outputV[j] += inputV[outIdx]*filtVal;	//I channel
						outputV[j+1] += inputV[outIdx+1]*filtVal; //Q channel
					}

					outIdx += 2;
				}
				outputV[j] /= filtSum;
				outputV[j+1] /= filtSum;
			}
		
			return true;
		}
		
		/// <summary>
		/// Performs the same windowed-sinc resampling as ArbResamplerComplex on a real array, with
		/// one value per sample so indices step by one. The output count and stopping rule are
		/// identical, e.g. 100 samples at ratio 0.5 with zero delay give 44 outputs.
		/// </summary>
		public static bool ArbResamplerReal(double[] inputV, int inputLen, double clientClockDelay, double inputSamplePerSymbol, double outputSamplePerSymbol, out double[] outputV) {
		
			double ratio = outputSamplePerSymbol/inputSamplePerSymbol;
			double filtSum;	//Needed to normalize for edge effects
			double filtVal;
			int numOut;
			int generateDelay = 0;
			double[] filtV = ms_resampWindow25V;

			outputV = null;
			
			//only perform operation on valid input sequences...
			if (inputV == null || inputLen == 0 || inputLen < filtV.Length) {
				return false;
			}

            if (generateDelay + clientClockDelay < (filtV.Length - 1) / 2.0)
            {
                numOut = (int)Math.Floor((inputLen - clientClockDelay - generateDelay - (filtV.Length - 1) / 2.0) * ratio);
            }
            else
            {
                numOut = (int)Math.Floor((inputLen - clientClockDelay - generateDelay - filtV.Length + 1.0) * ratio);
            }

            outputV = new double[numOut];
            int startVal = (int)(Math.Floor(clientClockDelay) + generateDelay);
			
			int outIdx;
			double tStep = 1.0/ratio;
		
			int k=0;		//index for output
			int centerSymbol;

			double sinVal;
			double t;
			
			for (int j=0; j<outputV.Length; j++, k++) {

				t = tStep*k;
				centerSymbol = (int)Math.Floor(t+0.5);
				filtSum = 0;
				outputV[j] = 0;
				
				// Index of the first tap, 12 samples before the centre; it can be negative at the
				// start, and such taps are skipped below.
				outIdx = (startVal + (centerSymbol - (filtV.Length-1)/2));

				//Avoid buffer indexing errors
				if ((centerSymbol - (filtV.Length-1)/2) + clientClockDelay + generateDelay + filtV.Length > inputLen) {
					// The loop stops when the window would pass inputLen, and later outputs stay
					// zero.
					break;
				}

				double i = centerSymbol - t - (filtV.Length-1)/2.0;
				for (int n=0; n<filtV.Length; i++, n++) {
					
					// A distance near zero takes the window value as is, avoiding the 0/0 of the
					// sinc.
					if (i < 1e-8 && i > -1e-8) {
						filtVal = filtV[n];
					} else {
						sinVal = Math.Sin(Math.PI * i)/(Math.PI * i);
						filtVal = sinVal*filtV[n];
					}
			
					if (outIdx >= 0) {
						filtSum +=	filtVal;
						
						outputV[j] += inputV[outIdx]*filtVal;
					}
					
					outIdx += 1;
				}
				outputV[j] /= filtSum;
			}
		
			return true;
		}
	
		/// <summary>
		/// Resamples interleaved I/Q by 2/3 with the two-phase table: the phases alternate, and
		/// after each one the input advances 4 and then 2 doubles (2 and then 1 pairs), so every 2
		/// outputs consume 3 input pairs. Example: 100 pairs give floor(76 × 2/3) = 50 output
		/// pairs.
		/// </summary>
		public static bool ResamplerComplex15to10(double[] inputV, int inputPairs, out double[] outputV) {
			
			int[] incrementV = {4, 2};		//the increments for  polyphase coefficient selection
			outputV = null; 				//resampled output sequence (shorter than input)
			
			return FIRComplexRealResamp(inputV, inputPairs, ms_resampCoeffs15to10V, incrementV, (double)2/3, out outputV);
		}
		
		/// <summary>
		/// Resamples a real array by 3.2 with the 16-phase table, and the increment pattern moves
		/// the input 5 samples for every 16 outputs. Example: 100 samples give floor(76 × 3.2) − 1
		/// = 242 outputs.
		/// </summary>
		public static bool ResamplerReal10to32(double[] inputV, int inputLength, out double[] outputV) {
			int[] incrementV = {0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 0, 1, 0, 0, 1, 0};		//the increments for  polyphase coefficient selection
			outputV = null;				//resampled output sequence
			return FIRRealRealResamp(inputV, inputLength, ms_resampCoeffs10to32V, incrementV, 3.2, out outputV);
		}

		/// <summary>
		/// Shifts interleaved I/Q samples startSample through stopSample (inclusive) down by
		/// freqOffs, multiplying sample n (counted from startSample, so the phase starts at zero)
		/// by e^(−j2π·freqOffs·n/fs). Results are written to outputV from index 0. Returns false on
		/// null input or when the start or stop index lies past the array; startSample must not
		/// exceed stopSample.
		/// </summary>
		public static bool RemoveFrequencyOffset(double[] inputV, int startSample, int stopSample, double fs, double freqOffs, ref double[] outputV) {
			
			int startIdx = startSample << 1;
			int stopIdx = stopSample << 1;
			
			if (inputV == null || startIdx >= inputV.Length || stopIdx >= inputV.Length) {
				return false;
			}
			
			// Only a null array is allocated here; a caller-supplied array is reused as is and
			// must hold 2 × (stopSample − startSample + 1) doubles, e.g. 20 for samples 10 to 19.
			if (outputV == null) {
				outputV = new double[stopIdx - startIdx + 2];
			}
			double cosVal;
			double sinVal;
			double rotatedI;
			double rotatedQ;
			
			for (int i=startIdx, j=0; i<=stopIdx; i+=2, j+=2) {
				// j counts doubles, not pairs, so it is halved to give the sample index for the
				// phase.
				sinVal = Math.Sin(TWO_PI * freqOffs * (j>>1)/fs);
				cosVal = Math.Cos(TWO_PI * freqOffs * (j>>1)/fs);
				// This rotates by the accumulated phase so a tone at freqOffs stops turning, e.g.
				// fs = 1000 and freqOffs = 250 undo a quarter turn per sample.
				rotatedI = (inputV[i] * cosVal) + (inputV[i+1] * sinVal);
				rotatedQ = (inputV[i+1] * cosVal) - (inputV[i] * sinVal);
				outputV[j] = rotatedI;
				outputV[j+1] = rotatedQ;
			}
			return true;
		}
		
        /// <summary>
        /// For interleaved I/Q floats, writes the phase of each pair minus the phase of the pair
        /// pitch earlier, wrapped into [−π, π]. The output holds the pair count minus pitch values,
        /// e.g. 10 pairs with pitch 2 give 8 values, the first being phase(2) − phase(0). Returns
        /// false on null input, pitch ≤ 0, or 2·pitch floats or fewer; outputV is resized only when
        /// its length differs.
        /// </summary>
        public static bool GenerateDiffPhase(ArraySegmentEx<float> inputV, int pitch, ArraySegmentEx<float> outputV) {
			if (inputV == null ||inputV.Length <= (2*pitch) || pitch <= 0) {
				return false;
			} 
			
			if (outputV.Length != (inputV.Length - (2*pitch))>>1) {
				outputV.Resize((inputV.Length - (2*pitch))>>1);
			}
			
			double ph;
			double diffPh;
			// Ring buffer of the last pitch phases; phBPtr always points at the oldest entry,
			// which is exactly pitch pairs back.
			double[] phB = new double[pitch];
			int phBPtr = 0;
			
			// The loop runs until every output slot is filled; j counts floats, so pair p is at j
			// = 2p.
			for (int i=0, j=0; i<outputV.Length; j+=2) {
				//calc phases
				if (inputV[j] >= 0 && inputV[j] < double.MinValue) {
					ph = PI_BY_TWO;
				} else if (inputV[j+1] >= 0 && inputV[j+1] < double.MinValue) {
					ph = 0;
				} else {
					ph = Math.Atan2(inputV[j+1],inputV[j]);
				}
				
				// The first pitch pairs only fill the buffer, and differences start at pair pitch.
				if (j >= (2*pitch)) {
					diffPh = ph - phB[phBPtr];

					// A difference of two such phases lies in [−2π, 2π], so a single ±2π step
					// brings it into [−π, π], e.g. 3.0 − (−3.0) = 6.0 becomes about −0.283.
					if (diffPh > Math.PI) { 
						diffPh -= TWO_PI;
					} else if (diffPh < -1.0*(Math.PI)) {
						diffPh += TWO_PI;
					}
			
					outputV[i++] = (float)diffPh;
				}
				// The oldest entry is overwritten only after it has been used, then the pointer
				// moves on cyclically.
				phB[phBPtr] = ph;
				phBPtr = (phBPtr + 1) % pitch;
			}
			
			phB = new double[0];
			return true;
		}

        /// <summary>
        /// Computes length differential phases for pairs startIdx through startIdx + length − 1,
        /// each against the pair pitch earlier, then smooths large jumps between neighbouring
        /// outputs. It needs pitch &gt; 0, a nonzero length, startIdx ≥ pitch so the earlier pairs
        /// exist, and startIdx + length pairs within inputV; otherwise it returns false.
        /// </summary>
        public static bool GenerateDiffPhase(ArraySegmentEx<float> inputV, int startIdx, int length, int pitch, ArraySegmentEx<float> outputV) {
			if (inputV == null || pitch <= 0 || length == 0 || startIdx < pitch || ((startIdx + length) << 1) > inputV.Length) {
				return false;
			} 
			
			if (outputV.Length != length) {
				outputV.Resize(length);
			}
			
			double ph;
			double diffPh;
			double[] phB = new double[pitch];
			int phBPtr = 0;
			
            // Reading starts pitch pairs before startIdx to prime the ring buffer. Example: pitch
            // 4, startIdx 10 and length 5 read pairs 6 to 14, where pairs 6 to 9 only fill the
            // buffer and output[0] = phase(10) − phase(6).
            for (int i = 0, j = (startIdx - pitch) << 1; j < inputV.Length && i < outputV.Length; j += 2)
            {
				ph = Math.Atan2(inputV[j+1],inputV[j]);
				
				// startIdx << 1 is the float index of the first pair that produces an output.
				if (j >= (startIdx<<1)) {
					diffPh = ph - phB[phBPtr];

					if (diffPh > Math.PI) { 
						diffPh -= TWO_PI;
					} else if (diffPh < -1.0*(Math.PI)) {
						diffPh += TWO_PI;
					}
			
					outputV[i++] = (float)diffPh;
				}
				phB[phBPtr] = ph;
				phBPtr = (phBPtr + 1) % pitch;
			}
			
			// This second pass runs in order: when an output differs from the already corrected
			// previous one by more than the fixed threshold, it is moved 2π toward it. As a
			// result, values can leave [−π, π] so that runs stay continuous.
			for (int i=1; i<outputV.Length; i++) { 
				if (outputV[i] - outputV[i-1] > 5.340707511102648)
                {
					outputV[i] -= (float)TWO_PI;
				}
				else if ((outputV[i-1] - outputV[i]) > 5.340707511102648)
                {
					outputV[i] += (float)TWO_PI;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Polyphase FIR resampler for interleaved I/Q with real taps: output m uses row m mod P,
		/// after which the input start advances by that row's increment, counted in doubles. Each
		/// output is divided by its row's sum. The output has floor((inputLength − L + 1) ×
		/// resampRatio) pairs, where inputLength counts pairs and L is the length of row 0. Returns
		/// false with outputV null on null arrays, zero length or inputLength &lt; L.
		/// </summary>
		private static bool FIRComplexRealResamp(double[] inputV, int inputLength, double[][] coeffsV, int[] incrementV, double resampRatio, out double[] outputV) {
			
			outputV = null;
			
			if (inputV == null || inputLength == 0 || coeffsV == null || inputLength < coeffsV[0].Length) {
				return false;
			}
			
			int phaseCoeffIdx = 0;
			double[] coeffSum = new double[coeffsV.Length];
			double realSum, imagSum;
			int inputIdx, outputIdx;
			
			//get the coefficient sums for normalization
			for (inputIdx=0; inputIdx<coeffsV.Length; inputIdx++) {
				for (outputIdx=0; outputIdx<coeffsV[0].Length; outputIdx++) {
					coeffSum[inputIdx] += coeffsV[inputIdx][outputIdx];
				}
			}
			
			//Find the number of output samples
			outputV = new double[2*(int)Math.Floor((inputLength - coeffsV[0].Length + 1) * resampRatio)];
			for (outputIdx=0, inputIdx=0; outputIdx<outputV.Length; outputIdx+=2) {
				realSum = imagSum = 0;
				// Each row is read backwards against forward input, as in FIRComplexReal, and
				// every row must be as long as row 0.
				for (int j=coeffsV[0].Length - 1,k=0; j>=0; j--, k+=2) {
					realSum += inputV[inputIdx+k] * coeffsV[phaseCoeffIdx][j];
					imagSum += inputV[inputIdx+k+1] * coeffsV[phaseCoeffIdx][j];
				}
				outputV[outputIdx] = realSum/coeffSum[phaseCoeffIdx];
				outputV[outputIdx+1] = imagSum/coeffSum[phaseCoeffIdx];
				
				// The input advances, then the row rotates; with the 2/3 table the output pairs
				// start at input pairs 0, 2, 3, 5, 6, and so on.
				inputIdx += incrementV[phaseCoeffIdx];
				phaseCoeffIdx = (phaseCoeffIdx+1) % coeffsV.Length;
			}	
			
			return true;			
		}
		
		/// <summary>
		/// Real-input form of the polyphase resampler, with the same row rotation and per-row
		/// normalization, but with increments counted in samples; its output length is
		/// floor((inputLength − L + 1) × resampRatio) − 1.
		/// </summary>
		private static bool FIRRealRealResamp(double[] inputV, int inputLength, double[][] coeffsV, int[] incrementV, double resampRatio, out double[] outputV) {
			
			outputV = null;
			
			if (inputV == null || inputLength == 0 || coeffsV == null || inputLength < coeffsV[0].Length) {
				return false;
			}
			
			int phaseCoeffIdx = 0;
			double[] coeffSum = new double[coeffsV.Length];
			double realSum;
			int inputIdx, outputIdx;
			
			//get the coefficient sums for normalization
			for (inputIdx=0; inputIdx<coeffsV.Length; inputIdx++) {
				for (outputIdx=0; outputIdx<coeffsV[0].Length; outputIdx++) {
					coeffSum[inputIdx] += coeffsV[inputIdx][outputIdx];
				}
			}
			
			//Find the number of output samples
			outputV = new double[(int)Math.Floor((inputLength - coeffsV[0].Length + 1) * resampRatio)-1];
			for (outputIdx=0, inputIdx=0; outputIdx<outputV.Length; outputIdx++) {
				realSum = 0;
				for (int j=coeffsV[0].Length - 1,k = 0; j>=0; j--, k++) {
					realSum += inputV[inputIdx+k] * coeffsV[phaseCoeffIdx][j];
					
				}
				outputV[outputIdx] = realSum/coeffSum[phaseCoeffIdx];

				// With the 3.2 pattern the window starts at samples 0, 0, 1, 1, 1, 2, and so on,
				// so the first 16 outputs span 5 input samples.
				inputIdx += incrementV[phaseCoeffIdx];
				phaseCoeffIdx = (phaseCoeffIdx+1) % coeffsV.Length;
			}	
			
			return true;			
		}
    }
}
