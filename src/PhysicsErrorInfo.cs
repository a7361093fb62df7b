/*
 * Builds the table of Physics-layer errors. The constructor passes the version to the base
 * ErrorInfo, then adds each code with a fixed severity and message to the inherited ErrorList.
 * Critical errors use codes 1–5, 21 and 61–64, and warnings use 81–85, 101 and 102.
 */
using System;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Defines the error codes for the Physics layer.
	/// </summary>
	public class PhysicsErrorInfo : ErrorInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PhysicsErrorInfo"/> class.
		/// </summary>
		/// <param name="version">The version.</param>
		public PhysicsErrorInfo(Version version)
			: base(version)
		{
			// Critical errors
			ErrorList.Add(new ItemInformation(1, Severity.CriticalError, "Required Board Not Detected", null));
			ErrorList.Add(new ItemInformation(2, Severity.CriticalError, "Invalid Option", null));
			ErrorList.Add(new ItemInformation(3, Severity.CriticalError, "Invalid Model", null));
			ErrorList.Add(new ItemInformation(4, Severity.CriticalError, "Process Flow Error", null));
			ErrorList.Add(new ItemInformation(5, Severity.CriticalError, "Required Hardware Unavailable", null));
			// Critical codes skip from 5 to 21 and then to 61, leaving those ranges unassigned in
			// this table.
			ErrorList.Add(new ItemInformation(21, Severity.CriticalError, "DMA Timeout", null));
			ErrorList.Add(new ItemInformation(61, Severity.CriticalError, "Value Out Of Range", null));
			ErrorList.Add(new ItemInformation(62, Severity.CriticalError, "Invalid Parameter", null));
			ErrorList.Add(new ItemInformation(63, Severity.CriticalError, "FIFO Overload", null));
			ErrorList.Add(new ItemInformation(64, Severity.CriticalError, "Early Sweep End", null));
			
			// Warnings
			ErrorList.Add(new ItemInformation(81, Severity.Warning, "First LO Unlock", null));
			// Warnings start at 81, above every critical code here, and pass null as the last
			// argument like the critical entries.
			ErrorList.Add(new ItemInformation(82, Severity.Warning, "Frequency Reference UnLock", null));
			ErrorList.Add(new ItemInformation(83, Severity.Warning, "First IF Overload", null));
			ErrorList.Add(new ItemInformation(84, Severity.Warning, "ADC Overload", null));
			ErrorList.Add(new ItemInformation(85, Severity.Warning, "Reverse Power Protection", null));
			// Warning codes jump from 85 to 101.
			ErrorList.Add(new ItemInformation(101, Severity.Warning, "Measurement UnCalibrated", null));
			ErrorList.Add(new ItemInformation(102, Severity.Warning, "System Not Aligned", null));
		}
	}
}
