/*
 * Base class that keeps each instance in a static list until release. It also gives each instance
 * a sequential number used for naming, and forwards console and log calls to Fwk.
 */
using System.Collections.Generic;
using UnityEngine;

public class CObject
{
  private static LinkedList<CObject> all = new LinkedList<CObject>();
  private static int debugCounter;

  private LinkedListNode<CObject> node;
  private int debugNum;

  public CObject()
  {
    debugNum = ++debugCounter;
    // The node is kept so that release can unlink the object in constant time.
    node = all.AddLast(this);
  }

  public static LinkedList<CObject> getAll()
  {
    return all;
  }

  public virtual void release()
  {
    // Calls to release after the first one do nothing.
    if (node != null)
    {
      all.Remove(node);
      node = null;
    }
  }

  public bool isReleased()
  {
    return node == null;
  }

  public int getDebugNum()
  {
    return debugNum;
  }

  public string getGeneratedName()
  {
    // For example, the third object created, if it is a CRelator, is named CRelator#3, because the
    // count runs across all classes.
    return GetType().Name + "#" + debugNum;
  }

  public virtual bool onConsole(CCommand cmd)
  {
    return false;
  }

  public virtual void onConsoleHelp(LinkedList<string> helps)
  {
  }

  protected void addHelp(LinkedList<string> helps, string command, string text)
  {
    helps.AddLast(command + " - " + text);
  }

  protected void error(object obj)
  {
    Fwk.error(obj);
  }

  protected void warning(object obj)
  {
    Fwk.warning(obj);
  }

  protected void message(object obj)
  {
    Fwk.message(obj);
  }

  protected void debugle(object obj)
  {
    Fwk.debugle(obj);
  }

  protected static void print(object obj)
  {
    MonoBehaviour.print(obj);
  }
}
