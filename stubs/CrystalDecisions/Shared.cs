// Stand-in for the Crystal Reports runtime (CrystalDecisions.Shared): only the members that
// RPToolsNet uses, holding the values that the report code sets.
using System;
using System.Collections.Generic;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Shared
{
	/// <summary>
	/// Holds connection and parameter data. Unlike the real library, ParameterFields here lists
	/// ParameterFieldDefinition objects, not ParameterField objects.
	/// </summary>
	public enum EventLogLevel
	{
		LogEngineErrors
	}

	public enum ConnectionInfoType
	{
		CRQE
	}

	public enum ParameterValueKind
	{
		NumberParameter,
		CurrencyParameter,
		BooleanParameter,
		StringParameter
	}

	public class NameValuePair2
	{
		public object Name;
		public object Value;

		public NameValuePair2(object oName, object oValue)
		{
			Name = oName;
			Value = oValue;
		}
	}

	public class DbConnectionAttributes
	{
		public List<NameValuePair2> Collection = new List<NameValuePair2>();
	}

	public class ConnectionInfo
	{
		public ConnectionInfoType Type;
		public bool AllowCustomConnection;
		public string DatabaseName;
		public bool IntegratedSecurity;
		public string UserID;
		public string Password;
		public string ServerName;
		public DbConnectionAttributes Attributes;
	}

	public class TableLogOnInfo
	{
		public ConnectionInfo ConnectionInfo;
	}

	public class CrystalReportsException : Exception
	{
		public CrystalReportsException(string strMessage, Exception oInner) : base(strMessage, oInner)
		{
		}
	}

	public class ParameterDiscreteValue
	{
		public object Value;
		public bool IsRange;
	}

	public class ParameterValues : List<ParameterDiscreteValue>
	{
	}

	public class ParameterFields : List<ParameterFieldDefinition>
	{
	}
}
