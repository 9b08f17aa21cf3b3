/*
 * Runs AppDomainAsmExecute across an AppDomain boundary. Each test builds a fresh domain, creates
 * the executor there as a proxy, loads a plug-in class below by name and calls its methods by
 * name. The assertions fix the answers: the method's int result, 0 for a void method, -1 for an
 * unknown method or after FreeObjects, and false from LoadAsm for an unknown type.
 */
using System;
using System.Data.Odbc;
using System.IO;
using Xunit;

// Plug-in classes of a host, loaded by name through AppDomainAsmExecute.
public class EchoPlugin
{
	/// <summary>
	/// Private on purpose: the first test calls it as "ECHO", so the executor is expected to find
	/// non-public methods and ignore case.
	/// </summary>
	int Echo(string strParams, ref string strReturn)
	{
		strReturn = "echo " + strParams;
		return 42;
	}

	void Nothing(string strParams, ref string strReturn)
	{
	}
}

public class OdbcPlugin
{
	int Read(OdbcConnection oConnect, string strParams, ref string strReturn)
	{
		OdbcCommand oCommand = new OdbcCommand("SELECT name FROM item WHERE id = ?", oConnect);
		oCommand.Parameters.AddWithValue("id", int.Parse(strParams));
		strReturn = (string)oCommand.ExecuteScalar();
		return 1;
	}
}

// Each test joins AppDomainAsmExecute as a host does: created in a second AppDomain.
public class AsmExecuteTests : IDisposable
{
	string m_strPlugins = typeof(EchoPlugin).Assembly.Location;
	AppDomain m_oDomain;
	AppDomainAsmExecute m_oExecute;

	public AsmExecuteTests()
	{
		AppDomainSetup oSetup = new AppDomainSetup();
		// The new domain probes for assemblies in the test assembly's folder.
		oSetup.ApplicationBase = Path.GetDirectoryName(m_strPlugins);
		m_oDomain = AppDomain.CreateDomain("plugins", null, oSetup);
		m_oExecute = (AppDomainAsmExecute)m_oDomain.CreateInstanceFromAndUnwrap(typeof(AppDomainAsmExecute).Assembly.Location, "AppDomainAsmExecute");
	}

	public void Dispose()
	{
		AppDomain.Unload(m_oDomain);
	}

	[Fact]
	public void CallMethodCallsNonPublicMethodInAnyCase()
	{
		Assert.True(m_oExecute.LoadAsm(m_strPlugins, "EchoPlugin", null, null));
		Assert.True(m_oExecute.IsObject());
		string strReturn = null;
		Assert.Equal(42, m_oExecute.CallMethod("ECHO", "hi", ref strReturn));
		Assert.Equal("echo hi", strReturn);
	}

	[Fact]
	public void CallMethodHandsOnTheOpenConnection()
	{
		// The new temporary file is an empty SQLite database. The pre-SQL given to LoadAsm creates
		// the item table that Read then queries, so the test passes only if LoadAsm runs that
		// statement on the database whose connection CallMethod hands on.
		string strConnect = "Driver=SQLite3;Database=" + Path.GetTempFileName();
		Assert.True(m_oExecute.LoadAsm(m_strPlugins, "OdbcPlugin", strConnect, "CREATE TABLE item AS SELECT 7 AS id, 'bolt' AS name"));
		string strReturn = null;
		Assert.Equal(1, m_oExecute.CallMethod("Read", "7", ref strReturn));
		Assert.Equal("bolt", strReturn);
		m_oExecute.FreeObjects();
	}

	[Fact]
	public void CallMethodAnswersVoidUnknownAndFreed()
	{
		Assert.False(m_oExecute.LoadAsm(m_strPlugins, "NoSuchPlugin", null, null));
		Assert.True(m_oExecute.LoadAsm(m_strPlugins, "EchoPlugin", null, null));
		string strReturn = null;
		Assert.Equal(0, m_oExecute.CallMethod("Nothing", "", ref strReturn));
		Assert.Equal(-1, m_oExecute.CallMethod("Missing", "", ref strReturn));
		// The failed call leaves a message in strReturn.
		Assert.NotEmpty(strReturn);
		m_oExecute.FreeObjects();
		Assert.False(m_oExecute.IsObject());
		Assert.Equal(-1, m_oExecute.CallMethod("Echo", "hi", ref strReturn));
	}
}
