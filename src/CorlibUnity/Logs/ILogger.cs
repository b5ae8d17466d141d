/*
 * Logger contract: add records by E_RECORD kind or through shortcuts, accept exceptions, and
 * return a LinkedList of CRecord through robLog.
 */
using System;
using System.Collections.Generic;

public interface ILogger
{
    void release();
    void addError(object obj);
    void addWarning(object obj);
    void addDebugle(object obj);
    void addException(Exception e);
    void addRecord(E_RECORD record, object obj);
    LinkedList<CRecord> robLog();
}
