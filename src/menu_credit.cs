/*
 * Runs the credits menu scene. A panel slides in from y 1200 after a short frame delay and waits
 * idle until close_menu starts the slide-out. After that, main_cont.close_menu unloads the scene.
 * OpenMailer opens a mail draft prefilled with device details.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class menu_credit : MonoBehaviour{
	[SerializeField] private GameObject panel1;

	private const string MAIL_ADRESS =  "support@mailer.example";

	private int		cnt			= 0;
	/// <summary>
	/// 1 waits, 2 opens, 0 idles, 3 closes.
	/// </summary>
	private int		nowmode		= 1;
	private int		nextmode	= -1;

	private general		general1;
	private main_cont	main_cont1;
	private sound_cont	sound_cont1;

	// main ================================================
	private void Start () {
		general1	= GameObject.Find("script_cont").GetComponent<general>();
		main_cont1	= GameObject.Find("script_cont").GetComponent<main_cont>();
		sound_cont1	= GameObject.Find("script_cont").GetComponent<sound_cont>();
		panel1.transform.localPosition = new Vector3(0.0f, 1200.0f, 0.0f);
		GameObject.Find("menu_camera_credit").GetComponent<Camera>().orthographicSize = general1.CAMERA_HEIGHT;
	}

	private void Update() {
		cnt++;
		switch (nowmode){
			case 0:
				break;
			case 1: // =========== 開始時
				if (cnt == 8){
					nextmode = 2;
				}
				break;
			case 2: // ============ 開くアニメ
				if (cnt == 1){
					iTween.MoveTo(panel1,iTween.Hash("position",new Vector3(0.0f, 56.0f, 0.0f),"time",0.3f,"easeType",iTween.EaseType.easeOutCubic));
					sound_cont1.PlaySound(sound_cont.SE_OPEN);
					// Mode 2 starts the tween and moves straight to the idle mode 0 on the next
					// frame.
					nextmode = 0;
				}
				break;
			case 3: // ============ 閉じるアニメ
				if (cnt == 1){
					iTween.MoveTo(panel1,iTween.Hash("position",new Vector3(0.0f, 1200.0f, 0.0f),"time",0.3f,"easeType",iTween.EaseType.easeInCubic));
					sound_cont1.PlaySound(sound_cont.SE_OPEN);
				}
				// After 15 frames, once the 0.3 s slide has mostly played, main_cont unloads this
				// scene.
				if (cnt == 15){
					main_cont1.close_menu(main_mode.play);
				}
				break;
		}
		// Switches are applied at the end of the frame, so the new mode sees cnt 1 on its first
		// frame.
		if ( nextmode != -1 ){
			nowmode	= nextmode;
			nextmode = -1;
			cnt = 0;
		}
	}

	// どこかを押すと 閉じる ===============================================
	public void close_menu(){
		nextmode	= 3;
		sound_cont1.PlaySound(sound_cont.SE_PAGE);
	}
	// メーラー
	public void OpenMailer() {
		string subject		= "SubaraCity ";
		string deviceModel	= SystemInfo.deviceModel;
		// The body starts with a separator, then lists device model, OS, app version and system
		// language.
		string body			= "\n---------------------\n";
		body				+= "Device   : " + deviceModel + "\n";
		body				+= "OS       : " + SystemInfo.operatingSystem + "\n";
		body				+= "Ver      : " + UnityEngine.Application.version + "\n";
		body				+= "Language : " + Application.systemLanguage.ToString() + "\n";
		// Subject and body are percent-encoded so spaces and newlines survive inside the mailto
		// URL.
		body				= System.Uri.EscapeDataString(body);
		subject				= System.Uri.EscapeDataString(subject);
		Application.OpenURL("mailto:" + MAIL_ADRESS + "?subject=" + subject + "&body=" + body);
  	}

}
