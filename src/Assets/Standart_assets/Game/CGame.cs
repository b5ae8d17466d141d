/*
 * Runs the application's top-level lifecycle as a state machine that process() advances each
 * frame. restart() shows a splash logo in post-render and waits in PREPARE for the resource cache.
 * Then the connection, settings, statistics and scene manager are created, and INIT_MGR runs the
 * scenes until they are prepared, drops the splash and opens the menu. READY runs the scenes every
 * frame and statistics every second frame. On Android, a check after each resume reads back screen
 * pixels; if a region is mostly black it sets NEED_RESTART, so the next process() rebuilds
 * everything.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;

public class CGame : CRelator, IMain
{
	/// <summary>
	/// Written first in settings.dat; load() reads it back and returns it.
	/// </summary>
	private const int FORMAT_VERSION = 1;
	
	/// <summary>
	/// Seconds after a resume that the crash camera keeps drawing before the screen is sampled
	/// once.
	/// </summary>
	private const float CHECK_CRASH_TIME = 1f;
	
	/// <summary>
	/// A separate camera whose post-render callback feeds onCrashRender(); detection runs only
	/// between enableDetect() and disableDetect().
	/// </summary>
	private class CCrashCamera : CCamera
	{
		private CGame game;
		
		public CCrashCamera(CGame _game)
		{
			game = _game;
		}
		
		/// <summary>
		/// Guarded so that a second resume while detection is already on does not register the
		/// callback again.
		/// </summary>
		public void enableDetect()
		{
			if (!isPostRenderEnabled())
			{
				enablePostRender(this);
			}
		}
		
		public void disableDetect()
		{
			disablePostRender();
		}
		
		public override void onPostRender()
		{
			game.onCrashRender();
		}
	}
	
	/// <summary>
	/// PREPARE waits for the resource cache, INIT_MGR waits for the scene manager, READY is normal
	/// running, and NEED_RESTART makes the next process() call restart().
	/// </summary>
	private enum E_STATE
	{
        PREPARE,
		INIT_MGR,
        READY,
		NEED_RESTART
    }

	private bool on_resume = false;

	public static bool game_resume = false;

	private E_STATE state;

    //progress

	private CImage image;

    private CResource resource;

	/// <summary>
	/// Set only by load(), so save() does nothing until PREPARE has finished; this also keeps
	/// save() from calling gan before it is created.
	/// </summary>
	private bool canSave;

	private bool gcSupport;


	private CScenesMgr scenesMgr;

	//localization

	private CLoc loc;

	private IConnection connector;
	
	
	private CGan gan;
	
	/// <summary>
	/// Flipped on every READY frame; gan.process() runs only when it is true, which is every second
	/// frame.
	/// </summary>
	private bool goodFrame;
	
	//for crash checker
	
	private bool checkCrashEnabled;
	
	private CImage crashImage;
	
	private CPixel testPixel;
	
	/// <summary>
	/// Sum of Timer.delta since detection was enabled on resume; compared with CHECK_CRASH_TIME.
	/// </summary>
	private float waitCrashTime;
	
	private CCrashCamera crashCamera;
	
	public CGame() : base()
	{
		MainCamera.setColor(Color.black);

		// A 480x320 Android screen is treated as a slow device; every other screen size or
		// platform counts as fast.
		if ((Render.getWidth() == 480f) && (Render.getHeight() == 320f) && (Platform.getCurrent() == E_PLATFORM.ANDROID))
		{
			Config.setFastCpu(false);
		}
		else
		{
			Config.setFastCpu(true);
		}
		
		goodFrame = true;
		
		createGO();

		enablePause();
        enableQuit();
        
        // restart() builds the crash-detection objects only when this is true, so it must be set
        // before the restart() call below.
        checkCrashEnabled = (Platform.getCurrent() == E_PLATFORM.ANDROID);

        string s = "Build date : " + (Config.getUserConfig() as CUserConfig).buildDate.ToString(new CultureInfo("ru-RU"));
        Fwk.message(s);

        // Builds the splash, the crash-check objects and localization, and leaves the state at
        // PREPARE.
        restart();
	}
	
	/// <summary>
	/// Releases each owned object that exists; objects that were never created, such as the crash
	/// objects off Android, stay null and are skipped.
	/// </summary>
	public override void release()
	{
		base.release();

		if (scenesMgr != null)
		{
			scenesMgr.release();
		}

		if (resource != null)
		{
			resource.release();
		}

		if (image != null)
		{
			image.release();
		}
		
		if (crashImage != null)
		{
			crashImage.release();
		}
		
		if (testPixel != null)
		{
			testPixel.release();
		}
		
		if (crashCamera != null)
		{
			crashCamera.release();
		}
	}
	
	public CGan getGan()
	{
		return gan;
	}

    public void process()
	{
		switch (state)
		{
            case E_STATE.PREPARE:

                // Nothing below can start until the files queued by restart() are cached.
                if (Fwk.getResMgr().isCacheDone())
                {
   					// The connector must be set before CGan is built, because its constructor
   					// queues messages and calls trySend(), which uses getCon(). load() relies on
   					// loc, which restart() has already created.
   					connector = Plugins.getCon();  
   					
					load();

					gan = new CGan(this);
					
					state = E_STATE.INIT_MGR;

					scenesMgr = new CScenesMgr(this);
				}
				
				break;
				
			case E_STATE.INIT_MGR:
				scenesMgr.process();
				scenesMgr.draw();

				// The splash is needed only while the scenes load; releasing the logo and
				// unloading unused assets frees its texture before the menu opens.
				if (scenesMgr.isPrepared())
				{
					//progress
					disablePostRender();
					image.release();
					image = null;
					resource.release();
					resource = null;
	    			Resources.UnloadUnusedAssets();

					scenesMgr.switchScene(typeof(CMenuScene));
					
					state = E_STATE.READY;
				}

				break;

			case E_STATE.READY:
				goodFrame = !goodFrame;
				if (goodFrame)
					gan.process();
				scenesMgr.process();
				scenesMgr.draw();

				break;
				
			case E_STATE.NEED_RESTART:
				// restart() ends in PREPARE, so the whole loading sequence runs again.
				restart();
				
				break;
        }		
    }

	public bool getresume()
	{
		return game_resume;
	}

	/// <summary>
	/// Draws the splash logo each frame while it exists; INIT_MGR nulls image when loading ends.
	/// </summary>
	public override void onPostRender()
	{
		if (image != null)
		{
			image.drawNow();
		}
	}
	
	/// <summary>
	/// Called from the crash camera's post-render on each frame while detection is on. It draws the
	/// test image and adds the frame time, and once CHECK_CRASH_TIME is reached it stops detection
	/// and samples the screen once.
	/// </summary>
	public void onCrashRender()
	{
		crashImage.drawNow();
		waitCrashTime += Timer.delta;
		if (waitCrashTime >= CHECK_CRASH_TIME)
		{
			crashCamera.disableDetect();
			bool _isCrash = checkTexturesCrash();
			if (_isCrash)
			{
				state = E_STATE.NEED_RESTART;
			}
			debugle("textures crash = " + _isCrash);
		}
	}
	
	public CLoc getLoc()
	{
		return loc;
	}
	
	/// <summary>
	/// Pausing saves the settings; resuming on Android starts a fresh crash check with the timer
	/// reset to zero. game_resume is set only if on_resume was raised before.
	/// </summary>
	public override void onPause(bool pause)
	{
		if (pause)
		{
			save();
		} 
		else if (Platform.getCurrent() == E_PLATFORM.ANDROID && checkCrashEnabled)
		{
			crashCamera.enableDetect();
			waitCrashTime = 0;
		}

		if (!pause && on_resume == true)
		{
			on_resume = false;
			game_resume = true;
		}
	}
	
	public override void onQuit()
	{
		save();
	}

	public IConnection getCon()
	{
		return connector;
	}

	/// <summary>
	/// File layout is an int FORMAT_VERSION, the language string, then the sound flag and the music
	/// flag. load() reads them in this same order, so both must change together. FileMode.Create
	/// replaces any earlier file.
	/// </summary>
	public void save()
	{
		if (canSave)
		{
			gan.save();			
			FileStream stream = null;
			try
            {
		        stream = File.Open(Platform.getSavePath() + "/settings.dat", FileMode.Create);
		        BinaryWriter writer = new BinaryWriter(stream);
		        writer.Write(FORMAT_VERSION);
		        writer.Write(loc.getLanguage());
		        writer.Write(Fwk.getSndMgr().isEnabled());	
		        writer.Write(Fwk.getMusMgr().isEnabled());
		        stream.Close();
			}
			catch
			{
				if (stream != null)
				{
					stream.Close();
				}
				Fwk.error("Can't save settings to file");
			}
		}
	}

	/// <summary>
	/// Sets canSave even when the file is missing or unreadable, so saving is enabled after the
	/// first PREPARE. Returns the stored version, or -1 when there is no file or reading fails;
	/// values applied before a failure stay applied.
	/// </summary>
	private int load()
	{
		FileStream stream = null;
		try
		{
			canSave = true;
	        if (File.Exists(Platform.getSavePath() + "/settings.dat"))
	        {
		        stream = File.Open(Platform.getSavePath() + "/settings.dat", FileMode.Open, FileAccess.Read);
		        BinaryReader reader = new BinaryReader(stream);
		        int version = reader.ReadInt32();
		        loc.setLanguage(reader.ReadString());
		        Fwk.getSndMgr().setEnabled(reader.ReadBoolean());
		        Fwk.getMusMgr().setEnabled(reader.ReadBoolean());
		        stream.Close();

		        return version;
		    }
		}
		catch
		{
			if (stream != null)
			{
				stream.Close();
			}
			Fwk.error("Can't load settings from file");	
		}

		return -1;
	}
	
	/// <summary>
	/// Samples up to five regions of the current frame, each at most 128x128 pixels: centre,
	/// bottom-left, top-right, top-left and bottom-right. A region counts as crashed when more than
	/// 75% of its pixels are pure black; for 128x128 that means more than 12288 of 16384 pixels.
	/// The loop stops at the first crashed region.
	/// </summary>
	private bool checkTexturesCrash()
	{
		bool _isCrashed = false;
		for (int _k = 0; _k < 5; ++_k)
		{
			// The camera's pixel rect serves only to size the sample; the position and size are
			// overwritten for each region below.
			Rect rect = MainCamera.getCamera().pixelRect;
			int _width = Math.Min((int)rect.width, 128);
			int _height = Math.Min((int)rect.height, 128);
			if (_k == 0)
			{
				rect.x = (Render.getWidth() - _width) / 2;
				rect.y = (Render.getHeight() - _height) / 2;
				rect.width = _width;
				rect.height = _height;
			}
			else if (_k == 1)
			{
				rect.x = 0;
				rect.y = 0;
				rect.width = _width;
				rect.height = _height;
			}
			else if (_k == 2)
			{
				rect.x = Render.getWidth() - _width;
				rect.y = Render.getHeight() - _height;
				rect.width = _width;
				rect.height = _height;
			}
			else if (_k == 3)
			{
				rect.x = 0;
				rect.y = Render.getHeight() - _height;
				rect.width = _width;
				rect.height = _height;
			}
			else if (_k == 4)
			{
				rect.x = Render.getWidth() - _width;
				rect.y = 0;
				rect.width = _width;
				rect.height = _height;
			}
			
			// A temporary texture of the region's size; ReadPixels copies the region from the
			// current render target into it at (0,0).
			CTexture _texture = new CTexture(new Texture2D(_width, _height, TextureFormat.ARGB32, false));
			_texture.getOrign2D().ReadPixels(rect, 0, 0, false);
			_texture.getOrign2D().Apply();
			
			int _num = 0;
			for (int _i = 0; _i < _texture.width; ++_i)
			{
				for (int _j = 0; _j < _texture.height; ++_j)
				{
					Color color = _texture.getOrign2D().GetPixel(_i, _j);
					if (color.r <= 0 && color.g <= 0 && color.b <= 0)
					{
						++_num;
					}
				}
			}

			if (((float)_num / (_texture.width * _texture.height)) > 0.75f)
			{
				_isCrashed = true;
			}
			
			// Destroyed on every pass, so the five samples don't leave textures behind.
			UnityEngine.Object.DestroyImmediate(_texture.getOrign2D());
			if (_isCrashed)
			{
				break;
			}
		}
		
		return _isCrashed;
	}
	
	/// <summary>
	/// Stops pending resource loading and releases the scene manager, splash and crash-check
	/// objects before building new ones.
	/// </summary>
	private void restart()
	{
		Fwk.getResMgr().stop();
		if (scenesMgr != null)
		{
			scenesMgr.release();
			scenesMgr = null;
		}
		if (resource != null)
		{
			resource.release();
		}
		if (image != null)
		{
			image.release();
		}
		if (crashImage != null)
		{
			crashImage.release();
		}
		if (testPixel != null)
		{
			testPixel.release();
		}
		if (crashCamera != null)
		{
			crashCamera.release();
		}

		// The test image is placed at (1,1) and assigned to a camera at depth 10, so
		// CCrashCamera's post-render draws it instead of the main camera.
		if (checkCrashEnabled)
		{
			testPixel = new CPixel(Color.green);
			
			crashImage = new CImage(testPixel.getTexture());
			crashImage.setPosite2(1, 1);
			
			crashCamera = new CCrashCamera(this);
			crashCamera.setDepth(10f);
			crashImage.setCamera(crashCamera);
		}

		if (Config.getPlatform() == E_PLATFORM.ANDROID)
		{
			resource = new CResource((Texture2D)Resources.Load("logo960x960", typeof(Texture2D)));

			image = new CImage(resource.getTexture());

			// Scales to cover the screen while keeping the aspect ratio. For a 960-pixel logo on
			// 1280x720, scale = max(1280/960, 720/960) = 1.333, so the logo becomes 1280x1280 and
			// is centred, with top and bottom cropped.
			float scale = Mathf.Max(Render.getWidth() / image.getSizeX(), Render.getHeight() / image.getSizeY());

			image.setEqualScale2(scale);
			image.setPosite2(Render.getHalfWidth() - image.getCenterX() * scale, Render.getHalfHeight() - image.getCenterY() * scale);
		}
		else
		{
			Vector2 _screenSize = Pather.getScreenSize();
			int _releasedWidth = (int)_screenSize.x;
			int _releasedHeight = (int)Pather.getScreenSize().y; 
			// A 768x1024 screen loads logo1024x768 instead, rotates it 270 degrees and moves it
			// along X by its height. Any other size loads logo{width}x{height}.
			bool _rightVersion = _releasedWidth == 768 && _releasedHeight == 1024;
			string _name = "logo";
			if (_rightVersion)
			{
				_name += _releasedHeight + "x" + _releasedWidth;
			}
			else
			{
				_name += _releasedWidth + "x" + _releasedHeight;
			}
			resource = new CResource((Texture2D)Resources.Load(_name, typeof(Texture2D)));
			image = new CImage(resource.getTexture());
			if (_rightVersion)
			{
				image.setRotate2(270);
				image.setPositeX(image.getSizeY());
			}
		}

		loc = new CLoc();

		// No entries are added to this list before it is passed to cacheFiles().
		LinkedList <String> cacheCFonts = new LinkedList <String>();
		
		
		Fwk.getResMgr().cacheFiles(cacheCFonts);
		
		// Turned back on so onPostRender() draws the new splash; INIT_MGR turns it off when
		// loading ends.
		if (!isPostRenderEnabled())
		{
			enablePostRender();
		}
		
		state = E_STATE.PREPARE;
	}
}
