using System;
using System.Reflection;
using System.Data.Odbc;

/// <summary>
/// Creates proxy for a remote object in a different AppDomain and make calls on that proxy.
/// </summary>
class AppDomainAsmExecute : MarshalByRefObject
{
	private OdbcConnection m_connectSQL;
	private Object m_pObject;

	public AppDomainAsmExecute()
	{
	}

	//Formalni casti definice rozhrani
	public void FreeObjects()
	{
		// Releasing the pool only after the connection is closed drops pooled ODBC handles too.
		if(null != m_connectSQL)
		{
			m_connectSQL.Close();
			OdbcConnection.ReleaseObjectPool();
		}
		m_connectSQL = null;
		m_pObject = null;
	}
	//metoda pro zjisteni zdali je zavedeno rozhrani do managed side
	public bool IsObject()
	{
		return m_pObject != null;	
	}
	//metoda vytvori obsah objektu vlastni tridy
	public bool LoadAsm(string  strAssembly,
						string strType,
						string strConnect,
						string strPreExecuteSQL)
	{
		Assembly asmObject;
		//pokud je neprazdny retezec vytvori se pripojeni do databaze
		if(!String.IsNullOrEmpty(strConnect))
		{
			// The connection stays open until FreeObjects so every CallMethod can reuse it.
			m_connectSQL = new OdbcConnection(strConnect);
			m_connectSQL.Open();
			if(!String.IsNullOrEmpty(strPreExecuteSQL))
			{
				using(OdbcCommand oCommand = new OdbcCommand(strPreExecuteSQL, m_connectSQL))
				{
					oCommand.ExecuteNonQuery();
				}
			}
		}
		//zavedeni managed assembly
		AssemblyName asmName = AssemblyName.GetAssemblyName(strAssembly);
    	// Loads into the current AppDomain, so the assembly cannot be unloaded separately.
    	asmObject = AppDomain.CurrentDomain.Load(asmName);

		//vytvoreni instance danou tridou
		m_pObject = asmObject.CreateInstance(strType);

		return m_pObject != null;
	}

	public int CallMethod(string strMethod, string strParams, ref string strReturn)
	{
		if(!IsObject())
			return -1;
		// -1 is returned when no object is loaded or the call throws; the exception message then
		// goes to strReturn.
		int ires = -1;

		try
		{
			//	pro proceduru
			Object [] argsMethod = new Object[m_connectSQL != null ? 3 : 2];
			//pokud je open do DB dam ho na prvni misto v argumentech
			//zde je nejlepsi pouzit open pripojeni z hostitelske DB
			if(m_connectSQL != null)
			{
				argsMethod[0] = m_connectSQL;			// dodame pripojeni do DB
				argsMethod[1] = strParams;	// dodame primarnf klic 1
				argsMethod[2] = null;	// dodame navratovou hodnotu
			}
			else
			{
				argsMethod[0] = strParams;	// dodame primarnf klic 1
				argsMethod[1] = null;	// dodame navratovou hodnotu
			}
			
			// Name is matched case-insensitively among members declared on the type itself, public
			// or not.
			Object objRet = m_pObject.GetType().
				InvokeMember(strMethod,
				BindingFlags.IgnoreCase |
				BindingFlags.DeclaredOnly |
				BindingFlags.Instance |
				BindingFlags.Static |
				BindingFlags.Public |
				BindingFlags.NonPublic |
				BindingFlags.InvokeMethod,
				null, m_pObject, argsMethod);
			//nektere funkce nevraci nic
			if(objRet != null)
				ires = (int)objRet;
			else
				ires =0;
				
			//vystupem je navratova hodnota
			Object oResult = argsMethod[argsMethod.Length-1];
			if(oResult != null)
				strReturn = oResult.ToString();
		}
		//cost catch ve smyslu nebude se snazit vlastni sebepoznavani chyb
		//ale o ns bude starat ten protejsek.
		catch(System.BadImageFormatException Exc)
		{
			strReturn = Exc.Message;
		}
		catch(System.SystemException Exc)
		{
			strReturn =  Exc.Message;
		}
		catch(System.ApplicationException Exc)
		{
			strReturn = Exc.Message;
		}
		return ires;
	}
}
