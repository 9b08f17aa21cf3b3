using System;
using System.Globalization;
using System.IO;
using System.Reflection;

/// <summary>
/// Does a host program's part: creates the library's classes by name and calls them late bound.
/// </summary>
class Program
{
	static Assembly s_asmLibrary = typeof(RPToolsNet.CReportForm).Assembly;

	static int Main(string[] aArgs)
	{
		if(aArgs.Length >= 3 && aArgs[0] == "report")
		{
			Report(aArgs);
		}
		else if(aArgs.Length >= 5 && aArgs[0] == "call")
		{
			CallAsm(aArgs);
		}
		else
		{
			Console.Error.WriteLine("usage: Example report FILE DSN [NAME=VALUE ...] | call ASSEMBLY TYPE METHOD PARAMS [CONNECT [PRESQL]]");
			return 1;
		}
		return 0;
	}

	// calls a public method by name and prints its answer
	static object Call(object oTarget, string strMethod, params object[] aArgs)
	{
		object oResult = oTarget.GetType().InvokeMember(strMethod,
			BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, oTarget, aArgs);
		Console.WriteLine("{0}: {1}", strMethod, oResult);
		return oResult;
	}

	// prints the kept error after a status code that is not 0
	static void Check(object oReport, object oCode)
	{
		if((int)oCode != 0)
		{
			Call(oReport, "GetLastError");
		}
	}

	static void Report(string[] aArgs)
	{
		object oReport = s_asmLibrary.CreateInstance("RP_ReportDocument");
		Check(oReport, Call(oReport, "OpenCrReport", aArgs[1], aArgs[2], false, null, null, null, null));
		for(int i = 3; i < aArgs.Length; i++)
		{
			string[] aPair = aArgs[i].Split(new char[] { '=' }, 2);
			object oValue = aPair[1];
			int iValue;
			double dValue;
			// an int, else a double, else a string, so that each overload is reachable
			if(int.TryParse(aPair[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
			{
				oValue = iValue;
			}
			else if(double.TryParse(aPair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
			{
				oValue = dValue;
			}
			Check(oReport, Call(oReport, "AddRepParam", aPair[0], oValue));
		}
		Check(oReport, Call(oReport, "ShowCrReport", (object)null));
		Check(oReport, Call(oReport, "PrintCrReport"));
		Call(oReport, "FreeObjects");
	}

	static void CallAsm(string[] aArgs)
	{
		AppDomain oDomain = AppDomain.CreateDomain("plugins");
		object oExecute = oDomain.CreateInstanceFromAndUnwrap(s_asmLibrary.Location, "AppDomainAsmExecute");
		Call(oExecute, "LoadAsm", Path.GetFullPath(aArgs[1]), aArgs[2],
			aArgs.Length > 5 ? aArgs[5] : null, aArgs.Length > 6 ? aArgs[6] : null);
		object[] aCallArgs = new object[] { aArgs[3], aArgs[4], null };
		Call(oExecute, "CallMethod", aCallArgs);
		Console.WriteLine("returned: {0}", aCallArgs[2]);
		Call(oExecute, "FreeObjects");
		AppDomain.Unload(oDomain);
	}
}
