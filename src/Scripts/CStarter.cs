/*
 * Drives the program each frame unless the framework reports an exception. It waits for a correct
 * Config and a hidden console, then creates the main object from mainType by reflection and runs
 * the configured console commands. After that it calls process on each frame where the console is
 * hidden; after quit, the next update releases the framework and exits.
 */
using System;

using UnityEngine;

public class CStarter : CRelator
{
	private Boolean started;
	private Boolean needQuit;
	private IMain main;
	private Type mainType;

	public CStarter(Type _mainType)
	{
		createGO();
		enableUpdate();

		mainType = _mainType;
	}
	public override void release()
	{
		base.release();

		if (main != null)
		{
			main.release();
		}
	}
	public override void onUpdate()
	{
		if (!Fwk.isExceptionExists())
		{
			Timer.update();

			if (started)
			{
				if (!Fwk.getCsl().isShowed())
				{
					main.process();
				}
			}
			else if (needQuit)
			{
				Fwk.release();

				Application.Quit();
			}
			else if (Config.isCorrect())
			{
				if (!Fwk.getCsl().isShowed())
				{
					started = true;
					main = (IMain)Activator.CreateInstance(mainType);

					foreach(String command in Config.getCommands())
					{
						Fwk.getCsl().execute(command);
					}
					main.process();
				}
			}
		}
	}
	public void quit()
	{
		started = false;
		needQuit = true;
	}
}
