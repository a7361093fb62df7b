namespace Agilent.SA.MAC
{
	using System;

	/// <summary>
	/// Utility functions used in WlanIbsDsp
	/// </summary>
	public class WlanIBSDSPUtils
	{
		#region private static constants
		private const double PI_BY_TWO = Math.PI / 2;
		private const double TWO_PI = 2 * Math.PI;
		#endregion

		#region private static fields
		/// <summary>
		/// This is a symmetric 25-point window peaking at 1.0 in the centre. The resamplers
		/// multiply it by a shifted sinc for each output instant.
		/// </summary>
		private static double[] ms_resampWindow25V = new double[]
		{	0.0023388305,  0.0134110114,  0.0381813151,  0.0827398151,  0.1520106971,  0.2481129561,  0.3689727226,  0.5076192763,  0.6524786745,  0.7887524466,
			0.9006904958,  0.9743148710,  1.0000000000,  0.9743148710,  0.9006904958,  0.7887524466,  0.6524786745,  0.5076192763,  0.3689727226,  0.2481129561,
			0.1520106971,  0.0827398151,  0.0381813151,  0.0134110114,  0.0023388305
		};

		private static double [][] ms_resampCoeffs15to10V = new double[][]
		{
			new double[] {-9.116862071665473E-20, 1.901496864859017E-18, -1.4883241153281447E-18, 3.2252336460543177E-18, -5.9254424759657395E-18, 9.671549943259637E-18, -1.4382715721173836E-17, 1.9787218128657663E-17, -2.543389989193151E-17, 3.0745910250190796E-17, -3.51093036432892E-17, 3.797921351410262E-17, 1.00E+00, 3.797921351410262E-17, -3.51093036432892E-17, 3.0745910250190796E-17, -2.543389989193151E-17, 1.9787218128657663E-17, -1.4382715721173836E-17, 9.671549943259637E-18, -5.9254424759657395E-18, 3.2252336460543177E-18, -1.4883241153281447E-18, 1.901496864859017E-18, -9.116862071665473E-20},
			new double[] {5.955782962065425E-05, -0.0003712050010733496, 0.001157475244174138, -0.0027723053818261988, 0.005692530316778786, -0.010530240908921983, 0.01806887159011221, -0.029378224375227496, 0.046153425026099024, -0.07173362900126641, 0.114679475681968, -0.20675603713012314, 0.6366197723675814, 0.6202681113903694, -0.19113245946994667, 0.10042708060177297, -0.05934011789069874, 0.0359067186808336, -0.021354120970132617, 0.012150277971833053, -0.0064515343590159585, 0.0030984589561586923, -0.0012793147435608894, 0.0004065578583184304, -6.473677132679811E-05}
		};
		private static double[][] ms_resampCoeffs10to32V = new double[][]
		{
			new double[] {-9.11686207166547E-20, 1.90149686485902E-18, -1.48832411532814E-18, 3.22523364605432E-18, -5.92544247596574E-18, 9.67154994325964E-18, -1.43827157211738E-17, 1.97872181286577E-17, -2.54338998919315E-17, 3.07459102501908E-17, -3.51093036432892E-17, 3.79792135141026E-17, 1.00E+00, 3.79792135141026E-17, -3.51093036432892E-17, 3.07459102501908E-17, -2.54338998919315E-17, 1.97872181286577E-17, -1.43827157211738E-17, 9.67154994325964E-18, -5.92544247596574E-18, 3.22523364605432E-18, -1.48832411532814E-18, 1.90149686485902E-18, -9.11686207166547E-20},
			new double[] {-5.29631288815683E-05, 0.000332109969662042, -0.00104312337254135, 0.00252067142096199, -0.00523341928999761, 0.00981933681419862, -0.0171699630351715, 0.0286611316421849, -0.0468307164360632, 0.0776763402536118, -0.141262961754585, 0.37507933534646, 0.846927992503372, -0.196470128038622, 0.103083782901995, -0.0630204269982133, 0.0400436560830106, -0.0252892338019278, 0.0154699666950555, -0.00898007725742949, 0.00483992911781733, -0.00235149884237393, 0.000979903774205503, -0.000313761352553642, 5.02746451819962E-05},
			new double[] {5.55800603912292E-05, -0.000346717369921866, 0.00108225163552293, -0.00259542654947531, 0.00533770795306403, -0.00989356682864345, 0.0170207833952809, -0.0277731481134665, 0.0438584963008187, -0.0687277957613624, 0.111526337243891, -0.20838291373927, 0.784213303576537, 0.458442410226395, -0.163000031356455, 0.0883643088360375, -0.052932667949264, 0.0322769018615963, -0.0192902211813183, 0.0110135932620748, -0.00586272840746377, 0.00282111581464708, -0.00116658293179744, 0.000371191537210468, -5.91658707390506E-05},
			new double[] {1.20405763308549E-05, -7.52825117942664E-05, 0.00023563014063822, -0.00056695994723767, 0.00117082038660328, -0.00218160859096883, 0.00377944789284779, -0.00622671405332117, 0.00997375740977225, -0.01599375632142, 0.0271186131387102, -0.0569450849823449, 0.993586851144206, 0.064537762979991, -0.0288682010831432, 0.0166743416967996, -0.0102903846291302, 0.00638435238378503, -0.00385901521690778, 0.00222091685386919, -0.00118925850292776, 0.000574889456989252, -0.000238594041778326, 7.61428833576305E-05, -1.21666556641625E-05},
			new double[] {-4.48018565931038E-05, 0.00028079424138579, -0.000881416947611943, 0.00212834301515292, -0.00441476486546922, 0.00827333861580749, -0.0144431374945083, 0.024053574570987, -0.0391624797731275, 0.0645569724620743, -0.115843764168053, 0.292397191811935, 0.900316316157106, -0.175438315087161, 0.0901007054640415, -0.0546251305448321, 0.034555129211583, -0.0217627579451787, 0.0132876864949476, -0.00770276353885523, 0.00414720335847108, -0.00201329744676627, 0.00083842099894794, -0.000268314497324199, 4.29732093852219E-05},
			new double[] {5.87069775122625E-05, -0.000366061867737292, 0.0011420324943837, -0.00273704317426639, 0.00562450660918981, -0.0104146944025922, 0.017893738466642, -0.0291449223308204, 0.045904157650944, -0.0716344744786093, 0.115359940218702, -0.211599942106152, 0.71358548794489, 0.540755407604609, -0.179961506741175, 0.0960950267395978, -0.0571788630388952, 0.0347343594901558, -0.0207084838434172, 0.0118033203229378, -0.00627527596893078, 0.00301674101689215, -0.00124653219975214, 0.000396386519502511, -6.31496677023797E-05},
			new double[] {2.34966955293268E-05, -0.000146842341132685, 0.000459352028922554, -0.00110451459959165, 0.00227898028848879, -0.00424184077332371, 0.00733800419492948, -0.0120651860631943, 0.0192678012047917, -0.0307454239256736, 0.0516305122068287, -0.105496146601546, 0.974495358404433, 0.135637902773416, -0.0585145805010726, 0.0334189390496453, -0.020510885153488, 0.0126839135536146, -0.00765025969258608, 0.00439608952871732, -0.00235132886907575, 0.0011356276869041, -0.000470981194211735, 0.000150218027135736, -2.39913628036286E-05},
			new double[] {-3.50143463285594E-05, 0.000219343367663369, -0.000688113865657337, 0.00166036860100261, -0.00344090922928558, 0.0064406844721347, -0.0112258798792567, 0.0186533336706826, -0.0302653405728031, 0.0495949302856937, -0.0878793145202714, 0.212063076418324, 0.943165320744382, -0.145095789128327, 0.0728142891739391, -0.0437602326050238, 0.0275550115662833, -0.0173048999113562, 0.0105455235229381, -0.00610464876054505, 0.00328331033328776, -0.00159259845402291, 0.000662784520909208, -0.000211991076009848, 3.3936981826142E-05}, 
			new double[] {5.95578296206543E-05, -0.00037120500107335, 0.00115747524417414, -0.0027723053818262, 0.00569253031677879, -0.010530240908922, 0.0180688715901122, -0.0293782243752275, 0.046153425026099, -0.0717336290012664, 0.114679475681968, -0.206756037130123, 0.636619772367581, 0.620268111390369, -0.191132459469947, 0.100427080601773, -0.0593401178906987, 0.0359067186808336, -0.0213541209701326, 0.0121502779718331, -0.00645153435901596, 0.00309845895615869, -0.00127931474356089, 0.00040655785831843, -6.47367713267981E-05},
			new double[] {3.3936981826142E-05, -0.000211991076009848, 0.000662784520909208, -0.00159259845402291, 0.00328331033328776, -0.00610464876054505, 0.0105455235229381, -0.0173048999113562, 0.0275550115662833, -0.0437602326050238, 0.0728142891739391, -0.145095789128327, 0.943165320744382, 0.212063076418324, -0.0878793145202714, 0.0495949302856937, -0.0302653405728031, 0.0186533336706826, -0.0112258798792567, 0.0064406844721347, -0.00344090922928558, 0.00166036860100261, -0.000688113865657337, 0.000219343367663369, -3.50143463285594E-05},
			new double[] {-2.39913628036286E-05, 0.000150218027135736, -0.000470981194211735, 0.0011356276869041, -0.00235132886907575, 0.00439608952871732, -0.00765025969258608, 0.0126839135536146, -0.020510885153488, 0.0334189390496453, -0.0585145805010726, 0.135637902773416, 0.974495358404433, -0.105496146601546, 0.0516305122068287, -0.0307454239256736, 0.0192678012047917, -0.0120651860631943, 0.00733800419492948, -0.00424184077332371, 0.00227898028848879, -0.00110451459959165, 0.000459352028922554, -0.000146842341132685, 2.34966955293268E-05},
			new double[] {-6.31496677023797E-05, 0.000396386519502511, -0.00124653219975214, 0.00301674101689215, -0.00627527596893078, 0.0118033203229378, -0.0207084838434172, 0.0347343594901558, -0.0571788630388952, 0.0960950267395978, -0.179961506741175, 0.540755407604609, 0.71358548794489, -0.211599942106152, 0.115359940218702, -0.0716344744786093, 0.045904157650944, -0.0291449223308204, 0.017893738466642, -0.0104146944025922, 0.00562450660918981, -0.00273704317426639, 0.0011420324943837, -0.000366061867737292, 5.87069775122625E-05},
			new double[] {4.29732093852219E-05, -0.000268314497324199, 0.00083842099894794, -0.00201329744676627, 0.00414720335847108, -0.00770276353885523, 0.0132876864949476, -0.0217627579451787, 0.034555129211583, -0.0546251305448321, 0.0901007054640415, -0.175438315087161, 0.900316316157106, 0.292397191811935, -0.115843764168053, 0.0645569724620743, -0.0391624797731275, 0.024053574570987, -0.0144431374945083, 0.00827333861580749, -0.00441476486546922, 0.00212834301515292, -0.000881416947611943, 0.00028079424138579, -4.48018565931038E-05},
			new double[] {-1.21666556641625E-05, 7.61428833576305E-05, -0.000238594041778326, 0.000574889456989252, -0.00118925850292776, 0.00222091685386919, -0.00385901521690778, 0.00638435238378503, -0.0102903846291302, 0.0166743416967996, -0.0288682010831432, 0.064537762979991, 0.993586851144206, -0.0569450849823449, 0.0271186131387102, -0.01599375632142, 0.00997375740977225, -0.00622671405332117, 0.00377944789284779, -0.00218160859096883, 0.00117082038660328, -0.00056695994723767, 0.00023563014063822, -7.52825117942664E-05, 1.20405763308549E-05},
			new double[] {-5.91658707390506E-05, 0.000371191537210468, -0.00116658293179744, 0.00282111581464708, -0.00586272840746377, 0.0110135932620748, -0.0192902211813183, 0.0322769018615963, -0.052932667949264, 0.0883643088360375, -0.163000031356455, 0.458442410226395, 0.784213303576537, -0.20838291373927, 0.111526337243891, -0.0687277957613624, 0.0438584963008187, -0.0277731481134665, 0.0170207833952809, -0.00989356682864345, 0.00533770795306403, -0.00259542654947531, 0.00108225163552293, -0.000346717369921866, 5.55800603912292E-05},
			new double[] {5.02746451819962E-05, -0.000313761352553642, 0.000979903774205503, -0.00235149884237393, 0.00483992911781733, -0.00898007725742949, 0.0154699666950555, -0.0252892338019278, 0.0400436560830106, -0.0630204269982133, 0.103083782901995, -0.196470128038622, 0.846927992503372, 0.37507933534646, -0.141262961754585, 0.0776763402536118, -0.0468307164360632, 0.0286611316421849, -0.0171699630351715, 0.00981933681419862, -0.00523341928999761, 0.00252067142096199, -0.00104312337254135, 0.000332109969662042, -5.29631288815683E-05}
		};

		/// <summary>
		/// These are symmetric 31-tap coefficients. FIRComplexReal normalises by their sum, so
		/// their absolute scale does not affect gain.
		/// </summary>
		private static double [] ms_rrcFilterShortV = new double[]
		{
			-0.011553456916013683, -0.01530300201831399, -0.017619298373706734, -0.017766502803290805, -0.015132096441562723, -0.009317283882237692, -0.0002097447089550003, 0.01197197022574351, 0.026670031152358158, 0.043018281639222215, 0.059911012218922075, 0.07610310951372103, 0.09033090002151417, 0.10144003949832336, 0.1085055298569241, 0.11092958178940651, 0.1085055298569241, 0.10144003949832336, 0.09033090002151417, 0.07610310951372103, 0.059911012218922075, 0.043018281639222215, 0.026670031152358158, 0.01197197022574351, -0.0002097447089550003, -0.009317283882237692, -0.015132096441562723, -0.017766502803290805, -0.017619298373706734, -0.01530300201831399, -0.011553456916013683
		};
		#endregion

		#region public static properties 

		/// <summary>
		/// Resampling filter length 
		/// </summary>
		public static int ResampFiltLength
		{
			get { return ms_resampWindow25V.Length; }
		}

		/// <summary>
		/// Resampling filter half-length 
		/// </summary>
		public static int ResampFiltHalfLength
		{
			// 25 >> 1 = 12, the number of taps on each side of the centre tap.
			get { return ms_resampWindow25V.Length >> 1; }
		}

		/// <summary>
		/// Half-length RRC filter coefficients
		/// </summary>
		public static double[] RRCFiltShort
		{
			get { return ms_rrcFilterShortV; }
		}

		/// <summary>
		/// Half-length RRC filter length
		/// </summary>
		public static int RRCFiltShortLength
		{
			get { return ms_rrcFilterShortV.Length; }
		}

		/// <summary>
		/// Half-length RRC filter half-length
		/// </summary>
		public static int RRCFiltShortHalfLength
		{
			// 31 >> 1 = 15, the taps on each side of the centre coefficient.
			get { return ms_rrcFilterShortV.Length >> 1; }
		}
		#endregion

		#region public static methods
		/// <summary>
		/// This method does FIR filtering on complex, interleaved data sequence
		/// </summary>
		/// <param name="inputV">Input vector</param>
		/// <param name="inputPairs">Length of input vector in I/Q pairs</param>
		/// <param name="coeffsV">Filter coefficients</param>
		/// <param name="outputV">Output vector</param>
		/// <returns>True on success, false on failure</returns>
		public static bool FIRComplexReal
		(double[] inputV, int inputPairs, double[] coeffsV, out double[] outputV)
		{
			// initialize
			outputV = null;

			// The filter needs at least as many I/Q pairs as taps; with fewer, no output sample
			// could be formed from a full window.
			if (inputV == null || coeffsV == null || inputPairs < coeffsV.Length)
			{
				return (false);
			}


			// sum the coefficients
			double sumCoeff = 0;
			for (int i = 0; i < coeffsV.Length; i++)
			{
				sumCoeff += coeffsV[i];
			}


			// do the filtering
			outputV = new double[2 * (inputPairs - (coeffsV.Length - 1))];
			double re, im;
			for (int i = 0; i < outputV.Length; i += 2)
			{
				re = im = 0;
				// j walks forward through the interleaved input in steps of 2 while k walks the
				// coefficients backwards. This is a true convolution, so asymmetric coefficient
				// sets are applied time-reversed.
				for (int j = 0, k = coeffsV.Length - 1; k >= 0; k--)
				{
					re += inputV[i + j] * coeffsV[k];
					im += inputV[i + j + 1] * coeffsV[k];
					j += 2;
				}

				outputV[i] = re / sumCoeff;
				outputV[i + 1] = im / sumCoeff;
			}

			return (true);
		}

		/// <summary>
		/// Arbitrary interploation method
		/// This is a complex call
		/// </summary>
		/// <param name="inputV">Vector to interpolate</param>
		/// <param name="inputLenCmplx">Length of input vector in complex pairs</param>
		/// <param name="clientClockDelay">Nearest sample point delay relative to clock, in samples</param>
		/// <param name="inputSamplePerSymbol">The number of samples per symbol of the input data</param>
		/// <param name="outputSamplePerSymbol">The number of samples per symbol of the interpolated data</param>
		/// <param name="outputV">interpolated vector</param>
		/// <returns>True for success, false otherwise</returns>
		public static bool ArbResamplerComplex
		(double[] inputV, int inputLenCmplx, double clientClockDelay,
		  double inputSamplePerSymbol, double outputSamplePerSymbol, out double[] outputV)
		{
			// calculate the resampling time ration
			double resampRatio = outputSamplePerSymbol / inputSamplePerSymbol;

			// temporaries
			double filtCoeff, resampSample, resampTime, timeOffset;
			int midPointInt, sampleIdx, startIdx;

			// set delays
			int startDelay = 0;
			double[] streamDelayWindow = ms_resampWindow25V;

			// initialize
			outputV = null;

			// Inputs shorter than the 25-tap window are rejected because no output point could use
			// a complete window.
			if (inputV == null || inputLenCmplx == 0 ||
				inputLenCmplx < streamDelayWindow.Length)
			{
				return (false);
			}

			// set the length of the interpolated vector
			// the interpolating filter in a delay
			if ((startDelay + clientClockDelay) < ((streamDelayWindow.Length - 1) / 2))
			{
				outputV = new double[(int)Math.Floor((inputLenCmplx - clientClockDelay - startDelay - ((streamDelayWindow.Length - 1) / 2)) * resampRatio) << 1];
			}
			else
			{
				outputV = new double[(int)Math.Floor((inputLenCmplx - clientClockDelay - startDelay - streamDelayWindow.Length + 1) * resampRatio) << 1];
			}

			// shift the vectors for lag correction
			startIdx = ((int)Math.Floor(clientClockDelay) + startDelay) << 1;

			// resample
			resampSample = 1 / resampRatio;

			for (int i = 0, j = 0; i < outputV.Length; i += 2, j++)
			{
				// the sample at the selected time instant
				resampTime = resampSample * j;

				// find the midpoint of the 25-tap window
				midPointInt = (int)Math.Floor(resampTime + 0.5);

				// find the starting sample of the window
				sampleIdx = midPointInt - ((streamDelayWindow.Length - 1) / 2);


				// optimization
				outputV[i] = 0;
				outputV[i + 1] = 0;

				// calculate the position of the first sample
				int startSample = startIdx + (sampleIdx << 1);

				// do resampling
				if ((sampleIdx + clientClockDelay + startDelay + streamDelayWindow.Length) <= inputLenCmplx)
				{
					// temp variable
					double sumCoeff = 0;

					// This is the distance from the window's first tap to the wanted instant. It
					// grows by one per tap, so the sinc term is evaluated at every tap offset.
					timeOffset = sampleIdx - resampTime;
					for (int M = 0; M < streamDelayWindow.Length; M++)
					{
						// sin(pi*x)/(pi*x) tends to 1 as x tends to 0. Taking the window value
						// alone here avoids 0/0 when the output instant falls exactly on an input
						// sample.
						if (timeOffset < 1E-8 && timeOffset > -1E-8)
						{
							filtCoeff = streamDelayWindow[M];
						}
						else
						{
							filtCoeff = ((Math.Sin(Math.PI * timeOffset)) / (Math.PI * timeOffset)) * streamDelayWindow[M];
						}

						// The sinc-times-window coefficients change with each fractional offset.
						// Their sum is therefore collected per output and divided out below, to
						// keep unity DC gain.
						if (startSample >= 0)
						{
							sumCoeff += filtCoeff;

							// apply on each input vector
							outputV[i] += inputV[startSample] * filtCoeff;
							outputV[i + 1] += inputV[startSample + 1] * filtCoeff;
						}

						// loop update
						timeOffset += 1;
						startSample += 2;
					}

					outputV[i] /= sumCoeff;
					outputV[i + 1] /= sumCoeff;
				}
				else
				{
					// ran out of samples
					break;
				}
			}

			return (true);
		}

		/// <summary>
		/// Arbitrary interploation method
		/// This is a real call
		/// </summary>
		/// Note: interpolation use the same interpolation structure 
		/// and filter kernel as the complex interpolation
		/// </summary>
		/// <param name="inputV">Vector to interpolate</param>
		/// <param name="inputLen">Length of input vector in real pairs</param>
		/// <param name="clientClockDelay">Nearest sample point delay relative to clock, in samples</param>
		/// <param name="inputSamplePerSymbol">The number of samples per symbol of the input data</param>
		/// <param name="outputSamplePerSymbol">The number of samples per symbol of the interpolated data</param>
		/// <param name="outputV">interpolated vector</param>
		/// <returns>True for success, false otherwise</returns>
		public static bool ArbResamplerReal
		(double[] inputV, int inputLen, double clientClockDelay,
		  double inputSamplePerSymbol, double outputSamplePerSymbol, out double[] outputV)
		{
			// calculate the resampling time ration
			double resampRatio = outputSamplePerSymbol / inputSamplePerSymbol;

			// temporaries
			double filtCoeff, resampSample, resampTime, timeOffset;
			int midPointInt, sampleIdx, startIdx;

			// set delays
			int startDelay = 0;
			double[] streamDelayWindow = ms_resampWindow25V;

			// initialize
			outputV = null;

			if (inputV == null || inputLen == 0 || inputLen < streamDelayWindow.Length)
			{
				return (false);
			}

			// set the length of the interpolated vector
			// the interpolating filter in a delay
			if ((startDelay + clientClockDelay) < ((streamDelayWindow.Length - 1) / 2))
			{
				outputV = new double[(int)(Math.Floor((inputLen - clientClockDelay - startDelay - ((streamDelayWindow.Length - 1) / 2)) * resampRatio))];
			}
			else
			{
				outputV = new double[(int)(Math.Floor((inputLen - clientClockDelay - startDelay - streamDelayWindow.Length + 1) * resampRatio))];
			}

			// shift the vectors for lag correction
			startIdx = (int)Math.Floor(clientClockDelay) + startDelay;

			// resample
			resampSample = 1 / resampRatio;

			for (int i = 0, j = 0; i < outputV.Length; i++, j++)
			{
				// the sample at the selected time instant
				resampTime = resampSample * j;

				// find the midpoint of the 25-tap window
				midPointInt = (int)Math.Floor(resampTime + 0.5);

				// find the starting sample of the window
				sampleIdx = midPointInt - ((streamDelayWindow.Length - 1) / 2);


				// optimization
				outputV[i] = 0;

				// calculate the position of the first sample
				int startSample = startIdx + sampleIdx;

				// do resampling
				if ((sampleIdx + clientClockDelay + startDelay + streamDelayWindow.Length) <= inputLen)
				{
					// temp variable
					double sumCoeff = 0;

					timeOffset = sampleIdx - resampTime;
					for (int M = 0; M < streamDelayWindow.Length; M++)
					{
						if (timeOffset < 1E-8 && timeOffset > -1E-8)
						{
							filtCoeff = streamDelayWindow[M];
						}
						else
						{
							filtCoeff = ((Math.Sin(Math.PI * timeOffset)) / (Math.PI * timeOffset)) * streamDelayWindow[M];
						}

						if (startSample >= 0)
						{
							sumCoeff += filtCoeff;

							// apply on each input vector
							outputV[i] += inputV[startSample] * filtCoeff;
						}

						// loop update
						timeOffset += 1;
						startSample++;
					}

					outputV[i] /= sumCoeff;
				}
				else
				{
					// ran out of samples
					break;
				}
			}
			return (true);
		}

        /// <summary>
        /// Convert data at a 15 MHz rate into data at 10 MHz using static 2/3 decimations
        /// Filter is a 25-tap window.
        /// This is a complex call
        /// </summary>
        /// <param name="inputV">Vector to convert, interleaved I/Q samples</param>
        /// <param name="inputPairs">Length of input vector in I/Q pairs</param>
        /// <param name="outputV">Converted vector</param>
        /// <returns>True for success, false otherwise</returns>
        public static bool ResamplerComplex15to10
            (double[] inputV, int inputPairs, out double[] outputV)
        {
            // arrange the coefficient increments
            int[] filterIncr = new int[2] {4, 2};

            // initialize
            outputV = null;

            // Each of the two coefficient rows is one polyphase branch. Row 0 passes the centre
            // tap only, and row 1 interpolates between samples.
            return (FIRComplexRealResamp(inputV, inputPairs, ms_resampCoeffs15to10V,
                                        filterIncr, 2.0/3.0, out outputV));
        }

		/// <summary>
		/// Convert data at a 10 MHz rate into data at 32 MHz using static 32/10 interpolations
		/// This is a real call
		/// </summary>
        /// <param name="inputV">Vector to convert</param>
        /// <param name="inputLength">Length of input vector</param>
        /// <param name="outputV">Converted vector</param>
		/// <returns>True for success, false otherwise</returns>
		public static bool ResamplerReal10to32
            (double[] inputV, int inputLength, out double[] outputV)
		{
			// 32/10 interpolation filter matching filter length of 25
			int[] filterIncr = new int[16] {0, 1, 0, 0, 1, 0, 0, 1, 0, 0, 0, 1, 0, 0, 1, 0};
			outputV = null;

			return (FIRRealRealResamp(inputV, inputLength, ms_resampCoeffs10to32V,
									  filterIncr, 3.2, out outputV));
		}

		/// <summary>
		/// Frequency correction
		/// </summary>
		/// <param name="inputV">Vector to correct, interleaved I/Q samples</param>
        /// <param name="startSample">Start sample number</param>
        /// <param name="stopSample">Stop sample number</param>
		/// <param name="fs">Sampling rate</param>
		/// <param name="freqOffs">Frequency offset</param>
		/// <param name="outputV">Output vector</param>
		/// <returns>True for success, false otherwise</returns>
		public static bool RemoveFrequencyOffset
			(double[] inputV, int startSample, int stopSample, double fs,
			double freqOffs, ref double[] outputV)
		{
			// start/stop idex in I/Q points
			int startIdx = startSample << 1;
			int stopIdx = stopSample << 1;

			// Start and stop are inclusive sample numbers. The stop pair's imaginary part at
			// stopIdx + 1 must also lie in the array, so stopIdx must be below the length.
			if (inputV == null || startIdx >= inputV.Length || stopIdx >= inputV.Length)
			{
				return (false);
			}

			// A caller-supplied vector is reused as it is and must already hold stopIdx - startIdx
			// + 2 doubles. A new one is only allocated when null is passed.
			if (outputV == null)
			{
				// The + 2 covers the inclusive stop pair. For example, samples 10..19 give 10
				// pairs, or 20 doubles.
				outputV = new double[stopIdx - startIdx + 2];
			}

			double outputRe;
			double outputIm;
			double coeffRe;
			double coeffIm;

			// correct the frequency
			for (int i = startIdx, j = 0; i <= stopIdx; i += 2, j += 2)
			{
				coeffIm = Math.Sin(TWO_PI * freqOffs * (j >> 1) / fs);
				coeffRe = Math.Cos(TWO_PI * freqOffs * (j >> 1) / fs);

				// multiply by the conjugate
				outputRe = inputV[i] * coeffRe + inputV[i + 1] * coeffIm;
				outputIm = inputV[i + 1] * coeffRe - inputV[i] * coeffIm;
				outputV[j] = outputRe;
				outputV[j + 1] = outputIm;
			}

			return (true);
		}

        /// <summary>
        /// This method generates differential phase.  Figure 23-54 D[n] = phase(r[n]) - phase(r[n-d])
        /// NOTE: This method supports an in-place operation (use the same vector for inputV and outputV)
        /// </summary>
        /// <param name="pitch">Used for differential phase</param>
        /// <param name="inputV">Vector used to calculate the differential</param>
        /// <param name="outputV">Resulting vector of differential phases</param>
        /// <returns>True on success; false otherwise</returns>
        public static bool GenerateDiffPhase(Agilent.Common.MemoryManager.ArraySegmentEx<float> inputV, int pitch, Agilent.Common.MemoryManager.ArraySegmentEx<float> outputV)
        {
            // More than pitch pairs are needed so that at least one sample has a partner pitch
            // samples earlier.
            if (inputV == null || inputV.Length <= (2 * pitch) || pitch <= 0)
            {
                return false;
            }

            // Output length = input pairs - pitch. For example, 20 floats (10 pairs) with pitch 3
            // gives (20 - 6) >> 1 = 7 differences.
            if (outputV.Length != ((inputV.Length - (2 * pitch)) >> 1))
            {
                outputV.Resize(((inputV.Length - (2 * pitch)) >> 1));
            }

            // This is a ring buffer of the last pitch phases. Slot ptchCntr always holds the phase
            // from exactly pitch samples before the current one.
            double[] lastPhaseV = new double[pitch];


            double inPhase;
            double outDiff;

            int ptchCntr = 0;


            // build a differential vector
            for (int pntr = 0, inPntr = 0; pntr < outputV.Length; inPntr = inPntr + 2)
            {
                if (inputV[inPntr] >= 0 && inputV[inPntr] < double.MinValue)
                {
                    inPhase = PI_BY_TWO;
                }
                else if (inputV[inPntr + 1] >= 0 && inputV[inPntr + 1] < double.MinValue)
                {
                    inPhase = 0;
                }
                else
                {
                    inPhase = Math.Atan2(inputV[inPntr + 1], inputV[inPntr]);
                }

                // input phase
                // make sure we have at least 'pitch' samples (this accounts for data of length < pitch as well)
                // note the pitch offset to have valid start for lastPhaseV elements
                if (inPntr >= (2 * pitch))
                {
                    // Both phases lie in [-pi, pi], so the raw difference lies in [-2pi, 2pi]. One
                    // correction by 2pi brings it back into [-pi, pi].
                    outDiff = inPhase - lastPhaseV[ptchCntr];

                    // compensate for phase wrapping; see IEEE802.16e-2005, Sec 8.4.9.4.14.7.3
                    if (outDiff > Math.PI)
                    {
                        outDiff -= TWO_PI;
                    }
                    else if (outDiff < -Math.PI)
                    {
                        outDiff += TWO_PI;
                    }

                    // store in the vector
                    outputV[pntr++] = (float)outDiff;
                }

                // set the last phase in sample
                // IEEE802.16e-2005, Sec 8.4.9.4.14.7.3
                lastPhaseV[ptchCntr] = inPhase;
                // Storing after the difference matters: the slot is read as the sample pitch
                // earlier, then overwritten by the current one.
                ptchCntr = (ptchCntr + 1) % pitch;
            }

            // avoid GC
            lastPhaseV = new double[0];

            return true;
        }

        /// <summary>
        /// This method generates differential phase.  Figure 23-54 D[n] = phase(r[n]) - phase(r[n-d])
        /// The unhandled issue are discontinuity at both ends when startIdx = 0 or startIdx + length = inputV.length
        /// NOTE: This method supports an in-place operation (use the same vector for inputV and outputV)  
        /// </summary>
        /// <param name="startIdx">start index of inputV, so outputV will start at, length(startIdx - pitch + 1). pitch can be 0 or 1  (Constraint: >= pitch)</param>
        /// <param name="length">the length of outputV.  Constraint(startIdx + length &lt;= inputV.Length)</param>
        /// <param name="pitch">Used for differential phase</param>
        /// <param name="inputV">Vector used to calculate the differential</param>
        /// <param name="outputV">Resulting vector of differential phases</param>
        /// <returns>True on success; false otherwise</returns>

        public static bool GenerateDiffPhase(Agilent.Common.MemoryManager.ArraySegmentEx<float> inputV,
            int startIdx, int length, int pitch, Agilent.Common.MemoryManager.ArraySegmentEx<float> outputV)
        {
            // startIdx must be at least pitch, because reading begins pitch pairs earlier to prime
            // the ring buffer. startIdx + length pairs must fit the input. For example, startIdx
            // 5, pitch 2, length 4 needs 18 floats.
            if (inputV == null || pitch <= 0 || length == 0 || startIdx < pitch || ((startIdx + length) << 1) > inputV.Length)
            {
                return false;
            }

            if (outputV.Length != length)
            {
                outputV.Resize(length);
            }
            Double inPhase;
            Double outDiff;
            Double[] lastPhaseV = new double[pitch];

            // build a differential vector
            for (int outPntr = 0, inPntr = ((startIdx - pitch) << 1), ptchCntr = 0; (inPntr < inputV.Length) && (outPntr < outputV.Length); inPntr = inPntr + 2)
            {
                // input phase
                inPhase = Math.Atan2(inputV[inPntr + 1], inputV[inPntr]);

                // make sure we have at least 'pitch' samples (this accounts for data of length < pitch as well)
                // note the pitch offset to have valid start for lastPhaseV elements
                if (inPntr >= (2 * startIdx))
                {
                    outDiff = inPhase - lastPhaseV[ptchCntr];

                    // compensate for phase wrapping; see IEEE802.16e-2005, Sec 8.4.9.4.14.7.3
                    if (outDiff > Math.PI)
                    {
                        outDiff -= (TWO_PI);
                    }
                    else if (outDiff < (-Math.PI))
                    {
                        outDiff += (TWO_PI);
                    }
                    // store in the vector
                    outputV[outPntr++] = (float)outDiff;
                }

                // set the last phase in sample
                // IEEE802.16e-2005, Sec 8.4.9.4.14.7.3
                lastPhaseV[ptchCntr] = inPhase;
                ptchCntr = (ptchCntr + 1) % pitch;

            }
            // Consider phase wrap 
            for (int Idx = 1; Idx < outputV.Length; Idx++)
            {
                if ((outputV[Idx] - outputV[Idx - 1]) > (1.7 * Math.PI))
                {
                    outputV[Idx] -= (float)(2 * Math.PI);
                }
                else if ((outputV[Idx - 1] - outputV[Idx]) > (1.7 * Math.PI))
                {
                    outputV[Idx] += (float)(2 * Math.PI);
                }
            }
            return true;
        }

		#endregion

		#region private static methods

		/// <summary>
		/// Interpolator/decimator for complex input and  real filter coefficients
		/// </summary>
		/// <param name="inputV">Input data vector</param>
		/// <param name="inputLength">Length of input vector in pairs</param>
		/// <param name="coeffsV">Filter coefficients; the length should match the length of incrementV</param>
		/// <param name="incrementV">Filter coeff increments; the length should match the length of coeffsV</param>
		/// <param name="resampRatio">Resampling ratio</param>
		/// <param name="outputV">Resulting vector</param>
		/// <returns>True for success, false otherwise</returns>
		/// Increment values can typically changed cyclically
		/// Filter coefficients are all real values
		/// i.e.
		/// 1. interpolater example is coeffsV.length = 2, incrementV.length = 2,
		/// coeffV index is 0 and 1, incrmentV = { 0, 1 }
		/// 
		/// 2. decimator example is coeffsV.length = 4, increment.length = 4
		/// coeffV index is 1,2,1,3, incrmentV = { 2, 3, 3, 4 }
		private static bool FIRComplexRealResamp
		(double[] inputV, int inputLength, double[][] coeffsV,
		int[] incrementV, double resampRatio, out double[] outputV)
		{
			// initialize
			outputV = null;

			// The length check uses only row 0, so every row must have the same tap count.
			if (inputV == null || inputLength == 0 || coeffsV == null || inputLength < coeffsV[0].Length)
			{
				return (false);
			}

			// corresponding coeff index
			int coeffIdx = 0;

			// sum the coefficients
			double[] sumCoeffV = new double[coeffsV.Length];
			for (int i = 0; i < coeffsV.Length; i++)
			{
				for (int j = 0; j < coeffsV[0].Length; j++)
				{
					sumCoeffV[i] += coeffsV[i][j];
				}
			}

			// for loop temp 
			double re;
			double im;

			// do the filtering
			outputV = new double[2 * (int)(Math.Floor((inputLength - coeffsV[0].Length + 1) * resampRatio))];

			for (int i = 0, inputIdx = 0; i < outputV.Length; i += 2)
			{
				re = 0;
				im = 0;
				int j = 0;

				for (int k = coeffsV[0].Length - 1; k >= 0; k--)
				{
					re += inputV[inputIdx + j] * coeffsV[coeffIdx][k];
					im += inputV[inputIdx + j + 1] * coeffsV[coeffIdx][k];
					j += 2;
				}

				outputV[i] = re / sumCoeffV[coeffIdx];
				outputV[i + 1] = im / sumCoeffV[coeffIdx];
				inputIdx += incrementV[coeffIdx];
				// The row index and the increment index cycle together, so incrementV and coeffsV
				// must have equal lengths.
				coeffIdx = (coeffIdx + 1) % coeffsV.Length;
			}

			return (true);
		}

		/// <summary>
		/// Interpolator/decimator for real input and real filter coefficients
		/// </summary>
		/// <param name="inputV">Input data vector</param>
		/// <param name="inputLength">Length of input vector in pairs</param>
		/// <param name="coeffsV">Filter coefficients; the length should match the length of incrementV</param>
		/// <param name="incrementV">Filter coeff increments; the length should match the length of coeffsV</param>
		/// <param name="resampRatio">Resampling ratio</param>
		/// <param name="outputV">Resulting vector</param>
		/// <returns>True for success, false otherwise</returns>
		/// Increment values can typically changed cyclically
		/// Filter coefficients are all real values
		/// i.e.
		/// 1. interpolater example is coeffsV.length = 2, incrementV.length = 2,
		/// coeffV index is 0 and 1, incrmentV = { 0, 1 }
		/// 
		/// 2. decimator example is coeffsV.length = 4, increment.length = 4
		/// coeffV index is 1,2,1,3, incrmentV = { 2, 3, 3, 4 }			
		private static bool FIRRealRealResamp
		(double[] inputV, int inputLength, double[][] coeffsV, int[] incrementV,
		double resampRatio, out double[] outputV)
		{
			// initialize
			outputV = null;

			if (inputV == null || inputLength == 0 || coeffsV == null || inputLength < coeffsV[0].Length)
			{
				return (false);
			}

			// corresponding coeff index
			int coeffIdx = 0;

			// sum the coefficients
			double[] sumCoeffV = new double[coeffsV.Length];
			for (int i = 0; i < coeffsV.Length; i++)
			{
				for (int j = 0; j < coeffsV[0].Length; j++)
				{
					sumCoeffV[i] += coeffsV[i][j];
				}
			}			

			// do the filtering
			outputV = new double[(int)Math.Floor((inputLength - coeffsV[0].Length + 1) * resampRatio) - 1];
			double re;
			for (int i = 0, inputIdx = 0; i < outputV.Length; i++)
			{
				re = 0;
				int j = 0;
				for (int k = coeffsV[0].Length - 1; k >= 0; k--)
				{
					re += inputV[inputIdx + j] * coeffsV[coeffIdx][k];
					j++;
				}

				outputV[i] = re / sumCoeffV[coeffIdx];
				// Increments are in samples here. A 0 keeps the same window for the next polyphase
				// row.
				inputIdx += incrementV[coeffIdx];
				coeffIdx = (coeffIdx + 1) % coeffsV.Length;
			}

			return (true);
		}

		#endregion
	}
}
