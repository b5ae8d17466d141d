/*
 * Logger that accepts every kind of entry and discards it, keeping no state.
 */
using System;
using System.Collections.Generic;

public class CReleaseLogger : CObject, ILogger
{
	public CReleaseLogger()
	{
	}

	//Реализация интерфейса ILogger
	public void addError(object obj)
	{

	}

	public void addWarning(object obj)
	{

	}

	public void addDebugle(object obj)
	{

	}

	public void addException(Exception e)
	{

	}

    //Внутренние переменные и методы
    public void addRecord(E_RECORD logType, object obj)
    {

    }

    /// <summary>
    /// Returns null, not an empty list, so callers must check before iterating.
    /// </summary>
    public LinkedList<CRecord> robLog()
    {
    	return null;
    }
}
