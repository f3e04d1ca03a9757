using System;
using System.Runtime.InteropServices;

namespace CommandPlugin
{
	/// <summary>
	/// Processor architecture codes of the Win32 SYSTEM_INFO structure.
	/// </summary>
	public enum Architecture : ushort
	{
		PROCESSOR_ARCHITECTURE_INTEL = 0,
		PROCESSOR_ARCHITECTURE_IA64 = 6,
		PROCESSOR_ARCHITECTURE_AMD64 = 9,
		PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PROCESSOR_INFO
	{
		public Architecture wProcessorArchitecture;
		public ushort wReserved;
	}

	/// <summary>
	/// Win32 SYSTEM_INFO, field for field.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SYSTEM_INFO
	{
		public PROCESSOR_INFO ProcessorInformation;
		public uint dwPageSize;
		public IntPtr lpMinimumApplicationAddress;
		public IntPtr lpMaximumApplicationAddress;
		public UIntPtr dwActiveProcessorMask;
		public uint dwNumberOfProcessors;
		public uint dwProcessorType;
		public uint dwAllocationGranularity;
		public ushort wProcessorLevel;
		public ushort wProcessorRevision;
	}
}
