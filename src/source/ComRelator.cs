using System;
using UnityEngine;

public class ComRelator : MonoBehaviour
{
  public CRelator relator;
  public bool update;
  public bool gui;
  public bool pause;
  public bool quit;

  void Update()
  {
    if (update)
    {
      try
      {
        relator.onUpdate();
      }
      catch (Exception e)
      {
        Fwk.makeException(e);
      }
    }
  }

  void OnGUI()
  {
    if (gui)
    {
      try
      {
        relator.onGui();
      }
      catch (Exception e)
      {
        Fwk.makeException(e);
      }
    }
  }

  void OnApplicationPause(bool paused)
  {
    if (pause)
    {
      try
      {
        relator.onPause(paused);
      }
      catch (Exception e)
      {
        Fwk.makeException(e);
      }
    }
  }

  void OnApplicationQuit()
  {
    if (quit)
    {
      try
      {
        relator.onQuit();
      }
      catch (Exception e)
      {
        Fwk.makeException(e);
      }
    }
  }
}
