/*
 * Writes and reads the user config as binary: build date ticks, a count-prefixed language list,
 * then five URL strings. loadFromStream must read the fields in exactly the order saveToStream
 * writes them, or every later field is misread.
 */
using System;
using System.IO;
using UnityEngine;


public class CUserConfig : IUserConfig
{
    public DateTime buildDate = new DateTime();
    public string[] languages;
    public string ratemeUrl;
    public string downloadUrl;
    public string youtubeUrl;
    public string facebookUrl;
    public string twitterUrl;


    public CUserConfig() {
    }

    public void saveToStream(BinaryWriter bin) {
        bin.Write(buildDate.Ticks);
        bin.Write(languages.Length);
        for (int i = 0; i < languages.Length; i++) {
            bin.Write(languages[i]);
        }
        bin.Write(ratemeUrl);
        bin.Write(downloadUrl);
		bin.Write(youtubeUrl);
		bin.Write(facebookUrl);
		bin.Write(twitterUrl);
    }

    public void loadFromStream(BinaryReader bin) {
        // The date is rebuilt by adding the stored ticks to the default DateTime, so its Kind is
        // not stored and comes back Unspecified.
        buildDate = new DateTime().AddTicks(bin.ReadInt64());
        languages = new string[bin.ReadInt32()];
        for (int i = 0; i < languages.Length; i ++) {
            languages[i] = bin.ReadString();
        }
        ratemeUrl = bin.ReadString();
        downloadUrl = bin.ReadString();
		youtubeUrl = bin.ReadString();
		facebookUrl = bin.ReadString();
		twitterUrl = bin.ReadString();
    }
}
