/*
 * Declares enums for event-recording outcomes, logging verbosity levels and user gender, with no
 * logic attached.
 */
using UnityEngine;

namespace Analytics
{
	public enum EventRecordStatus
	{
		Failed,
		Recorded,
		UniqueCountExceeded,
		ParamsCountExceeded,
		LogCountExceeded,
		LoggingDelayed
	}

	public enum LogLevel
	{
		None,
		CriticalOnly,
		Debug,
		All
	}

	public enum UserGender
	{
		None,
		Male,
		Female
	}
}
