/*
 * Holds the framework's shared services in static fields and routes log output to them. startInit
 * must run first: it loads the configuration and picks a debug or release logger and console from
 * it. It then builds the material, mesh, resource, sound, music, statistics and graphics objects,
 * and finally creates the CStarter for the root application type. Until startInit sets ready,
 * error, warning, message, debugle and makeException queue their output in tmpRecords, and
 * startInit replays that queue once the console and logger exist. The get methods hand out the
 * shared instances, release tears them down and quit forwards to the starter.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

///////////////////////////////////////////////////////////////////////
/// <summary>
/// Frameword main class. You can make instance of any frameowrk class here when you need
/// Constructor - for test, start and quit framework functions
/// </summary>
public class Fwk
{
    /////////////////////
    // framework local //
    /////////////////////
    static bool        ready;
    /// <summary>
    /// Tick count taken at the start of startInit; it is read only for the optional init-time
    /// report.
    /// </summary>
    static long        startTime;

    static IConsole    console;
    static CMaterialsMgr matMgr;
    static CMonoTouch  monoTouch;
    static CMeshesMgr  meshMgr;
    static CResourcesMgr resMgr;
    static CStarter    starter;
    static CSoundsMgr  sndMgr;
    static CMusicMgr   musMgr;
    static ILogger     logger;
    static CStatistics stats;
    /// <summary>
    /// Set by the first makeException call and never cleared, so later exceptions are ignored and
    /// isExceptionExists keeps returning true.
    /// </summary>
    static bool        exception;

    static IGraphics   baseGraphics;

    /// <summary>
    /// Queue for records issued while ready is false. startInit flushes it and then sets it to
    /// null, so queuing only happens during initialization.
    /// </summary>
    static LinkedList<CRecord> tmpRecords;

    public Fwk() { }

    ///////////////////////////////////////////////////////////////////////////////////////
    // function inits frameword                                                          //
    // parameter type is System.Type and it is root application class in UNITY hierarchy.//
    ///////////////////////////////////////////////////////////////////////////////////////
    public static void startInit( System.Type mainType, System.Type userConfigType )
    {
        // Cleared first so that logging calls made during the steps below are queued instead of
        // going to a console and logger that are not built yet.
        ready   = false;
        tmpRecords = new LinkedList<CRecord>();

        startTime = DateTime.Now.Ticks;

        ////////////////////////////
        // get config information //
        ////////////////////////////
        Config.init();
        Config.load(userConfigType);

        //////////////////////
        // get logger class //
        //////////////////////
        if ( !Config.isCorrect() || Config.isDebugEnabled() )
        {
            // A config that fails isCorrect is handled like a debug build, so startup problems get
            // the verbose logger and console.
            logger = new CDebugLogger();
        }
        else
        {
            logger = new CReleaseLogger();
        }

        /////////////////////////
        // init needed classes //
        /////////////////////////
        Render.init();
        MainCamera.init( -1.0f );
        Pather.init();
        monoTouch = new CMonoTouch();

        //////////////////////////////////////////
        // dev console needed for error output  //
        // console must be init first do nearly //
        //ANY other fwk class                  //
        //////////////////////////////////////////
        if ( !Config.isCorrect() || Config.isDebugEnabled() )
        {
            console = new CDebugConsole();
            if ( !Config.isCorrect() )
            {
                // ready is still false here, so this error is queued and only shows up when the
                // queue is flushed below.
                Fwk.error( "Error load config file. Please reinstall application or set configuration (Menu->Building) if you using Editor." );
            }
        }
        else
        {
            console = new CReleaseConsole();
        }
        
        //////////////////////////////////////////
        // stats collector
        //////////////////////////////////////////
        stats = new CStatistics();

        
        matMgr  = new CMaterialsMgr();
        meshMgr = new CMeshesMgr();
        resMgr  = new CResourcesMgr();
        sndMgr  = new CSoundsMgr();
        musMgr  = new CMusicMgr();

        //////////////////////////////////////////
        // graphics                             //
        //////////////////////////////////////////
        Plugins.init();
        baseGraphics = new CBaseGraphics();

        if ( Config.isCorrect() && Config.getCommands().Find( "init_time" ) != null )
        {
            // Ticks are 100-nanosecond units, so dividing by ten million gives seconds; for
            // example 25,000,000 elapsed ticks prints 2.5.
            float initTime = (float)((DateTime.Now.Ticks - startTime) / 10000000.0);
            console.addMessage( "Framework init time - " + initTime );
        }

        //////////////////////////////////////////
        // dump temp records into logger and dev console
        //////////////////////////////////////////
        for ( LinkedListNode<CRecord> itrRecord=tmpRecords.First; itrRecord != null; itrRecord = itrRecord.Next )
        {
            // Queued records are replayed in the order they were issued. Without a console they
            // fall back to Unity's print, prefixed with the record type.
            if ( console != null )
            {
                console.addRecord( itrRecord.Value.type, itrRecord.Value.str );
            }
            else
            {
                MonoBehaviour.print( itrRecord.Value.type.ToString() + ": " + itrRecord.Value.str );
            }
            
            // Messages are kept out of the logger, matching message(), which writes only to the
            // console.
            if ( itrRecord.Value.type != E_RECORD.MESSAGE && logger != null )
            {
                logger.addRecord( itrRecord.Value.type, itrRecord.Value.str );
            }   
        }

        // Dropping the queue and setting ready switches every logging method to direct output
        // before the starter and application code begin.
        tmpRecords = null;
        ready = true;

        //////////////////////////////////////////
        // needed for messaging                 //
        //////////////////////////////////////////
        starter = new CStarter( mainType );
        // The starter gets one update pass right after it is built.
        starter.onUpdate();
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // Release frameword. If frameowrk has problem's with startup it does not create     //
    // starter (CStarter).                                                               //
    ///////////////////////////////////////////////////////////////////////////////////////
    public static void release()
    {
        // starter is null if startInit stopped before creating it. The managers below are released
        // without checks, so startInit must have created them first.
        if ( starter != null )
        {
            starter.release();
        }

        Plugins.release();
        matMgr.release();
        meshMgr.release();
        resMgr.release();
        musMgr.release();
        sndMgr.release();
        stats.release();
        console.release();
        monoTouch.release();
        logger.release();
        
        MainCamera.release();
    }

    /// <summary>
    /// Make application exception. Stop starter and all systems.
    /// </summary>
    /// <param name="e">Exception</param>
    public static void makeException ( System.Exception e )
    {
        // Only the first exception is recorded and possibly rethrown.
        if ( !exception )
        {
            exception = true;
        
            if ( ready )
            {
                if ( logger != null )
                {
                    logger.addException( e );
                }
                
                if ( console != null )
                {
                    console.addException( e );
                }
            }
            else
            {
                // Before ready, the exception text is queued like any other record.
                tmpRecords.AddLast( new CRecord( E_RECORD.EXCEPTION, e.ToString() ) );
            }

            // The exception is rethrown in the editor or in non-debug builds, but only when the
            // config is valid. In a debug build outside the editor it is recorded and swallowed,
            // and with an invalid config it is never rethrown.
            if ( Platform.getCurrent() == E_PLATFORM.EDITOR || !Config.isDebugEnabled() )
            {
                if ( Config.isCorrect() )
                {
                    throw( e );
                }
            }
        }
    }


    /// <summary>
    /// When ready, writes to both logger and console; otherwise queues the text for the startInit
    /// flush.
    /// </summary>
    public static void error ( object obj )
    {
        if ( ready )
        {
            if ( logger != null )
            {
                logger.addError( obj );
            }
            if ( console != null )
            {
                console.addError( obj );
            }
        }
        else
        {
            // A null argument is queued as the text (null), because the record holds a string made
            // by ToString.
            if ( obj != null ) 
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.ERROR, obj.ToString() ) );
            }
            else
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.ERROR, "(null)" ) );
            }
        }
    }

    public static void warning ( object obj )
    {
        if ( ready )
        {
            if ( logger != null )
            {
                logger.addWarning( obj );
            }
            if ( console != null )
            {
                console.addWarning( obj );
            }
        }
        else
        {
            if (obj != null)
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.WARNING, obj.ToString() ) );
            }
            else
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.WARNING, "(null)" ) );
            }
        }
    }

    public static void message ( object obj )
    {
        if ( ready )
        {
            if ( console != null )
            {
                console.addMessage( obj );
            }
        }
        else
        {
            if (obj != null) 
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.MESSAGE, obj.ToString() ) );
            }
            else
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.MESSAGE, "(null)" ) );
            }
        }
    }

    public static void debugle ( object obj )
    {
        if ( ready )
        {
            if ( logger != null )
            {
                logger.addDebugle( obj );
            }
            if ( console != null )
            {
                console.addDebugle( obj );
            }
        }
        else
        {
            if (obj != null) 
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.DEBUGLE, obj.ToString() ) );
            }
            else
            {
                tmpRecords.AddLast( new CRecord( E_RECORD.DEBUGLE, "(null)" ) );
            }
        }
    }

    /// <summary>
    /// Is framework app exception exists.
    /// </summary>
    public static bool isExceptionExists()
    {
        return (exception);
    }

    public static IConsole getCsl()
    {
        return console;
    }

    public static CResourcesMgr getResMgr()
    {
        return resMgr;
    }

    public static CMaterialsMgr getMatMgr()
    {
        return matMgr;
    }

    public static CMonoTouch getTouch()
    {
        return monoTouch;
    }

    public static CMeshesMgr getMeshMgr()
    {
        return meshMgr;
    }

    public static CSoundsMgr getSndMgr()
    {
        return sndMgr;
    }

    public static CMusicMgr getMusMgr()
    {
        return musMgr;
    }

    public static ILogger getLog()
    {
        return logger;
    }

    public static IGraphics getGraphics()
    {
        return baseGraphics;
    }

    public static CStatistics getStats()
    {
        return stats;
    }

    /// <summary>
    /// Does nothing if startInit never reached the point where the starter is created.
    /// </summary>
    public static void quit()
    {
        if ( starter != null )
        {
            starter.quit();
        }
    }
}
