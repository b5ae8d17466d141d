/*
 * Prefixes each message with its kind and passes it to print; records and commands are ignored,
 * and the console never reports itself as shown.
 */
using System;

public class CReleaseConsole : CRelator, IConsole
{
	public CReleaseConsole()
	{

	}

	//Реализация интерфейса IConsole

	public void addError(object obj)
	{
		print("Error: " + objToString(obj));
	}

	public void addWarning(object obj)
	{
		print("Warning: " + objToString(obj));
	}

	public void addMessage(object obj)
	{
		print("Message: " + objToString(obj));
	}
	
	public void addDebugle(object obj)
	{
		print("Debugle: " + objToString(obj));
	}

	public void addException(object obj)
	{
		print("Exception: " + objToString(obj));
	}

	public void addRecord(E_RECORD record, object obj)
	{

	}

	public bool isShowed()
	{
		return false;
	}

	public void execute(string command)
	{

	}

	//Внутренние переменные и методы

	private string objToString(object obj)
	{
		// Null arguments become the text (null), so ToString is never called on null.
		if (obj == null)
		{
			return "(null)";
		}
		else
		{
			return obj.ToString();
		}
	}
}
