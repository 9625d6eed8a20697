/*
 * Shows the saved city rankings in a panel that slides in, scrolls by drag, and can expand one
 * entry into a 5x5 preview of that city. Start builds one row per rank slot under sc_origin and a
 * reused 5x5 block grid under city_origin. Update then steps through frame-counted modes: wait,
 * slide in, scroll (touch_read), and slide out before handing control back to main_cont. A tap
 * goes through push_rank_panel and move_rank_panel, which collapse any open preview; open_city
 * then redraws the grid and pushes the lower rows down by city_height. spdy, flg_sc and
 * touch_enable are shared between scrolling and tapping, so a drag or a still-coasting list does
 * not open a preview.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class menu_rank : MonoBehaviour {
	int cnt;

	[SerializeField]
	private GameObject panel1;

	[SerializeField]
	private GameObject sc_origin;
	[SerializeField]
	private GameObject pf_rank;

	[SerializeField]
	private GameObject city_origin;
	[SerializeField]
	private GameObject pf_block;

	[SerializeField]
	private GameObject under_cover;

	private const float city_height = 608;
	private const float rank_height = 112;

	[SerializeField]
	private GameObject mark_new;

	float spdy;
	bool touch_flg;
	int now_open_panel;
	bool touch_enable;
	bool flg_sc;
	/// <summary>
	/// tpos_first and scrpos1 hold the pointer and list positions at touch-down, so a drag moves
	/// the list by the pointer's total offset rather than by accumulated per-frame deltas.
	/// </summary>
	Vector3 tpos_now, tpos_first, scrpos1;

	[SerializeField]
	private GameObject btn_gc;
	[SerializeField]
	private GameObject btn_small;

	int nowmode = 1;	//表示モード

	int nextmode = -1;	//遷移先

	private general general1;
	private main_cont main_cont1;
	private sound_cont sound_cont1;

	private GameObject[] rank_pl = null;
	private GameObject[,] block_obj = null;

	void Start () {
		general1 = GameObject.Find ("script_cont").GetComponent<general> ();
		main_cont1 = GameObject.Find ("script_cont").GetComponent<main_cont> ();
		sound_cont1 = GameObject.Find ("script_cont").GetComponent<sound_cont> ();

		// One row per rank slot; block_obj is a fixed 5x5 pool that is filled again for whichever
		// city is opened.
		rank_pl = new GameObject[general1.RANKMAX];
		block_obj = new GameObject[5, 5];

		// The panel starts off-screen above; mode 2 tweens it down into view.
		panel1.transform.localPosition = new Vector3 (0, 1200, 0);

		// Both of these must run before the lines below, which read rank_pl[0].
		block_init ();
		set_rank_panel ();

		// Moves the cover later in its parent's child order; open_city and move_rank_panel slide
		// it along with the rows below the preview.
		under_cover.transform.SetSiblingIndex (40);

		// The preview sits 360 below its row: row 0 at y 0 puts it at -360.
		city_origin.transform.localPosition = rank_pl [0].transform.localPosition;
		city_origin.transform.localPosition += new Vector3 (0, -360, 0);

		sc_origin.transform.localPosition = new Vector3 (0, 0, 0);

		spdy = 0;
		now_open_panel = -1;
		touch_enable = true;
		flg_sc = false;

		//カメラ初期化（画面メニュー共通）
		GameObject.Find("menu_camera_rank").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;

		btn_gc.SetActive (false);
		btn_small.SetActive (true);
	}

	void touch_read(){
		// Drags only count while the pointer is between y -286 and 560.
		Vector3 tpos = Camera.main.ScreenToWorldPoint (Input.mousePosition);	//画面で突いた場所にアイテムが移動
		if (Input.GetMouseButton (0) && tpos.y > -286 && tpos.y < 560) {
			tpos_now = tpos;
			// Runs on the first held frame only: it stops inertia, records the start points and
			// clears the drag flag for this touch.
			if (!touch_flg) {
				spdy = 0;
				tpos_first = tpos;
				scrpos1 = sc_origin.transform.localPosition;
				touch_flg = true;
				flg_sc = false;
			}

			sc_origin.transform.localPosition = new Vector3(0, tpos_now.y - tpos_first.y + scrpos1.y, 0);

			if (Mathf.Abs (tpos_now.y - tpos_first.y) > 2) {
				// A move of more than 2 units marks the touch as a drag, and push_rank_panel then
				// ignores the release tap.
				flg_sc = true;
			}
		} else {
			if (touch_flg) {
				// On release, the last frame's pointer movement becomes the coasting speed.
				spdy = tpos.y - tpos_now.y;
				touch_flg = false;
			}
			sc_origin.transform.localPosition += new Vector3 (0, spdy, 0);
			// The speed decays by 6% per frame, for example 20 becomes 18.8 and then 17.67.
			spdy = spdy * 0.94f;
			if (sc_origin.transform.localPosition.y < 288) {
				// Springs back toward the top limit by 20% of the overshoot per frame: at y 188
				// the list moves up 20, to 208.
				sc_origin.transform.localPosition += new Vector3 (0, (288f - sc_origin.transform.localPosition.y) * 0.2f, 0);
			}
			// The lower scroll limit is larger while a preview is open, because the rows below it
			// have been pushed down.
			if (now_open_panel == -1) {
				if (sc_origin.transform.localPosition.y > 2880) {
					sc_origin.transform.localPosition += new Vector3 (0, (2880f - sc_origin.transform.localPosition.y) * 0.2f, 0);
				}
			} else {
				if (sc_origin.transform.localPosition.y > 3520) {
					sc_origin.transform.localPosition += new Vector3 (0, (3520f - sc_origin.transform.localPosition.y) * 0.2f, 0);
				}
			}

		}
	}

	void set_touch_enable_on(){
		touch_enable = true;
	}

	void Update () {
		// cnt is reset to 0 whenever the mode changes and is incremented here first, so each mode
		// sees cnt == 1 on its first frame.
		cnt++;

		switch (nowmode) {
		case 0:
			touch_read ();
			break;
		case 1:		//黒暗→表示へ
			if (cnt == 8) {
				nextmode = 2;	//表示モードへ遷移
			}
			break;
		case 2:		//メニュー表示へ
			if (cnt == 1) {
				iTween.MoveTo (panel1, iTween.Hash (
					"position", new Vector3(0, 56, 0),
					"time", 0.3f,
					"easeType", iTween.EaseType.easeOutCubic));
				sound_cont1.PlaySound (sound_cont.SE_OPEN);

				// Opens the newest city's preview on entry; RANKMAX here means no new entry.
				if (general1.nowrank >= 0 && general1.nowrank < general1.RANKMAX) {
					move_rank_panel (general1.nowrank);
				}

				nextmode = 0;	//0番目の動作へ遷移
			}
			break;
		case 3:		//蓋する（終了）
			if (cnt == 1) {
				iTween.MoveTo (panel1, iTween.Hash (
					"position", new Vector3(0, 1200, 0),
					"time", 0.3f,
					"easeType", iTween.EaseType.easeInCubic));
				sound_cont1.PlaySound (sound_cont.SE_OPEN);

				// Clears the new-entry state in general while the panel is closing.
				general1.reset_rank_new ();
			}

			// Destroys the rows and returns to play on frame 15, after the 0.3 s slide-out has
			// run.
			if(cnt == 15){
				for (int i = 0; i < general1.RANKMAX; i++) {
					Destroy (rank_pl [i]);
				}

				main_cont1.close_menu (main_mode.play);
			}

			break;
		}


		// A mode set by close_menu is applied only at the end of a frame, after the current mode
		// has run once more.
		if (nextmode != -1) {	//nextmodeに数字が入っていたらそっちに遷移
			nowmode = nextmode;
			nextmode = -1;
			cnt = 0;
		}
	}

	public void close_menu(){
		nextmode = 3;
	}

	/// <summary>
	/// Called by each row's button. Taps are ignored while touch_enable is locked or when the touch
	/// was a drag.
	/// </summary>
	public void push_rank_panel(int n){
		if (touch_enable == false) {
			return;
		}
		if (flg_sc == true) {
			return;
		}
		touch_enable = false;
		move_rank_panel (n);
		sound_cont1.PlaySound (sound_cont.SE_CURSOR);
	}

	/// <summary>
	/// Taps while the list is still coasting are dropped. With no preview open, the chosen one
	/// opens at once. Otherwise the lower rows and the cover slide back up; a different row opens
	/// 0.5 s later, after the 0.3 s collapse, and the same row simply closes.
	/// </summary>
	public void move_rank_panel(int n){
		if (spdy < -0.1f || spdy > 0.1f) {
			// Nothing moved, so the lock push_rank_panel set is lifted again.
			touch_enable = true;
			return;
		}

		if (now_open_panel == -1) {
			now_open_panel = n;
			open_city ();
		} else {
			for (int i = now_open_panel + 1; i < general1.RANKMAX; i++) {
				iTween.MoveBy(rank_pl[i], iTween.Hash (
					"y", city_height,
					"time", 0.3f,
					"islocal", true,
					"easeType", iTween.EaseType.easeInOutCubic));
			}
			iTween.MoveBy(under_cover, iTween.Hash (
				"y", city_height,
				"time", 0.3f,
				"islocal", true,
				"easeType", iTween.EaseType.easeInOutCubic));

			if (now_open_panel != n) {
				now_open_panel = n;
				Invoke ("open_city", 0.5f);
			} else {
				now_open_panel = -1;
			}
		}

		// Input is unlocked again 0.8 s later, once the tweens have finished.
		Invoke ("set_touch_enable_on", 0.8f);
	}

	/// <summary>
	/// now_open_panel must already hold the chosen row. Row n is at -n*112, and the list scrolls to
	/// 360 + n*112 - 32: for n = 3 that is 664.
	/// </summary>
	public void open_city(){
		block_disp ();
		city_origin.transform.localPosition = rank_pl [now_open_panel].transform.localPosition;
		city_origin.transform.localPosition += new Vector3 (0, -360, 0);

		iTween.MoveTo(sc_origin, iTween.Hash (
			"position", new Vector3(0, 360 + now_open_panel * rank_height - 32, 0),
			"time", 0.3f,
			"islocal", true,
			"easeType", iTween.EaseType.easeInOutCubic));

		// Only rows after the opened one move down, which leaves room for the preview beneath it.
		for (int i = now_open_panel + 1; i < general1.RANKMAX; i++) {
			iTween.MoveBy(rank_pl[i], iTween.Hash (
				"y", -city_height,
				"time", 0.3f,
				"islocal", true,
				"easeType", iTween.EaseType.easeInOutCubic));
		}
		iTween.MoveBy(under_cover, iTween.Hash (
			"y", -city_height,
			"time", 0.3f,
			"islocal", true,
			"easeType", iTween.EaseType.easeInOutCubic));
	}

	/// <summary>
	/// The blocks start hidden; block_disp shows them when a preview opens.
	/// </summary>
	void block_init(){
		for (int i = 0; i < 5; i++) {
			for (int j = 0; j < 5; j++) {
				block_obj [i, j] = Instantiate(pf_block);
				block_obj [i, j].transform.SetParent (city_origin.transform);
				block_obj [i, j].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Fills the pool from the open city's block array, row-major (index j + i*5). Cells are 128
	/// apart: (0,0) sits at (-256, 256) and (4,4) at (256, -256).
	/// </summary>
	public void block_disp(){
		for (int i = 0; i < 5; i++) {
			for (int j = 0; j < 5; j++) {
				block_obj [i, j].SetActive (true);
				block_obj [i, j].transform.localPosition = new Vector3 (j * 128 - 256, -i * 128 + 256, 100);

				block_obj [i, j].GetComponent<Image> ().sprite = general1.sprite_block(general1.save1.rank[now_open_panel].block [(j) + i * 5].color * 16);

				// The slight scale above 1 makes neighbouring cells overlap a little.
				block_obj [i, j].transform.localScale = new Vector3 (1.01f, 1.01f, 1);

				//建物
				int lv = general1.save1.rank[now_open_panel].block [(j) + i * 5].level;
				int lv1_pat = general1.save1.rank[now_open_panel].block[(j) + i * 5].lv1_pat;
				Transform tr = block_obj [i, j].transform.Find ("build");
				tr.GetComponent<Image> ().sprite = general1.sprite_buidings (lv, lv1_pat, general1.save1.rank[now_open_panel].pic);
				// Resizes the building image to its sprite's native pixel size.
				float tx = general1.sprite_buidings (lv, lv1_pat, general1.save1.rank[now_open_panel].pic).rect.width;
				float ty = general1.sprite_buidings (lv, lv1_pat, general1.save1.rank[now_open_panel].pic).rect.height;
				RectTransform rt = tr.GetComponent<RectTransform> ();
				rt.sizeDelta = new Vector2 (tx ,ty);
				// Small mode reads row 1 of buid_dy and draws at half scale; otherwise it reads
				// row 0 at full scale. Both use column lv-1.
				if (general1.save1.flg_small == 1) {
					tr.transform.localPosition = new Vector3 (0, general1.buid_dy [1, lv-1], tr.transform.localPosition.z);
					tr.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
				} else {
					tr.transform.localPosition = new Vector3 (0, general1.buid_dy [0, lv-1], tr.transform.localPosition.z);
					tr.transform.localScale = new Vector3 (1f, 1f, 1f);
				}
			}
		}
	}

	public void push_share(){
		general1.sns_share ();
	}

	public void push_gamecenter(){
		general1.ShowLeaderboardUI ();
	}

	/// <summary>
	/// Each filled slot gets its texts, its medal and a tap listener. Slots whose turn equals
	/// NODATA are shown blank and get no listener, so they cannot be tapped.
	/// </summary>
	public void set_rank_panel(){
		for (int i = 0; i < general1.RANKMAX; i++) {
			rank_pl[i] = Instantiate (pf_rank);
			rank_pl [i].transform.SetParent (sc_origin.transform);
			rank_pl [i].transform.localPosition = new Vector3 (0, -i * rank_height, 0);

			if (general1.save1.rank [i].turn == general1.NODATA) {
				set_panel_empty (i);

			} else {
				if (general1.save1.rank [i].pic == 0) {

					// pic selects the row's background: 0 gives m_rank1, any other value gives
					// m_rank2.
					rank_pl [i].transform.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img_menu/m_rank1");

				} else {

					rank_pl [i].transform.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img_menu/m_rank2");

				}

				rank_pl [i].transform.Find ("txt_num").GetComponent<Text> ().text = string.Format ("{0}", i + 1);

				rank_pl [i].transform.Find ("txt_population").GetComponent<Text> ().text = string.Format ("{0:N0}", general1.save1.rank [i].population);

				// The year shown is turn plus 2000.
				rank_pl [i].transform.Find ("txt_year").GetComponent<Text> ().text = string.Format ("{0}", (general1.save1.rank [i].turn + 2000));

				rank_pl [i].transform.Find ("medal").GetComponent<Image> ().sprite = general1.sprite_from_file ("m_hyouka", general1.save1.rank [i].medal);

				// The copy gives each lambda its own index; capturing i would make every listener
				// see the loop's final value.
				int j = i;

				rank_pl [i].GetComponent<Button> ().onClick.AddListener (() => push_rank_panel (j));
			}
		}
		// The NEW mark is hidden when nowrank equals RANKMAX. Otherwise it is placed beside that
		// row: nowrank 2 gives y 8 - 224 = -216.
		if (general1.nowrank == general1.RANKMAX) {
			mark_new.SetActive (false);
		} else {
			mark_new.SetActive (true);
			mark_new.transform.localPosition = new Vector3 (-272, 8 - general1.nowrank * rank_height, 0);
			mark_new.transform.SetSiblingIndex (50);
		}
	}

	public void set_panel_empty(int i){
		rank_pl [i].transform.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img_menu/m_rank0");
		rank_pl [i].transform.Find ("txt_num").GetComponent<Text> ().enabled = false;
		rank_pl [i].transform.Find ("txt_population").GetComponent<Text> ().enabled = false;
		rank_pl [i].transform.Find ("txt_year").GetComponent<Text> ().enabled = false;
		rank_pl [i].transform.Find ("txt_num").GetComponent<Text> ().enabled = false;
		rank_pl [i].transform.Find ("medal").GetComponent<Image> ().enabled = false;
	}

	/// <summary>
	/// Toggles flg_small between 0 and 1 in the save data, which block_disp reads.
	/// </summary>
	public void push_small(){
		if (general1.save1.flg_small == 0) {
			general1.save1.flg_small = 1;
		} else {
			general1.save1.flg_small = 0;
		}
		// With no preview open there is nothing to redraw; open_city draws it at the new size.
		if (now_open_panel != -1) {
			block_disp ();
		}
		sound_cont1.PlaySound (sound_cont.SE_DOT);
	}
}
