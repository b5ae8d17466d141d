/*
 * Forwards Unity's Update, OnGUI, pause and quit messages to its relator, each only while its flag
 * is set, and passes any exception to Fwk.makeException instead of letting it escape.
 */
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
    send(update, relator.onUpdate);
  }

  void OnGUI()
  {
    send(gui, relator.onGui);
  }

  void OnApplicationPause(bool paused)
  {
    send(pause, () => relator.onPause(paused));
  }

  void OnApplicationQuit()
  {
    send(quit, relator.onQuit);
  }

  private void send(bool enabled, Action message)
  {
    if (enabled)
    {
      try
      {
        message();
      }
      catch (Exception e)
      {
        Fwk.makeException(e);
      }
    }
  }
}
