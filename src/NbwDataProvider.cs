using System.Collections;
using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    ///  Get RBW noise BW ratio from HW's platform
    /// </summary>
    public class NbwDataProvider : INbwDataProvider
    {
        /// <summary>
        /// Maps the shape enum to a table key. Only Gaussian and Flattop have entries.
        /// </summary>
        private Hashtable m_RbwShape = new Hashtable();
        private Hashtable m_RBWNoiseBWTable;

        /// <summary>
        /// Only pass the required table obtained from platfrom XML defaults
        /// </summary>
        /// <param name="platformDataBase"></param>
        public NbwDataProvider(Hashtable platformDataBase)
        {
            m_RbwShape[NoiseFigureIntCalAlgorithm.RbwShape.Gaussian] = "Normal";
            m_RbwShape[NoiseFigureIntCalAlgorithm.RbwShape.Flattop] = "Flattop";
                       
            //check if  platform can support these table, else not supported
            if (platformDataBase["RbwGaussianNoiseBwFactor"] != null && platformDataBase["RbwFlattopNoiseBwRatio"] != null)
            {
                // Tables are used only when the platform provides both of them; otherwise the
                // fixed default applies.
                m_RBWNoiseBWTable = new Hashtable()
                {
                   {"Normal", platformDataBase["RbwGaussianNoiseBwFactor"]},
                   {"Flattop", platformDataBase["RbwFlattopNoiseBwRatio"]}
                };
            }    
        }

        /// <summary>
        /// Returns the noise bw factor.  If query value is not exact, then do a rounding to
        /// find closest size in table
        /// </summary>
        /// <param name="rbwShape"></param>
        /// <param name="rBW"></param>
        /// <returns></returns>
        public double GetNoiseBWFactor(NoiseFigureIntCalAlgorithm.RbwShape rbwShape, double rBW)
        {
            // no table support
            if (m_RBWNoiseBWTable == null)
            {
                // Fallback noise bandwidth factor used when no table is available.
                return  1.06; // default values found on PXA
            }

            // first look up the shape in the hash table
            bool isContains = m_RbwShape[rbwShape] != null && m_RBWNoiseBWTable.Contains(m_RbwShape[rbwShape]);
            if (!isContains)
            {
                return 1.06; // default values found on PXA
            }

            // next look up the closest RBW value in the table
            Hashtable shapeTable = (Hashtable)m_RBWNoiseBWTable[m_RbwShape[rbwShape]];
            // An exact match needs the identical double key. Otherwise the nearest RBW in the
            // table is used.
            isContains = shapeTable.Contains(rBW);         

            // if it doesnt contain it, then need to do some rounding
            double newRBW = rBW;
            if (!isContains)
            {
                newRBW = RoundRBW(rBW, shapeTable);
            }

            // return table value
            return (double)shapeTable[newRBW];         
        }

        /// <summary>
        /// Round the rbw according to what RBW's are available in the table
        /// </summary>
        /// <param name="rBW"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private double RoundRBW(double rBW, Hashtable table)
        {
            // Picks the nearest key by absolute difference. On a tie, the first key in enumeration
            // order is kept. An empty table returns -1.
            double min = Double.MaxValue;
            double res = -1;
            foreach (double d in table.Keys)
            {
                if (Math.Abs(rBW - d) < min)
                {
                    res = d;
                    min = Math.Abs(rBW - d);
                }
            }
            return res;
        }
    }
}
