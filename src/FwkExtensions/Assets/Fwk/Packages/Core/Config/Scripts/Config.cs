/*
 * Holds one process-wide configuration record in static fields and moves it between memory and an
 * encrypted resource file. Either init overload fills the record first. save serializes every
 * field (the user config only when present) with a BinaryWriter into a memory buffer, encrypts it
 * through Crypt with AES_256 and writes it to Resources/config.bytes under the project data
 * folder. load reads the resource named config, decrypts it and reads the fields back in the same
 * order. The correct flag records whether the record came from a caller-supplied object or a
 * complete load, and the getters read straight from the shared record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Configuration class
/// </summary>
public static class Config
{
    /// <summary>
    /// Resources crypt parameters.
    /// </summary>
    public  struct SParams
    {
        /// <summary>
        /// As a struct, this set of values is copied whenever it is read or assigned, so getParams
        /// hands callers a snapshot rather than a handle to the stored values.
        /// </summary>
        public  string     downloadPath;
        public  bool       downloadEnable;
        public  E_PLUGINS  plugins;
        public  string     googleAnalitycsAccount;
        public  E_PURCHASES purchasesType;
        public  string     purchasesData1;
        public  string     purchasesData2;
        /// <summary>
        /// The key and IV strings are stored and round-tripped like any other string; nothing in
        /// this class uses them for its own encryption.
        /// </summary>
        public  string     resourcesCryptKey;
        public  string     resourcesCryptIV;
        public  string     facebookAppId;
    }

    /// <summary>
    /// Config container class.
    /// </summary>
    public class CInfo
    {
        /// <summary>
        /// Within this class only the first entry is consulted, by isVertecalOrientation; save
        /// writes the array length followed by each x,y pair.
        /// </summary>
        public  Vector2[]            screenSizes;
        public  float[]              gameplaySizes;
        public  bool                 debugEnable;
        public  bool                 fastCpu;
        public  string               description;
        public  E_PLATFORM           ptf;
        public  SParams              param;
        /// <summary>
        /// Written by save only when non-null, and rebuilt by load through reflection from the type
        /// passed to load.
        /// </summary>
        public  IUserConfig          userConfig;
        /// <summary>
        /// Saved as a count followed by each string in list order; a null list is saved as count
        /// zero and loads back as an empty list.
        /// </summary>
        public  LinkedList<string>   commands;
    }

    ////////////////////////////////////
    // end of 'internal' declarations //
    ////////////////////////////////////
    #region internal

    private const int FORMAT_VERSION = 1;
    /// <summary>
    /// Key and IV for the config file itself, which Crypt turns into bytes as ASCII; save and load
    /// must use the same pair for the file to read back.
    /// </summary>
    private const string CRYPT_KEY = "PLACEHOLDER_CONFIG_CRYPT_KEY_32B";
    private const string CRYPT_IV = "PLACEHOLDER_CONFIG_CRYPT_IV_32BY";
    
    /// <summary>
    /// Shared record behind every getter. It is null until an init overload runs, and load writes
    /// into it rather than replacing it, so init must come before load.
    /// </summary>
    static Config.CInfo info;
    /// <summary>
    /// True after init with a supplied record or after a load that reached its end; false after the
    /// default init, a missing resource or a failed read.
    /// </summary>
    static bool         correct;

    #endregion

    //////////////////////////////////
    // public functions             //
    //////////////////////////////////
    #region public functions

    /// <summary>
    /// Initialize the specified configuration data.
    /// </summary>
    /// <param name="_info">_info.</param>
    public static void init( Config.CInfo _info )
    {
        // Keeps the caller's object by reference, so later changes the caller makes to it show
        // through the getters.
        info = _info;
        correct = true;
    }

    /// <summary>
    /// Sets the default config information.
    /// </summary>
    public static void init()
    {
        // Builds a fallback record with a single 600x800 screen, which is taller than wide, so
        // isVertecalOrientation returns true, and a single gameplay size of 600.
        info = new Config.CInfo();

        info.screenSizes     = new Vector2[1];
        info.screenSizes[0]  = new Vector2( 600.0f, 800.0f );
        info.gameplaySizes = new float[1];
        info.gameplaySizes[0] = 600.0f;
        
        info.debugEnable     = true;
        info.ptf             = E_PLATFORM.UNKNOWN;
        info.fastCpu         = true;
        info.description     = "default config";
        info.param.plugins   = E_PLUGINS.DEBUG;
        info.param.googleAnalitycsAccount = "GAN fake";
        // Left false so callers can tell these defaults from a supplied or loaded configuration.
        correct              = false;
    }

    /// <summary>
    /// Save configuration.
    /// </summary>
    public static void save()
    {
        // The field order written below is the file format. load reads the same sequence, so
        // adding, removing or reordering a field here needs the same change in load.
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter( stream );

        int i;

        writer.Write( FORMAT_VERSION );
        writer.Write( info.screenSizes.Length );
        for ( i=0; i<info.screenSizes.Length; i++ )
        {
            writer.Write( info.screenSizes[i].x );
            writer.Write( info.screenSizes[i].y );
        }
        writer.Write( info.gameplaySizes.Length );
        for (i = 0; i < info.gameplaySizes.Length; i++)
        {
            writer.Write( info.gameplaySizes[i] );
        }
        writer.Write( info.debugEnable );
        writer.Write( (int)info.ptf );
        writer.Write( info.fastCpu );
        writer.Write( info.description );
        // BinaryWriter.Write(string) throws on null, so every string field must be set before
        // saving.
        writer.Write( info.param.resourcesCryptKey );
        writer.Write( info.param.resourcesCryptIV );
        writer.Write( (int)info.param.plugins );
        writer.Write( info.param.googleAnalitycsAccount );
        writer.Write( (int)info.param.purchasesType );
        writer.Write( info.param.purchasesData1 );
        writer.Write( info.param.purchasesData2 );
        writer.Write( info.param.downloadPath );
        writer.Write( info.param.downloadEnable );
        writer.Write(info.param.facebookAppId);
        
        // The user config writes its own data between the fixed fields and the command list. load
        // reads it back only when given a type, so both sides must agree on whether it is present,
        // or the command count is read from the wrong bytes.
        if ( info.userConfig != null )
        {
            info.userConfig.saveToStream( writer );
        }

        if ( info.commands != null )
        {
            writer.Write( info.commands.Count );
            
            for ( LinkedListNode<string> itr=info.commands.First; itr != null; itr=itr.Next )
            {
                writer.Write( itr.Value );
            }
        }
        else
        {
            writer.Write( 0 );
        }

        // The writer leaves the position at the end of the data; it is reset to the start before
        // the stream is handed to Crypt.encrypt.
        stream.Position = 0;
        Crypt.encrypt( stream, E_CRYPT.AES_256, CRYPT_KEY, CRYPT_IV );

        // The file goes into a Resources folder so that load can find it through Resources.Load
        // under the name config.
        if ( !Directory.Exists( Application.dataPath + "/Resources" ) )
        {
            Directory.CreateDirectory( Application.dataPath + "/Resources" );
        }

        FileStream file = new FileStream( Application.dataPath + "/Resources/config.bytes", FileMode.Create, FileAccess.Write );
        // GetBuffer returns the whole internal buffer, which can be longer than the data, so only
        // Length bytes are written.
        file.Write(stream.GetBuffer(), 0, (int)stream.Length);
        file.Close();
        stream.Close();
    }
    
    /// <summary>
    /// Load configuration.
    /// </summary>
    public static void load(Type userConfigType)
    {
        // Cleared up front so an early return or an exception leaves the configuration marked
        // incorrect.
        correct = false;
        try
        {
            TextAsset asset = (TextAsset)Resources.Load( "config", typeof(TextAsset) );
            if ( asset == null )
            {
                // With no config resource, the shared record is left as it was.
                return;
            }

            // The two true arguments make the stream writable over the asset's bytes and let its
            // buffer be retrieved.
            MemoryStream stream = new MemoryStream( asset.bytes, 0, asset.bytes.Length, true, true );
            Crypt.decrypt( stream, E_CRYPT.AES_256, CRYPT_KEY, CRYPT_IV );

            BinaryReader reader = new BinaryReader( stream );
            // Steps past the version number that save writes first.
            int format = reader.ReadInt32();

            // Each array length comes from the stream before its elements, mirroring save; a count
            // of 2 is followed by four floats, x then y for each size.
            info.screenSizes  = new Vector2[reader.ReadInt32()];
            for ( int i=0; i<info.screenSizes.Length; i++ )
            {
                info.screenSizes[i] = new Vector2( reader.ReadSingle(), reader.ReadSingle() );
            }

            info.gameplaySizes = new float[reader.ReadInt32()];
            for (int i = 0; i < info.gameplaySizes.Length; i++)
            {
                info.gameplaySizes[i] = reader.ReadSingle();
            }
            info.debugEnable     = reader.ReadBoolean();
            info.ptf             = (E_PLATFORM)reader.ReadInt32();
            info.fastCpu         = reader.ReadBoolean();
            info.description     = reader.ReadString();
            info.param.resourcesCryptKey = reader.ReadString();
            info.param.resourcesCryptIV  = reader.ReadString();
            info.param.plugins   = (E_PLUGINS)reader.ReadInt32();
            info.param.googleAnalitycsAccount = reader.ReadString();
            info.param.purchasesType = (E_PURCHASES)reader.ReadInt32();
            info.param.purchasesData1 = reader.ReadString();
            info.param.purchasesData2 = reader.ReadString();
            info.param.downloadPath  = reader.ReadString();
            info.param.downloadEnable= reader.ReadBoolean();
            info.param.facebookAppId = reader.ReadString();
            
            // The user config object is created with its parameterless constructor and reads its
            // own data. Passing null drops any user config and assumes save wrote none.
            if ( userConfigType != null )
            {
                info.userConfig = (IUserConfig)Activator.CreateInstance( userConfigType );
                info.userConfig.loadFromStream( reader );
            }
            else
            {
                info.userConfig = null;
            }

            int commandsCount = reader.ReadInt32();
            info.commands = new LinkedList<string>();
            for ( int i=0; i<commandsCount; i++ )
            {
                info.commands.AddLast( reader.ReadString() );
            }

            stream.Close();
            asset = null;
            // Releases the loaded asset now that its bytes have been read.
            Resources.UnloadUnusedAssets();
            correct = true;
        }
        catch (Exception e)
        {
            // Any read or decrypt failure, including a truncated or mismatched file, lands here
            // with correct still false; fields read before the failure keep their new values.
            Fwk.makeException( e );
        }
    }

    /// <summary>
    /// Configuration is correct.
    /// </summary>
    public static bool isCorrect()
    {
        return correct;
    }

    /// <summary>
    /// Gets the screen sizes.
    /// </summary>
    public static Vector2[] getScreenSizes()
    {
        // Returns a copy, so callers can change the array without touching the stored sizes.
        Vector2[]  sizes = new Vector2[info.screenSizes.Length];
        Array.Copy( info.screenSizes, sizes, info.screenSizes.Length );
        return sizes;
    }

    /// <summary>
    /// Gets the gameplay sizes.
    /// </summary>
    public static float[] getGameplaySizes()
    {
        float[] sizes = new float[info.gameplaySizes.Length];
        Array.Copy( info.gameplaySizes, sizes, info.gameplaySizes.Length);
        return sizes;
    }
    
    /// <summary>
    /// Gets the description.
    /// </summary>
    public static string getDescription()
    {
        return info.description;
    }

    /// <summary>
    /// Determines whether debug enabled.
    /// </summary>
    public static bool isDebugEnabled()
    {
        return info.debugEnable;
    }

    /// <summary>
    /// Determines whether fast CPU.
    /// </summary>
    public static bool isFastCpu()
    {
        return info.fastCpu;
    }

    /// <summary>
    /// Gets the parameters.
    /// </summary>
    public static Config.SParams  getParams()
    {
        return info.param;
    }

    /// <summary>
    /// Gets the platform.
    /// </summary>
    public static E_PLATFORM getPlatform()
    {
        return info.ptf;
    }
    
    /// <summary>
    /// Gets the user config.
    /// </summary>
    public static IUserConfig getUserConfig()
    {
        return info.userConfig;
    }

    /// <summary>
    /// Sets the fast cpu.
    /// </summary>
    public static void setFastCpu( bool _fastCpu )
    {
        info.fastCpu = _fastCpu;
    }

    /// <summary>
    /// Gets the commands.
    /// </summary>
    public static LinkedList<string> getCommands()
    {
        // Returns the stored list itself, so changes made by the caller alter the configuration
        // that save would write.
        return info.commands;
    }

    /// <summary>
    /// Determines whether this instance is vertecal orientation.
    /// </summary>
    public static bool isVertecalOrientation()
    {
        // Only the first screen size decides. With the default 600x800, 600 < 800 gives true, and
        // equal sides give false. At least one screen size must exist.
        return (info.screenSizes[0].x < info.screenSizes[0].y);
    }

    #endregion
}
