/*
 * Asks Windows for the processor architecture through GetSystemInfo and maps it to a short tag:
 * "32" for x86, "64I" for Itanium, "64E" for x64, or "unknown".
 */
using System.Runtime.InteropServices;

namespace CommandPlugin
{
	public class CheckOSBitSize
	{
		[DllImport("kernel32.dll", EntryPoint = "GetSystemInfo", CharSet = CharSet.Auto)]
		internal static extern void GetSystemInfo(out SYSTEM_INFO systemInfo);

		public static string CheckSize()
		{	
			SYSTEM_INFO SysInfo;
			GetSystemInfo(out SysInfo);
			
			switch(SysInfo.ProcessorInformation.wProcessorArchitecture){
				case Architecture.PROCESSOR_ARCHITECTURE_INTEL:
					return "32";
				case Architecture.PROCESSOR_ARCHITECTURE_IA64:
					return "64I";
				case Architecture.PROCESSOR_ARCHITECTURE_AMD64:
					return "64E";
				case Architecture.PROCESSOR_ARCHITECTURE_UNKNOWN:
					return "unknown";
			}
			// Any architecture value without a case above also yields "unknown".
			return "unknown";
		}
	}

}
