/*
 * Shows a purchase panel that moves through the same frame-counted modes as the other menus: 1
 * waits eight frames, 2 slides in and goes idle, and 3 slides out and asks main_cont to resume
 * play. A payment_processing flag locks the panel from push_payment until success_payment or
 * error_payment clears it; while it is set, push_payment and close_menu both return at once.
 * success_payment writes the purchase flags and extra mayor_pow into the save, refreshes both
 * displays, saves and closes the panel. disp_init sets the localized texts and dims the button
 * once mayor_pow reaches 94.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_iap : MonoBehaviour {
    [SerializeField]private GameObject panel1;
    [SerializeField]private Text text_explain1;			//課金メニュー説明
    [SerializeField]private Text text_on_btn;			//課金メニュー－ボタン文章
    [SerializeField]private GameObject btn_iap;

    private int cnt;

    //課金処理
    private bool payment_processing;

    private general general1;
    private main_cont main_cont1;
    private play_cont play_cont1;
    private sound_cont sound_cont1;
    private int nowmode = 1;
    private int nextmode = -1;

	// Use this for initialization
	void Start () {
        general1 = GameObject.Find("script_cont").GetComponent<general>();
        main_cont1 = GameObject.Find("script_cont").GetComponent<main_cont>();
        play_cont1 = GameObject.Find("script_cont").GetComponent<play_cont>();
        sound_cont1 = GameObject.Find("script_cont").GetComponent<sound_cont>();
        panel1.transform.localPosition = new Vector3(0.0f, 1200.0f, 0.0f);
        disp_init();
        GameObject.Find("menu_camera_iap").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
        // Starts unlocked so the first push_payment is accepted.
        payment_processing = false;
    }

	// Update is called once per frame
	void Update () {
        cnt++;

        //移り変わり処理
        switch (nowmode) {
        case 0:						//何もしていない場合
            break;
        case 1:						//起動後
            if (cnt == 8) {
                nextmode = 2;
            }
            break;
        case 2:						//表示開始
            if (cnt == 1) {
                iTween.MoveTo(panel1, iTween.Hash(
                    "position", new Vector3(0.0f, 56.0f, 0.0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeOutCubic
                ));
                sound_cont1.PlaySound(sound_cont.SE_OPEN);
                nextmode = 0;
            }
            break;
        case 3:						//終了前
            if (cnt == 1) {
                iTween.MoveTo(panel1, iTween.Hash(
                    "position", new Vector3(0.0f, 1200.0f, 0.0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeInCubic
                ));
                sound_cont1.PlaySound(sound_cont.SE_OPEN);
            }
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
        // Closing is refused while a purchase is in progress, so the panel stays until
        // success_payment or error_payment clears the flag.
        if (payment_processing) {
            return;
        }
        nextmode = 3;
        sound_cont1.PlaySound(sound_cont.SE_PAGE);
    }

    //括弧内のものを買う
    public void push_payment() {
        if (payment_processing) {//2回続けて押しても意味がない
            return;
        }
        payment_processing = true;
        // Disabling the Button blocks further clicks; the scale jumps to 1.1 and tweens back to
        // 1.0 over 0.3 s as a press pulse.
        btn_iap.GetComponent<Button>().enabled = false;
        btn_iap.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
        iTween.ScaleTo(btn_iap, iTween.Hash(
            "scale", new Vector3(1.0f, 1.0f, 1.0f),
            "time", 0.3f,
            "easeType", iTween.EaseType.linear
        ));
        sound_cont1.PlaySound(sound_cont.SE_PAGE);
    }
    //課金成功時の処理
    public void success_payment() {
        sound_cont1.PlaySound(sound_cont.SE_BONUS);
        //実際に消費したりする部分
        general1.save1.flg_payment = true;
        general1.save1.flg_remove_ads = true;
        // For example, mayor_pow 89 becomes 94, and disp_init below then dims the button because
        // 94 reaches its limit.
        general1.save1.nowplay.mayor_pow += 5;
        //セーブやメニュー表示
        disp_init();
        play_cont1.disp_ui();
        // Saved after all three fields change, so they are written together.
        general1.savedata_save();
        btn_iap.GetComponent<Button>().enabled = true;
        // The lock is cleared before close_menu, which would otherwise return without queuing mode
        // 3.
        payment_processing = false;
        close_menu();
        Debug.Log("IAP success");
    }
    //課金失敗時の処理
    public void error_payment() {
        // Failure only restores the button and the lock; save data is untouched and the panel
        // stays open.
        btn_iap.GetComponent<Button>().enabled = true;
        payment_processing = false;
        Debug.Log("IAP failure");
    }

    //説明文を出す
    public void disp_init() {
        text_explain1.text = general1.string_localize("一度、市長を購入した後は\n広告も解除されます。", "If You purchase mayor,\nAd will also be removed.");
        text_on_btn.text = general1.string_localize("市長を購入する", "Purchase");
        // At 94 or more the button is disabled and drawn at half alpha, below that it is enabled
        // at full alpha, so calling this again after mayor_pow changes updates both.
        if (general1.save1.nowplay.mayor_pow >= 94) {			//ボタンが押せる or not
            btn_iap.GetComponent<Button>().enabled = false;
            btn_iap.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
        }
        else {
            btn_iap.GetComponent<Button>().enabled = true;
            btn_iap.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
    }
}
