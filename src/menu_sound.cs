/*
 * Runs the sound settings panel, which slides in and out with the same frame-counted modes as the
 * other menus. The SE and BGM volume buttons cycle down through levels 3 to 0 and wrap, and the
 * select button toggles between two BGM tracks. Each change is written to general1.save1, and
 * disp_renew then redraws the icons and label and applies the volumes through sound_cont.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_sound : MonoBehaviour {
	int cnt;

	[SerializeField]
	private GameObject panel1;
	[SerializeField]
	private GameObject btn_se;
	[SerializeField]
	private GameObject btn_bgm;
	[SerializeField]
	private Text txt_bgm;

	int nowmode = 1;	//表示モード

	int nextmode = -1;	//遷移先

	private general general1;
	private main_cont main_cont1;
	private sound_cont sound_cont1;

	void Start () {
		general1 = GameObject.Find ("script_cont").GetComponent<general> ();
		main_cont1 = GameObject.Find ("script_cont").GetComponent<main_cont> ();
		sound_cont1 = GameObject.Find ("script_cont").GetComponent<sound_cont> ();

		panel1.transform.localPosition = new Vector3 (0, 1200, 0);

		disp_renew ();

		//カメラ初期化（画面メニュー共通）
		GameObject.Find("menu_camera_sound").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
	}

	void Update () {
		cnt++;

		switch (nowmode) {
		case 0:
			// Nothing is polled in this mode; all input arrives through the button callbacks.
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
				
				nextmode = 0;	//0番目の動作へ遷移

				sound_cont1.PlaySound (sound_cont.SE_OPEN);
			}
			break;
		case 3:		//蓋する（終了）
			if (cnt == 1) {
				iTween.MoveTo (panel1, iTween.Hash (
					"position", new Vector3(0, 1200, 0),
					"time", 0.3f,
					"easeType", iTween.EaseType.easeInCubic));
				sound_cont1.PlaySound (sound_cont.SE_OPEN);
			}
			if (cnt == 15) {
				main_cont1.close_menu (main_mode.play);	//メインへ振る
			}

			break;
		}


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
	/// The icon frame number equals the volume level. volume_change runs last so the new levels
	/// take effect.
	/// </summary>
	public void disp_renew(){
		btn_se.GetComponent<Image> ().sprite = general1.sprite_from_file ("m_icon48", general1.save1.volume_se);
		btn_bgm.GetComponent<Image> ().sprite = general1.sprite_from_file ("m_icon48", general1.save1.volume_bgm);
		if (general1.save1.bgm_number == 0) {
			txt_bgm.text = "♫ BGM 1\nBy Taro Yamada";
		} else {
			txt_bgm.text = "♫ BGM 2\nBy Nash Music Library";
		}
		sound_cont1.volume_change ();
	}

	/// <summary>
	/// Cycles 3, 2, 1, 0, then back to 3: from 0 the value drops to -1 and wraps to 3. The sound
	/// plays after disp_renew, so it is heard at the new volume.
	/// </summary>
	public void push_volume_se(){
		general1.save1.volume_se--;
		if(general1.save1.volume_se < 0){
			general1.save1.volume_se = 3;
		}
		disp_renew();
		sound_cont1.PlaySound (sound_cont.SE_BTN2);
	}

	public void push_volume_bgm(){
		general1.save1.volume_bgm--;
		if(general1.save1.volume_bgm < 0){
			general1.save1.volume_bgm = 3;
		}
		disp_renew();
	}

	/// <summary>
	/// Alternates 0 and 1, then restarts playback so the chosen track is heard.
	/// </summary>
	public void push_select(){
		general1.save1.bgm_number++;
		if (general1.save1.bgm_number >= 2) {
			general1.save1.bgm_number = 0;
		}
		disp_renew ();
		sound_cont1.bgm_play ();
	}
}
