/*
 * Builds and runs a main menu screen with two text buttons, two social-link buttons, a sound
 * toggle, a background sprite and a full-screen white image. The constructor creates and lays out
 * every element from screen size, and release frees them. process is called repeatedly: it resyncs
 * the sound button after a resume, handles the Escape exit confirmation, and advances a small
 * state machine that restarts menu music after sound is switched on. Button presses arrive through
 * onAction, which switches scenes, opens links or toggles sound. Touch is switched off on all five
 * buttons while a message is up and switched back on when it is cleared.
 */
using UnityEngine;

public class CMainMenu : CObject, IActionsReceiver
{
    public CMainMenu(CMenuScene menuScene)
    {
        this.scene = menuScene;

        btnEpisode = new CTextButton(
            "@x@/gui.bin",
            "@x@/gui.png",
            "res/s_select.wav",
            null,
            scene.getMgr().getFonts().getFont(),
            this,
            ACTION_EPISODES, 1, 2, 1, 2
        );
        btnEpisode.getText().setText("read");
        btnEpisode.enableTouch();

        btnShop = new CTextButton(
            "@x@/gui.bin",
            "@x@/gui.png",
            "res/s_select.wav",
            null,
            scene.getMgr().getFonts().getFont(),
            this,
            ACTION_SHOP, 3, 4, 3, 4
        );
        btnShop.getText().setText("get the game");
        btnShop.enableTouch();

        btnFacebook = new CScaleButton(
            "@x@/gui.bin",
            "@x@/gui.png",
            "res/s_select.wav",
            null,
            this,
            ACTION_FACEBOOK, ACTION_FACEBOOK, ACTION_FACEBOOK, ACTION_FACEBOOK, ACTION_FACEBOOK
        );
        btnFacebook.enableTouch();
        btnFacebook.setFrame(ACTION_FACEBOOK);

        btnTwitter = new CScaleButton(
            "@x@/gui.bin",
            "@x@/gui.png",
            "res/s_select.wav",
            null,
            this,
            ACTION_TWITTER, ACTION_TWITTER, ACTION_TWITTER, ACTION_TWITTER, ACTION_TWITTER
        );
        btnTwitter.enableTouch();
        btnTwitter.setFrame(ACTION_TWITTER);

        // The sound button's pressed and idle frames are swapped depending on the starting state,
        // so frame ACTION_SOUND shows sound on and frame 11 shows sound off; sound_on is kept in
        // step with whichever frame is set.
        if (Fwk.getSndMgr().isEnabled()) {
            btnSound = new CScaleButton(
                "@x@/gui.bin",
                "@x@/gui.png",
                "res/s_select.wav",
                null,
                this,
                ACTION_SOUND, ACTION_SOUND, ACTION_SOUND, 11, 11
            );
            btnSound.enableTouch();
            btnSound.setFrame(ACTION_SOUND);
            sound_on = true;
        } else {
            btnSound = new CScaleButton (
                "@x@/gui.bin",
                "@x@/gui.png",
                "res/s_select.wav",
                null,
                this,
                ACTION_SOUND, 11, 11, ACTION_SOUND, ACTION_SOUND
            );
            btnSound.enableTouch();
            btnSound.setFrame(11);
            sound_on = false;
        }

        back = new CSprite("@x@/gui.bin", "@x@/gui.png");
        back.setFrame(0);
        back.setPosite(Render.getWidth() / 2f, Render.getHeight() / 2f, 3.02f);

        // A one-pixel texture scaled to the full render size, so a white image covers the whole
        // screen.
        pixel = new CPixel(Utils.hexToColor(0xffffff));
        backTop = new CImage(pixel.getTexture());
        backTop.setScale2(Render.getWidth(), Render.getHeight());
        backTop.setPosite(0, 0, 3.2f);

        // Centered horizontally and placed 0.8 episode-button heights below the background
        // sprite's minimum Y plus its position Y; the shop button then goes 1.25 button heights
        // below that.
        Vector2 pos = new Vector2(Render.getWidth() / 2f, back.getMinY() + back.getPositeY() - 0.8f * btnEpisode.getSizeY());

        btnEpisode.setPosite2(pos);
        btnShop.setPosite2(pos);
        btnShop.setPositeY(pos.y - btnEpisode.getSizeY() * 1.25f);

        // Offsets are scaled from a 768x1024 layout and truncated to whole pixels by the int cast;
        // for example a 2048 high screen gives dy_f = 280 and a 1536 wide screen gives dx_s =
        // 1436.
        dy_f = (int)(140f * Render.getHeight() / 1024);
        dy_t = (int)(60f  * Render.getHeight() / 1024);
        dx_t = (int)(60f  * Render.getWidth() / 768);
        dx_s = (int)(718f * Render.getWidth() / 768);
        dy_s = (int)(60f  * Render.getHeight() / 1024);

        btnFacebook.setPosite2(dx_t, dy_f);
        btnTwitter.setPosite2(dx_t, dy_t);
        btnSound.setPosite2(dx_s, dy_s);

        state = E_STATE.NONE;
    }

    /// <summary>
    /// Re-enables touch on all five buttons after a message or the music loading step has been
    /// dismissed.
    /// </summary>
    private void activate_touch()
    {
        btnFacebook.enableTouch();
        btnTwitter.enableTouch();
        btnSound.enableTouch();
        btnEpisode.enableTouch();
        btnShop.enableTouch();
    }

    private void deactivate_touch()
    {
        btnFacebook.disableTouch();
        btnTwitter.disableTouch();
        btnSound.disableTouch();
        btnEpisode.disableTouch();
        btnShop.disableTouch();
    }

    // IRelease interface

    public override void release()
    {
        base.release();

        btnEpisode.release();
        btnShop.release();
        backTop.release();
        pixel.release();
        back.release();
        btnFacebook.release();
        btnTwitter.release();
        btnSound.release();
        // msg exists only while a confirmation or loading message is shown, so it can be null
        // here.
        if (msg != null) {
            msg.release();
        }
    }

    // private

    private void newMessage(CMessage _msg)
    {
        // Any message already shown is released before being replaced, so only one message is held
        // and drawn at a time. The new one is centered on screen at depth -2.
        if (this.msg != null) {
            this.msg.release();
        }
        this.msg = _msg;
        this.msg.setPosite(Render.getHalfWidth() - this.msg.getCenterX(), Render.getHalfHeight() - this.msg.getCenterY(), -2);
    }

    // IProcessable interface

    public void process()
    {
        // app_restore latches, so after the game reports a resume the sound button is resynced
        // with the sound manager once for this menu's lifetime, not every frame.
        if (scene.getMgr().getGame().getresume() == true && app_restore == false) {
            app_restore = true;
            if (Fwk.getSndMgr().isEnabled()) {
                btnSound.setFrame(ACTION_SOUND);
                sound_on = true;
            } else {
                btnSound.setFrame(11);
                sound_on = false;
            }
        }

        // The first Escape press asks for confirmation and blocks button touches; a second press
        // while the question is open just dismisses it.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (exit_menu == false) {
                newMessage(new CMessage(scene, "do you want to exit?", true, false));
                exit_menu = true;
                deactivate_touch();
            } else {
                exit_menu = false;
                if (msg != null) {
                    msg.release();
                    msg = null;
                    activate_touch();
                }
            }
        }

        if (exit_menu == true && msg != null) {
            // Index 0 saves the game and then quits; index 1 closes the message and restores
            // touch. Both checks run only while exit_menu is set.
            if (msg.getIndex() == 0) {
                exit_menu = false;
                scene.getMgr().getGame().save();
                Fwk.quit();
            }

            if (msg.getIndex() == 1) {
                if (msg != null) {
                    msg.release();
                    msg = null;
                }
                exit_menu = false;
                activate_touch();
            }
        }

        btnFacebook.process();

        // In these two states process returns early, so the music steps below are skipped while
        // only the Facebook button keeps processing.
        if (state == E_STATE.FACEBOOK_CHECK)
        {
            return;
        }
        else if (state == E_STATE.TWITTER_CHECK)
        {
            return;
        }
        else if (state == E_STATE.PREPARE_MUSIC1)
        {
            deactivate_touch();
            newMessage(new CMessage(scene, "loading..."));
            state = E_STATE.PREPARE_MUSIC2;
        }
        else if (state == E_STATE.PREPARE_MUSIC2)
        {
            state = E_STATE.PREPARE_MUSIC3;
            Fwk.getMusMgr().stream("res/menu_1.mp3");
        }
        else if (state == E_STATE.PREPARE_MUSIC3 &&
            Fwk.getMusMgr().isStreamEnded() == true)
        {
            Fwk.getMusMgr().loop("res/menu_1.mp3");
            state = E_STATE.NONE;
            if (msg != null) {
                msg.release();
                msg = null;
            }
            activate_touch();
        }
    }

    // IDrawable interface

    public void draw()
    {
        btnEpisode.draw();
        btnShop.draw();
        backTop.draw();
        btnFacebook.draw();
        btnTwitter.draw();
        btnSound.draw();
        back.draw();
        if (msg != null) {
            msg.draw();
        }
    }

    // IActionsReceiver interface

    public void onAction(int actId)
    {
        // Each id is the action value passed to a button's constructor; the social and sound ids
        // are also used as their sprite frames.
        if (actId == ACTION_EPISODES) {
            scene.getMgr().switchScene(typeof(CComicsScene));
        } else if (actId == ACTION_SHOP) {
            // The game-service call is made only on the first shop press of this menu instance,
            // while the store link opens on every press.
            if (!send_get_game) {
                scene.getMgr().getGame().getGan().get_game();
                send_get_game = true;
            }
            Application.OpenURL(game_url_android);
        }
        else if (actId == ACTION_FACEBOOK) {
            Application.OpenURL(fb_menu);
        }
        else if (actId == ACTION_TWITTER) {
            Application.OpenURL(tw_menu);
        }
        else if (actId == ACTION_SOUND) {
            // Sound can only be toggled from NONE, so presses during music loading are ignored.
            // The button frame flips first, then sound is inverted and music is set to match; only
            // turning sound on starts the music restart sequence.
            if (state == E_STATE.NONE)
            {
                if (sound_on == false) {
                    btnSound.setFrame(ACTION_SOUND);
                }
                else {
                    btnSound.setFrame(11);
                }

                sound_on = !sound_on;
                Fwk.getSndMgr().setEnabled(!Fwk.getSndMgr().isEnabled());
                Fwk.getMusMgr().setEnabled(Fwk.getSndMgr().isEnabled());
                if (Fwk.getMusMgr().isEnabled()) {
                    state = E_STATE.PREPARE_MUSIC1;
                }
            }
        }
    }

    // ITouchHierarchi interface

    public bool isTouchEnabled()
    {
        // Touch availability is taken entirely from the owning scene.
        return scene.isTouchEnabled();
    }

    // attributes

    private const int ACTION_PLAY = 1;
    private const int ACTION_EPISODES = 2;
    private const int ACTION_SETTINGS = 3;
    private const int ACTION_SHOP = 4;
    private const int ACTION_ACHIVES = 5;
    private const int ACTION_SCORES = 6;
    private const int ACTION_TELLFRIEND = 7;
    private const int ACTION_FACEBOOK = 8;
    private const int ACTION_TWITTER = 9;
    private const int ACTION_SOUND = 10;

    /// <summary>
    /// Mirrors which sound-button frame is shown; it is flipped together with the sound manager in
    /// onAction and reset from it on resume.
    /// </summary>
    private bool sound_on = true;
    private string game_url_ios = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=534179666&mt=8";
    private string game_url_android = "market://details?id=com.torvazo.goaldefense";
    private string fb_menu = "http://www.facebook.com/GoalDefense";
    private string tw_menu = "https://twitter.com/GoalDefense";

    private bool slide_move = false;
    private float dy_f;
    private float dy_t;
    private float dx_t;
    private float dy_s;
    private float dx_s;
    /// <summary>
    /// True while the exit confirmation opened by Escape is on screen.
    /// </summary>
    private bool exit_menu = false;
    private bool app_restore = false;
    private bool send_get_game = false;
    private CDarkScene dark_scene;

    private string txt_read     = "read";
    private string txt_get_game = "get the game";

    /// <summary>
    /// Set to NONE in the constructor; onAction sets PREPARE_MUSIC1 and process moves it through
    /// the music steps back to NONE.
    /// </summary>
    private E_STATE state;

    private enum E_STATE
    {
        NONE,
        NEED_ACHIVES,
        NEED_SCORES,
        MESSAGE,
        WAIT_PRESENT,
        FACEBOOK_CHECK,
        TWITTER_CHECK,
        SLIDE_MOVE,
        PREPARE_MUSIC1,
        PREPARE_MUSIC2,
        PREPARE_MUSIC3
    }

    private CDarkScene scene;
    private CTextButton btnEpisode;
    private CTextButton btnShop;
    private CSprite back;
    private CPixel pixel;
    private CImage backTop;
    private CScaleButton btnFacebook;
    private CScaleButton btnTwitter;
    private CScaleButton btnSound;
    private CGuiDialog exitDialog;
    /// <summary>
    /// The single message currently on screen, or null; newMessage, the Escape handling and the
    /// music steps all replace or clear it.
    /// </summary>
    private CMessage msg;
}
