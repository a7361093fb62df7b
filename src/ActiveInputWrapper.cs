/*
 * Wraps the static ActiveInput members in an instance class so callers can hold an object and use
 * an overriding subclass. Each virtual member forwards straight to the matching static property or
 * method. Every instance therefore shares ActiveInput's single cached state.
 */
namespace Agilent.SA.MAC
{
    public class ActiveInputWrapper
    {
        public virtual bool HasBasebandHw
        {
            get
            {
                return ActiveInput.HasBasebandHw;
            }
        }

        public virtual bool RfIsActive
        {
            get
            {
                return ActiveInput.RfIsActive;
            }
        }

        public virtual bool BasebandIsActive
        {
            get
            {
                return ActiveInput.BasebandIsActive;
            }
        }

        /// <summary>
        /// This and BasebandIsRealOnlyData come from the same enum comparison in ActiveInput, so
        /// for unchanged settings they return opposite values.
        /// </summary>
        public virtual bool BasebandIsComplexData
        {
            get
            {
                return ActiveInput.BasebandIsComplexData;
            }
        }

        public virtual bool BasebandIsRealOnlyData
        {
            get
            {
                return ActiveInput.BasebandIsRealOnlyData;
            }
        }

        public virtual double BasebandReferenceImpedance
        {
            get
            {
                return ActiveInput.BasebandReferenceImpedance;
            }
        }

        public virtual double GetVoltsSqToDbm()
        {
            return ActiveInput.GetVoltsSqToDbm();
        }

        public virtual float GetVoltsSqToDbmAsFloat()
        {
            return ActiveInput.GetVoltsSqToDbmAsFloat();
        }

        public virtual bool RequiresImpedanceCorrection
        {
            get
            {
                return ActiveInput.RequiresImpedanceCorrection;
            }
        }

        /// <summary>
        /// Clears the shared static cache, so the call affects every instance and every direct user
        /// of ActiveInput, not just this object.
        /// </summary>
        public virtual void Reset()
        {
            ActiveInput.Reset();
        }
    }
}
