/*
 * Base for objects that own an optional game object, whose ComRelator forwards Unity update, GUI,
 * pause and quit events. Such an object can also join a post-render list on the main camera or on
 * one CCamera. createGO must run before the enable methods that use relCom or go. release removes
 * the object from the registry and from the post-render list, then destroys the game object.
 */
using UnityEngine;

public class CRelator : CObject
{
  private GameObject go;
  private ComRelator relCom;
  private AudioSource audioSource;
  private ComRenderRelation mainRel;
  private CCamera postCamera;

  public override void release()
  {
    base.release();
    disablePostRender();
    if (go != null)
    {
      // Unity delays the actual destruction until after the current update loop.
      Object.Destroy(go);
      go = null;
    }
  }

  public virtual void onUpdate()
  {
  }

  public virtual void onGui()
  {
  }

  public virtual void onPostRender()
  {
  }

  public virtual void onPause(bool pause)
  {
  }

  public virtual void onQuit()
  {
  }

  protected void createGO()
  {
    go = new GameObject(getGeneratedName());
    relCom = go.AddComponent<ComRelator>();
    relCom.relator = this;
  }

  protected GameObject getGO()
  {
    return go;
  }

  protected void enableUpdate()
  {
    relCom.update = true;
  }

  protected void enableGui()
  {
    relCom.gui = true;
  }

  protected void disableGui()
  {
    relCom.gui = false;
  }

  protected bool isGuiEnabled()
  {
    return relCom.gui;
  }

  protected void enablePause()
  {
    relCom.pause = true;
  }

  protected void enableQuit()
  {
    relCom.quit = true;
  }

  protected void enablePostRender()
  {
    // Leaving any earlier post-render list first keeps the relator in at most one list at a time.
    disablePostRender();
    mainRel = MainCamera.getRenderRelation();
    mainRel.addRelator(this);
  }

  protected void enablePostRender(CCamera camera)
  {
    disablePostRender();
    postCamera = camera;
    postCamera.addRelator(this);
  }

  protected void disablePostRender()
  {
    if (mainRel != null)
    {
      mainRel.removeRelator(this);
      mainRel = null;
    }
    if (postCamera != null)
    {
      postCamera.removeRelator(this);
      postCamera = null;
    }
  }

  protected bool isPostRenderEnabled()
  {
    return mainRel != null || postCamera != null;
  }

  protected void enableAudioSource()
  {
    audioSource = go.AddComponent<AudioSource>();
  }

  protected AudioSource getAudioSource()
  {
    return audioSource;
  }
}
