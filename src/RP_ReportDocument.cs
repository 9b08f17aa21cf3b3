/*
 * Wraps a Crystal Reports document for a host that works with integer status codes. OpenCrReport
 * builds an ODBC logon from a DSN, can run one SQL statement, loads the report file and applies
 * the logon to the main report and each subreport. AddRepParam then sets discrete parameter
 * values, and ShowCrReport or PrintCrReport display or print the report. Exceptions in open, show
 * and print return 7 and keep the message for GetLastError, while 0 means success.
 */
using System;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Drawing.Printing;
using CrystalDecisions.Windows;
using System.Data.Odbc;
using RPToolsNet;

class RP_ReportDocument :  ReportDocument
{
	/// <summary>
	/// Holds the message of the last exception caught by OpenCrReport, ShowCrReport or
	/// PrintCrReport, and stays null until one of them fails.
	/// </summary>
	protected string m_strError;


	public RP_ReportDocument()
	{
		m_strError = null;


	}
	
	public void FreeObjects()
	{
		// Drops idle handles held in the ODBC connection pool, such as the one returned there
		// after the pre-execute statement.
		OdbcConnection.ReleaseObjectPool(); 	
	}
	
	//nacte definici reportu
	//strRepFile - nazev souboru obsahujici report
	//strDSN - casti pripojovaciho retezce v ODBC a jeho vyhodnocen
	//IntegratedSecurity - casti pripojovaciho retezce v ODBC a jeho vyhodnocen
	//strDBName - casti pripojovaciho retezce v ODBC a jeho vyhodnocen
	//strUID - casti pripojovaciho retezce v ODBC a jeho vyhodnocen
	//strPWD - casti pripojovaciho retezce v ODBC a jeho vyhodnocen

	public int OpenCrReport(string strRepFile, 
							string strDSN,
							bool IntegratedSecurity,
							string strDBName,
							string strUID,
							string strPWD,
							string strPreExecuteSQL)
	{

		ConnectionInfo oConInfo;
		DbConnectionAttributes odbcAtt; 
		DbConnectionAttributes connAttrib; 
	        // Create connection information..

		int iResult = 0;
		try
		{
			
			ReportDocument.EnableEventLog( EventLogLevel.LogEngineErrors);
			oConInfo = new ConnectionInfo(); 
			oConInfo.Type = ConnectionInfoType.CRQE; 
			oConInfo.AllowCustomConnection = true; 
			// Empty strings become null, so the null checks below leave out the Database
			// attributes and the connection-string keys.
			oConInfo.DatabaseName = String.IsNullOrEmpty(strDBName) ? null : strDBName;
			oConInfo.IntegratedSecurity = IntegratedSecurity;
			// With integrated security no user ID or password is set, so both stay null.
			if(!IntegratedSecurity)
			{	
				oConInfo.Password = String.IsNullOrEmpty(strPWD) ? null : strPWD;
				oConInfo.UserID = String.IsNullOrEmpty(strUID) ? null : strUID;
			}
        
			// Assign connection attributes

			odbcAtt = new DbConnectionAttributes();

			// Only DSN-based logons are handled; an empty DSN skips loading the report entirely
			// and returns 6.
			if(!String.IsNullOrEmpty(strDSN))
			{
				odbcAtt.Collection.Add(new NameValuePair2("DSN", strDSN));
    	
				odbcAtt.Collection.Add(new NameValuePair2("UseDSNProperties", true));
	        
				// These attributes describe the ODBC (RDO) driver to the Crystal query engine,
				// with the DSN and database nested inside as QE_LogonProperties.
				connAttrib = new DbConnectionAttributes(); 
				connAttrib.Collection.Add(new NameValuePair2("Database DLL", "crdb_odbc.dll")); 
				connAttrib.Collection.Add(new NameValuePair2("QE_DatabaseType", "ODBC (RDO)")); 
				connAttrib.Collection.Add(new NameValuePair2("QE_ServerDescription", "ODBCWIN")); 
				connAttrib.Collection.Add(new NameValuePair2("QE_SQLDB", true)); 
				connAttrib.Collection.Add(new NameValuePair2("SSO Enabled", oConInfo.IntegratedSecurity)); 

				if(oConInfo.DatabaseName!=null)
				{
					odbcAtt.Collection.Add(new NameValuePair2("Database", oConInfo.DatabaseName));
					connAttrib.Collection.Add(new NameValuePair2("QE_DatabaseName", oConInfo.DatabaseName)); 
				}
				connAttrib.Collection.Add(new NameValuePair2("QE_LogonProperties", odbcAtt)); 

				if(oConInfo.ServerName!=null)
				{
					connAttrib.Collection.Add(new NameValuePair2("Server Name", oConInfo.ServerName)); 
				}

				oConInfo.Attributes = connAttrib; 

				// The pre-execute statement runs on the same DSN and logon before the report is loaded.
				if(!String.IsNullOrEmpty(strPreExecuteSQL))
				{
					OdbcConnectionStringBuilder oConnect = new OdbcConnectionStringBuilder();
					oConnect.Dsn = strDSN;
					// Setting a key to null on a connection-string builder removes it, so a
					// missing database, user or password is left out of the string.
					oConnect["Database"] = oConInfo.DatabaseName;
					oConnect["UID"] = oConInfo.UserID;
					oConnect["PWD"] = oConInfo.Password;
					using(OdbcConnection oConnection = new OdbcConnection(oConnect.ConnectionString))
					using(OdbcCommand oCommand = new OdbcCommand(strPreExecuteSQL, oConnection))
					{
						oConnection.Open();
						oCommand.ExecuteNonQuery();
					}
				}

				// The report is loaded only after the pre-execute statement has completed; the
				// same logon is then passed to Module1.SetDBLogonForReport for the main database
				// and then for every subreport.
				Load(strRepFile);

				Module1.SetDBLogonForReport(Database, oConInfo);
				foreach (ReportDocument sub in Subreports)
				{
					Module1.SetDBLogonForReport(sub.Database, oConInfo);
				}
			}
			else
			{
				 // 6 marks a missing DSN; no error message is stored for it.
				 iResult = 6;
			}
	
		}
		catch (CrystalDecisions.Shared.CrystalReportsException Exc)
		{
			// All four handlers give the same outcome: status 7, with the exception message kept
			// for GetLastError.
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.BadImageFormatException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.SystemException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.ApplicationException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		return iResult;
	}
	
	public int ShowCrReport(string strTitle)
	{
		int iResult = 0;
		try
		{

			// A null title falls back to the report's summary title, while an empty string gives
			// just "Report : ".
			CReportForm frmReport = new CReportForm();
			string strReportTitle;
			strReportTitle = "Report : ";
			if(strTitle != null)
			{
				strReportTitle += strTitle;
			}
			else
			{
				strReportTitle += SummaryInfo.ReportTitle;
			}
			
			frmReport.Text = strReportTitle;
			frmReport.m_CReportViewer.ReportSource = this;
			frmReport.m_CReportViewer.ReuseParameterValuesOnRefresh = true;
			// Hands the viewer the report's parameter fields, carrying any values applied earlier
			// through AddRepParam.
			frmReport.m_CReportViewer.ParameterFieldInfo = ParameterFields;
			frmReport.ShowDialog();				
			// A closed modal form is only hidden, so it is disposed here with its viewer.
			frmReport.Dispose();
		}
		catch (CrystalDecisions.Shared.CrystalReportsException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.BadImageFormatException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.SystemException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.ApplicationException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		return iResult;
	}
	
	public int PrintCrReport()
	{
		int iResult = 0;
		try
		{
			// A newly created PrintDocument carries the default printer's settings, so its name
			// selects where the report is sent.
			System.Drawing.Printing.PrintDocument oPrinterDocument = new System.Drawing.Printing.PrintDocument();
			PrintOptions.PrinterName =  oPrinterDocument.PrinterSettings.PrinterName;
			// Asks for one collated copy with start and end page both set to 1.
			PrintToPrinter(1, true, 1, 1);
		}
		catch (CrystalDecisions.Shared.CrystalReportsException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.BadImageFormatException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.SystemException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		catch (System.ApplicationException Exc)
		{
			iResult = 7;
			m_strError = Exc.Message;
		}
		return iResult;
	}

	public string GetLastError()
	{
		// Later successful calls do not clear the message, so it describes the most recent failure
		// rather than the most recent call.
		return m_strError;
	}

	/// <summary>
	/// A string value is applied whatever the parameter's kind; the method returns 4 when no
	/// parameter of that name is found, without setting an error message.
	/// </summary>
	public int AddRepParam(string strParamName, string strValue)
	{
		ParameterFieldDefinition parDef;
		ParameterValues parValues;
        ParameterDiscreteValue paramDisc;

		// Each successful call replaces the parameter's current values with this single non-range
		// value.
		parDef = this.FindParameterField(strParamName);
		if(parDef == null)
		{
			return 4;
		}
		
		parValues = new ParameterValues();
        paramDisc = new ParameterDiscreteValue();
        paramDisc.Value = strValue;
		paramDisc.IsRange = false;
		parValues.Add(paramDisc);
		parDef.ApplyCurrentValues(parValues);
		return 0;

	}

	public int AddRepParam (string strParamName, double dValue)
	{
		ParameterFieldDefinition parDef;
		ParameterValues parValues;
        ParameterDiscreteValue paramDisc;

		parDef = this.FindParameterField(strParamName);
		if(parDef == null)
		{
			return 4;
		}
		// A double is accepted only for number and currency parameters; any other kind returns 5.
		if(parDef.ParameterValueKind != ParameterValueKind.NumberParameter &&
			parDef.ParameterValueKind != ParameterValueKind.CurrencyParameter )
		{
			return 5;
		}

		parValues = new ParameterValues();
        paramDisc = new ParameterDiscreteValue();
        paramDisc.Value = dValue;
		paramDisc.IsRange = false;
		parValues.Add(paramDisc);
		parDef.ApplyCurrentValues(parValues);
		return 0;

	}

	public int AddRepParam (string strParamName, int nValue)
	{
		ParameterFieldDefinition parDef;
		ParameterValues parValues;
        ParameterDiscreteValue paramDisc;

		parDef = this.FindParameterField(strParamName);
		if(parDef == null)
		{
			return 4;
		}
		// An int is accepted only for number and boolean parameters; any other kind returns 5.
		if(parDef.ParameterValueKind != ParameterValueKind.NumberParameter &&
			parDef.ParameterValueKind != ParameterValueKind.BooleanParameter )
		{
			return 5;
		}

		parValues = new ParameterValues();
		paramDisc = new ParameterDiscreteValue();
		if(parDef.ParameterValueKind == ParameterValueKind.NumberParameter)
			paramDisc.Value = nValue;
		else if( parDef.ParameterValueKind == ParameterValueKind.BooleanParameter)
		{
			// For a boolean parameter 0 gives false and any other value gives true, for example 2
			// gives true.
			paramDisc.Value = nValue != 0;
		}
		paramDisc.IsRange = false;
		parValues.Add(paramDisc);
		parDef.ApplyCurrentValues(parValues);
		return 0;
	}
	// Metoda nalezne prvni vstup parametru s danym jmenem
	// v definici vstupu parametru
	// jmena parametru (P_str0001) nejsou v DB pro jednotlive tabulky
	// unikatni, ale musi tedy hledat postupne ve 
	// vsech subreportech
	protected ParameterFieldDefinition FindParameterField(string strParName)
	{
		// The main report is searched first; subreports are tried in order only when it has no
		// match, and the first hit wins, so a same-named parameter in a later subreport is never
		// reached.
		ParameterFieldDefinition oParDef = Module1.FindParameterFields(DataDefinition.ParameterFields, strParName);
		if(oParDef == null)
		{
			foreach (ReportDocument sub in Subreports)
			{
				oParDef = Module1.FindParameterFields(sub.DataDefinition.ParameterFields, strParName);
				if(oParDef != null)
					break;
			}
		}
		return oParDef;
	}
}
