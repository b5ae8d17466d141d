/*
 * Shows a comic of nine full-screen images side by side. The player swipes between pages, and a
 * pull-down menu offers a page slider, resume and menu buttons. A vote panel is pinned to the last
 * page. process() runs a state machine: MOVE handles swipes and snap animations, DOWN is advanced
 * inside draw() while the flag bar slides in, and MENU handles the slider and the return to MOVE.
 * All layout hangs on page 0's X: every page, panelVote and btnVote are placed from it, and px0
 * and p_n0 derive the current page from it. Button clicks arrive through onAction with the ids
 * passed to the button constructors in init().
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CComicsScene : CDarkScene, IActionsReceiver, ITouchHierarchi
{
	/// <summary>
	/// Scene phases: MOVE is reading and swiping, DOWN is the menu bar sliding in (advanced in
	/// draw()), and MENU is the open menu.
	/// </summary>
	private enum E_STATE
	{
		MOVE,
		MENU,
		DOWN,
		UP
	}

	private enum S_STATE
	{
		NONE,
		PRETOUCH,
		TOUCH
	}

	private const float MOVE_SPEED_480 = 960f;

	/// <summary>
	/// Horizontal shift applied to every page this frame. It is the finger's movement while
	/// dragging, or ±1000·deltaTime during a snap animation.
	/// </summary>
	private int dx;

	private int x1;

	/// <summary>
	/// Touch X from the previous frame, so that dx is a per-frame delta.
	/// </summary>
	private int x2;

	private int dx_abs;

	private bool is_down;

	/// <summary>
	/// Set by resume() so the touch that closed the menu is swallowed. Touch-down is ignored in
	/// MOVE, and the next touch-up only clears this flag instead of being judged as a swipe.
	/// </summary>
	private bool menu_up;

	private int ii;

	private int pageCount;

	private bool slide_move;

	private int p_n;

	/// <summary>
	/// Page a snap animation targets; clamped to 0..pageCount-1 when a drag starts.
	/// </summary>
	private int p_n0;

	/// <summary>
	/// Last sampled X of page 0; -px0 / width gives the page currently shown.
	/// </summary>
	private float px0;

	/// <summary>
	/// Page 0's X when the current drag began, compared with px0 on release to measure the swipe.
	/// </summary>
	private float p_x0;

	private bool send_vote;

	/// <summary>
	/// 0 is idle, 1 animates the pages rightward (dx positive), 2 animates them leftward.
	/// </summary>
	private int state_move;

	/// <summary>
	/// Fractions of the flag bar's width that bound the slider track; set in init().
	/// </summary>
	private float slide_begin;

	private float slide_end;

	private float text_y;

	private float text_x;

	private bool streamMusic;

	private CComicsScene.E_STATE state;

	private LinkedList<CImage> images;

	private ArrayList pages;

	private LinkedList<string> names;

	private bool theEnd;

	private CTextButton btnFlag;

	private CButton btnSlide;

	private CSprite polos;

	private CTextButton btnMenu;

	private CTextButton btnResume;

	private CTextButton btnVote;

	private CTextButton panelVote;

	private CPixel pixel;

	private CImage backTop;

	/// <summary>
	/// Rate per second at which backTop fades in while the menu slides in.
	/// </summary>
	private float alpha_koef = 2.5f;

	/// <summary>
	/// Pixels per second the flag bar, knob and strip move while in DOWN.
	/// </summary>
	private float speed_down = 400f;

	private string fb_url = "http://www.facebook.com/questions/000000000000000/";

	private string text_vote = "vote for alternate\nending and see it realized";

	private string text_goto = "go to";

	private string text_menu = "menu";

	private string text_resume = "resume";

	/// <summary>
	/// A non-null param is unboxed as bool into theEnd; any other boxed type throws
	/// InvalidCastException.
	/// </summary>
	public CComicsScene(CScenesMgr mgr, object param) : base(mgr, param)
	{
		if (param != null)
		{
			this.theEnd = (bool)param;
		}
		this.pages = new ArrayList();
	}

	/// <summary>
	/// Closes the menu: state returns to MOVE with drag and animation state cleared and the overlay
	/// hidden. The flag bar, knob and strip are shifted back by 0.62 flag heights if they sit above
	/// their hidden position; DOWN leaves them at Render.getHeight().
	/// </summary>
	private void resume()
	{
		this.state = CComicsScene.E_STATE.MOVE;
		this.slide_move = false;
		this.is_down = false;
		this.state_move = 0;
		this.btnVote.enableTouch();
		this.backTop.setAlpha(0f);
		this.btnFlag.setAlpha(0.5f);
		float flagY = this.btnFlag.getPositeY();
		float slideY = this.btnSlide.getPositeY();
		if (flagY < Render.getHeight() + this.btnFlag.getSizeY() * 0.62f)
		{
			flagY += this.btnFlag.getSizeY() * 0.62f;
			slideY += this.btnFlag.getSizeY() * 0.62f;
			this.btnFlag.setPositeY(flagY);
			this.btnSlide.setPositeY(slideY);
			this.polos.setPositeY(slideY);
		}
		MonoBehaviour.print("resume=" + Fwk.getTouch().getPositeY() + " " + Fwk.getTouch().isUp());
		this.menu_up = true;
	}

	/// <summary>
	/// Releases the widgets created in init(); the music is silenced only if the scene was
	/// initialised.
	/// </summary>
	public override void release()
	{
		base.release();
		this.btnFlag.release();
		this.btnSlide.release();
		this.polos.release();
		this.btnMenu.release();
		this.btnResume.release();
		this.backTop.release();
		this.pixel.release();
		this.panelVote.release();
		this.btnVote.release();
		if (this.isInited())
		{
			Fwk.getMusMgr().silence();
		}
	}

	/// <summary>
	/// Lays the pages out one screen width apart (page i at x = width·i). The flag bar is parked at
	/// Render.getHeight() + 0.62 of its height, its hidden position.
	/// </summary>
	public override void init()
	{
		base.init();
		Fwk.getMusMgr().loop("res/menu_1.mp3");
		this.state = CComicsScene.E_STATE.MOVE;
		this.pages.Add(new CImage("@x@/l1.jpg"));
		this.pages.Add(new CImage("@x@/l2.jpg"));
		this.pages.Add(new CImage("@x@/l3.jpg"));
		this.pages.Add(new CImage("@x@/l4.jpg"));
		this.pages.Add(new CImage("@x@/l5.jpg"));
		this.pages.Add(new CImage("@x@/l6.jpg"));
		this.pages.Add(new CImage("@x@/l7.jpg"));
		this.pages.Add(new CImage("@x@/l8.jpg"));
		this.pages.Add(new CImage("@x@/l9.jpg"));
		// pageCount drives every loop and clamp below, so it must be set right after the pages are
		// added.
		this.pageCount = this.pages.Count;
		for (int i = 0; i < this.pageCount; i++)
		{
			((CImage)this.pages[i]).setPositeX(Render.getWidth() * i);
			((CImage)this.pages[i]).setPositeZ(2f);
		}
		this.dx_abs = 0;
		this.btnFlag = new CTextButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this.scenesMgr.getFonts().getFont(), this, 1, 6, 6, 6, 6);
		this.btnFlag.getText().setText("1");
		this.btnFlag.setAlpha(0.5f);
		// Text offsets scale from a 768×1024 reference layout; on such a screen the flag label
		// sits at (710, -32) from the button.
		this.text_y = -32f * Render.getHeight() / 1024f;
		this.text_x = 710f * Render.getWidth() / 768f;
		this.btnFlag.setTextDelta(this.text_x, this.text_y, 0f);
		this.btnSlide = new CButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this, 0, 7, 7, 7, 7);
		this.polos = new CSprite("@x@/gui.bin", "@x@/gui.png");
		this.polos.setFrame(15);
		this.btnFlag.enableTouch();
		this.btnSlide.enableTouch();
		this.btnFlag.setFrame(6);
		this.btnSlide.setFrame(7);
		this.btnFlag.setPosite2(0f, Render.getHeight() + this.btnFlag.getSizeY() * 0.62f);
		this.btnFlag.setPositeZ(1f);
		// Knob and strip sit 0.27 flag heights less than the flag. Every later move shifts flag,
		// knob and strip by the same amount, so this gap is kept.
		float slideY = Render.getHeight() + this.btnFlag.getSizeY() * 0.35f;
		this.btnSlide.setPosite2(this.btnFlag.getSizeX() * 0.1f, slideY);
		this.btnSlide.setPositeZ(0.8f);
		// A white 1×1 pixel stretched to the full screen becomes backTop, the overlay faded in
		// behind the menu.
		this.pixel = new CPixel(Utils.hexToColor(0xffffff));
		this.backTop = new CImage(this.pixel.getTexture());
		this.backTop.setScale2(Render.getWidth(), Render.getHeight());
		this.backTop.setPosite(0f, 0f, 1.5f);
		this.backTop.setAlpha(0f);
		this.polos.setPosite(Render.getWidth() / 2f, slideY, 0.9f);
		this.btnResume = new CTextButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this.scenesMgr.getFonts().getFont(), this, 2, 1, 2, 1, 2);
		this.btnMenu = new CTextButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this.scenesMgr.getFonts().getFont(), this, 3, 1, 2, 1, 2);
		this.panelVote = new CTextButton("@x@/gui.bin", "@x@/gui.png", null, null, this.scenesMgr.getFonts().getFont(), this, 0, 12, 12, 12, 12);
		this.panelVote.setFrame(12);
		this.panelVote.setPosite(0f, 0f, 1.8f);
		// Vote panel and button are pinned to the last page's X and must be moved again whenever
		// the pages move.
		this.panelVote.setPositeX(((CImage)this.pages[this.pageCount - 1]).getPositeX());
		this.panelVote.enableTouch();
		this.btnVote = new CTextButton("@x@/gui.bin", "@x@/gui.png", null, null, this.scenesMgr.getFonts().getFont(), this, 4, 13, 13, 14, 14);
		this.btnVote.setFrame(13);
		this.btnVote.setPosite(Render.getWidth() / 2f, this.panelVote.getSizeY(), 1.7f);
		this.btnVote.setPositeX(((CImage)this.pages[this.pageCount - 1]).getPositeX());
		this.btnVote.enableTouch();
		// text_y and text_x are reused here for the vote panel label, again scaled from the
		// 768×1024 layout.
		this.text_y = 70f * Render.getHeight() / 1024f;
		this.text_x = Render.getWidth() / 2f;
		this.panelVote.setTextDelta(this.text_x, this.text_y, 0f);
		this.panelVote.getText().setText(this.text_vote);
		this.btnVote.getText().setText(this.text_goto);
		this.panelVote.getText().setColor(Color.black);
		this.btnResume.enableTouch();
		this.btnMenu.enableTouch();
		this.btnResume.setFrame(1);
		this.btnMenu.setFrame(1);
		// Centres a block three button heights tall. For example, height 1024 and button height
		// 100 give menuTop 362, resume at 412 and menu at 562.
		float menuTop = 0.5f * (Render.getHeight() - 3f * this.btnMenu.getSizeY());
		Vector2 posite = new Vector2(this.btnFlag.getSizeX() * 0.5f, menuTop + 0.5f * this.btnMenu.getSizeY());
		this.btnResume.setPosite2(posite);
		this.btnMenu.setPosite2(posite);
		this.btnMenu.setPositeY(posite.y + 1.5f * this.btnMenu.getSizeY());
		this.btnMenu.getText().setText(this.text_menu);
		this.btnResume.getText().setText(this.text_resume);
		this.panelVote.getText().setText(this.text_vote);
		this.btnFlag.getText().setText("1");
		this.btnMenu.setPositeZ(0.9f);
		this.btnResume.setPositeZ(0.9f);
		// The slider track runs from 22.4% to 77.6% of the flag bar's width.
		this.slide_begin = 0.224f;
		this.slide_end = 0.776f;
	}

	/// <summary>
	/// Starts streaming the music on the first call only. The scene reports ready once the base is
	/// prepared and the stream has finished.
	/// </summary>
	public override bool prepare()
	{
		if (!this.streamMusic)
		{
			this.streamMusic = true;
			Fwk.getMusMgr().stream("res/menu_1.mp3");
		}
		return base.prepare() && Fwk.getMusMgr().isStreamEnded();
	}

	public override void process()
	{
		if (this.state == CComicsScene.E_STATE.MOVE)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.state = CComicsScene.E_STATE.DOWN;
				this.btnVote.disableTouch();
				this.btnFlag.setAlpha(1f);
			}
			// A touch-down either opens the menu or begins a drag. The menu opens from the
			// bottom-right hot corner: the lower sixth of the height, within 0.62 flag heights of
			// the right edge.
			if (Fwk.getTouch().isDown() && !this.menu_up)
			{
				if (Fwk.getTouch().getPositeY() > Render.getHeight() * 5f / 6f && Fwk.getTouch().getPositeX() > Render.getWidth() - this.btnFlag.getSizeY() * 0.62f)
				{
					this.state = CComicsScene.E_STATE.DOWN;
					this.btnVote.disableTouch();
					this.btnFlag.setAlpha(1f);
				}
				else
				{
					this.is_down = true;
					this.p_x0 = ((CImage)this.pages[0]).getPositeX();
					// Starting page from page 0's last sampled X: with width 768 and px0 = -1536
					// this is page 2.
					this.p_n0 = (int)(-this.px0 / Render.getWidth());
					if (this.p_n0 < 0)
					{
						this.p_n0 = 0;
					}
					if (this.p_n0 > this.pageCount - 1)
					{
						this.p_n0 = this.pageCount - 1;
					}
					this.x2 = (int)Fwk.getTouch().getPositeX();
				}
			}
			// On release the snap is chosen, but only when no animation is running. A move of more
			// than a quarter width advances or goes back one page if one exists; anything shorter,
			// or past either end, animates back to the starting page.
			if (Fwk.getTouch().isUp())
			{
				if (this.menu_up)
				{
					this.menu_up = false;
				}
				else
				{
					this.is_down = false;
					this.dx = 0;
					this.px0 = ((CImage)this.pages[0]).getPositeX();
					if (this.state_move == 0)
					{
						if (this.px0 < this.p_x0)
						{
							// For example, with width 768, dragging left 250 px exceeds 192, so
							// from page 0 the target becomes page 1 with a leftward animation.
							if (this.p_x0 - this.px0 > Render.getWidth() / 4f)
							{
								if (this.p_n0 < this.pageCount - 1)
								{
									this.state_move = 2;
									this.p_n0++;
								}
								else
								{
									this.state_move = 1;
								}
							}
							else
							{
								this.state_move = 1;
							}
						}
						if (this.px0 > this.p_x0)
						{
							if (this.px0 - this.p_x0 > Render.getWidth() / 4f)
							{
								if (this.p_n0 > 0)
								{
									this.state_move = 1;
									this.p_n0--;
								}
								else
								{
									this.state_move = 2;
								}
							}
							else
							{
								this.state_move = 2;
							}
						}
					}
				}
			}
			// While the finger is held, dx is its per-frame movement; otherwise an active
			// animation moves at 1000 px per second in its direction.
			if (this.is_down)
			{
				this.dx = (int)Fwk.getTouch().getPositeX() - this.x2;
				this.x2 = (int)Fwk.getTouch().getPositeX();
			}
			else
			{
				this.px0 = ((CImage)this.pages[0]).getPositeX();
				if (this.state_move == 1)
				{
					this.dx = (int)(1000f * Time.deltaTime);
				}
				if (this.state_move == 2)
				{
					this.dx = (int)(-1000f * Time.deltaTime);
				}
			}
			// An animation ends when the target page comes within one frame's step of x = 0. All
			// pages are then snapped to exact multiples of the width, so the int truncation of dx
			// does not leave them off-grid.
			if (this.state_move != 0)
			{
				// With deltaTime 0.016 the step is 16 px, so a leftward run stops once the target
				// page's X drops below 16.
				if (this.state_move == 2 && ((CImage)this.pages[this.p_n0]).getPositeX() < 1000f * Time.deltaTime)
				{
					this.state_move = 0;
					this.p_n = this.p_n0;
					for (int i = 0; i < this.pageCount; i++)
					{
						((CImage)this.pages[i]).setPositeX((i - this.p_n0) * Render.getWidth());
					}
					this.panelVote.setPositeX(((CImage)this.pages[this.pageCount - 1]).getPositeX());
					this.btnVote.setPositeX(Render.getWidth() / 2f + ((CImage)this.pages[this.pageCount - 1]).getPositeX());
				}
				if (this.state_move == 1 && ((CImage)this.pages[this.p_n0]).getPositeX() > -1000f * Time.deltaTime)
				{
					this.state_move = 0;
					this.p_n = this.p_n0;
					for (int j = 0; j < this.pageCount; j++)
					{
						((CImage)this.pages[j]).setPositeX((j - this.p_n0) * Render.getWidth());
					}
					this.panelVote.setPositeX(((CImage)this.pages[this.pageCount - 1]).getPositeX());
					this.btnVote.setPositeX(Render.getWidth() / 2f + ((CImage)this.pages[this.pageCount - 1]).getPositeX());
				}
				if (this.state_move != 0)
				{
					for (int k = 0; k < this.pageCount; k++)
					{
						((CImage)this.pages[k]).setPositeX(((CImage)this.pages[k]).getPositeX() + this.dx);
						this.panelVote.setPositeX(((CImage)this.pages[this.pageCount - 1]).getPositeX());
						this.btnVote.setPositeX(Render.getWidth() / 2f + ((CImage)this.pages[this.pageCount - 1]).getPositeX());
					}
				}
			}
			else if (this.is_down)
			{
				// Plain drag with no animation running: the pages follow the finger directly.
				for (int l = 0; l < this.pageCount; l++)
				{
					((CImage)this.pages[l]).setPositeX(((CImage)this.pages[l]).getPositeX() + this.dx);
				}
				this.panelVote.setPositeX(((CImage)this.pages[this.pageCount - 1]).getPositeX());
				this.btnVote.setPositeX(Render.getWidth() / 2f + ((CImage)this.pages[this.pageCount - 1]).getPositeX());
			}
		}
		else if (this.state == CComicsScene.E_STATE.MENU)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.resume();
			}
			// Tapping a strip at the right edge between 7/8 and 15/16 of the height also closes
			// the menu.
			if (Fwk.getTouch().isDown() && Fwk.getTouch().getPositeY() < Render.getHeight() * 7.5f / 8f && Fwk.getTouch().getPositeY() > Render.getHeight() * 7f / 8f && Fwk.getTouch().getPositeX() > Render.getWidth() - this.btnFlag.getSizeY() * 0.62f)
			{
				this.resume();
			}
			if (Fwk.getTouch().isDown())
			{
				float touchX = Fwk.getTouch().getPositeX();
				float touchY = Fwk.getTouch().getPositeY();
				// Squared distance from the knob, compared with the knob's width × height, so a
				// grab counts within roughly the knob's size of its position.
				float distance = (this.btnSlide.getPositeX() - touchX) * (this.btnSlide.getPositeX() - touchX) + (this.btnSlide.getPositeY() - touchY) * (this.btnSlide.getPositeY() - touchY);
				if (distance < this.btnSlide.getSizeY() * this.btnSlide.getSizeX())
				{
					this.slide_move = true;
				}
			}
			if (this.slide_move)
			{
				// The knob follows the touch only inside the track, and the label shows the page
				// under the finger.
				if (Fwk.getTouch().getPositeX() >= this.btnFlag.getSizeX() * this.slide_begin && Fwk.getTouch().getPositeX() <= this.btnFlag.getSizeX() * this.slide_end)
				{
					this.btnSlide.setPositeX(Fwk.getTouch().getPositeX());
					if (this.btnSlide.getPositeX() > this.btnFlag.getSizeX() * this.slide_end)
					{
						this.btnSlide.setPositeX(this.btnFlag.getSizeX() * this.slide_end);
					}
					// Maps the touch onto pageCount equal bins. With a 768-wide flag the track
					// spans about 172..596, so x = 384 gives (212/424)·9 = 4.5, truncated to page
					// 4 and shown as 5.
					int page = (int)((Fwk.getTouch().getPositeX() - this.btnFlag.getSizeX() * this.slide_begin) / ((this.slide_end - this.slide_begin) * this.btnFlag.getSizeX()) * (float)this.pageCount);
					if (page < 0)
					{
						page = 0;
					}
					if (page > this.pageCount - 1)
					{
						page = this.pageCount - 1;
					}
					this.btnFlag.getText().setText((page + 1).ToString());
				}
				if (Fwk.getTouch().isUp())
				{
					// Not clamped here; setPage clamps it to a valid page.
					int page = (int)((Fwk.getTouch().getPositeX() - this.btnFlag.getSizeX() * this.slide_begin) / ((this.slide_end - this.slide_begin) * this.btnFlag.getSizeX()) * (float)this.pageCount);
					this.slide_move = false;
					// Closes the menu like resume() but leaves menu_up clear, since this release
					// has already been handled in this frame.
					this.state = CComicsScene.E_STATE.MOVE;
					this.btnVote.enableTouch();
					this.backTop.setAlpha(0f);
					float flagY = this.btnFlag.getPositeY();
					float slideY = this.btnSlide.getPositeY();
					if (flagY < Render.getHeight() + this.btnFlag.getSizeY() * 0.62f)
					{
						flagY += this.btnFlag.getSizeY() * 0.62f;
						slideY += this.btnFlag.getSizeY() * 0.62f;
						this.btnFlag.setPositeY(flagY);
						this.btnSlide.setPositeY(slideY);
						this.polos.setPositeY(slideY);
					}
					this.setPage(page);
					this.dx = 0;
					this.is_down = false;
					this.slide_move = false;
				}
			}
		}
	}

	/// <summary>
	/// Jumps to a page with no animation. It clamps pn and moves the knob unless it is being
	/// dragged; the knob sits at the track start for page 0 and the track end for the last page. It
	/// then lays every page out relative to pn and re-pins the vote controls.
	/// </summary>
	public void setPage(int pn)
	{
		if (pn > this.pageCount - 1)
		{
			pn = this.pageCount - 1;
		}
		if (pn < 0)
		{
			pn = 0;
		}
		if (!this.slide_move)
		{
			this.btnSlide.setPositeX(this.btnFlag.getSizeX() * (this.slide_begin + (this.slide_end - this.slide_begin) * (float)pn / (float)(this.pageCount - 1)));
		}
		for (int i = 0; i < this.pageCount; i++)
		{
			((CImage)this.pages[i]).setPositeX(Render.getWidth() * (i - pn));
		}
		this.panelVote.setPositeX(((CImage)this.pages[this.pageCount - 1]).getPositeX());
		this.btnVote.setPositeX(Render.getWidth() / 2f + ((CImage)this.pages[this.pageCount - 1]).getPositeX());
		this.btnFlag.setAlpha(0.5f);
	}

	/// <summary>
	/// Receives click ids from the buttons: 1 is the flag bar, 2 resume, 3 menu and 4 vote,
	/// matching the ids given in init().
	/// </summary>
	public void onAction(int actId)
	{
		if (actId == 1)
		{
			if (this.state == CComicsScene.E_STATE.MOVE)
			{
				this.state = CComicsScene.E_STATE.DOWN;
				this.btnVote.disableTouch();
				this.btnFlag.setAlpha(1f);
			}
			else if (this.state == CComicsScene.E_STATE.MENU && Fwk.getTouch().getPositeY() < Render.getHeight() * 5f / 6f)
			{
				// Flag tapped while the menu is open, above the lower sixth of the screen: close
				// the menu without resetting the drag state.
				this.state = CComicsScene.E_STATE.MOVE;
				this.btnFlag.setAlpha(0.5f);
				this.btnVote.enableTouch();
				this.backTop.setAlpha(0f);
				float flagY = this.btnFlag.getPositeY();
				float slideY = this.btnSlide.getPositeY();
				if (flagY < Render.getHeight() + 0.62f * this.btnFlag.getSizeY())
				{
					flagY += 0.62f * this.btnFlag.getSizeY();
					slideY += 0.62f * this.btnFlag.getSizeY();
					this.btnFlag.setPositeY(flagY);
					this.btnSlide.setPositeY(slideY);
					this.polos.setPositeY(slideY);
				}
			}
		}
		if (actId == 2 && this.state == CComicsScene.E_STATE.MENU)
		{
			this.resume();
		}
		if (actId == 3 && this.state == CComicsScene.E_STATE.MENU)
		{
			MonoBehaviour.print("menu=" + Fwk.getTouch().getPositeY());
			this.scenesMgr.switchScene(typeof(CMenuScene));
		}
		if (actId == 4 && this.state == CComicsScene.E_STATE.MOVE)
		{
			// The vote call is sent only once per scene instance, while the page is opened on
			// every tap.
			if (!this.send_vote)
			{
				this.scenesMgr.getGame().getGan().get_vote();
				this.send_vote = true;
			}
			Application.OpenURL(this.fb_url);
		}
	}

	/// <summary>
	/// Also advances DOWN. Each frame the flag bar, knob and strip move toward Render.getHeight()
	/// at speed_down while the overlay fades in by alpha_koef per second. Once they reach it the
	/// state becomes MENU.
	/// </summary>
	public override void draw()
	{
		if (this.state == CComicsScene.E_STATE.DOWN)
		{
			this.btnFlag.setAlpha(1f);
			// Syncs the label and knob to the page currently shown before the bar appears.
			int page = (int)(-this.px0 / Render.getWidth());
			if (page < 0)
			{
				page = 0;
			}
			if (page > this.pageCount - 1)
			{
				page = this.pageCount - 1;
			}
			this.btnFlag.getText().setText((page + 1).ToString());
			this.btnSlide.setPositeX(this.btnFlag.getSizeX() * (this.slide_begin + (this.slide_end - this.slide_begin) * (float)page / (float)(this.pageCount - 1)));
			float flagY = this.btnFlag.getPositeY();
			float slideY = this.btnSlide.getPositeY();
			if (flagY > Render.getHeight())
			{
				flagY -= this.speed_down * Time.deltaTime;
				slideY -= this.speed_down * Time.deltaTime;
				if (flagY < Render.getHeight())
				{
					// Corrects the knob by the same overshoot as the flag: with height 1024 and
					// flagY dropping to 1020, slideY gains 4.
					slideY += Render.getHeight() - flagY;
					flagY = Render.getHeight();
					this.state = CComicsScene.E_STATE.MENU;
					this.btnVote.disableTouch();
				}
				this.btnFlag.setPositeY(flagY);
				this.polos.setPositeY(slideY);
				this.btnSlide.setPositeY(slideY);
				this.backTop.setAlpha(this.backTop.getAlpha() + this.alpha_koef * Time.deltaTime);
			}
			else
			{
				// The bar is already at its open position, so the menu opens at once.
				this.state = CComicsScene.E_STATE.MENU;
				this.btnVote.disableTouch();
			}
		}
		// Draw order: pages first, then the overlay and menu buttons (buttons only once fully
		// open), then the bar and vote controls on top.
		for (int i = 0; i < this.pageCount; i++)
		{
			((CImage)this.pages[i]).draw();
		}
		if (this.state == CComicsScene.E_STATE.MENU || this.state == CComicsScene.E_STATE.DOWN)
		{
			this.backTop.draw();
			if (this.state == CComicsScene.E_STATE.MENU)
			{
				this.btnResume.draw();
				this.btnMenu.draw();
			}
		}
		this.btnFlag.draw();
		this.btnSlide.draw();
		this.panelVote.draw();
		this.btnVote.draw();
		this.polos.draw();
	}

	/// <summary>
	/// Resources this scene needs loaded, merged with the base class's list through catFiles.
	/// </summary>
	public override LinkedList<string> getFiles()
	{
		LinkedList<string> linkedList = new LinkedList<string>();
		linkedList.AddLast("@x@/gui.bin");
		linkedList.AddLast("@x@/gui.png");
		linkedList.AddLast("res/s_select.wav");
		linkedList.AddLast("@x@/l1.jpg");
		linkedList.AddLast("@x@/l2.jpg");
		linkedList.AddLast("@x@/l3.jpg");
		linkedList.AddLast("@x@/l4.jpg");
		linkedList.AddLast("@x@/l5.jpg");
		linkedList.AddLast("@x@/l6.jpg");
		linkedList.AddLast("@x@/l7.jpg");
		linkedList.AddLast("@x@/l8.jpg");
		linkedList.AddLast("@x@/l9.jpg");
		base.catFiles(linkedList, base.getFiles());
		return linkedList;
	}
}
