/*
 * Persists log records to a binary file named log in the platform save folder. The constructor
 * reads any existing file into prevLogs and then truncates it; if reading fails, the file is
 * deleted. Each addRecord appends an Int32 record type followed by the string, opening and closing
 * the file per call. robLog gives the previous run's records to a single caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CDebugLogger : CObject, ILogger
{
	private LinkedList<CRecord> prevLogs;
	private string logFileName;

	public CDebugLogger()
	{
		prevLogs = new LinkedList<CRecord>();

		logFileName = Platform.getSavePath() + "/log";

		FileStream file = null;
		try
		{
			if (File.Exists(logFileName))
			{
				file = new FileStream(logFileName, FileMode.Open, FileAccess.Read);
				BinaryReader reader = new BinaryReader(file);

				FileInfo fInf = new FileInfo(logFileName);
				// Reads until the file length is reached. A truncated last record throws and lands
				// in the catch, which deletes the file; records already read stay in prevLogs.
				while (file.Position < fInf.Length)
				{
				    E_RECORD recD = (E_RECORD)reader.ReadInt32();
				    string recStr = reader.ReadString();

				    prevLogs.AddLast(new CRecord(recD, recStr));
				}

				file.Dispose();
				file.Close();

				//Очищаем файл
				file = new FileStream(logFileName, FileMode.Create);
				file.Dispose();
				file.Close();
			}
		}
		catch
		{
			if (file != null)
			{
				file.Dispose();
				file.Close();
			}
			File.Delete(logFileName);
		}
	}

	//Реализация интерфейса ILogger
	public void addError(object obj)
	{
		addRecord(E_RECORD.ERROR, obj);
	}

	public void addWarning(object obj)
	{
		addRecord(E_RECORD.WARNING, obj);
	}

	public void addDebugle(object obj)
	{
		addRecord(E_RECORD.DEBUGLE, obj);
	}

	public void addException(Exception e)
	{
		addRecord(E_RECORD.EXCEPTION, "Exception!\nMessage: " + e.ToString());
	}

    //Внутренние переменные и методы
    public void addRecord(E_RECORD logType, object obj)
    {
    	string str;
    	if (obj == null)
    	{
    		str = "(null)";
    	}
    	else
    	{
    		str = obj.ToString();
    	}

        FileStream file = null;
    	try
    	{
    	    // Opening and closing per record puts each record on disk before the call returns.
    	    file = new FileStream(logFileName, FileMode.Append);

            BinaryWriter writer = new BinaryWriter(file);
    	    writer.Write((int)logType);
    	    writer.Write(str);

    	    file.Dispose();
    	    file.Close();
    	}
    	catch (Exception e)
    	{
    		// A failed write is reported to the console only if the console exists and is not
    		// released.
    		if (Fwk.getCsl() != null && !Fwk.getCsl().isReleased())
    		{
    			Fwk.getCsl().addError("Can't log to file: " + e.Message);
    		}

    		if (file != null)
    		{
    			file.Dispose();
	    		file.Close();
    		}
    	}
    }

    public LinkedList<CRecord> robLog()
    {
    	// Hands over the list once; later calls return null.
    	LinkedList<CRecord> res = prevLogs;
    	prevLogs = null;

    	return res;
    }
}
