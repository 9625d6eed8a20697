/*
 * Runs a three-page how-to panel as a frame-counted mode machine: each Update bumps cnt, acts on
 * nowmode, then applies any queued nextmode and resets cnt to 0, so the new mode's cnt == 1 branch
 * fires on the following frame. Mode 1 waits eight frames, mode 2 slides the panel in, and modes 3
 * to 5 slide the sc_origin strip to page 1, 2 or 3 before dropping to idle mode 0. push_next and
 * push_prev only queue a page while idle. close_menu queues mode 6, which slides the panel away
 * and has main_cont close the menu back to play.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_howto : MonoBehaviour {
    [SerializeField]private GameObject panel1;
    [SerializeField]private GameObject sc_origin;
    [SerializeField]private GameObject picture1;//写真1		スクロールの中に置いてください
    [SerializeField]private GameObject picture2;//写真2
    [SerializeField]private GameObject picture3;//写真3
    [SerializeField]private GameObject picture;
    [SerializeField]private GameObject btn_next;//どのタブにも置いてください(ゲームオブジェクト)
    [SerializeField]private GameObject btn_prev;//どのタブにも置いてください
    [SerializeField]private GameObject btn_close;//最後のタブにだけ置いてください
    [SerializeField]private Text page_text;		//**/**　←これ

    /// <summary>
    /// Frames since the current mode began; set back to 0 on every mode change.
    /// </summary>
    private int cnt;
    /// <summary>
    /// Zero-based page shown (0 to 2); push_next and push_prev use it to pick the neighbouring page
    /// mode, and page_text prints it as now_pic + 1.
    /// </summary>
    private int now_pic;
    private general general1;
    private main_cont main_cont1;
    private sound_cont sound_cont1;
    /// <summary>
    /// Starting at 1 runs the opening sequence from the first Update; a nextmode of -1 means no
    /// change is queued.
    /// </summary>
    private int nowmode = 1;
    private int nextmode = -1;

	//初期化
	void Start () {
        general1 = GameObject.Find("script_cont").GetComponent<general>();
        main_cont1 = GameObject.Find("script_cont").GetComponent<main_cont>();
        sound_cont1 = GameObject.Find("script_cont").GetComponent<sound_cont>();
        // The panel is parked at y 1200, the same y mode 6 returns it to, until mode 2 slides it
        // down to 56.
        panel1.transform.localPosition = new Vector3(0.0f, 1200.0f, 0.0f);
        // string_localize picks one of the two resource paths, so each page gets the Japanese or
        // the English image.
        picture1.GetComponent<Image>().sprite = Resources.Load<Sprite>(general1.string_localize("img_menu/m_ui_howto1jp", "img_menu/m_ui_howto1en"));
        picture2.GetComponent<Image>().sprite = Resources.Load<Sprite>(general1.string_localize("img_menu/m_ui_howto2jp", "img_menu/m_ui_howto2en"));
        picture3.GetComponent<Image>().sprite = Resources.Load<Sprite>(general1.string_localize("img_menu/m_ui_howto3jp", "img_menu/m_ui_howto3en"));
        // With flg_howto_first at 0 the close button stays hidden until mode 5 shows the last
        // page, so all three pages must be paged through before closing.
        if (general1.save1.flg_howto_first == 0) {
            btn_close.SetActive(false);
        }
        GameObject.Find("menu_camera_howto").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
    }

    void Update () {
        cnt++;

        //移り変わり処理
        switch (nowmode) {
        case 0:						//何もしていない場合
            break;
        case 1:						//起動後
            // Update increments before the switch, so cnt reaches 8 on the eighth frame; the strip
            // is snapped to page 1 without a tween.
            if (cnt == 8) {
                nextmode = 2;
                now_pic = 0;
                sc_origin.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }
            break;
        case 2:						//表示開始
            // Mode 2 queues idle mode 0 in the same frame, so its tween and button setup run
            // exactly once.
            if (cnt == 1) {
                iTween.MoveTo(panel1, iTween.Hash(
                    "position", new Vector3(0.0f, 56.0f, 0.0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeOutCubic
                ));
                sound_cont1.PlaySound(sound_cont.SE_OPEN);
                nextmode = 0;
                btn_prev.SetActive(false);
                btn_next.SetActive(true);
                page_text.text = string.Format("{0}", now_pic + 1) + "/3";
            }
            break;
        case 3:						//写真1
            if (cnt == 1) {
                iTween.MoveTo(sc_origin, iTween.Hash(
                    "position", new Vector3(0.0f, 0.0f, 0.0f),
                    "time", 0.3f,
                    "islocal", true,
                    "easeType", iTween.EaseType.easeOutCubic
                ));
                now_pic = 0;
                nextmode = 0;
                btn_prev.SetActive(false);
                btn_next.SetActive(true);
                page_text.text = string.Format("{0}", now_pic + 1) + "/3";
                sound_cont1.PlaySound(sound_cont.SE_PAGE);
            }
            break;
        case 4:						//写真2
            if (cnt == 1) {
                // Each page is 640 units wide: page n (zero-based) sits at x = -640 × n, so
                // now_pic 1 is at -640 and now_pic 2 at -1280.
                iTween.MoveTo(sc_origin, iTween.Hash(
                    "position", new Vector3(-640.0f, 0.0f, 0.0f),
                    "time", 0.3f,
                    "islocal", true,
                    "easeType", iTween.EaseType.easeOutCubic
                ));
                now_pic = 1;
                nextmode = 0;
                btn_prev.SetActive(true);
                btn_next.SetActive(true);
                page_text.text = string.Format("{0}", now_pic + 1) + "/3";
                sound_cont1.PlaySound(sound_cont.SE_PAGE);
            }
            break;
        case 5:						//写真3
            if (cnt == 1) {
                iTween.MoveTo(sc_origin, iTween.Hash(
                    "position", new Vector3(-1280.0f, 0.0f, 0.0f),
                    "time", 0.3f,
                    "islocal", true,
                    "easeType", iTween.EaseType.easeOutCubic
                ));
                now_pic = 2;
                nextmode = 0;
                btn_prev.SetActive(true);
                btn_next.SetActive(false);
                // Once shown here, the close button is not hidden again by modes 3 or 4.
                btn_close.SetActive(true);
                page_text.text = string.Format("{0}", now_pic + 1) + "/3";
                sound_cont1.PlaySound(sound_cont.SE_PAGE);
            }
            break;
        case 6:						//終了前
            if (cnt == 1) {
                iTween.MoveTo(panel1, iTween.Hash(
                    "position", new Vector3(0.0f, 1200.0f, 0.0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeInCubic
                ));
                sound_cont1.PlaySound(sound_cont.SE_OPEN);
            }
            // main_cont closes the menu and returns to play on the 15th frame of mode 6, after the
            // slide-out tween started on frame 1.
            if (cnt == 15) {
                main_cont1.close_menu(main_mode.play);
            }
            break;
        }

        //モード変更処理
        if (nextmode != -1) {
            nowmode = nextmode;
            nextmode = -1;
            cnt = 0;
        }
    }

    //何かを押した時（メニューを閉じる）
    public void close_menu() {
        // Not gated on nowmode, so a close can interrupt the opening or a page slide.
        nextmode = 6;
        sound_cont1.PlaySound(sound_cont.SE_PAGE);
    }

    //写真をスクロールさせる（画像変更）
    public void push_next() {
        // Presses are dropped unless idle, so a page tween or the opening cannot be interrupted by
        // paging.
        if (nowmode != 0) {
            return;
        }
        // On the last page (now_pic 2) nothing is queued and the press has no effect.
        if (now_pic == 0) {
            nextmode = 4;
        }
        if (now_pic == 1) {
            nextmode = 5;
        }
    }
    public void push_prev() {
        if (nowmode != 0) {
            return;
        }
        // On the first page (now_pic 0) nothing is queued.
        if (now_pic == 1) {
            nextmode = 3;
        }
        if (now_pic == 2) {
            nextmode = 4;
        }
    }
}
