// Stand-in for the Crystal Reports runtime (CrystalDecisions.CrystalReports.Engine): a report is
// read from a small XML description and printing writes one line to standard output.
using System;
using System.Collections.Generic;
using System.Xml;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
	public class ReportDocument
	{
		public Database Database = new Database();
		public List<ReportDocument> Subreports = new List<ReportDocument>();
		public SummaryInfo SummaryInfo = new SummaryInfo();
		public DataDefinition DataDefinition = new DataDefinition();
		public PrintOptions PrintOptions = new PrintOptions();

		public static void EnableEventLog(EventLogLevel eLevel)
		{
		}

		// Reads <Report Title="..."> holding <Table/>, <Parameter Name="..." Kind="..."/> and
		// nested <Subreport> elements of the same form.
		public void Load(string strFile)
		{
			try
			{
				XmlDocument oXml = new XmlDocument();
				oXml.Load(strFile);
				if(oXml.DocumentElement.Name != "Report")
				{
					throw new XmlException("The root element is not Report.");
				}
				Read(oXml.DocumentElement);
			}
			catch(Exception oExc)
			{
				throw new CrystalReportsException("Load report failed: " + oExc.Message, oExc);
			}
		}

		private void Read(XmlElement oElement)
		{
			SummaryInfo.ReportTitle = oElement.GetAttribute("Title");
			foreach (XmlElement oChild in oElement.SelectNodes("*"))
			{
				if(oChild.Name == "Table")
				{
					Database.Tables.Add(new Table());
				}
				else if(oChild.Name == "Parameter")
				{
					ParameterFieldDefinition oParDef = new ParameterFieldDefinition();
					oParDef.Name = oChild.GetAttribute("Name");
					oParDef.ParameterValueKind = (ParameterValueKind)Enum.Parse(typeof(ParameterValueKind), oChild.GetAttribute("Kind"));
					DataDefinition.ParameterFields.Add(oParDef);
				}
				else if(oChild.Name == "Subreport")
				{
					ReportDocument oSub = new ReportDocument();
					oSub.Read(oChild);
					Subreports.Add(oSub);
				}
			}
		}

		// The parameter fields of the report and of its subreports, with their current values.
		public ParameterFields ParameterFields
		{
			get
			{
				ParameterFields oFields = new ParameterFields();
				oFields.AddRange(DataDefinition.ParameterFields);
				foreach (ReportDocument oSub in Subreports)
				{
					oFields.AddRange(oSub.ParameterFields);
				}
				return oFields;
			}
		}

		// No printer device here: the print job is written as one line.
		public void PrintToPrinter(int nCopies, bool bCollated, int nStartPage, int nEndPage)
		{
			Console.WriteLine("Print \"{0}\" on \"{1}\": {2} copies, collated {3}, pages {4} to {5}",
				SummaryInfo.ReportTitle, PrintOptions.PrinterName, nCopies, bCollated, nStartPage, nEndPage);
		}
	}

	public class SummaryInfo
	{
		public string ReportTitle;
	}

	public class PrintOptions
	{
		public string PrinterName;
	}

	public class DataDefinition
	{
		public ParameterFieldDefinitions ParameterFields = new ParameterFieldDefinitions();
	}

	public class ParameterFieldDefinitions : List<ParameterFieldDefinition>
	{
	}

	public class ParameterFieldDefinition
	{
		public string Name;
		public ParameterValueKind ParameterValueKind;
		public ParameterValues CurrentValues = new ParameterValues();

		public void ApplyCurrentValues(ParameterValues oValues)
		{
			CurrentValues = oValues;
		}
	}

	public class Database
	{
		public List<Table> Tables = new List<Table>();
	}

	public class Table
	{
		private TableLogOnInfo m_oLogOnInfo = new TableLogOnInfo();

		// A copy: a change counts once it is applied.
		public TableLogOnInfo LogOnInfo
		{
			get
			{
				TableLogOnInfo oCopy = new TableLogOnInfo();
				oCopy.ConnectionInfo = m_oLogOnInfo.ConnectionInfo;
				return oCopy;
			}
		}

		public void ApplyLogOnInfo(TableLogOnInfo oLogOnInfo)
		{
			m_oLogOnInfo = oLogOnInfo;
		}
	}
}
