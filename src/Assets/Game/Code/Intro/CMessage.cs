/*
 * Shows a message box with optional buttons over a darkened scene, and reports which button the
 * user picked. Each constructor packs its text and button flags into arrays and hands them to
 * create. create registers the box with the dark scene, builds the text and buttons, sizes the
 * background and stores each child's offset from the box. Position, camera and alpha changes are
 * passed on to every child using those offsets. Callers poll getIndex until it returns a button
 * index, then call release.
 */
using UnityEngine;


public class CMessage : CBack, IActionsReceiver, ITouchHierarchi
{
    CDarkScene darkScene;
    CStaticText text;
    CPart[] buttons;
    /// <summary>
    /// Offset of the text from the box position, added in onChangePosite.
    /// </summary>
    Vector2 textDelta;
    /// <summary>
    /// Stays -1 until a button acts. Any value of zero or more turns touch off through
    /// isTouchEnabled.
    /// </summary>
    int btnIndex;
    /// <summary>
    /// Button that Escape selects. It is set only in the two-button layout and stays -1 otherwise.
    /// </summary>
    int quitIndex;
    /// <summary>
    /// Makes sure restoreDark runs once, whether disableBack or release reaches it first.
    /// </summary>
    bool undarked = false;
    /// <summary>
    /// Set when Escape went down in the frame the box was created, so that press is not read as
    /// choosing the quit button.
    /// </summary>
    bool escapeDown = false;

    /// <summary>
    /// btn1 and btn2 pick each button's image frames, and btn1 also decides which button Escape
    /// selects.
    /// </summary>
    public CMessage(CDarkScene _darkScene, string txt1, bool btn1, bool btn2) {
        darkScene = _darkScene;
        string[] texts = new string[1];
        texts[0] = txt1;
        bool[] buts = new bool[2];
        buts[0] = btn1;
        buts[1] = btn2;
        create(texts, buts);
    }


    public CMessage(CDarkScene _darkScene, string txt1, bool btn1) {
        darkScene = _darkScene;
        string[] texts = new string[1];
        texts[0] = txt1;
        bool[] buts = new bool[1];
        buts[0] = btn1;
        create(texts, buts);
    }


    /// <summary>
    /// With no buttons, btnIndex changes only if something outside calls onAction.
    /// </summary>
    public CMessage(CDarkScene _darkScene, string txt1) {
        darkScene = _darkScene;
        string[] texts = new string[1];
        texts[0] = txt1;
        bool[] buts = new bool[0];
        create(texts, buts);
    }


    /// <summary>
    /// txt1 is the message, and txt2 to txt4 label three text buttons from top to bottom.
    /// </summary>
    public CMessage(CDarkScene _darkScene, string txt1, string txt2, string txt3, string txt4) {
        darkScene = _darkScene;
        string[] texts = new string[4];
        texts[0] = txt1;
        texts[1] = txt2;
        texts[2] = txt3;
        texts[3] = txt4;
        bool[] buts = new bool[0];
        create(texts, buts);
    }


    /// <summary>
    /// Calls disableBack last, so the dark layer is restored even if the caller never called it.
    /// </summary>
    public override void release() {
        base.release();    
        for (int i = 0; i < buttons.Length; i ++) {
            buttons[i].sprite.release();
        }
        text.release();
        disableBack();
    }


    public override void draw() {
        base.draw();
        for (int i = 0; i < buttons.Length; i ++) {
            buttons[i].sprite.draw();
        }
        text.draw();
    }


    /// <summary>
    /// Meant to be polled each frame and returns -1 until a choice is made. Escape triggers
    /// quitIndex only while no button has acted yet.
    /// </summary>
    public int getIndex() {
        if (escapeDown) {
            escapeDown = Input.GetKeyDown(KeyCode.Escape);
        } else {
            if (quitIndex >= 0 && Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled()) {
                onAction(quitIndex);
            }
        }
        return btnIndex;
    }


    public override void setAlpha(float alpha) {
        base.setAlpha(alpha);
        for (int i = 0; i < buttons.Length; i ++) {
            buttons[i].sprite.setAlpha(alpha);
        }
        text.setAlpha(alpha);
    }


    /// <summary>
    /// Buttons pass the action id they were built with (0, 1 or 2). The first id stored blocks any
    /// later touches.
    /// </summary>
    public void onAction(int actId) {
        btnIndex = actId;
    }


    public bool isTouchEnabled() {
        return (btnIndex < 0);
    }


    public void disableBack() {
        if (!undarked) {
            undarked = true;
            darkScene.restoreDark(this);
        }
    }


    protected override void onChangeCamera() {
        base.onChangeCamera();
        for (int i = 0; i < buttons.Length; i ++) {
            buttons[i].sprite.setCamera(getCamera());
        }
        text.setCamera(getCamera());
    }


    /// <summary>
    /// Each child sits at the new position plus its delta, and the dark layer is placed at z +
    /// 0.02.
    /// </summary>
    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        for (int i = 0; i < buttons.Length; i ++) {
            buttons[i].sprite.setPosite(newPosite.x + buttons[i].delta.x, newPosite.y + buttons[i].delta.y, newPosite.z);
        }
        text.setPosite(newPosite.x + textDelta.x, newPosite.y + textDelta.y, newPosite.z);
        darkScene.locateDarkZ(this, newPosite.z + 0.02f);
    }


    void create(string[] texts, bool[] buts) {
        // Registers with the dark scene before anything is built, so darkScene must already be
        // set.
        darkScene.pushDark(this);
        btnIndex = -1;
        quitIndex = -1;
        escapeDown = Input.GetKeyDown(KeyCode.Escape);
        text = new CStaticText(darkScene.scenesMgr.getFonts().getFont());
        text.setLineWidth(Render.getWidth() / 3f);
        text.setText(texts[0]);
        text.setColor(Color.black);
        if (texts.Length == 1 && buts.Length == 0) {
            createBack(Render.getWidth() / 3f, text.getSizeY());
            textDelta.y = getCenterY();
            buttons = new CPart[0];
        } else if (texts.Length == 1 && buts.Length == 1) {
            buttons = new CPart[1];
            buttons[0] = new CPart();
            buttons[0].sprite = new CButton(DB.TUTORIAL_BIN, DB.TUTORIAL_IMG, DB.SELECT_SND, null, this, 0, -1, buts[0] ? 5 : 7, buts[0] ? 6 : 8, buts[0] ? 5 : 7);
            createBack(Render.getWidth() * 0.38f, text.getSizeY() + buttons[0].sprite.getSizeY() * 0.85f);
            // Example: box height 100 and button height 20 give (100 - 10) / 2 + 10 = 55.
            textDelta.y = (getSizeY() - buttons[0].sprite.getSizeY() / 2f) / 2f + buttons[0].sprite.getSizeY() / 2f;
        } else if (texts.Length == 1 && buts.Length == 2) {
            buttons = new CPart[2];
            buttons[0] = new CPart();
            buttons[0].sprite = new CButton(DB.TUTORIAL_BIN, DB.TUTORIAL_IMG, DB.SELECT_SND, null, this, 0, -1, buts[0] ? 5 : 7, buts[0] ? 6 : 8, buts[0] ? 5 : 7);
            buttons[1] = new CPart();
            buttons[1].sprite = new CButton(DB.TUTORIAL_BIN, DB.TUTORIAL_IMG, DB.SELECT_SND, null, this, 1, -1, buts[1] ? 5 : 7, buts[1] ? 6 : 8, buts[1] ? 5 : 7);
            // Escape picks the button whose flag is false. For example, buts[0] = true gives
            // quitIndex 1.
            quitIndex = buts[0] ? 1 : 0;
            createBack(Render.getWidth() * 0.38f, text.getSizeY() + buttons[0].sprite.getSizeY() * 0.85f);
            textDelta.y = (getSizeY() - buttons[0].sprite.getSizeY() / 2f) / 2f + buttons[0].sprite.getSizeY() / 2f;
            // Insets each button one button-width from the left and right edges.
            buttons[0].delta.x = getMinX() + buttons[0].sprite.getSizeX();
            buttons[1].delta.x = getMaxX() - buttons[1].sprite.getSizeX();
        } else if (texts.Length == 4 && buts.Length == 0) {
            buttons = new CPart[3];
            buttons[0] = new CPart();
            buttons[0].sprite = new CTextButton(DB.TUTORIAL_BIN, DB.TUTORIAL_IMG, DB.SELECT_SND, null, darkScene.scenesMgr.getFonts().getFont(), this, 0, -1, 9, 10, 9);
            buttons[1] = new CPart();
            buttons[1].sprite = new CTextButton(DB.TUTORIAL_BIN, DB.TUTORIAL_IMG, DB.SELECT_SND, null, darkScene.scenesMgr.getFonts().getFont(), this, 1, -1, 9, 10, 9);
            buttons[1].sprite.setTransform(E_TRANSFORM.MIRROR);
            buttons[2] = new CPart();
            buttons[2].sprite = new CTextButton(DB.TUTORIAL_BIN, DB.TUTORIAL_IMG, DB.SELECT_SND, null, darkScene.scenesMgr.getFonts().getFont(), this, 2, -1, 9, 10, 9);
            createBack(buttons[0].sprite.getSizeX() * 1.25f, text.getSizeY() + buttons[0].sprite.getSizeY() * 5f);
            // The height is the text plus five button heights. If getSizeY returns that height,
            // the two spare button heights become five equal gaps. Example: text 30 and button 20
            // give height 130 and a gap of 8.
            float gap = (getSizeY() - text.getSizeY() - buttons[0].sprite.getSizeY() * 3f) / 5f;
            float y;
            y = getMaxY() - gap - text.getSizeY() / 2f;
            textDelta.y = y;
            // Moves y from the text centre to the centre of the first button.
            y = y - text.getSizeY() / 2f - gap - buttons[0].sprite.getSizeY() / 2f;
            for (int i = 0; i < 3; i ++) {
                buttons[i].delta.y = y;
                // Steps down one button height plus one gap for each of the three buttons.
                y = y - buttons[0].sprite.getSizeY() - gap;
                ((CTextButton)buttons[i].sprite).getText().setText(texts[i + 1]);
            }
        } else {
            // Any other mix of text and button counts leaves buttons null, which the check below
            // allows for.
            error("not have text");
        }
        if (buttons != null) {
            for (int i = 0; i < buttons.Length; i ++) {
                ((IButton)buttons[i].sprite).enableTouch();
            }
        }
        // Applies the position again now that the deltas are set.
        repeatPosite();
    }
}
