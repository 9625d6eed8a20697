/*
 * Runs the game's top-level state machine. Update turns real time into fixed ticks of
 * general1.FRAMERATE per second, and each tick main_frame bumps cnt1 and acts on mode. mode_change
 * resets cnt1, so each mode's "cnt1 == 1" block runs once on the first tick after entering it.
 * Dialog modes poll yesno, which the yes/no buttons set. Menus are scenes loaded additively: each
 * open_*_menu first calls close_menu to unload the current one, and the menu scenes call
 * close_menu again when their closing animation ends. Closing some menus counts toward an
 * interstitial ad, and rewarded-video results are reported to general1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using System;


public class main_cont : MonoBehaviour {
	[SerializeField] private GameObject op_title;
	[SerializeField] private GameObject op_back;
	[SerializeField] private GameObject canvus;
	[SerializeField] private GameObject panel_yn;
	[SerializeField] private GameObject panel_gameover;
	[SerializeField] private GameObject panel_select;
	[SerializeField] private Text select_text;
	[SerializeField] private Text dialog_text;
	[SerializeField] private GameObject btn_pic1;
	[SerializeField] private GameObject btn_pic2;
	[SerializeField] private GameObject btn_medal;
	[SerializeField] private GameObject btn_mayor;


	/// <summary>
	/// Local y positions of the yes/no panel when shown and when hidden; dialog_yesno tweens
	/// between them.
	/// </summary>
	public const int PANEL_YN_Y_ON = -584;
	public const int PANEL_YN_Y_OFF = -900;
	/// <summary>
	/// Ticks since the last mode_change. main_frame increments it before the switch, so the first
	/// tick in a new mode sees 1.
	/// </summary>
	private int		cnt1		= 0;
	public	main_mode		mode	= main_mode.init;
	/// <summary>
	/// Written by push_dialog_yes/no and polled each tick by the dialog modes and by select mode,
	/// where yes picks picture 0 and no picks picture 1. Modes reset it to unknown on entry so an
	/// earlier answer is not acted on.
	/// </summary>
	public flg_dialog	yesno	= flg_dialog.unknown;
	/// <summary>
	/// Real seconds carried toward the next tick.
	/// </summary>
	private float	time1		= 0.0f;
	private bool	flg_medal_disp = false;
	private GoogleMobileAds.Api.InterstitialAd admob_interstitial;
	/// <summary>
	/// Counts menu closes for show_admob_interstitial, which shows an ad when it reaches 3.
	/// </summary>
	private int		admob_interstitial_cnt	= 0;


	private general		general1;
	private anim_cont	anim_cont1;
	private play_cont	play_cont1;
	private sound_cont	sound_cont1;


	// main =========================================
	private void Start(){
		// All four controllers are components of the same "script_cont" object.
		general1	= GameObject.Find("script_cont").GetComponent<general>();
		anim_cont1	= GameObject.Find("script_cont").GetComponent<anim_cont>();
		sound_cont1	= GameObject.Find("script_cont").GetComponent<sound_cont>();
		play_cont1	= GameObject.Find("script_cont").GetComponent<play_cont>();
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = general1.FRAMERATE;
		panel_yn.SetActive(false);
		panel_gameover.SetActive(false);
		panel_select.SetActive(false);
		btn_medal.SetActive(false);
		// The first interstitial is requested one second after start. Later requests come from
		// HandleAdClosed.
		Invoke("admob_RequestInterstitial",1f);
		admob_interstitial_cnt	= 0;
		GameObject.Find("main_camera").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
	}

	// 毎フレーム処理 =========================================
	private void Update(){
		time1 += Time.deltaTime;
		// At most one tick runs per Update. For example, with FRAMERATE 60 the step is about
		// 0.0167 s. A 0.05 s frame runs one tick and carries about 0.0333 s, so the later frames
		// catch up.
		if ( time1 > 1.0f / general1.FRAMERATE ){
			main_frame();
			time1 -= 1.0f / general1.FRAMERATE;
		}
		// Escape saves before quitting, so a run that is in progress can be resumed.
		if ( Input.GetKey(KeyCode.Escape) ){
			general1.savedata_save();
			Application.Quit();
		}
	}

	// メインフレーム =========================================
	private void main_frame(){
		cnt1++;
		// Animations advance on every tick, whatever the mode.
		anim_cont1.anim_routine();
		switch (mode){
			case main_mode.init:
				if ( cnt1 == 1 ){
					mode_change(main_mode.title);
				}
				break;

			case main_mode.title:
				if ( cnt1 == 2 ){
				}
				// Fires FRAMERATE*2 ticks after the title mode is entered (120 at 60), with the
				// product truncated to an int. The title objects are destroyed half a second
				// later.
				if ( cnt1 == (int)( general1.FRAMERATE * 2.0f ) ){
					// TITLE削除
					Invoke("title_close",0.5f);
					// A positive turn in the save means a game is in progress. Play resumes from
					// the save instead of starting a new game.
					if ( general1.save1.nowplay.turn > 0 ){
						// 途中再開
						mode_change(main_mode.play);
						play_cont1.nextmode = pmode.PMODE_START_SAVEDATA;
					}else if ( general1.save1.flg_howto_first == 0 ){
						// はじめから
						open_howto_menu();
					}else{
						// ２回目以降、セーブデータなし
						mode_change(main_mode.select);
					}
				}
				break;

			case main_mode.play:
				// Touch state is set up once on entering play, then play_update drives the game
				// every tick.
				if ( cnt1 == 1 ){
					play_cont1.touch_init();
				}
				play_cont1.play_update();
				break;

			// Menu modes do nothing here. Their own scenes run the animation and call close_menu.
			case main_mode.mainmenu:
				break;

			case main_mode.howto:
				break;

			case main_mode.sound:
				break;

			case main_mode.credit:
				break;

			case main_mode.iap:
				break;

			case main_mode.character:
				break;

			case main_mode.pedia:
				break;

			case main_mode.rank:
				break;

			case main_mode.dialog_restart:
				if ( cnt1 == 1 ){
					dialog_text.text = general1.string_localize("ゲームを最初からやり直しますか？","Do you start over from beginning?");
					dialog_yesno(true);
					yesno	= flg_dialog.unknown;
				}
				// Both answers hide the panel. Yes also resets the game and goes to picture
				// selection.
				if ( yesno == flg_dialog.no ){
					dialog_yesno(false);
					mode_change(main_mode.play);
				}
				if ( yesno == flg_dialog.yes ){
					dialog_yesno(false);
					play_cont1.game_initialize();
					mode_change(main_mode.select);
					sound_cont1.PlaySound(sound_cont.SE_BOMB);
				}
				break;

			case main_mode.dialog_delete:
				if ( cnt1 == 1 ){
					dialog_text.text = general1.string_localize("このブロックを消しますか？\n(市長マークを1つ使います)","Do you delete this block?\n(by consumes a mayor mark)");
					dialog_yesno(true);
					yesno	= flg_dialog.unknown;
					sound_cont1.PlaySound_one(sound_cont.SE_BTN2);					// 合成音
					// The block is dimmed to 0.4 alpha while the question is shown, and either
					// answer restores it to 1.0.
					play_cont1.block_disp_select_alpha(0.4f);		// 画像半透明
					anim_cont1.cursor_effect(general1.save1.nowplay.current_mx,general1.save1.nowplay.current_my);
					play_cont1.block_flash_effect(false);
				}
				if ( yesno == flg_dialog.no ){						// NO
					anim_cont1.delete_effect_type(efftype.cursor);	// カーソルエフェクト削除
					play_cont1.block_disp_select_alpha(1.0f);		// 画像元に戻す
					dialog_yesno(false);
					mode_change(main_mode.play);
					// On no, play is told to continue normally. On yes, play_cont performs the
					// delete.
					play_cont1.nextmode	= pmode.PMODE_PLAY;
					sound_cont1.PlaySound_one(sound_cont.SE_BTN3);					// 合成音
				}
				if ( yesno == flg_dialog.yes ){						// YES
					anim_cont1.delete_effect_type(efftype.cursor);	// カーソルエフェクト削除
					play_cont1.block_disp_select_alpha(1.0f);		// 画像元に戻す
					dialog_yesno(false);
					mode_change(main_mode.play);
					play_cont1.nextmode	= pmode.PMODE_DELETE;
				}
				break;

			case main_mode.dialog_level10:
				if ( cnt1 == 1 ){
					dialog_text.text = general1.string_localize("このレベル10のブロックを集めますか？","Do you combine level10 blocks?");
					dialog_yesno(true);
					yesno	= flg_dialog.unknown;
					sound_cont1.PlaySound_one(sound_cont.SE_BTN2);					// 合成音
					anim_cont1.cursor_effect(general1.save1.nowplay.current_mx,general1.save1.nowplay.current_my);
					play_cont1.block_flash_effect(false);
				}
				// Unlike the delete dialog, no only returns to play and leaves nextmode untouched.
				if ( yesno == flg_dialog.no ){						// NO
					anim_cont1.delete_effect_type(efftype.cursor);	// カーソルエフェクト削除
					dialog_yesno(false);
					mode_change(main_mode.play);
					sound_cont1.PlaySound_one(sound_cont.SE_BTN3);					// 合成音
				}
				if ( yesno == flg_dialog.yes ){						// YES
					anim_cont1.delete_effect_type(efftype.cursor);	// カーソルエフェクト削除
					dialog_yesno(false);
					mode_change(main_mode.play);
					play_cont1.nextmode	= pmode.PMODE_COLLECT;
				}
				break;

			case main_mode.dialog_purchase:
				if ( cnt1 == 1 ){
					dialog_text.text = general1.string_localize("手詰まりです。\n市長マークを購入しますか？","You can't collect block any more.\nWill you purchase mayor?");
					dialog_yesno(true);
					yesno	= flg_dialog.unknown;
					sound_cont1.PlaySound_one(sound_cont.SE_BTN2);					// 合成音
				}
				// Declining the purchase ends the game.
				if ( yesno == flg_dialog.no ){
					dialog_yesno(false);
					mode_change(main_mode.gameover);
					sound_cont1.PlaySound_one(sound_cont.SE_BTN3);					// 合成音
				}
				if ( yesno == flg_dialog.yes ){
					dialog_yesno(false);
					// Opens the IAP scene without close_menu because no menu scene is open at this
					// point. playmode is set after the mode switch so play resumes at the judge
					// step when the menu closes; TURNNEXT would run again and overwrite nextmode.
					open_iap_menu_from_dialog();
					play_cont1.playmode	= pmode.PMODE_JUDGE_RESUME;
				}
				break;

			case main_mode.gameover:
				// On entering game over, the music stops, the ranking is sorted, and the current
				// turn is set to NODATA before saving. The title then checks turn to decide
				// whether to offer a resume.
				if ( cnt1 == 1 ){
					sound_cont1.bgm_onoff(false);
					sound_cont1.PlaySound(sound_cont.SE_CLAP);				// 拍手
					sound_cont1.PlaySound(sound_cont.SE_OVER);				// 終了
					play_cont1.challenge_open();			// チャレンジ条件確認
					play_cont1.disp_message_off();
					general1.sort_ranking_data();
					general1.save1.nowplay.turn	= general1.NODATA;
					general1.savedata_save();
				}
				// One confetti effect every 4 ticks while cnt1 < 300: ticks 4, 8, …, 296, which is
				// 74 effects.
				if ( cnt1 < 300 && cnt1 % 4 == 0 ){
					anim_cont1.fubuki_effect();
				}
				// At tick 90 the medal is shown and the game-over panel opens, with yesno cleared
				// so a press made earlier is ignored.
				if ( cnt1 == 90 ){
					btn_medal.SetActive(true);
					flg_medal_disp	= true;
					medal_disp(flg_medal_disp);
					sound_cont1.PlaySound(sound_cont.SE_HYOUKA);				// ベル
				}
				if ( cnt1 == 90 ){
					dialog_gameover(true);
					yesno = flg_dialog.unknown;
				}
				// Yes is only acted on after tick 120. A press between 90 and 120 stays in yesno
				// and takes effect at tick 121. Closing the rank scene then leads to select
				// through close_menu.
				if ( cnt1 > 120 && yesno == flg_dialog.yes ){
					dialog_gameover(false);
					mode_change(main_mode.rank_after_gameover);
					SceneManager.LoadScene("menu_rank",LoadSceneMode.Additive);
					btn_medal.SetActive(false);
					sound_cont1.PlaySound(sound_cont.SE_BTN2);				// 決定音
				}
				break;

			case main_mode.rank_after_gameover:
				break;

			case main_mode.select:
				if ( cnt1 == 1 ){
					yesno	= flg_dialog.unknown;
					select_text.text = general1.string_localize("絵柄を選んでください","Select Picture");
					play_cont1.game_initialize();
					sound_cont1.bgm_onoff(false);
				}
				// The picture panel appears 20 ticks after entering select, after the game has
				// been reset at tick 1.
				if ( cnt1 == 20 ){
					panel_select.SetActive(true);
				}
				if ( yesno == flg_dialog.yes ){
					general1.save1.nowplay.pic	= 0;
					btn_pic1.transform.localScale	= new Vector3(0.75f, 0.75f, 0.75f);
					// The chosen button is shrunk to 0.75 and springs back to full size. The panel
					// is hidden 0.5 s later, once the tween has run.
					iTween.ScaleTo(btn_pic1,iTween.Hash("scale",new Vector3(1.0f, 1.0f, 1.0f),"time",0.5f,"easeType",iTween.EaseType.easeOutElastic));
					Invoke("panel_select_close",0.5f);
				}
				if ( yesno == flg_dialog.no ){
					general1.save1.nowplay.pic	= 1;
					btn_pic2.transform.localScale	= new Vector3(0.75f, 0.75f, 0.75f);
					iTween.ScaleTo(btn_pic2,iTween.Hash("scale",new Vector3(1.0f, 1.0f, 1.0f),"time",0.5f,"easeType",iTween.EaseType.easeOutElastic));
					Invoke("panel_select_close",0.5f);
				}
				// In the same tick as either choice, play is set to start a new game. Because mode
				// changes, these checks do not run again.
				if ( yesno != flg_dialog.unknown ){
					play_cont1.nextmode	= pmode.PMODE_NONE;
					play_cont1.playmode	= pmode.PMODE_START_FIRST;
					mode_change(main_mode.play);
				}
				break;
		}
	}

	// panel_selectのclose
	private void panel_select_close(){
		panel_select.SetActive(false);
	}

	// TITLE削除
	private void title_close(){
		// Deactivated before Destroy, which only takes effect at the end of the frame.
		op_title.SetActive(false);
		op_back.SetActive(false);
		Destroy(op_title);
		Destroy(op_back);
	}

	// モード変更
	public void mode_change(main_mode m1){
		// Resetting cnt1 is what makes each mode's first-tick setup run exactly once.
		mode = m1;
		cnt1 = 0;
	}

	// mainmenuを開く、閉じる
	public void open_main_menu(){
		// The main menu only opens during active play, never over a dialog or another menu.
		if ( play_cont1.playmode != pmode.PMODE_PLAY ){ return; }
		if ( mode != main_mode.play ){ return; }
		SceneManager.LoadScene("menu_main",LoadSceneMode.Additive);
		mode_change(main_mode.mainmenu);
	}

	// 各メニューを閉じる
	public void close_menu(main_mode nextmode){
		// Unloads the scene for the current mode. howto and rank_after_gameover choose the next
		// mode themselves and return early, so nextmode is ignored for them. In any other mode
		// that has no menu scene, such as title or play, nothing is unloaded and the mode simply
		// becomes nextmode.
		switch( mode ){
			case main_mode.mainmenu:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_main");
				break;
			case main_mode.howto:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_howto");
				// The first close of howto leads to picture selection and sets the flag, so later
				// closes return to play. The flag is not saved here.
				if ( general1.save1.flg_howto_first == 0 ){
					mode_change(main_mode.select);
					general1.save1.flg_howto_first = 1;
				}else{
					mode_change(main_mode.play);
				}
				Resources.UnloadUnusedAssets();
				return;
			case main_mode.sound:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_sound");
				// Only the sound, credit, character, pedia and rank closes count toward an
				// interstitial.
				show_admob_interstitial();
				break;
			case main_mode.credit:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_credit");
				show_admob_interstitial();
				break;
			case main_mode.iap:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_iap");
				break;
			case main_mode.character:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_character");
				show_admob_interstitial();
				break;
			case main_mode.pedia:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_pedia");
				show_admob_interstitial();
				break;
			case main_mode.rank:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_rank");
				show_admob_interstitial();
				break;
			case main_mode.rank_after_gameover:
				// 前のシーンを閉じる
				SceneManager.UnloadSceneAsync("menu_rank");
				mode_change(main_mode.select);
				Resources.UnloadUnusedAssets();
				return;
		}
		Resources.UnloadUnusedAssets();
		mode_change(nextmode);
	}
	public void open_howto_menu(){
		// Reopening the menu already shown is ignored. Otherwise close_menu unloads any open menu
		// first, so only one menu scene is loaded at a time.
		if ( mode == main_mode.howto ){ return; }				// 例外
		close_menu(main_mode.play);
		SceneManager.LoadScene("menu_howto",LoadSceneMode.Additive);
		mode_change(main_mode.howto);
		return;
	}
	public void open_sound_menu(){
		if ( mode == main_mode.sound ){ return; }				// 例外
		close_menu(main_mode.play);
		SceneManager.LoadScene("menu_sound",LoadSceneMode.Additive);
		mode_change(main_mode.sound);
		return;
	}
	public void open_credit_menu(){
		if ( mode == main_mode.credit ){ return; }				// 例外
		close_menu(main_mode.play);
		SceneManager.LoadScene("menu_credit",LoadSceneMode.Additive);
		mode_change(main_mode.credit);
		return;
	}
	public void open_iap_menu(){
		if ( mode == main_mode.iap ){ return; }				// 例外
		// The mayor button pops to 1.2 scale and springs back, as feedback for the tap.
		btn_mayor.transform.localScale	= new Vector3(1.2f,1.2f,1.0f);
		iTween.ScaleTo(btn_mayor,iTween.Hash("scale",new Vector3(1.0f,1.0f,1.0f),"time",1.0f,"easeType",iTween.EaseType.easeOutElastic));
		sound_cont1.PlaySound(sound_cont.SE_PAGE);
		close_menu(main_mode.play);
		SceneManager.LoadScene("menu_iap",LoadSceneMode.Additive);
		mode_change(main_mode.iap);
		return;
	}
	private void open_iap_menu_from_dialog(){
		SceneManager.LoadScene("menu_iap",LoadSceneMode.Additive);
		mode_change(main_mode.iap);
		return;
	}
	public void open_cha_menu(){
		if ( mode == main_mode.character ){ return; }				// 例外
		close_menu(main_mode.play);
		SceneManager.LoadScene("menu_character",LoadSceneMode.Additive);
		mode_change(main_mode.character);
		return;
	}
	public void open_pedia_menu(){
		if ( mode == main_mode.pedia ){ return; }				// 例外
		close_menu(main_mode.play);
		SceneManager.LoadScene("menu_pedia",LoadSceneMode.Additive);
		mode_change(main_mode.pedia);
		return;
	}
	public void open_rank_menu(){
		if ( mode == main_mode.rank ){ return; }				// 例外
		close_menu(main_mode.play);
		SceneManager.LoadScene("menu_rank",LoadSceneMode.Additive);
		mode_change(main_mode.rank);
		return;
	}

	// Dialog_YesNo の表示非表示
	private void dialog_yesno(bool onoff){
		// Showing activates the panel and slides it up from PANEL_YN_Y_OFF over 0.3 s. Hiding
		// slides it back down but leaves it active.
		if ( onoff == true ){
			panel_yn.SetActive(true);
			panel_yn.transform.localPosition = new Vector3(0.0f, PANEL_YN_Y_OFF, 0.0f);
			iTween.MoveTo(panel_yn,iTween.Hash("position",new Vector3(0.0f, PANEL_YN_Y_ON, 0.0f),"time",0.3f,"easeType",iTween.EaseType.easeOutCubic));
		}else{
			panel_yn.transform.localPosition = new Vector3(0.0f, PANEL_YN_Y_ON, 0.0f);
			iTween.MoveTo(panel_yn,iTween.Hash("position",new Vector3(0.0f, PANEL_YN_Y_OFF, 0.0f),"time",0.3f,"easeType",iTween.EaseType.easeInCubic));
		}
	}

	// Dialog_YesNo のボタンに対応する処理
	public void push_dialog_yes(){
		yesno	= flg_dialog.yes;
		sound_cont1.PlaySound(sound_cont.SE_PAGE);
	}
	public void push_dialog_no(){
		yesno	= flg_dialog.no;
		sound_cont1.PlaySound(sound_cont.SE_PAGE);
	}

	// Dialog_GameOver の表示非表示
	private void dialog_gameover(bool onoff){
		if ( onoff == true ){
			panel_gameover.SetActive(true);
			// The game-over panel appears at a fixed y of -472 with no slide.
			panel_gameover.transform.localPosition = new Vector3(0.0f, -472.0f, 0.0f);
		}else{
			panel_gameover.SetActive(false);
		}
	}

	// メダル ================================
	public void push_btn_medal(){
		// Each tap toggles the medal between shown and hidden.
		if ( flg_medal_disp == true ){
			flg_medal_disp	= false;
			medal_disp(flg_medal_disp);
		}else{
			flg_medal_disp	= true;
			medal_disp(flg_medal_disp);
		}
	}
	public void medal_disp(bool onoff){
		if ( onoff == true ){
			// The medal sprite is chosen by general1.get_medal. Hiding clears the sprite and makes
			// the color fully transparent instead of deactivating the object.
			btn_medal.GetComponent<Image>().sprite	= general1.sprite_from_file("m_hyouka",general1.get_medal());
			btn_medal.GetComponent<Image>().color	= new Color(1.0f,1.0f,1.0f,1.0f);
			btn_medal.transform.localRotation = Quaternion.Euler(0.0f,0.0f,15.0f);
		}else{
			btn_medal.GetComponent<Image>().sprite	= null;
			btn_medal.GetComponent<Image>().color	= new Color(0.0f,0.0f,0.0f,0.0f);
		}

	}

	// admob =================================
	//広告挿入
	public void show_admob_interstitial (){
		// With ads removed, the counter does not advance either.
		if ( general1.save1.flg_remove_ads == true ){ return; }
		admob_interstitial_cnt++;
		// The counter resets at 3 even if no ad is loaded, so that chance is skipped. For example,
		// closes 1 and 2 show nothing, and close 3 shows an ad only if one is loaded.
		if ( admob_interstitial_cnt >= 3 ){
			admob_interstitial_cnt	= 0;
			if (admob_interstitial.IsLoaded()) {
				admob_interstitial.Show();
			}
		}
	}
	//広告読み込み
	private void admob_RequestInterstitial (){
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		// Builds and loads a new interstitial and subscribes to its close event, so a replacement
		// can be loaded once it is dismissed.
		this.admob_interstitial = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder().Build();
		this.admob_interstitial.LoadAd(request);
		this.admob_interstitial.OnAdClosed += HandleAdClosed;
	}
	void HandleAdClosed(object sender, EventArgs e){
		// After it is dismissed, the used ad is destroyed and a fresh one is requested for the
		// next show.
		this.admob_interstitial.Destroy();
		admob_RequestInterstitial();
	}

	// Unity ADS ===============================
	public bool unityads_is_ready(){
		// Checks readiness of the "rewardedVideo" placement. menu_cha uses this to decide whether
		// its ad buttons are usable.
		return UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo");
	}
	public void unityads_show(){
		if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")) {
		    var options = new UnityEngine.Advertisements.ShowOptions {resultCallback = HandleShowResult};
		    UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
		}
	}
	void HandleShowResult(UnityEngine.Advertisements.ShowResult result) {
		switch (result) {
			case UnityEngine.Advertisements.ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
				// Only a finished video adds to the ad-movie count and saves. Skipped and failed
				// views are just logged.
				general1.add_admovie_count();
				general1.savedata_save();
	            break;
	        case UnityEngine.Advertisements.ShowResult.Skipped:
	            Debug.Log("The ad was skipped before reaching the end.");
	            break;
	        case UnityEngine.Advertisements.ShowResult.Failed:
	            Debug.LogError("The ad failed to be shown.");
	            break;
    	}
	}
}
