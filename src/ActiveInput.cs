/*
 * Exposes the instrument's active signal-input state (RF or baseband active, baseband hardware
 * present, complex or real-only I/Q data, reference impedance and volts-squared-to-dBm factors)
 * through static members backed by two cached settings objects. The first time a member finds its
 * field null, initInputPort fetches both objects from the system-current proxies. They are kept
 * until Reset clears them, after which the next access fetches them again.
 */
using Agilent.SA.GpsaTypes;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public class ActiveInput
    {
        /// <summary>
        /// Cached settings shared by every caller in the process; null means they have not been
        /// fetched yet or were cleared by Reset.
        /// </summary>
        static IBbiqInputProperties m_bbiqSettings;
        static IActiveSignalInput m_inputPortSettings;

        public static bool HasBasebandHw
        {
            get
            {
                if (m_inputPortSettings == null)
                {
                    initInputPort();
                }

                return m_bbiqSettings.HasBbiqHw;
            }
        }

        public static bool RfIsActive
        {
            get
            {
                if (m_inputPortSettings == null)
                {
                    initInputPort();
                }

                return m_inputPortSettings.RfIsActive;
            }
        }

        public static bool BasebandIsActive
        {
            get
            {
                if (m_inputPortSettings == null)
                {
                    initInputPort();
                }

                return m_inputPortSettings.BasebaseIsActive;
            }
        }

        public static bool BasebandIsComplexData
        {
            get
            {
                if (m_bbiqSettings == null)
                {
                    initInputPort();
                }

                // Only the default value of the enum counts as complex data.
                // BasebandIsRealOnlyData makes the same comparison with the results swapped, so
                // for the same setting the two properties are always opposite.
                Agilent.SA.Types.BbiqSignalInput currentBbiqInputType = m_bbiqSettings.BbiqSignalInput;
                if(currentBbiqInputType == default(Agilent.SA.Types.BbiqSignalInput))
                {
                    return true;
                }
                return false;
            }
        }

        public static bool BasebandIsRealOnlyData
        {
            get
            {
                if (m_bbiqSettings == null)
                {
                    initInputPort();
                }

                Agilent.SA.Types.BbiqSignalInput currentBbiqInputType = m_bbiqSettings.BbiqSignalInput;
                if (currentBbiqInputType == default(Agilent.SA.Types.BbiqSignalInput))
                {
                    return false;
                }
                return true;
            }
        }

        public static double BasebandReferenceImpedance
        {
            get
            {
                if (m_bbiqSettings == null)
                {
                    initInputPort();
                }
                return m_bbiqSettings.BbiqReferenceImpedance;
            }
        }

        /// <summary>
        /// Both conversion methods ask the active-input settings object for the factor, one as a
        /// double and one as a float.
        /// </summary>
        public static double GetVoltsSqToDbm()
        {
            if (m_inputPortSettings == null)
            {
                initInputPort();
            }
            return m_inputPortSettings.GetVoltsSqToDbm();
        }

        public static float GetVoltsSqToDbmAsFloat()
        {
            if (m_inputPortSettings == null)
            {
                initInputPort();
            }
            return m_inputPortSettings.GetVoltsSqToDbmAsFloat();
        }

        public static bool RequiresImpedanceCorrection
        {
            get
            {
                if (m_inputPortSettings == null)
                {
                    initInputPort();
                }
                return m_inputPortSettings.RequiresImpedanceCorrection;
            }
        }

        private static void initInputPort()
        {
            // Both fields are assigned together, so a null check on either one fetches both.
            m_bbiqSettings = BbiqInputCurrentProxy.SystemCurrentPropertyValues;
            m_inputPortSettings = ActiveSignalInputCurrentProxy.SystemCurrentPropertyValues;
        }

        public static void Reset()
        {
            // Clearing both fields makes the next member access fetch the settings again instead
            // of reusing the cached objects.
            m_bbiqSettings = null;
            m_inputPortSettings = null;
        }
    }
}
