/*
 * Abstract base for acquisition settings; subclasses write them into an IMacEngine through Apply,
 * and RunNumber starts at 1.
 */
using Agilent.SA.MAC;

namespace Agilent.SA.MAC.Msr
{
    public abstract class AcqConfigBase
    {
        #region Properties
        public int RunNumber { get; set; }
        internal int RunCount { get; set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Constructors
        /// </summary>
		protected AcqConfigBase()
		{
			this.RunNumber = 1;
		}
        #endregion Constructors

        #region Internal Methods
        /// <summary>
        /// Subclasses copy their settings into the handler's Variables here.
        /// </summary>
        internal abstract void Apply(IMacEngine handler);
        #endregion Internal Methods
    }
}
