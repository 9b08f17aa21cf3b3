/*
 * Drives RP_ReportDocument against the stub Crystal runtime. Each test writes REPORT to a temp
 * file, opens it with OpenCrReport, then checks what the stubs record: logon info, parameter
 * values, the viewer's text or the printed line. Attribute and Value use Single, so a missing or
 * duplicated name fails the test.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using RPToolsNet;
using Xunit;

public class ReportTests
{
	// A report with a table and three parameters, and a subreport with a table and a parameter of its own.
	const string REPORT = "<Report Title='Orders'><Table/><Parameter Name='Customer' Kind='StringParameter'/>"
		+ "<Parameter Name='Amount' Kind='NumberParameter'/><Parameter Name='Paid' Kind='BooleanParameter'/>"
		+ "<Subreport Title='Lines'><Table/><Parameter Name='Region' Kind='StringParameter'/></Subreport></Report>";

	static string WriteReport(string strText)
	{
		string strFile = Path.GetTempFileName();
		File.WriteAllText(strFile, strText);
		return strFile;
	}

	static RP_ReportDocument Open(bool bIntegratedSecurity)
	{
		RP_ReportDocument oReport = new RP_ReportDocument();
		// Fails the calling test at once unless opening answers status 0.
		Assert.Equal(0, oReport.OpenCrReport(WriteReport(REPORT), "MyDSN", bIntegratedSecurity, "Shop", "joe", "secret", null));
		return oReport;
	}

	static object Attribute(DbConnectionAttributes oAttributes, string strName)
	{
		return oAttributes.Collection.Single(o => (string)o.Name == strName).Value;
	}

	static object Value(ParameterFieldDefinitions oParDefs, string strName)
	{
		return oParDefs.Single(o => o.Name == strName).CurrentValues.Single().Value;
	}

	[Fact]
	public void OpenCrReportLogsOnEveryTableOfReportAndSubreport()
	{
		RP_ReportDocument oReport = Open(false);
		// The stub gives the report and the subreport one Table each, so a count of 2 shows the
		// subreport's tables were reached too.
		Table[] aTables = oReport.Database.Tables.Concat(oReport.Subreports[0].Database.Tables).ToArray();
		Assert.Equal(2, aTables.Length);
		// Distinct().Single() requires every table to hold the same ConnectionInfo object,
		// compared by reference, since the class does not override Equals.
		ConnectionInfo oInfo = aTables.Select(o => o.LogOnInfo.ConnectionInfo).Distinct().Single();
		Assert.Equal("Shop", oInfo.DatabaseName);
		Assert.Equal("joe", oInfo.UserID);
		Assert.Equal("secret", oInfo.Password);
		// QE_LogonProperties is itself a DbConnectionAttributes nested in Attributes, hence the
		// two lookups.
		Assert.Equal("MyDSN", Attribute((DbConnectionAttributes)Attribute(oInfo.Attributes, "QE_LogonProperties"), "DSN"));

		// With integrated security, the user and password passed to Open are expected to be
		// dropped.
		oInfo = Open(true).Database.Tables[0].LogOnInfo.ConnectionInfo;
		Assert.True(oInfo.IntegratedSecurity);
		Assert.Null(oInfo.UserID);
		Assert.Null(oInfo.Password);
	}

	[Fact]
	public void OpenCrReportRunsPreExecuteStatementOnTheDSN()
	{
		string strIni = Path.GetTempFileName();
		// Writes an odbc.ini defining the DSN RPToolsTest on a new SQLite file; an ODBC driver
		// manager that honours ODBCINI reads it.
		File.WriteAllText(strIni, "[RPToolsTest]\nDriver=SQLite3\nDatabase=" + Path.GetTempFileName() + "\n");
		Environment.SetEnvironmentVariable("ODBCINI", strIni);
		RP_ReportDocument oReport = new RP_ReportDocument();
		Assert.Equal(0, oReport.OpenCrReport(WriteReport(REPORT), "RPToolsTest", false, null, "joe", "secret", "CREATE TABLE item AS SELECT 'bolt' AS name"));
		using(OdbcConnection oConnection = new OdbcConnection("DSN=RPToolsTest"))
		{
			oConnection.Open();
			// A separate connection sees the table, so the pre-execute statement ran on the DSN's
			// database.
			Assert.Equal("bolt", new OdbcCommand("SELECT name FROM item", oConnection).ExecuteScalar());
		}
	}

	[Fact]
	public void OpenCrReportAnswersErrorCodes()
	{
		RP_ReportDocument oReport = new RP_ReportDocument();
		// An empty DSN answers 6, and an unreadable file answers 7, after which GetLastError names
		// the file.
		Assert.Equal(6, oReport.OpenCrReport(WriteReport(REPORT), "", false, null, null, null, null));
		Assert.Equal(7, oReport.OpenCrReport("/nonexistent/report.xml", "MyDSN", false, null, null, null, null));
		Assert.Contains("report.xml", oReport.GetLastError());
	}

	[Fact]
	public void AddRepParamAppliesValuesOfMatchingKinds()
	{
		RP_ReportDocument oReport = Open(false);
		Assert.Equal(0, oReport.AddRepParam("Customer", "ACME"));
		Assert.Equal(0, oReport.AddRepParam("Region", "North"));
		// 12.5 suits the NumberParameter. The int 2 goes to the BooleanParameter and reads as
		// true; 0 later gives false.
		Assert.Equal(0, oReport.AddRepParam("Amount", 12.5));
		Assert.Equal(0, oReport.AddRepParam("Paid", 2));
		Assert.Equal("ACME", Value(oReport.DataDefinition.ParameterFields, "Customer"));
		Assert.Equal("North", Value(oReport.Subreports[0].DataDefinition.ParameterFields, "Region"));
		Assert.Equal(12.5, Value(oReport.DataDefinition.ParameterFields, "Amount"));
		Assert.Equal(true, Value(oReport.DataDefinition.ParameterFields, "Paid"));
		// Applying again replaces the current value rather than adding one, as the Single in Value
		// checks.
		Assert.Equal(0, oReport.AddRepParam("Paid", 0));
		Assert.Equal(false, Value(oReport.DataDefinition.ParameterFields, "Paid"));
	}

	[Fact]
	public void AddRepParamRefusesUnknownNamesAndWrongKinds()
	{
		RP_ReportDocument oReport = Open(false);
		Assert.Equal(4, oReport.AddRepParam("Nobody", "x"));
		// A double and an int are both refused with 5 for a StringParameter, and an unknown name
		// gives 4. ParameterFields[0] is Customer, so its empty values show nothing was applied.
		Assert.Equal(5, oReport.AddRepParam("Customer", 1.5));
		Assert.Equal(5, oReport.AddRepParam("Customer", 1));
		Assert.Empty(oReport.DataDefinition.ParameterFields[0].CurrentValues);
	}

	// Shows the dialog, closes it from a timer and returns its caption and its viewer's text.
	static string[] Show(RP_ReportDocument oReport, string strTitle)
	{
		string[] aSeen = null;
		// Tick only fires while ShowCrReport pumps messages for its dialog, so it can read and
		// close the form before ShowCrReport returns.
		Timer oTimer = new Timer();
		oTimer.Interval = 200;
		oTimer.Tick += (oSender, oArgs) =>
		{
			// Stopped first so that no second tick fires while the form closes.
			oTimer.Stop();
			CReportForm oForm = Application.OpenForms.OfType<CReportForm>().Single();
			// Controls[0] is the stub viewer's Label, holding the title and one "name = values"
			// line per parameter.
			aSeen = new string[] { oForm.Text, oForm.m_CReportViewer.Controls[0].Text };
			oForm.Close();
		};
		oTimer.Start();
		Assert.Equal(0, oReport.ShowCrReport(strTitle));
		return aSeen;
	}

	[Fact]
	public void ShowCrReportShowsTitleAndAppliedValues()
	{
		RP_ReportDocument oReport = Open(false);
		oReport.AddRepParam("Customer", "ACME");
		oReport.AddRepParam("Region", "North");
		string[] aSeen = Show(oReport, "Q1");
		// The caption is "Report : " plus the given title; with null, the report's own title
		// Orders is used.
		Assert.Equal("Report : Q1", aSeen[0]);
		Assert.Contains("Customer = ACME", aSeen[1]);
		// Region belongs to the subreport, so subreport parameters reach the viewer too.
		Assert.Contains("Region = North", aSeen[1]);
		Assert.Equal("Report : Orders", Show(oReport, null)[0]);
	}

	[Fact]
	public void PrintCrReportPrintsFirstPageOnce()
	{
		RP_ReportDocument oReport = Open(false);
		TextWriter oOut = Console.Out;
		StringWriter oPrinted = new StringWriter();
		// The stub PrintToPrinter writes the job to standard output; the finally restores it even
		// when the assert fails.
		Console.SetOut(oPrinted);
		try
		{
			Assert.Equal(0, oReport.PrintCrReport());
		}
		finally
		{
			Console.SetOut(oOut);
		}
		Assert.Contains("\"Orders\"", oPrinted.ToString());
		// PrintCrReport is expected to ask for one collated copy of page 1 only.
		Assert.Contains("1 copies, collated True, pages 1 to 1", oPrinted.ToString());
	}
}
