/*
 * Runs the character menu scene: a panel slides in from y 1200, then three 640-wide pages are
 * scrolled by moving sc_origin. The pages show challenge-clear marks and rewarded-ad buttons for
 * characters that are still locked. Update advances a frame-counted state machine in nowmode, and
 * the buttons only set nextmode, which is applied at the end of the frame with cnt reset. The
 * closing state slides the panel out and then calls main_cont.close_menu, which unloads this
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class menu_cha : MonoBehaviour{
	[SerializeField] private GameObject panel1;
	[SerializeField]	private Text			text_title;
	[SerializeField]	private GameObject		sc_origin;
	[SerializeField]	private GameObject		btn_next;
	[SerializeField]	private GameObject		btn_prev;
	[SerializeField]	private GameObject		pf_mask;
	[SerializeField]	private Button[]		btn_admovie;
	[SerializeField]	private Text[]			text_ad;
	


	private int		cnt			= 0;
	/// <summary>
	/// 1 waits, 2 opens, 3–5 are pages one to three, 6 closes, and 0 does nothing.
	/// </summary>
	private int		nowmode		= 1;
	private int		nextmode	= -1;
	/// <summary>
	/// One mark image per challenge flag, twelve in all.
	/// </summary>
	private		GameObject[]		sprites	= new GameObject[12];

	public static	menu_cha 		inst;

	private general		general1;
	private main_cont	main_cont1;
	private sound_cont	sound_cont1;


	// main ================================================
	private void Start(){
		general1	= GameObject.Find("script_cont").GetComponent<general>();
		main_cont1	= GameObject.Find("script_cont").GetComponent<main_cont>();
		sound_cont1	= GameObject.Find("script_cont").GetComponent<sound_cont>();
		panel1.transform.localPosition = new Vector3(0.0f, 1200.0f, 0.0f);
		// The marks are children of sc_origin, so they scroll together with the pages.
		for(int i=0; i<12; i++){
			sprites[i] = Instantiate(pf_mask);
			sprites[i].transform.SetParent(sc_origin.transform);
		}
		disp_renew();
		GameObject.Find("menu_camera_cha").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
	}
	private void Update(){
		cnt++;
		switch (nowmode){
			case 0:
				break;
			case 1: // =========== 開始時
				// Counts frames, not main_cont ticks, so the delay depends on the display frame
				// rate.
				if (cnt == 8){
					nextmode = 2;
				}
				break;
			case 2: // ============ 開くアニメ
				iTween.MoveTo(panel1,iTween.Hash("position",new Vector3(0.0f, 56.0f, 0.0f),"time",0.3f,"easeType",iTween.EaseType.easeOutCubic));
				sc_origin.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
				// Mode 2 lasts a single frame because nextmode is set at once. Mode 3 then calls
				// page_disp(0) again on its first frame.
				page_disp(0);
				sound_cont1.PlaySound(sound_cont.SE_OPEN);
				nextmode = 3;
				break;
			case 3: // ============= 1ページ目表示
				if ( cnt == 1 ){
					page_disp(0);
				}
				// While on the first page, the display is refreshed every 60 frames, so ad buttons
				// update as ads become ready and are re-enabled after push_admovie.
				if ( cnt % 60 == 0 ){
					disp_renew();
				}
				break;
			case 4: // ============ 2ページ目
				if ( cnt == 1 ){
					page_disp(1);
				}
				break;
			case 5: // ============ 3ページ目
				if ( cnt == 1 ){
					page_disp(2);
				}
				break;
			case 6: // ============ 閉じるアニメ
				if ( cnt == 1 ){
					iTween.MoveTo(panel1,iTween.Hash("position",new Vector3(0.0f, 1200.0f, 0.0f),"time",0.3f,"easeType",iTween.EaseType.easeInCubic));
					sound_cont1.PlaySound(sound_cont.SE_OPEN);
				}
				// The close tween takes 0.3 s. After 15 frames the scene is unloaded through
				// main_cont.
				if (cnt == 15){
					main_cont1.close_menu(main_mode.play);
				}
				break;
		}
		// The new mode starts next frame with cnt 1, which its "cnt == 1" block relies on.
		if ( nextmode != -1 ){
			nowmode	= nextmode;
			nextmode = -1;
			cnt = 0;
		}
	}


	// どこかを押すと =================================================
	public void close_menu(){
		nextmode	= 6;
		sound_cont1.PlaySound(sound_cont.SE_PAGE);
	}
	public void push_next(){
		// Only pages 3→4→5 advance. In any other mode the press changes nothing but still plays
		// the sound.
		switch(nowmode){
			case 3:
				nextmode	= 4;
				break;
			case 4:
				nextmode	= 5;
				break;
		}
		sound_cont1.PlaySound(sound_cont.SE_PAGE);
	}
	public void push_prev(){
		switch(nowmode){
			case 4:
				nextmode	= 3;
				break;
			case 5:
				nextmode	= 4;
				break;
		}
		sound_cont1.PlaySound(sound_cont.SE_PAGE);
	}
	private void page_disp(int num){
		// Pages sit 640 units apart, so page n moves sc_origin to x = -640·n. The prev and next
		// buttons are hidden at the ends.
		switch(num){
			case 0:
				iTween.MoveTo(sc_origin,iTween.Hash("position",new Vector3(0.0f, 0.0f, 0.0f),"time",0.3f,"islocal",true,"easeType",iTween.EaseType.easeOutCubic));
				btn_prev.SetActive(false);
				btn_next.SetActive(true);
				text_title.text	= general1.string_localize("広告動画を見ると\n新しいキャラクターが現れます。","If you watch Ad movie,\nA new character will appear.");
				break;
			case 1:
				iTween.MoveTo(sc_origin,iTween.Hash("position",new Vector3(-640.0f, 0.0f, 0.0f),"time",0.3f,"islocal",true,"easeType",iTween.EaseType.easeOutCubic));
				btn_prev.SetActive(true);
				btn_next.SetActive(true);
				text_title.text	= general1.string_localize("条件を満たした街を作ると\n新しいキャラクターが現れます。","If you make a city that meet the conditions,\nA new character will appear.");
				break;
			case 2:
				iTween.MoveTo(sc_origin,iTween.Hash("position",new Vector3(-1280.0f, 0.0f, 0.0f),"time",0.3f,"islocal",true,"easeType",iTween.EaseType.easeOutCubic));
				btn_prev.SetActive(true);
				btn_next.SetActive(false);
				text_title.text	= general1.string_localize("条件を満たした街を作ると\n新しいキャラクターが現れます。","If you make a city that meet the conditions,\nA new character will appear.");
				break;
		}
	}
	public void disp_renew(){	// チャレンジマーク表示
		// Flags 0–5 are drawn on the second page (x 640) and flags 6–11 on the third (x 1280), in
		// rows 112 apart from y 248 down to -312.
		disp_mark_clear( 0, 640.0f, 248.0f,general1.save1.flg_challenge[ 0]);
		disp_mark_clear( 1, 640.0f, 136.0f,general1.save1.flg_challenge[ 1]);
		disp_mark_clear( 2, 640.0f,  24.0f,general1.save1.flg_challenge[ 2]);
		disp_mark_clear( 3, 640.0f, -88.0f,general1.save1.flg_challenge[ 3]);
		disp_mark_clear( 4, 640.0f,-200.0f,general1.save1.flg_challenge[ 4]);
		disp_mark_clear( 5, 640.0f,-312.0f,general1.save1.flg_challenge[ 5]);
		disp_mark_clear( 6,1280.0f, 248.0f,general1.save1.flg_challenge[ 6]);
		disp_mark_clear( 7,1280.0f, 136.0f,general1.save1.flg_challenge[ 7]);
		disp_mark_clear( 8,1280.0f,  24.0f,general1.save1.flg_challenge[ 8]);
		disp_mark_clear( 9,1280.0f, -88.0f,general1.save1.flg_challenge[ 9]);
		disp_mark_clear(10,1280.0f,-200.0f,general1.save1.flg_challenge[10]);
		disp_mark_clear(11,1280.0f,-312.0f,general1.save1.flg_challenge[11]);
		// For each of the 8 characters, an enabled one gets a hidden, disabled button. A locked
		// one shows a disabled icon 14. If a rewarded ad is ready, it switches to an enabled icon
		// 12 with "watched/required" text.
		for(int cha=0; cha<8; cha++){
			if ( general1.enable_character_flying(cha) == true ){
				btn_admovie[cha].GetComponent<Image>().sprite	= null;
				btn_admovie[cha].GetComponent<Image>().color	= new Color(0.0f,0.0f,0.0f,0.0f);
				btn_admovie[cha].enabled	= false;
				text_ad[cha].text	= null;
			}else{
				btn_admovie[cha].GetComponent<Image>().sprite	= general1.sprite_from_file("m_icon48",14);
				btn_admovie[cha].enabled	= false;
				text_ad[cha].text	= null;
				if ( main_cont1.unityads_is_ready() == true ){
					btn_admovie[cha].GetComponent<Image>().sprite	= general1.sprite_from_file("m_icon48",12);
					btn_admovie[cha].enabled	= true;
					text_ad[cha].text	= general1.save1.flg_admovie[cha] + "/" + general1.ADMOVIE_TIME[cha];
				}
			}
		}

	}
	private void disp_mark_clear(int sp_num,float x,float y,int clear){
		// A cleared challenge shows icon 10 at x−250, and an uncleared one shows icon 11 at x+232.
		// For example, flag 0 cleared puts the mark at (390, 248).
		if ( clear != 0 ){
			sprites[sp_num].GetComponent<Image>().sprite	= general1.sprite_from_file("m_icon48",10);
			sprites[sp_num].transform.localPosition	= new Vector3 (x - 250.0f,y, 0.0f);
		}else{
			sprites[sp_num].GetComponent<Image>().sprite	= general1.sprite_from_file("m_icon48",11);
			sprites[sp_num].transform.localPosition	= new Vector3 (x + 232.0f,y, 0.0f);
		}
	}

	// 広告ボタン
	public void push_admovie(int num){
		// All buttons are disabled so a second ad cannot start. The character number is stored for
		// main_cont's result handler to credit.
		for(int cha=0; cha<8; cha++){
			btn_admovie[cha].enabled	= false;
		}
		general1.current_admovie	= num;
		main_cont1.unityads_show();
	}


}
