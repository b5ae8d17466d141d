using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CComicsScene : CDarkScene, IActionsReceiver, ITouchHierarchi
{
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

	private int dx;

	private int x1;

	private int x2;

	private int dx_abs;

	private bool is_down;

	private bool menu_up;

	private int ii;

	private int ll;

	private bool slide_move;

	private int p_n;

	private int p_n0;

	private float px0;

	private float p_x0;

	private bool send_vote;

	private int state_move;

	private float slide_begin;

	private float slide_end;

	private float text_y;

	private float text_x;

	private CScenesMgr mgr1;

	private bool streamMusic;

	private CComicsScene.E_STATE state;

	private LinkedList<CImage> images;

	private ArrayList images1;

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

	private float alpha_koef = 2.5f;

	private float speed_down = 400f;

	private string fb_url = "http://www.facebook.com/questions/000000000000000/";

	private string text_vote = "vote for alternate\nending and see it realized";

	private string text_goto = "go to";

	private string text_menu = "menu";

	private string text_resume = "resume";

	public CComicsScene(CScenesMgr mgr, object param) : base(mgr, param)
	{
		if (param != null)
		{
			this.theEnd = (bool)param;
		}
		this.images1 = new ArrayList();
		this.images1.Clear();
		this.mgr1 = mgr;
	}

	private void f_resume()
	{
		this.state = CComicsScene.E_STATE.MOVE;
		this.slide_move = false;
		this.is_down = false;
		this.state_move = 0;
		this.btnVote.enableTouch();
		this.backTop.setAlpha(0f);
		this.btnFlag.setAlpha(0.5f);
		float num = this.btnFlag.getPositeY();
		float num2 = this.btnSlide.getPositeY();
		if (num < (float)Render.getHeight() + this.btnFlag.getSizeY() * 0.62f)
		{
			num += this.btnFlag.getSizeY() * 0.62f;
			num2 += this.btnFlag.getSizeY() * 0.62f;
			this.btnFlag.setPositeY(num);
			this.btnSlide.setPositeY(num2);
			this.polos.setPositeY(num2);
		}
		MonoBehaviour.print(string.Concat(new object[]
		{
			"resume=",
			Fwk.getTouch().getPositeY(),
			" ",
			Fwk.getTouch().isUp()
		}));
		this.menu_up = true;
	}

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

	public override void init()
	{
		base.init();
		Fwk.getMusMgr().loop("res/menu_1.mp3");
		this.state = CComicsScene.E_STATE.MOVE;
		this.images1.Add(new CImage("@x@/l1.jpg"));
		this.images1.Add(new CImage("@x@/l2.jpg"));
		this.images1.Add(new CImage("@x@/l3.jpg"));
		this.images1.Add(new CImage("@x@/l4.jpg"));
		this.images1.Add(new CImage("@x@/l5.jpg"));
		this.images1.Add(new CImage("@x@/l6.jpg"));
		this.images1.Add(new CImage("@x@/l7.jpg"));
		this.images1.Add(new CImage("@x@/l8.jpg"));
		this.images1.Add(new CImage("@x@/l9.jpg"));
		this.ll = this.images1.Count;
		for (int i = 0; i < this.ll; i++)
		{
			((CImage)this.images1[i]).setPositeX((float)(Render.getWidth() * i));
			((CImage)this.images1[i]).setPositeZ(2f);
		}
		this.dx_abs = 0;
		this.btnFlag = new CTextButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this.mgr1.getFonts().getFont(), this, 1, 6, 6, 6, 6);
		this.btnFlag.getText().setText("1");
		this.btnFlag.setAlpha(0.5f);
		this.text_y = -32f * (float)Render.getHeight() / 1024f;
		this.text_x = 710f * (float)Render.getWidth() / 768f;
		this.btnFlag.setTextDelta(this.text_x, this.text_y, 0f);
		this.btnSlide = new CButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this, 0, 7, 7, 7, 7);
		this.polos = new CSprite("@x@/gui.bin", "@x@/gui.png");
		this.polos.setFrame(15);
		this.btnFlag.enableTouch();
		this.btnSlide.enableTouch();
		this.btnFlag.setFrame(6);
		this.btnSlide.setFrame(7);
		this.btnFlag.setPosite2(0f, (float)Render.getHeight() + this.btnFlag.getSizeY() * 0.62f);
		this.btnFlag.setPositeZ(1f);
		float num = (float)Render.getHeight() + this.btnFlag.getSizeY() * 0.35f;
		this.btnSlide.setPosite2(this.btnFlag.getSizeX() * 0.1f, num);
		this.btnSlide.setPositeZ(0.8f);
		this.pixel = new CPixel(Utils.hexToColor(16777215));
		this.backTop = new CImage(this.pixel.getTexture());
		this.backTop.setScale2((float)Render.getWidth(), (float)Render.getHeight());
		this.backTop.setPosite(0f, 0f, 1.5f);
		this.backTop.setAlpha(0f);
		this.polos.setPosite((float)Render.getWidth() / 2f, num, 0.9f);
		this.btnResume = new CTextButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this.mgr1.getFonts().getFont(), this, 2, 1, 2, 1, 2);
		this.btnMenu = new CTextButton("@x@/gui.bin", "@x@/gui.png", "res/s_select.wav", null, this.mgr1.getFonts().getFont(), this, 3, 1, 2, 1, 2);
		this.panelVote = new CTextButton("@x@/gui.bin", "@x@/gui.png", null, null, this.mgr1.getFonts().getFont(), this, 0, 12, 12, 12, 12);
		this.panelVote.setFrame(12);
		this.panelVote.setPosite(0f, 0f, 1.8f);
		this.panelVote.setPositeX(((CImage)this.images1[this.ll - 1]).getPositeX());
		this.panelVote.enableTouch();
		this.btnVote = new CTextButton("@x@/gui.bin", "@x@/gui.png", null, null, this.mgr1.getFonts().getFont(), this, 4, 13, 13, 14, 14);
		this.btnVote.setFrame(13);
		this.btnVote.setPosite((float)Render.getWidth() / 2f, this.panelVote.getSizeY() * 1f, 1.7f);
		this.btnVote.setPositeX(((CImage)this.images1[this.ll - 1]).getPositeX());
		this.btnVote.enableTouch();
		this.text_y = 70f * (float)Render.getHeight() / 1024f;
		this.text_x = (float)Render.getWidth() / 2f;
		this.panelVote.setTextDelta(this.text_x, this.text_y, 0f);
		this.panelVote.getText().setText(this.text_vote);
		this.btnVote.getText().setText(this.text_goto);
		this.panelVote.getText().setColor(Color.black);
		this.btnResume.enableTouch();
		this.btnMenu.enableTouch();
		this.btnResume.setFrame(1);
		this.btnMenu.setFrame(1);
		float num2 = 0.5f * ((float)Render.getHeight() - 3f * this.btnMenu.getSizeY());
		Vector2 posite = new Vector2(this.btnFlag.getSizeX() * 0.5f, num2 + 0.5f * this.btnMenu.getSizeY());
		this.btnResume.setPosite2(posite);
		this.btnMenu.setPosite2(posite);
		this.btnMenu.setPositeY(posite.y + 1.5f * this.btnMenu.getSizeY());
		this.btnMenu.getText().setText(this.text_menu);
		this.btnResume.getText().setText(this.text_resume);
		this.panelVote.getText().setText(this.text_vote);
		this.btnFlag.getText().setText("1");
		this.btnMenu.setPositeZ(0.9f);
		this.btnResume.setPositeZ(0.9f);
		this.slide_begin = 0.224f;
		this.slide_end = 0.776f;
	}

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
			if (Fwk.getTouch().isDown() && !this.menu_up)
			{
				if (Fwk.getTouch().getPositeY() > (float)Render.getHeight() * 5f / 6f && Fwk.getTouch().getPositeX() > (float)Render.getWidth() - this.btnFlag.getSizeY() * 0.62f)
				{
					this.state = CComicsScene.E_STATE.DOWN;
					this.btnVote.disableTouch();
					this.btnFlag.setAlpha(1f);
				}
				else
				{
					this.is_down = true;
					this.p_x0 = ((CImage)this.images1[0]).getPositeX();
					this.p_n0 = (int)(-this.px0 / (float)Render.getWidth());
					if (this.p_n0 < 0)
					{
						this.p_n0 = 0;
					}
					if (this.p_n0 > this.ll - 1)
					{
						this.p_n0 = this.ll - 1;
					}
					this.x2 = (int)Fwk.getTouch().getPositeX();
				}
			}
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
					this.px0 = ((CImage)this.images1[0]).getPositeX();
					if (this.state_move == 0)
					{
						if (this.px0 < this.p_x0)
						{
							if (this.p_x0 - this.px0 > (float)Render.getWidth() / 4f)
							{
								if (this.p_n0 < this.ll - 1)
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
							if (this.px0 - this.p_x0 > (float)Render.getWidth() / 4f)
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
			if (this.is_down)
			{
				this.dx = (int)Fwk.getTouch().getPositeX() - this.x2;
				this.x2 = (int)Fwk.getTouch().getPositeX();
			}
			else
			{
				this.px0 = ((CImage)this.images1[0]).getPositeX();
				if (this.state_move == 1)
				{
					this.dx = (int)(1000f * Time.deltaTime);
				}
				if (this.state_move == 2)
				{
					this.dx = (int)(-1000f * Time.deltaTime);
				}
			}
			if (this.state_move != 0)
			{
				if (this.state_move == 2 && ((CImage)this.images1[this.p_n0]).getPositeX() < 1000f * Time.deltaTime)
				{
					this.state_move = 0;
					this.p_n = this.p_n0;
					for (int i = 0; i < this.ll; i++)
					{
						float positeX2 = (float)((i - this.p_n0) * Render.getWidth());
						((CImage)this.images1[i]).setPositeX(positeX2);
					}
					this.panelVote.setPositeX(((CImage)this.images1[this.ll - 1]).getPositeX());
					this.btnVote.setPositeX((float)Render.getWidth() / 2f + ((CImage)this.images1[this.ll - 1]).getPositeX());
				}
				if (this.state_move == 1 && ((CImage)this.images1[this.p_n0]).getPositeX() > -1000f * Time.deltaTime)
				{
					this.state_move = 0;
					this.p_n = this.p_n0;
					for (int j = 0; j < this.ll; j++)
					{
						float positeX3 = (float)((j - this.p_n0) * Render.getWidth());
						((CImage)this.images1[j]).setPositeX(positeX3);
					}
					this.panelVote.setPositeX(((CImage)this.images1[this.ll - 1]).getPositeX());
					this.btnVote.setPositeX((float)Render.getWidth() / 2f + ((CImage)this.images1[this.ll - 1]).getPositeX());
				}
				if (this.state_move != 0)
				{
					for (int k = 0; k < this.ll; k++)
					{
						float num = ((CImage)this.images1[k]).getPositeX();
						num += (float)this.dx;
						((CImage)this.images1[k]).setPositeX(num);
						this.panelVote.setPositeX(((CImage)this.images1[this.ll - 1]).getPositeX());
						this.btnVote.setPositeX((float)Render.getWidth() / 2f + ((CImage)this.images1[this.ll - 1]).getPositeX());
					}
				}
			}
			else if (this.is_down)
			{
				for (int l = 0; l < this.ll; l++)
				{
					float num2 = ((CImage)this.images1[l]).getPositeX();
					num2 += (float)this.dx;
					((CImage)this.images1[l]).setPositeX(num2);
				}
				this.panelVote.setPositeX(((CImage)this.images1[this.ll - 1]).getPositeX());
				this.btnVote.setPositeX((float)Render.getWidth() / 2f + ((CImage)this.images1[this.ll - 1]).getPositeX());
			}
		}
		else if (this.state == CComicsScene.E_STATE.MENU)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.f_resume();
			}
			if (Fwk.getTouch().isDown() && Fwk.getTouch().getPositeY() < (float)Render.getHeight() * 7.5f / 8f && Fwk.getTouch().getPositeY() > (float)Render.getHeight() * 7f / 8f && Fwk.getTouch().getPositeX() > (float)Render.getWidth() - this.btnFlag.getSizeY() * 0.62f)
			{
				this.f_resume();
			}
			if (Fwk.getTouch().isDown())
			{
				float positeX4 = Fwk.getTouch().getPositeX();
				float positeY = Fwk.getTouch().getPositeY();
				float num3 = (this.btnSlide.getPositeX() - positeX4) * (this.btnSlide.getPositeX() - positeX4) + (this.btnSlide.getPositeY() - positeY) * (this.btnSlide.getPositeY() - positeY);
				if (num3 < this.btnSlide.getSizeY() * this.btnSlide.getSizeX())
				{
					this.slide_move = true;
				}
			}
			if (this.slide_move)
			{
				if (Fwk.getTouch().getPositeX() >= this.btnFlag.getSizeX() * this.slide_begin && Fwk.getTouch().getPositeX() <= this.btnFlag.getSizeX() * this.slide_end)
				{
					this.btnSlide.setPositeX(Fwk.getTouch().getPositeX());
					if (this.btnSlide.getPositeX() > this.btnFlag.getSizeX() * this.slide_end)
					{
						this.btnSlide.setPositeX(this.btnFlag.getSizeX() * this.slide_end);
					}
					int num5 = (int)((Fwk.getTouch().getPositeX() - this.btnFlag.getSizeX() * this.slide_begin) / ((this.slide_end - this.slide_begin) * this.btnFlag.getSizeX()) * (float)this.ll);
					if (num5 < 0)
					{
						num5 = 0;
					}
					if (num5 > this.ll - 1)
					{
						num5 = this.ll - 1;
					}
					this.btnFlag.getText().setText((num5 + 1).ToString());
				}
				if (Fwk.getTouch().isUp())
				{
					int num7 = (int)((Fwk.getTouch().getPositeX() - this.btnFlag.getSizeX() * this.slide_begin) / ((this.slide_end - this.slide_begin) * this.btnFlag.getSizeX()) * (float)this.ll);
					this.slide_move = false;
					this.state = CComicsScene.E_STATE.MOVE;
					this.btnVote.enableTouch();
					this.backTop.setAlpha(0f);
					float num8 = this.btnFlag.getPositeY();
					float num9 = this.btnSlide.getPositeY();
					if (num8 < (float)Render.getHeight() + this.btnFlag.getSizeY() * 0.62f)
					{
						num8 += this.btnFlag.getSizeY() * 0.62f;
						num9 += this.btnFlag.getSizeY() * 0.62f;
						this.btnFlag.setPositeY(num8);
						this.btnSlide.setPositeY(num9);
						this.polos.setPositeY(num9);
					}
					this.setPage(num7);
					this.dx = 0;
					this.is_down = false;
					this.slide_move = false;
				}
			}
		}
	}

	public void setPage(int pn)
	{
		if (pn > this.ll - 1)
		{
			pn = this.ll - 1;
		}
		if (pn < 0)
		{
			pn = 0;
		}
		if (!this.slide_move)
		{
			this.btnSlide.setPositeX(this.btnFlag.getSizeX() * (this.slide_begin + (this.slide_end - this.slide_begin) * (float)pn / (float)(this.ll - 1)));
		}
		for (int i = 0; i < this.ll; i++)
		{
			float positeX = (float)(Render.getWidth() * (i - pn));
			((CImage)this.images1[i]).setPositeX(positeX);
		}
		this.panelVote.setPositeX(((CImage)this.images1[this.ll - 1]).getPositeX());
		this.btnVote.setPositeX((float)Render.getWidth() / 2f + ((CImage)this.images1[this.ll - 1]).getPositeX());
		this.btnFlag.setAlpha(0.5f);
	}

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
			else if (this.state == CComicsScene.E_STATE.MENU && Fwk.getTouch().getPositeY() < (float)Render.getHeight() * 5f / 6f)
			{
				this.state = CComicsScene.E_STATE.MOVE;
				this.btnFlag.setAlpha(0.5f);
				this.btnVote.enableTouch();
				this.backTop.setAlpha(0f);
				float num = this.btnFlag.getPositeY();
				float num2 = this.btnSlide.getPositeY();
				if (num < (float)Render.getHeight() + 0.62f * this.btnFlag.getSizeY())
				{
					num += 0.62f * this.btnFlag.getSizeY();
					num2 += 0.62f * this.btnFlag.getSizeY();
					this.btnFlag.setPositeY(num);
					this.btnSlide.setPositeY(num2);
					this.polos.setPositeY(num2);
				}
			}
		}
		if (actId == 2 && this.state == CComicsScene.E_STATE.MENU)
		{
			this.f_resume();
		}
		if (actId == 3 && this.state == CComicsScene.E_STATE.MENU)
		{
			MonoBehaviour.print("menu=" + Fwk.getTouch().getPositeY());
			this.mgr1.switchScene(typeof(CMenuScene));
		}
		if (actId == 4 && this.state == CComicsScene.E_STATE.MOVE)
		{
			if (!this.send_vote)
			{
				this.mgr1.getGame().getGan().get_vote();
				this.send_vote = true;
			}
			Application.OpenURL(this.fb_url);
		}
	}

	public override void draw()
	{
		if (this.state == CComicsScene.E_STATE.DOWN)
		{
			this.btnFlag.setAlpha(1f);
			int num = (int)(-this.px0 / (float)Render.getWidth());
			if (num < 0)
			{
				num = 0;
			}
			if (num > this.ll - 1)
			{
				num = this.ll - 1;
			}
			this.btnFlag.getText().setText((num + 1).ToString());
			this.btnSlide.setPositeX(this.btnFlag.getSizeX() * (1f * this.slide_begin + 1f * (this.slide_end - this.slide_begin) * (float)num / (float)(this.ll - 1)));
			float num2 = this.btnFlag.getPositeY();
			float num3 = this.btnSlide.getPositeY();
			if (num2 > (float)Render.getHeight())
			{
				num2 -= this.speed_down * Time.deltaTime;
				num3 -= this.speed_down * Time.deltaTime;
				if (num2 < (float)Render.getHeight())
				{
					num3 += (float)Render.getHeight() - num2;
					num2 = (float)Render.getHeight();
					this.state = CComicsScene.E_STATE.MENU;
					this.btnVote.disableTouch();
				}
				this.btnFlag.setPositeY(num2);
				this.polos.setPositeY(num3);
				this.btnSlide.setPositeY(num3);
				this.backTop.setAlpha(this.backTop.getAlpha() + this.alpha_koef * Time.deltaTime);
			}
			else
			{
				this.state = CComicsScene.E_STATE.MENU;
				this.btnVote.disableTouch();
			}
		}
		for (int i = 0; i < this.ll; i++)
		{
			((CImage)this.images1[i]).draw();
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
