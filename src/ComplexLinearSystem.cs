/*
 * Holds and solves a square complex linear system A·x = b. The constructor allocates A, x and b
 * for the given size; callers fill A and b, call Solve and read x, calling Zero before refilling
 * because Solve overwrites A and b during elimination. Solve uses Gaussian elimination with scaled
 * partial pivoting, keeping row order in a pivot index array instead of moving rows, then
 * back-substitutes. A system found singular or near-singular yields NaN in every element of x.
 */
using System;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
    public class ComplexLinearSystem
    {
        public Agilent.SA.Complex[][] A; //matrix to be solved
        public Agilent.SA.Complex[] x; //solution
        public Agilent.SA.Complex[] b; //known answer
        /// <summary>
        /// A size of zero or less leaves A, x and b null and makes Solve and Zero do nothing.
        /// </summary>
        private int m_size; //dimension of matrix, number of equations
        /// <summary>
        /// Constructor
        /// </summary>
        public ComplexLinearSystem(int size) //constructor
        {
            m_size = size;
            if (m_size > 0)
            {
                A = new Agilent.SA.Complex[m_size][];
                for (int i = 0; i < m_size; i++)
                {
                    A[i] = new Agilent.SA.Complex[m_size];
                }
                x = new Agilent.SA.Complex[m_size];
                b = new Agilent.SA.Complex[m_size];
            }
        }

        /// <summary>
        /// The size of each element is taken as the square root of MathUtilities.Power of its
        /// parts. Row scale s[i] is the largest element size in row i, and any row whose scale
        /// falls below Epsilon marks the system singular.
        /// </summary>
        public void Solve()
        {
			if (null != A && null != x && null != b && m_size > 0)
			{
				const double Epsilon = 1.0e-30f;
                int i = 0;
                int j = 0;
                int k = 0;
                bool singularsys = false;
                double[] s = new double[m_size];
                int[] ipvt = new int[m_size];
                double colmax = 0;

                for (i = 0; i < m_size && !singularsys; i++)
                {
                    Agilent.SA.Complex[] ai = A[i];
                    ipvt[i] = i;
                    s[i] = System.Math.Sqrt(MathUtilities.Power(ai[0].Real, ai[0].Imaginary));
                    for (j = 1; j < m_size; j++)
                    {
                        colmax = System.Math.Sqrt(MathUtilities.Power(ai[j].Real, ai[j].Imaginary));
                        if (s[i] < colmax)
                        {
                            s[i] = colmax;
                        }
                    }
                    if (s[i] < Epsilon)
                    {
                        singularsys = true;
                    }
                }

                j = 0;
                // For each column j, picks from the rows not yet used the one whose element is
                // largest relative to its row scale; the swap touches only ipvt, so A keeps its
                // order and every later access goes through ipvt.
                for (; j < m_size - 1 && !singularsys; j++)
                {
                    int imax = j;
                    Agilent.SA.Complex[] aiPivot = A[ipvt[imax]];
                    double smax = System.Math.Sqrt(MathUtilities.Power(aiPivot[j].Real, aiPivot[j].Imaginary)) / s[ipvt[imax]];
                    for (i = j + 1; i < m_size; i++)
                    {
                        Agilent.SA.Complex[] ai1 = A[ipvt[i]];
                        double test = System.Math.Sqrt(MathUtilities.Power(ai1[j].Real, ai1[j].Imaginary)) / s[ipvt[i]];
                        if (smax < test)
                        {
                            smax = test;
                            imax = i;
                        }
                    }
                    if (Epsilon <= smax)
                    {
                        if (ipvt[j] != ipvt[imax])
                        {
                            int tmp = ipvt[j];
                            ipvt[j] = ipvt[imax];
                            ipvt[imax] = tmp;
                        }

                        aiPivot = A[ipvt[j]];
                        for (i = j + 1; i < m_size; i++)
                        {
                            Agilent.SA.Complex[] ai2 = A[ipvt[i]];
                            // Multiplier C is the row's column-j element times the pivot's
                            // conjugate, divided by den; C times the pivot row is then subtracted
                            // from the row and from its b entry.
                            double den = MathUtilities.Power(aiPivot[j].Real, aiPivot[j].Imaginary);
                            Agilent.SA.Complex C = new Agilent.SA.Complex(
                                                (ai2[j].Real * aiPivot[j].Real + ai2[j].Imaginary * aiPivot[j].Imaginary) / den,
                                                (ai2[j].Imaginary * aiPivot[j].Real - ai2[j].Real * aiPivot[j].Imaginary) / den);
                            for (k = 0; k < m_size; k++)
                            {
                                ai2[k].Real -= C.Real * aiPivot[k].Real - C.Imaginary * aiPivot[k].Imaginary;
                                ai2[k].Imaginary -= C.Imaginary * aiPivot[k].Real + C.Real * aiPivot[k].Imaginary;
                            }
                            b[ipvt[i]].Real -= C.Real * b[ipvt[j]].Real - C.Imaginary * b[ipvt[j]].Imaginary;
                            b[ipvt[i]].Imaginary -= C.Imaginary * b[ipvt[j]].Real + C.Real * b[ipvt[j]].Imaginary;
                        }
                    }
                    else
                    {
                        singularsys = true;
                    }
                }

                if (!singularsys)
                {
                    // Back substitution starts at the last pivot row, with its diagonal handled by
                    // the same conjugate-over-den form, then works upward, subtracting known
                    // terms. For the 2x2 system from LmsEstimator this is one elimination step
                    // followed by two back-substitution steps.
                    Agilent.SA.Complex[] ai = A[ipvt[m_size - 1]];
                    int ii = m_size - 1;
                    if (Epsilon <= System.Math.Sqrt(MathUtilities.Power(ai[ii].Real, ai[ii].Imaginary)))
                    {
                        double Den = MathUtilities.Power(ai[ii].Real, ai[ii].Imaginary);
                        x[ii].Real = (b[ipvt[ii]].Real * ai[ii].Real
                            + b[ipvt[ii]].Imaginary * ai[ii].Imaginary) / Den;
                        x[ii].Imaginary = (b[ipvt[ii]].Imaginary * ai[ii].Real
                            - b[ipvt[ii]].Real * ai[ii].Imaginary) / Den;
                        while (0 <= --ii)
                        {
                            Agilent.SA.Complex SUM = new Agilent.SA.Complex(0, 0);
                            ai = A[ipvt[ii]];
                            for (j = ii + 1; j < m_size; j++)
                            {
                                SUM.Real -= ai[j].Real * x[j].Real - ai[j].Imaginary * x[j].Imaginary;
                                SUM.Imaginary -= ai[j].Imaginary * x[j].Real + ai[j].Real * x[j].Imaginary;
                            }
                            SUM.Real += b[ipvt[ii]].Real;
                            SUM.Imaginary += b[ipvt[ii]].Imaginary;
                            Den = MathUtilities.Power(ai[ii].Real, ai[ii].Imaginary);
                            x[ii].Real = (SUM.Real * ai[ii].Real + SUM.Imaginary * ai[ii].Imaginary) / Den;
                            x[ii].Imaginary = (SUM.Imaginary * ai[ii].Real - SUM.Real * ai[ii].Imaginary) / Den;
                        }
                    }
                    else
                    {
                        singularsys = true;
                    }
                }

                // Every singular case ends here, so callers get NaN in x rather than values from
                // an earlier solve.
                if (singularsys)
                {
                    for (i = 0; i < m_size; i++)
                    {
                        x[i].Real = Double.NaN;
                        x[i].Imaginary = Double.NaN;
                    }
                }
			}
        }
        /// <summary>
        /// Clears A and b to zero and sets x to NaN, ready for the next fill.
        /// </summary>
        public void Zero()
        {
            if (m_size > 0)
            {
                for (int i = 0; i < m_size; i++)
                {
                    for (int j = 0; j < m_size; j++)
                    {
                        A[i][j].Real = 0;
                        A[i][j].Imaginary = 0;
                    }
                    b[i].Real = 0;
                    b[i].Imaginary = 0;
                    x[i].Real = Double.NaN;
                    x[i].Imaginary = Double.NaN;
                }
            }
        }
    }
}
