using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

/// <summary>
/// Helpers of the report code: logon for the tables of a database and parameter lookup by name.
/// </summary>
static class Module1
{
	// applies the connection info to every table of the database
	public static void SetDBLogonForReport(Database oDatabase, ConnectionInfo oConInfo)
	{
		foreach (Table oTable in oDatabase.Tables)
		{
			TableLogOnInfo oLogOnInfo = oTable.LogOnInfo;
			oLogOnInfo.ConnectionInfo = oConInfo;
			oTable.ApplyLogOnInfo(oLogOnInfo);
		}
	}

	// the first parameter definition with the given name, else null
	public static ParameterFieldDefinition FindParameterFields(ParameterFieldDefinitions oParDefs, string strParName)
	{
		foreach (ParameterFieldDefinition oParDef in oParDefs)
		{
			if(oParDef.Name == strParName)
			{
				return oParDef;
			}
		}
		return null;
	}
}
