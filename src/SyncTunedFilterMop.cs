/*
 * Models the complex response of a filter built from NumberOfPoles identical single-pole stages at
 * an offset deltaF from its center. All inputs and outputs live in a Variables store behind typed
 * properties. CalcFreq3dB derives each stage's 3 dB frequency from the overall bandwidth Rbw.
 * Operate then uses Freq3dB to fill Mag, Phase, Real and Imag, so Freq3dB must be computed or set
 * before Operate runs.
 */
using System;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
	public class SyncTunedFilterMop
	{

        #region

        public class NameStrings
        {
            public const string numPoles = "numPoles";
            public const string freq3dB = "freq3dB";
            public const string calc3dBFlag = "calc3dBFlag";
            public const string rbw = "rbw";
            public const string r_mag = "r_mag";
            public const string r_phase = "r_phase";
            public const string r_real = "r_real";
            public const string r_imag = "r_imag";
        }
        private Variables m_Variables = new Variables();
        public SyncTunedFilterMop()
        {
            ConstructVariables();
        }
        private void ConstructVariables()
        {
            m_Variables.Add(NameStrings.numPoles, 0);
            m_Variables.Add(NameStrings.freq3dB, 0.0);
            m_Variables.Add(NameStrings.calc3dBFlag, false);
            m_Variables.Add(NameStrings.rbw, 0.0);
            m_Variables.Add(NameStrings.r_mag, 0.0);
            m_Variables.Add(NameStrings.r_phase, 0.0);
            m_Variables.Add(NameStrings.r_real, 0.0);
            m_Variables.Add(NameStrings.r_imag, 0.0);
        }
        #endregion

        #region Variables

        public int NumberOfPoles
        {
            get { return (int)m_Variables[NameStrings.numPoles].Value; }
            set { m_Variables[NameStrings.numPoles].Value = value; }
        }
        public double Freq3dB
        {
            get { return (double)m_Variables[NameStrings.freq3dB].Value; }
            set { m_Variables[NameStrings.freq3dB].Value = value; }
        }
        public bool Calc3dBFlag
        {
            get { return (bool)m_Variables[NameStrings.calc3dBFlag].Value; }
            set { m_Variables[NameStrings.calc3dBFlag].Value = value; }
        }
        public double Rbw
        {
            get { return (double)m_Variables[NameStrings.rbw].Value; }
            set { m_Variables[NameStrings.rbw].Value = value; }
        }
        public double Mag
        {
            get { return (double)m_Variables[NameStrings.r_mag].Value; }
            set { m_Variables[NameStrings.r_mag].Value = value; }
        }
        public double Phase
        {
            get { return (double)m_Variables[NameStrings.r_phase].Value; }
            set { m_Variables[NameStrings.r_phase].Value = value; }
        }
        public double Real
        {
            get { return (double)m_Variables[NameStrings.r_real].Value; }
            set { m_Variables[NameStrings.r_real].Value = value; }
        }
        public double Imag
        {
            get { return (double)m_Variables[NameStrings.r_imag].Value; }
            set { m_Variables[NameStrings.r_imag].Value = value; }
        }
        #endregion

        #region Calc 3 dB Frequency
        public void CalcFreq3dB()
        {
            if (NumberOfPoles == 0) return;
            if (Rbw == 0) return;
            // Picks the per-stage frequency so the whole cascade is 3 dB down at deltaF = Rbw/2.
            // With x = sqrt(2^(1/n) - 1), each stage gives 1/sqrt(x²+1) = 2^(-1/(2n)), and n
            // stages together give 1/sqrt(2). One pole gives Rbw/2; four poles give about
            // 1.149·Rbw. Zero poles or zero Rbw leave Freq3dB and the flag unchanged.
            Freq3dB = Rbw / 2.0 / (Math.Sqrt(Math.Pow(2.0, 1.0 / NumberOfPoles) - 1.0));
            Calc3dBFlag = true;
        }
        #endregion

        #region PL511_q Operate
        public void Operate(double deltaF)
        {
            // mag = (1/Sqrt(((deltaF)/Freq3dB)^2 + 1))^numberOfPoles
            if (NumberOfPoles == 0) return;
            // One stage's magnitude is 1/sqrt((deltaF/Freq3dB)²+1), raised to the pole count. At
            // deltaF = 0 this is 1 with phase 0, and the phase grows by atan2(deltaF, Freq3dB) for
            // each stage.
            Mag = Math.Pow(1.0 / Math.Sqrt(Math.Pow((deltaF) / Freq3dB,2.0) + 1), NumberOfPoles);
            Phase = NumberOfPoles * Math.Atan2(deltaF, Freq3dB);
            // Real and Imag are the rectangular form of Mag and Phase.
            Real = Mag * Math.Cos(Phase);
            Imag = Mag * Math.Sin(Phase);
        }
        #endregion
    }
}
