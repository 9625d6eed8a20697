/*
 * Drives the main menu panel with the same frame-counted mode machine as the other menus: mode 1
 * plays a page sound and after four frames moves to mode 2, which slides the panel from CLOSE_Y
 * down to y 56. Mode 3 slides it back and asks main_cont to resume play; mode 4 does the same but
 * asks for the restart dialog. The other public methods forward button presses to main_cont, which
 * opens the sub-menus, or open the review page.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_main : MonoBehaviour {
    [SerializeField]private GameObject panel1;
    [SerializeField]private GameObject image;
    private int cnt;
    /// <summary>
    /// The y where the panel is parked at start and where both closing modes slide it back to.
    /// </summary>
    private const float CLOSE_Y = 1200.0f;
    private general general1;
    private main_cont main_cont1;
    private sound_cont sound_cont1;
    private int nowmode = 1;
    private int nextmode = -1;
	
    //初期化
    void Start () {
        general1 = GameObject.Find("script_cont").GetComponent<general>();
        main_cont1 = GameObject.Find("script_cont").GetComponent<main_cont>();
        sound_cont1 = GameObject.Find("script_cont").GetComponent<sound_cont>();
        //PC上なのに処理が重い時に解消(Unity Remote 4を使用している時にも利用)
        QualitySettings.vSyncCount = 1;// VSyncをONにする
        Application.targetFrameRate = general1.FRAMERATE;// ターゲットフレームレートを設定
        panel1.transform.localPosition = new Vector3(0.0f, CLOSE_Y, 0.0f);
        image.GetComponent<Image>().sprite = Resources.Load<Sprite>(general1.string_localize("img_menu/m_ui_main", "img_menu/m_ui_main_en"));
        GameObject.Find("menu_camera1").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
    }

	// Update is called once per frame
	void Update () {
        cnt++;

        //移り変わり処理
        switch (nowmode) {
        case 0:						//何もしていない場合
            break;
        case 1:						//起動後
            // The page sound plays on the first frame after opening; mode 2 is queued on the
            // fourth.
            if (cnt == 1) {
                sound_cont1.PlaySound(sound_cont.SE_PAGE);
            }
            if (cnt == 4) {
                nextmode = 2;
            }
            break;
        case 2:						//表示開始
            // Mode 2 queues nothing further, so nowmode stays 2 until close_menu or push_restart
            // queues 3 or 4.
            if (cnt == 1) {
                iTween.MoveTo(panel1, iTween.Hash(
                    "position", new Vector3(0.0f, 56.0f, 0.0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeOutCubic
                ));
                sound_cont1.PlaySound(sound_cont.SE_OPEN);
            }
            break;
        case 3:						//終了前
            if (cnt == 1) {
                iTween.MoveTo(panel1, iTween.Hash(
                    "position", new Vector3(0.0f, CLOSE_Y, 0.0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeInCubic
                ));
                sound_cont1.PlaySound(sound_cont.SE_OPEN);
            }
            // main_cont closes the menu on the 15th frame of mode 3, after the slide-out started
            // on frame 1.
            if (cnt == 15) {
                main_cont1.close_menu(main_mode.play);
            }
            break;
        case 4:						//やり直し後
            if (cnt == 1) {
                iTween.MoveTo(panel1, iTween.Hash(
                    "position", new Vector3(0.0f, CLOSE_Y, 0.0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeInCubic
                ));
                sound_cont1.PlaySound(sound_cont.SE_OPEN);
            }
            if (cnt == 15) {
                // Same slide-out as mode 3, but main_cont is given main_mode.dialog_restart
                // instead of main_mode.play.
                main_cont1.close_menu(main_mode.dialog_restart);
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
        // Not gated on nowmode, so a close can be queued during the opening frames.
        nextmode = 3;
        sound_cont1.PlaySound(sound_cont.SE_PAGE);
    }

    //遊び方
    public void open_howto_menu() {
        // Forwarded without checking nowmode; this panel's own mode is left as it is.
        main_cont1.open_howto_menu();
    }
    //サウンド設定
    public void open_sound_menu() {
        main_cont1.open_sound_menu();
    }
    //クレジット
    public void open_credit_menu() {
        main_cont1.open_credit_menu();
    }
    //課金メニュー
    public void open_iap_menu() {
        main_cont1.open_iap_menu();
    }
    //キャラ選択
    public void open_cha_menu() {
        main_cont1.open_cha_menu();
    }
    //図鑑
    public void open_pedia_menu() {
        main_cont1.open_pedia_menu();
    }
    //ランキング
    public void open_rank_menu() {
        main_cont1.open_rank_menu();
    }
    //レビューへリンク
    public void push_review() {
        //レビューへリンク
        //Android
        Application.OpenURL("https://play.google.com/apps/testing/com.nordatec.subaracity");
    }
    //やり直す
    public void push_restart() {
        // No sound here; mode 4 plays the slide sound on its first frame.
        nextmode = 4;
    }
}
