/*
 * Copies the game's Assets into a fresh temporary folder once per test process, then lets tests
 * reset the game and drive it with text commands. Static setup copies the files, points
 * Application.dataPath at the copy, and keeps the copied config bytes so each start can put them
 * back. start clears the save folder, writes, restores or deletes the config, resets framework
 * statics through reflection, empties the object registry, and only then starts the player. run
 * feeds command lines to the player and returns whatever they printed to the console. Test
 * parallelization is off for the assembly because all of this is process-wide state that every
 * test shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class CTestGame
{
    /// <summary>
    /// An explicit static constructor makes the field initializers below run on first use of the
    /// class, in source order: dataPath first, then savePath built from it, then shippedConfig read
    /// from the copied files.
    /// </summary>
    static CTestGame()
    {
    }

    public static readonly string dataPath = makeData();
    /// <summary>
    /// The save folder sits beside the copied Assets inside the same temp folder, as
    /// &lt;temp&gt;/game-tests-&lt;guid&gt;/Save, so wiping it never touches the source tree.
    /// </summary>
    public static readonly string savePath = Path.Combine(Path.GetDirectoryName(dataPath), "Save");
    /// <summary>
    /// This is read before any test rewrites config.bytes, so start() without a change can restore
    /// the copy's original bytes.
    /// </summary>
    static readonly byte[] shippedConfig = File.ReadAllBytes(Path.Combine(dataPath, "Resources", "config.bytes"));

    static string makeData()
    {
        string from = Path.Combine(CPlayer.findRoot(), "src", "Assets");
        // The "N" format gives 32 hex digits without dashes, so each test process gets its own
        // folder.
        string to = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "Assets");
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // Keeping the path relative to the source root preserves the subfolder layout, such as
            // Resources/config.bytes.
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        // Game code that reads Application.dataPath now resolves resources inside the copy.
        Application.dataPath = to;
        return to;
    }

    /// <summary>
    /// Returns newly built objects on every call, so edits made by one caller never reach the next.
    /// </summary>
    public static Config.CInfo shippedInfo()
    {
        Config.CInfo info = new Config.CInfo();
        info.screenSizes = new Vector2[] { new Vector2(768, 1024) };
        info.gameplaySizes = new float[] { 768 };
        info.debugEnable = true;
        info.fastCpu = true;
        info.description = "comics";
        info.ptf = E_PLATFORM.ANDROID;
        info.param.plugins = E_PLUGINS.DEBUG;
        info.param.googleAnalitycsAccount = "";
        info.param.purchasesData1 = "";
        info.param.purchasesData2 = "";
        info.param.resourcesCryptKey = "PLACEHOLDER_RESOURCE_CRYPT_KEY32";
        info.param.resourcesCryptIV = "PLACEHOLDER_IV16";
        info.param.downloadPath = "";
        info.param.facebookAppId = "";
        CUserConfig user = new CUserConfig();
        user.languages = new string[] { "en" };
        user.ratemeUrl = user.downloadUrl = user.youtubeUrl = user.facebookUrl = user.twitterUrl = "";
        info.userConfig = user;
        info.commands = new LinkedList<string>();
        return info;
    }

    public static string configPath
    {
        get { return Path.Combine(dataPath, "Resources", "config.bytes"); }
    }

    /// <summary>
    /// The change is applied before Config.init, so the edited values are the ones Config.save
    /// writes; a null change saves the defaults.
    /// </summary>
    public static void writeConfig(Action<Config.CInfo> change)
    {
        Config.CInfo info = shippedInfo();
        if (change != null)
        {
            change(info);
        }
        Config.init(info);
        Config.save();
    }

    /// <summary>
    /// The steps run in this order because the save folder, the config and the reset statics must
    /// all be in place before CPlayer.start reads them. keepSave keeps files such as the log from
    /// the previous run. config:false starts the game with no config file at all.
    /// </summary>
    public static void start(Action<Config.CInfo> change = null, bool keepSave = false, bool config = true)
    {
        if (!keepSave && Directory.Exists(savePath))
        {
            Directory.Delete(savePath, true);
        }
        if (!config)
        {
            File.Delete(configPath);
        }
        else if (change != null)
        {
            writeConfig(change);
        }
        else
        {
            File.WriteAllBytes(configPath, shippedConfig);
        }
        // Clears a leftover exception flag in Fwk and the dialog id list in CGuiDialog, both
        // private statics, so a failure or open dialog from an earlier test does not carry over;
        // if either field is renamed, GetField returns null and this line throws.
        typeof(Fwk).GetField("exception", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        ((LinkedList<int>)typeof(CGuiDialog).GetField("ids", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        // Empties the registry so live() sees only objects created by this start.
        CObject.getAll().Clear();
        CPlayer.start(dataPath);
    }

    /// <summary>
    /// Walks the whole registry and keeps overwriting found, so it returns the last unreleased
    /// object of type T, or null when there is none.
    /// </summary>
    public static T live<T>() where T : CObject
    {
        T found = null;
        foreach (CObject obj in CObject.getAll())
        {
            if (obj is T && !obj.isReleased())
            {
                found = (T)obj;
            }
        }
        return found;
    }

    /// <summary>
    /// Lines run in order and stop at the first one execute rejects, so later lines are skipped.
    /// The finally block restores Console.Out even if a command throws.
    /// </summary>
    public static string run(params string[] lines)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string line in lines)
            {
                if (!CPlayer.execute(line))
                {
                    break;
                }
            }
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    /// <summary>
    /// Fails fast if the console is showing after 200 frames of startup.
    /// </summary>
    public static string toMenu()
    {
        start();
        string output = run("frames 200");
        if (Fwk.getCsl().isShowed())
        {
            throw new Exception("console showed at start");
        }
        return output;
    }

    /// <summary>
    /// Writes one "kind text" line per GUI draw, so tests can search the result with Contains.
    /// </summary>
    public static string guiText()
    {
        string text = "";
        foreach (Drawn drawn in Engine.gui)
        {
            text += drawn.kind + " " + drawn.text + "\n";
        }
        return text;
    }

    /// <summary>
    /// Click commands for the two buttons at y 502 that tests press after reaching the menu.
    /// </summary>
    public const string CONNECTION_SUCCESS = "click 319 502";
    public const string CONNECTION_FAIL = "click 449 502";

}
