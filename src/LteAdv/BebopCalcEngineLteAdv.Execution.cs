/*
 * Runs one calculation pass of the LTE Advanced engine through its handler. It copies
 * configuration and parameters into the handler, calls Setup, attaches the input data and freshly
 * reset output tables, executes, and then averages the results. In aggregated-bandwidth mode only
 * the master engine drives the pass: it gathers parameters and output tables from every engine in
 * CalcEngineList, keying each table by that engine's CurrentCC. A non-master engine returns right
 * after clearing the handler's lists. The abort flag is checked before and after execution, and
 * when set it skips all later steps.
 */
using System.Collections;
using Agilent.SA.GpsaTypes;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SA.MAC.Msr;

namespace Agilent.SA.MAC.LteAdv
{
    /// <summary>
    /// Provides common LTE Advanced support for Bebop-based measurements
    /// </summary>
    public partial class BebopCalcEngineLteAdv : BebopCalcEngine
    {
        /// <summary>
        /// A true needBebopGo calls the handler's Execute, and false calls ExecuteWithoutBebopGo.
        /// </summary>
        protected void ExecuteBebop(bool needBebopGo = true)
        {
            if (needBebopGo)
                this.BebopHandler.Execute();
            else
                this.BebopHandler.ExecuteWithoutBebopGo();
        }

        /// <summary>
        /// The fetch path runs the full pass but passes false, so the handler runs
        /// ExecuteWithoutBebopGo.
        /// </summary>
        internal override void ExecuteFetchBebop()
        {
            this.DoExecute(false);
        }

        private void DoExecute(bool needBebopoGo = true)
        {
            this.TheBebopHandler.BopConfiguration = this.BopConfiguration;
            this.TheBebopHandler.AcqInAggregatedBW = this.AcqInAggregatedBW;
            if (AcqInAggregatedBW)
            {
                this.TheBebopHandler.ParameterDataList.Clear();
                this.TheBebopHandler.OutputDataList.Clear();
                // A non-master engine stops here, before Setup, so the master's pass does all the
                // work for every carrier.
                if (IsMaster)
                {
                    foreach (BebopCalcEngineLteAdv engine in this.CalcEngineList)
                    {
                        this.TheBebopHandler.ParameterDataList.Add(engine.ParameterData);
                    }
                    this.TheBebopHandler.ParameterData = this.ParameterData;
                }
                else
                    return;
            }
            else
                this.TheBebopHandler.ParameterData = this.ParameterData;
            // Setup needs the parameters assigned above. With InitOnly set, the pass ends after
            // setup and never touches input or output data.
            this.TheBebopHandler.Setup();

            if (this.InitOnly)
            {
                return;
            }

            this.TheBebopHandler.InputData = this.Data;
            if (AcqInAggregatedBW)
            {
                this.TheBebopHandler.OutputDataList.Clear();
                foreach (BebopCalcEngineLteAdv engine in this.CalcEngineList)
                {
                    // Each output table is taken from ThreadDataList by the engine's CurrentCC,
                    // reset, and added in CalcEngineList order.
                    Hashtable outputData = this.ThreadDataList[engine.CurrentCC];
                    engine.ResetOutPutData(outputData);
                    this.TheBebopHandler.OutputDataList.Add(outputData);
                }
            }
            else
            {
                Hashtable outputData = this.ThreadData[ThreadOutputDataKey] as Hashtable;
                this.ResetOutPutData(outputData);
                this.TheBebopHandler.OutputData = outputData;
            }

            if (this._aborted)
            {
                return;
            }

            this.ExecuteBebop(needBebopoGo);
            if (this._aborted)
            {
                return;
            }
            if (AcqInAggregatedBW)
            {
                if (AverageNumber > 1)
                {
                    // The count is read once and raised only after every engine has averaged. If
                    // it starts at 3, all engines average with 3 and it then becomes 4.
                    int averageCount = AverageCount;
                    Hashtable threadData = null;
                    foreach (BebopCalcEngineLteAdv engine in this.CalcEngineList)
                    {
                        if (engine.IsMaster)
                        {
                            threadData = this.ThreadDataList[engine.CurrentCC];
                            // The master locks its own thread table and also averages the
                            // predemodulation results. The other engines lock their own
                            // CalcEngineOutputData instead.
                            lock (threadData)
                            {
                                Hashtable outputData = this.ThreadDataList[engine.CurrentCC];
                                this.AverageResults(outputData, AverageCount);
                                this.AveragePredemodResults(threadData, AverageCount);
                            }
                        }
                        else
                        {
                            lock (engine.CalcEngineOutputData)
                            {
                                Hashtable outputData = this.ThreadDataList[engine.CurrentCC];
                                engine.AverageResults(outputData, AverageCount);
                            }
                        }
                    }
                    this.AverageCount = averageCount + 1;
                }
                else
                {
                    // Finds the master's table. If no engine in the list is master, threadData
                    // stays null and the lock below throws ArgumentNullException.
                    Hashtable threadData = null;
                    foreach (BebopCalcEngineLteAdv engine in this.CalcEngineList)
                    {
                        if (engine.IsMaster)
                        {
                            threadData = this.ThreadDataList[engine.CurrentCC];
                        }
                    }
                    lock (threadData)
                    {
                        foreach (BebopCalcEngineLteAdv engine in this.CalcEngineList)
                        {
                            lock (engine.CalcEngineOutputData)
                            {
                                Hashtable outputData = this.ThreadDataList[engine.CurrentCC];
                                // Passing -1 instead of a count is the case used when
                                // AverageNumber is 1 or less.
                                engine.AverageResults(outputData, -1);
                            }
                        }
                        this.AveragePredemodResults(threadData, -1);
                    }
                }
            }
            else
            {
                Hashtable outputData = this.ThreadData[ThreadOutputDataKey] as Hashtable;
                if (AverageNumber > 1)
                {
                    // The count is read, used and incremented under the same lock, so the count
                    // and the averaged results change together.
                    lock (CalcEngineOutputData)
                    {
                        int averageCount = AverageCount;
                        this.AverageResults(outputData, AverageCount);
                        this.AverageCount = averageCount + 1;
                    }
                }
                else
                {
                    this.AverageResults(outputData, -1);
                }
            }
        }
    }
}
