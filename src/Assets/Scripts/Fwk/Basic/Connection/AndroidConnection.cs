/*
 * Checks connectivity through a static Java method on Android: check() calls it and stores SUCCESS
 * or FAIL, which getResult() later returns.
 */
using System;

using UnityEngine;

public class CAndroidConnection : CObject, IConnection
{
	private E_RESULT result;
	private AndroidJavaClass aClass;

	public CAndroidConnection()
	{
		// Stays NONE until a check call completes, including when that call throws.
		result = E_RESULT.NONE;

		try
        {
        	aClass = new AndroidJavaClass("com.torvazo.plugins.Connection");
        }
        catch (Exception exc)
        {
            error(exc.ToString());
        }
	}

	//Реализация интерфейса IConnection

	public void check()
	{
		try
        {
			if (aClass.CallStatic<bool>("check"))
			{
				result = E_RESULT.SUCCESS;
			}
			else
			{
				result = E_RESULT.FAIL;
			}
        }
        catch (Exception exc)
        {
            error(exc.ToString());
        }
	}

	public E_RESULT getResult()
	{
		return result;
	}
}
