/*
 * Builds resource files under StreamingAssets: a copy of a png, plain bytes, and files encrypted
 * through CResource.saveCrypted and through Crypt.encrypt with RC6 and AES-128. It then caches a
 * list that includes duplicates and a missing file, and steps frames until caching is done.
 * Finally it checks the log, the progress values, which resources were kept or dropped, texture
 * filters and decoded bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResourcesTests
{
    static string streaming(string name)
    {
        string path = Path.Combine(CTestGame.dataPath, "StreamingAssets", name);
        // Creates the parent folder so files can be written into nested folders such as "768x1024"
        // that may not exist yet.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        return path;
    }

    /// <summary>
    /// Writes an int crypt id followed by the array, then moves to position 4, just past that
    /// 4-byte id, before encrypting.
    /// </summary>
    static void writeCrypted(string name, E_CRYPT crypt, byte[] data)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write((int)crypt);
        Utils.writeArray(writer, data);
        stream.Position = 4;
        Crypt.encrypt(stream, crypt, Config.getParams().resourcesCryptKey, Config.getParams().resourcesCryptIV);
        File.WriteAllBytes(streaming(name), stream.ToArray());
    }

    [Fact]
    public void cacheComparesRemovesAndLoadsWithOptionsSizesAndCrypt()
    {
        CTestGame.start();
        CTestGame.run("frames 200");
        CResourcesMgr mgr = Fwk.getResMgr();
        // kept is named again in the cache list and must survive as the same object; dropped is
        // not listed and must be released.
        CResource kept = mgr.getResource("@x@/gui.png");
        CResource dropped = mgr.getResource("res/s_select.wav");

        byte[] png = File.ReadAllBytes(streaming("768x1024/gui.png"));
        byte[] data = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
        File.Copy(streaming("768x1024/gui.png"), streaming("768x1024/opt.png"), true);
        File.WriteAllBytes(streaming("768x/plain.txt"), data);
        new CResource(png).saveCrypted(streaming("768x1024/xor.png.crypt"), Config.getParams().resourcesCryptKey, Config.getParams().resourcesCryptIV);
        // This file is saved with an empty key and IV.
        new CResource("snd.wav", data, false).saveCrypted(streaming("res/snd.wav.crypt"), "", "");
        writeCrypted("768x1024/rc6.dat.crypt", E_CRYPT.RC6, data);
        writeCrypted("768x1024/aes.dat.crypt", E_CRYPT.AES_128, data);

        // In this test, "@x@" names are read from files written to "768x1024" and "@x" from
        // "768x". The list holds a case-only duplicate, one name with two option spellings and one
        // file that does not exist.
        LinkedList<string> files = new LinkedList<string>(new string[] {
            "@x@/gui.png", "@x@/GUI.png", "@x@/opt.png -Readable,Bilinear", "@x@/opt.png -readable", "@x/plain.txt", "@x@/xor.png.crypt",
            "res/snd.wav", "@x@/rc6.dat.crypt", "@x@/aes.dat.crypt", "@x@/missing.png" });
        mgr.cacheFiles(files);
        // The second call comes while the first cache is still running and must log "State not
        // done".
        mgr.cacheFiles(files);
        Assert.Contains("State not done", File.ReadAllText(Path.Combine(CTestGame.savePath, "log")));
        List<float> progress = new List<float>();
        bool timed = false;
        // Steps at most 100 frames. The first time the loader field is set, "restime" runs once in
        // the console so that a load-time record appears.
        for (int i = 0; i < 100 && !mgr.isCacheDone(); i++)
        {
            if (!timed && Peek.get<CLoader>(mgr, "loader") != null)
            {
                timed = true;
                Fwk.getCsl().execute("restime");
            }
            progress.Add(mgr.getCacheProgress());
            CTestGame.run("frames 1");
        }
        string log = File.ReadAllText(Path.Combine(CTestGame.savePath, "log"));
        Assert.Contains("Dublicate resource: '@x@/GUI.png'", log);
        Assert.Contains("Dublicate resource: '@x@/opt.png -readable'", log);
        Assert.Contains(Peek.get<LinkedList<CRecord>>(Fwk.getCsl(), "records"), r => r.str.Contains("load time"));
        Assert.Contains("www error '@x@/missing.png'", log);
        Assert.True(mgr.isCacheDone());
        // Progress values must never decrease and must pass through both ranges, not jump straight
        // to done.
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.Contains(progress, p => p > 0.05f && p < 0.3f);
        Assert.Contains(progress, p => p > 0.3f && p < 1);
        Assert.Same(kept, mgr.getResource("@x@/gui.png"));
        Assert.True(dropped.isReleased());
        Assert.False(mgr.isResourceExists("res/s_select.wav"));
        // Lookup without options finds the first "opt.png" entry; the second spelling was logged
        // as a duplicate, so its Bilinear setting applies.
        Assert.Equal(FilterMode.Bilinear, mgr.getResource("@x@/opt.png").getTexture().orignTex.filterMode);
        Assert.Equal(FilterMode.Point, mgr.getResource("@x@/xor.png.crypt").getTexture().orignTex.filterMode);
        // The decrypted xor.png.crypt holds the same png bytes as gui.png, so the widths must
        // match; with no options its filter stays Point.
        Assert.Equal(kept.getTexture().width, mgr.getResource("@x@/xor.png.crypt").getTexture().width);
        Assert.Equal(data, mgr.getResource("@x/plain.txt").getBytes());
        Assert.Equal("snd.wav", mgr.getResource("res/snd.wav").getAudio().name);
        Assert.Equal(data, mgr.getResource("@x@/rc6.dat.crypt").getBytes());
        Assert.Equal(data, mgr.getResource("@x@/aes.dat.crypt").getBytes());
        Assert.False(mgr.isResourceExists("@x@/missing.png"));
    }
}
