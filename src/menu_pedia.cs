/*
 * Shows a six-page picture gallery for one of two picture sets, with a mask over each tile whose
 * flag in the save data is not set. Start looks up controllers on "script_cont", parks the panel
 * off-screen at y 1200, builds 33 masks under sc_origin, and loads pictures and masks. Update runs
 * a frame-counted state machine: nowmode picks the state, cnt counts frames inside it, and button
 * handlers only write nextmode, which Update applies at the end of the frame. Page changes slide
 * sc_origin 640 units per page, and closing slides the panel away before handing control back to
 * main_cont.
 */
using UnityEngine.UI;
using UnityEngine;

public class menu_pedia : MonoBehaviour {
	[SerializeField]
	private GameObject panel1;
	[SerializeField]
	private GameObject btn_pic;
	[SerializeField]
	private GameObject btn_next;
	[SerializeField]
	private GameObject btn_prev;
	[SerializeField]
	private GameObject pf_panel;
	[SerializeField]
	private Text page_text;
	[SerializeField]
	private GameObject sc_origin;
	[SerializeField]
	private GameObject[] picture;

	/// <summary>
	/// Frames spent in the current mode; reset to 0 on each transition and incremented at the top
	/// of Update, so a new mode sees 1 on its first frame.
	/// </summary>
	private int cnt;
	/// <summary>
	/// Starts at 1, the opening delay. Values used: 0 idle and accepting input, 1 wait, 2 slide in,
	/// 3 to 8 go to pages 0 to 5, 10 close.
	/// </summary>
	private int nowmode = 1;
	/// <summary>
	/// -1 means no pending transition.
	/// </summary>
	private int nextmode = -1;

	/// <summary>
	/// Current page, 0 to 5; push_next and push_prev map from it.
	/// </summary>
	private int now_page;
	/// <summary>
	/// Picture set, used as the row of img_file and to choose between level_open_pic1 and
	/// level_open_pic2.
	/// </summary>
	private int now_pic;
	/// <summary>
	/// Indices 0 to 31 are tiles on pages 0 to 4, and index 32 is the single mask on page 5.
	/// </summary>
	private GameObject[] mask = new GameObject[33];

	/// <summary>
	/// Row is the picture set, column is the picture slot 0 to 5.
	/// </summary>
	private string[,] img_file = {
		{"img_menu/m_pedia_pic1_1", "img_menu/m_pedia_pic1_2", "img_menu/m_pedia_pic1_3",
			"img_menu/m_pedia_pic1_4", "img_menu/m_pedia_pic1_5", "img_menu/m_pedia_pic1_6" },
		{"img_menu/m_pedia_pic2_1", "img_menu/m_pedia_pic2_2", "img_menu/m_pedia_pic2_3",
			"img_menu/m_pedia_pic2_4", "img_menu/m_pedia_pic2_5", "img_menu/m_pedia_pic2_6" }
	};

	private general general1;
	private main_cont main_cont1;
	private sound_cont sound_cont1;

	// Use this for initialization
	void Start () {
		// 変数読み込み
		general1 = GameObject.Find("script_cont").GetComponent<general>();
		main_cont1 = GameObject.Find("script_cont").GetComponent<main_cont>();
		sound_cont1 = GameObject.Find("script_cont").GetComponent<sound_cont>();

		// 座標をいったん画面外へ
		panel1.transform.localPosition = new Vector3(0, 1200, 0);

		// マスクプレハブ作成
		for (int i = 0; i < 33; i++) {
			// Masks are parented to sc_origin so they scroll together with the pages.
			mask[i] = Instantiate(pf_panel);
			mask[i].transform.SetParent(sc_origin.transform);
			mask[i].transform.localScale = new Vector3(1, 1, 1);
			mask[i].SetActive(false);
		}

		// set_picture indexes img_file with this value, so it must be 0 or 1.
		now_pic = general1.save1.nowplay.pic;

		// 画像を設定
		set_picture();
		// マスクを初期生成
		set_mask_first ();
		// マスクの表示非表示を設定
		set_mask_onoff ();

		// 画像切り替えボタンの画像を再設定
		renew_btn_pic();

		// 解像度調整
		GameObject.Find("menu_camera_pedia").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
	}
	
	// Update is called once per frame
	void Update () {
		cnt += 1;

		// 遷移前
		switch (nowmode) {

		case 0:		// 通常時
			break;

		case 1:		// 最初
			// Waits 8 frames, then sets page 0 without animation, so sc_origin keeps its current
			// position and only the text and buttons update.
			if (cnt == 8) {
				set_page (0, false);
				nextmode = 2;
			}
			break;

		case 2:		// 最初
			// Runs on the first frame of the mode because the transition reset cnt to 0 and Update
			// increments it before the switch.
			if (cnt == 1) {
				iTween.MoveTo (panel1, iTween.Hash ("position", new Vector3 (0, 56, 0),
					"time", 0.3f, "easeType", iTween.EaseType.easeOutCubic));
				sound_cont1.PlaySound (sound_cont.SE_OPEN);
				// Returns to idle at once, so input is accepted while the slide-in tween is still
				// running.
				nextmode = 0;
			}
			break;

		case 3:		// 1ページ目へ
			// Modes 3 to 8 each move to page mode minus 3 and then return to idle.
			if (cnt == 1) {
				set_page (0, true);
				nextmode = 0;
				sound_cont1.PlaySound (sound_cont.SE_PAGE);
			}
			break;

		case 4:		// 2ページ目へ
			if (cnt == 1) {
				set_page (1, true);
				nextmode = 0;
				sound_cont1.PlaySound (sound_cont.SE_PAGE);
			}
			break;

		case 5:		// 3ページ目へ
			if (cnt == 1) {
				set_page (2, true);
				nextmode = 0;
				sound_cont1.PlaySound (sound_cont.SE_PAGE);
			}
			break;

		case 6:		// 4ページ目へ
			if (cnt == 1) {
				set_page (3, true);
				nextmode = 0;
				sound_cont1.PlaySound (sound_cont.SE_PAGE);
			}
			break;

		case 7:		// 5ページ目へ
			if (cnt == 1) {
				set_page (4, true);
				nextmode = 0;
				sound_cont1.PlaySound (sound_cont.SE_PAGE);
			}
			break;

		case 8:		// 6ページ目へ
			if (cnt == 1) {
				set_page (5, true);
				nextmode = 0;
				sound_cont1.PlaySound (sound_cont.SE_PAGE);
			}
			break;

		case 10:	// 消える
			if (cnt == 1) {
				iTween.MoveTo (panel1, iTween.Hash ("position", new Vector3 (0, 1200, 0),
					"time", 0.3f, "easeType", iTween.EaseType.easeInCubic));
				sound_cont1.PlaySound (sound_cont.SE_OPEN);
			}
			// Fifteen frames after the slide-out starts, the masks are destroyed and main_cont is
			// told to close the menu, passing main_mode.play.
			if (cnt == 15) {
				for (int i = 0; i < 12; i++) {
					Destroy (mask [i]);
				}
				main_cont1.close_menu (main_mode.play);
			}
			break;

		}

		// 遷移後
		if (nextmode != -1) {
			nowmode = nextmode;
			nextmode = -1;
			cnt = 0;
		}
	}

	/// <summary>
	/// Requests closing without checking nowmode, unlike push_close, and plays the page sound.
	/// </summary>
	public void close_menu() {
		nextmode = 10;
		sound_cont1.PlaySound (sound_cont.SE_PAGE);
	}

	/// <summary>
	/// Swaps between sets 0 and 1, then refreshes the button image, the six pictures and the mask
	/// visibility for the new set.
	/// </summary>
	public void change_pic() {
		if (now_pic == 0) {
			now_pic = 1;
		} else {
			now_pic = 0;
		}
		renew_btn_pic ();
		set_picture ();
		set_mask_onoff ();
		sound_cont1.PlaySound (sound_cont.SE_DOT);
	}

	private void renew_btn_pic() {
		if (now_pic == 0) {
			btn_pic.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img_menu/m_btn_pic1");
		} else {
			btn_pic.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img_menu/m_btn_pic2");
		}
	}

	public void push_close() {
		// Taps are ignored unless idle, so presses during a transition or tween start are dropped.
		if (nowmode != 0) {
			return;
		}
		nextmode = 10;
	}

	/// <summary>
	/// Page p requests mode p+4, which shows page p+1. Page 5 has no case, so nextmode stays -1 and
	/// nothing happens.
	/// </summary>
	public void push_next() {
		if (nowmode != 0) {
			return;
		}
		switch (now_page) {
		case 0:
			nextmode = 4;
			break;
		case 1:
			nextmode = 5;
			break; 
		case 2:
			nextmode = 6;
			break;
		case 3:
			nextmode = 7;
			break;
		case 4:
			nextmode = 8;
			break;
		}
	}

	/// <summary>
	/// Page p requests mode p+2, which shows page p-1. Page 0 has no case.
	/// </summary>
	public void push_prev() {
		if (nowmode != 0) {
			return;
		}
		switch (now_page) {
		case 1:
			nextmode = 3;
			break;
		case 2:
			nextmode = 4;
			break; 
		case 3:
			nextmode = 5;
			break;
		case 4:
			nextmode = 6;
			break;
		case 5:
			nextmode = 7;
			break;
		}
	}

	/// <summary>
	/// 画像を設定
	/// </summary>
	public void set_picture() {
		// 6枚の画像を設定
		for (int i = 0; i < 6; i++) {
			// picture needs at least six entries.
			picture[i].GetComponent<Image>().sprite = Resources.Load<Sprite> ( img_file[now_pic, i] );
		}
		// Frees sprites the swap left unreferenced.
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// マスク画像を初期配置
	/// </summary>
	public void set_mask_first() {
		// サイズ設定
		for (int i = 0; i < 8; i++) {
			// Tile heights by group: 0 to 7 are 128, 8 to 11 are 192, 12 to 19 are 284, and 20 to
			// 31 are 652. Mask 32 is 560 by 416.
			mask[i].GetComponent<RectTransform>().sizeDelta = new Vector2(128, 128);
		}
		for (int i = 8; i < 12; i++) {
			mask[i].GetComponent<RectTransform>().sizeDelta = new Vector2(128, 192);
		}
		for (int i = 12; i < 20; i++) {
			mask[i].GetComponent<RectTransform>().sizeDelta = new Vector2(128, 284);
		}
		for (int i = 20; i < 32; i++) {
			mask[i].GetComponent<RectTransform>().sizeDelta = new Vector2(128, 652);
		}
		mask[32].GetComponent<RectTransform>().sizeDelta = new Vector2(560, 416 );

		// 座標設定
		mask[0].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		// Page 0 has two rows of four tiles at x -216, -72, 72 and 216, which is 144 apart. z -1
		// puts masks in front of the pictures.
		mask[0].transform.localPosition = new Vector3(-216 , 190, -1);
		mask[1].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		mask[1].transform.localPosition = new Vector3(-72 , 190, -1);
		mask[2].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		mask[2].transform.localPosition = new Vector3(72 , 190, -1);
		mask[3].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		mask[3].transform.localPosition = new Vector3(216 , 190, -1);
		mask[4].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		mask[4].transform.localPosition = new Vector3(-216 , -32, -1);
		mask[5].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		mask[5].transform.localPosition = new Vector3(-72 , -32, -1);
		mask[6].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		mask[6].transform.localPosition = new Vector3(72 , -32, -1);
		mask[7].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask1");
		mask[7].transform.localPosition = new Vector3(216 , -32, -1);

		// Third row on page 0 at y -288, using the second mask sprite.
		mask[8].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask2");
		mask[8].transform.localPosition = new Vector3(-216 , -288, -1);
		mask[9].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask2");
		mask[9].transform.localPosition = new Vector3(-72 , -288, -1);
		mask[10].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask2");
		mask[10].transform.localPosition = new Vector3(72 , -288, -1);
		mask[11].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask2");
		mask[11].transform.localPosition = new Vector3(216 , -288, -1);

		// Page 1 repeats the column layout shifted by 640, so -216 becomes 424, in two rows at y
		// 128 and -240.
		mask[12].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[12].transform.localPosition = new Vector3(424 , 128, -1);
		mask[13].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[13].transform.localPosition = new Vector3(568 , 128, -1);
		mask[14].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[14].transform.localPosition = new Vector3(712 , 128, -1);
		mask[15].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[15].transform.localPosition = new Vector3(856 , 128, -1);
		mask[16].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[16].transform.localPosition = new Vector3(424 , -240, -1);
		mask[17].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[17].transform.localPosition = new Vector3(568 , -240, -1);
		mask[18].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[18].transform.localPosition = new Vector3(712 , -240, -1);
		mask[19].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask3");
		mask[19].transform.localPosition = new Vector3(856 , -240, -1);

		// Pages 2, 3 and 4 each hold one row of four tall masks, starting at 1280-216=1064,
		// 1920-216=1704 and 2560-216=2344.
		mask[20].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[20].transform.localPosition = new Vector3(1064 , -56, -1);
		mask[21].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[21].transform.localPosition = new Vector3(1208 , -56, -1);
		mask[22].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[22].transform.localPosition = new Vector3(1352 , -56, -1);
		mask[23].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[23].transform.localPosition = new Vector3(1496 , -56, -1);
		mask[24].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[24].transform.localPosition = new Vector3(1704 , -56, -1);
		mask[25].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[25].transform.localPosition = new Vector3(1848 , -56, -1);
		mask[26].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[26].transform.localPosition = new Vector3(1992 , -56, -1);
		mask[27].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[27].transform.localPosition = new Vector3(2136 , -56, -1);
		mask[28].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[28].transform.localPosition = new Vector3(2344 , -56, -1);
		mask[29].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[29].transform.localPosition = new Vector3(2488 , -56, -1);
		mask[30].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[30].transform.localPosition = new Vector3(2632 , -56, -1);
		mask[31].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask4");
		mask[31].transform.localPosition = new Vector3(2776 , -56, -1);

		// Page 5 is centered at x 3200, which sc_origin reaches at -3200.
		mask[32].GetComponent<Image>().sprite = Resources.Load<Sprite> ("img_menu/m_pedia_mask5");
		mask[32].transform.localPosition = new Vector3(3200 , -48, -1);
	}

	/// <summary>
	/// マスクの表示非表示を設定
	/// </summary>
	public void set_mask_onoff() {
		// クリア済みなら、非表示
		for (int i = 0; i < 33; i++) {
			// Each mask is first shown, then hidden if its flag is set, so a hidden mask from the
			// other set doesn't carry over.
			mask[i].SetActive(true);
			// Flags are read from index i+1, so mask 0 uses flag 1 and mask 32 uses flag 33, and
			// each flag array needs at least 34 entries.
			if (now_pic == 0 && general1.save1.level_open_pic1[i+1] == true) {
				mask[i].SetActive(false);
			}
			if (now_pic == 1 && general1.save1.level_open_pic2[i+1] == true) {
				mask[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// ページ番号とボタンの表示を設定
	/// </summary>
	public void set_page(int n, bool anim) {
		// Shows a one-based page number, for example n=2 gives "3/6".
		now_page = n;
		page_text.text = string.Format ("{0}", now_page + 1) + "/6";
		// Prev is hidden on page 0 and next on page 5. With anim set, sc_origin slides to x = -640
		// × n, for example n=3 gives -1920. A value of n outside 0 to 5 only updates now_page and
		// the text.
		switch (now_page) {
		case 0:
			btn_prev.SetActive (false);
			btn_next.SetActive (true);
			if (anim) {
				iTween.MoveTo (sc_origin, iTween.Hash ("position", new Vector3 (0, 0, 0),
					"time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));
			}
			break;
		case 1:
			btn_prev.SetActive (true);
			btn_next.SetActive (true);
			if (anim) {
				iTween.MoveTo (sc_origin, iTween.Hash ("position", new Vector3 (-640, 0, 0),
					"time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));
			}
			break;
		case 2:
			btn_prev.SetActive (true);
			btn_next.SetActive (true);
			if (anim) {
				iTween.MoveTo (sc_origin, iTween.Hash ("position", new Vector3 (-1280, 0, 0),
					"time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));
			}
			break;
		case 3:
			btn_prev.SetActive (true);
			btn_next.SetActive (true);
			if (anim) {
				iTween.MoveTo (sc_origin, iTween.Hash ("position", new Vector3 (-1920, 0, 0),
					"time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));
			}
			break;
		case 4:
			btn_prev.SetActive (true);
			btn_next.SetActive (true);
			if (anim) {
				iTween.MoveTo (sc_origin, iTween.Hash ("position", new Vector3 (-2560, 0, 0),
					"time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));
			}
			break;
		case 5:
			btn_prev.SetActive (true);
			btn_next.SetActive (false);
			if (anim) {
				iTween.MoveTo (sc_origin, iTween.Hash ("position", new Vector3 (-3200, 0, 0),
					"time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutCubic));
			}
			break;
		}
	}
}
