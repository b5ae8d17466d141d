/*
 * Animated sprite contract: frames grouped into animations, playback control (play with _looped
 * and _fronted flags, pause, resume, stop), a process step, an E_TRANSFORM orientation and
 * per-frame geometry queries. Frame indices can be read across all frames or within the current
 * animation, and getAnimTime takes an animation index. Geometry for size, min, max and center is
 * offered in Vector3, Vector2 and single-axis forms.
 */
using UnityEngine;

public interface ISprite : IObject3D, IDrawable, IPreDrawable
{
    #region ISprite

    /// <summary>
    /// Returns a CSprite rather than an ISprite, so callers get the concrete type.
    /// </summary>
    CSprite cloneSprite();

    int getFramesCount();
    int getAnimsCount();
    int getCurAnim();
    int getCurAnimFramesCount();
    int getCurAnimFrame();
    int getCurFrame();
    float getAnimTime(int animIndex);

    void stopAnim();
    void pauseAnim();
    void resumeAnim();
    void playAnim();
    void playAnim(bool _looped, bool _fronted);
    void playAnim(bool _looped);
    void setAnim(int _curAnim);
    bool isAnimPlaying();
    bool isAnimLooped();
    bool isAnimFronted();
    void setFrame(int newFrame);
    void setAnimFrame(int newFrame);
    bool isAnimEnded();

    void process();

    /// <summary>
    /// E_TRANSFORM has eight orientations ahead of its COUNT member.
    /// </summary>
    void setTransform(E_TRANSFORM trans);
    E_TRANSFORM getTransform();

    /// <summary>
    /// Every frame geometry query takes frameNum and comes in Vector3, Vector2 and per-axis X, Y
    /// and Z forms.
    /// </summary>
    Vector3 getFrameSize(int frameNum);
    Vector2 getFrameSize2(int frameNum);
    float getFrameSizeX(int frameNum);
    float getFrameSizeY(int frameNum);
    float getFrameSizeZ(int frameNum);

    Vector3 getFrameMax(int frameNum);
    Vector2 getFrameMax2(int frameNum);
    float getFrameMaxX(int frameNum);
    float getFrameMaxY(int frameNum);
    float getFrameMaxZ(int frameNum);

    Vector3 getFrameMin(int frameNum);
    Vector2 getFrameMin2(int frameNum);
    float getFrameMinX(int frameNum);
    float getFrameMinY(int frameNum);
    float getFrameMinZ(int frameNum);

    Vector3 getFrameCenter(int frameNum);
    Vector2 getFrameCenter2(int frameNum);
    float getFrameCenterX(int frameNum);
    float getFrameCenterY(int frameNum);
    float getFrameCenterZ(int frameNum);
    #endregion
}
