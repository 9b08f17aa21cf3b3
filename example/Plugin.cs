using System.Data.Odbc;

/// <summary>
/// A plug-in for the call command, as a host's own assembly would hold it.
/// </summary>
public class Plugin
{
	public int Greet(string strParams, ref string strReturn)
	{
		strReturn = "Hello, " + strParams;
		return strParams.Length;
	}

	// reads the name of the item whose id is given
	public int Lookup(OdbcConnection oConnect, string strParams, ref string strReturn)
	{
		OdbcCommand oCommand = new OdbcCommand("SELECT name FROM item WHERE id = ?", oConnect);
		oCommand.Parameters.AddWithValue("id", int.Parse(strParams));
		object oName = oCommand.ExecuteScalar();
		strReturn = oName == null ? "not found" : oName.ToString();
		return oName == null ? 0 : 1;
	}
}
