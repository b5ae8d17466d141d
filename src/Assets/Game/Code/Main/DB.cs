/*
 * Holds shared constants, data file names and asset paths, plus a scale factor for the current
 * gameplay size.
 */
using UnityEngine;


public static class DB
{
	// Игра создана на экране шириной 640 px.
	public static float getKoef() {
		// For example, a gameplay size of 1280 gives 2.0 and a size of 320 gives 0.5.
		return Pather.getGameplaySize()/640.0f;
	}

    public const float LAYER_BLACK = -10f;
    
	public const string SETTINGS_FILE = "settings.dat";
    public const string GAN_FILE = "statistics.dat";
	
    public const string MENU_MUSIC = "res/menu_1.mp3";
    
    public const string SELECT_SND = "res/s_select.wav";

    
    public const string FONT_FILE = "@x@/en2.fnt";

    /// <summary>
    /// All nine comics images are .jpg files, even though the constant names end in PNG.
    /// </summary>
    public const string COMICS1_PNG = "@x@/l1.jpg";
    public const string COMICS2_PNG = "@x@/l2.jpg";
    public const string COMICS3_PNG = "@x@/l3.jpg";
    public const string COMICS4_PNG = "@x@/l4.jpg";
    public const string COMICS5_PNG = "@x@/l5.jpg";
    public const string COMICS6_PNG = "@x@/l6.jpg";
    public const string COMICS7_PNG = "@x@/l7.jpg";
    public const string COMICS8_PNG = "@x@/l8.jpg";
    public const string COMICS9_PNG = "@x@/l9.jpg";

    /// <summary>
    /// From here on, images mostly come paired with a .bin file of the same base name, such as
    /// tutorial.png with tutorial.bin.
    /// </summary>
    public const string TUTORIAL_IMG = "@x@/tutorial.png";
    public const string TUTORIAL_BIN = "@x@/tutorial.bin";
    public const string LOAD_PNG = "@x@/loading_.png";
    public const string LOAD_BIN = "@x@/loading_.bin";
    public const string LOAD2_PNG = "@x@/loading.png";
    public const string LOAD2_BIN = "@x@/loading.bin";

    public const string COMICS1_BIN = "@x@/comics1.bin";
    
    public const string COMX_PNG = "@x@/gui.png";
    public const string COMX_BIN = "@x@/gui.bin";
}
