// The start: does the engine's part for the game. It builds each scene's objects as the scenes do, runs
// frames (60 a second of game time), reads typed commands and prints what the screen would show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Takes the data folder from the word after --data, or a city_puzzle folder under local
	/// application data when the flag is missing or has no word after it, and seeds with the tick
	/// count. engine.quit is tested before each ReadLine, so a command that quits leaves later
	/// input unread.
	/// </summary>
	public static void Main(string[] args){
		string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "city_puzzle");
		int i = Array.IndexOf(args, "--data");
		if(i >= 0 && i + 1 < args.Length){
			dir = args[i + 1];
		}
		start(dir, Environment.TickCount);
		string line;
		while(!engine.quit && (line = Console.ReadLine()) != null){
			command(line);
		}
	}

	/// <summary>
	/// persistentDataPath is set before any scene is built, because general.Awake reads
	/// savedata.json from it; CreateDirectory does nothing when the folder exists and lets
	/// savedata_save write there. A caller can pass a fixed seed where Main passes the tick count.
	/// </summary>
	public static void start(string data_dir, int seed){
		engine.reset(seed);
		Directory.CreateDirectory(data_dir);
		Application.persistentDataPath = data_dir;
		engine.scene_builders["main"] = build_main;
		engine.scene_builders["menu_main"] = build_menu_main;
		engine.scene_builders["menu_howto"] = build_menu_howto;
		engine.scene_builders["menu_sound"] = build_menu_sound;
		engine.scene_builders["menu_credit"] = build_menu_credit;
		engine.scene_builders["menu_iap"] = build_menu_iap;
		engine.scene_builders["menu_character"] = build_menu_character;
		engine.scene_builders["menu_pedia"] = build_menu_pedia;
		engine.scene_builders["menu_rank"] = build_menu_rank;
		engine.load_scene("main");
	}

	//=== 入力 ===
	public static void command(string line){
		// Words are split on spaces with empties dropped, so a blank line does nothing. Arguments
		// are not checked: a missing one throws from the index, a non-number from Parse. Only
		// frames, tap and key run frames; down and up just change pointer state for the next
		// frame, and click acts at once.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0){
			return;
		}
		switch(w[0]){
			case "frames":
				// Stops early once a frame sets engine.quit; N of zero or less runs none.
				for(int n = int.Parse(w[1]); n > 0 && !engine.quit; n--){
					frame();
				}
				break;
			case "tap":	// マスを押して離す
				// Cells are 128 units apart, as in general.map_vector, with y downward: with the
				// field at (-256, 256), tap 2 1 puts the pointer at (0, 128). The press lasts one
				// frame, and held is cleared so the next frame sees the button up.
				Input.mousePosition = GameObject.Find("block_field").transform.position + new Vector3(int.Parse(w[1]) * 128, -int.Parse(w[2]) * 128, 0);
				Input.mouse_down = Input.mouse_held = true;
				frame();
				Input.mouse_held = false;
				break;
			case "down":
				// Invariant culture makes 1.5 parse the same under any locale. mouse_down is set
				// only if the button was not already held, so a second down moves the pointer as a
				// drag without a new press.
				Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
				Input.mouse_down = !Input.mouse_held;
				Input.mouse_held = true;
				break;
			case "up":
				Input.mouse_held = false;
				break;
			case "click":
				click(w[1], w.Length > 2 ? int.Parse(w[2]) : 0);
				break;
			case "key":
				// Names match without case (key escape gives KeyCode.Escape), and the key is held
				// for exactly one frame.
				Input.keys.Add(Enum.Parse<KeyCode>(w[1], true));
				frame();
				Input.keys.Clear();
				break;
			case "pause":
				engine.pause();
				break;
			case "show":
				show();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	/// <summary>
	/// Clearing mouse_down after each step keeps GetMouseButtonDown true for one frame only;
	/// mouse_held stays until up or the end of tap.
	/// </summary>
	static void frame(){
		engine.step();
		Input.mouse_down = false;
	}

	// 新しいシーンから探して N 番目
	static void click(string name, int n){
		// Candidates are active objects of this name with a Button, sorted by engine.scene_index
		// from high to low, and n counts from 0. OrderByDescending keeps creation order among
		// equal keys, so if the eight btn_admovie buttons share a key, click btn_admovie 3 reaches
		// push_admovie(3). A disabled Button is reported like a missing one.
		GameObject o = engine.objects.Where(g => g.name == name && g.activeInHierarchy && g.GetComponent<Button>() != null)
			.OrderByDescending(engine.scene_index).ElementAtOrDefault(n);
		if(o == null || !o.GetComponent<Button>().enabled){
			Console.WriteLine("no button to click: " + name);
			return;
		}
		o.GetComponent<Button>().onClick.Invoke();
	}

	static void show(){
		GameObject script = GameObject.Find("script_cont");
		general g = script.GetComponent<general>();
		Console.WriteLine("mode: " + script.GetComponent<main_cont>().mode + "  playmode: " + script.GetComponent<play_cont>().playmode);
		// 画面の外へ滑らせたパネルの文字は出さない
		foreach(GameObject o in engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<Text>()?.enabled == true && Math.Abs(o.transform.position.y) < 800)){
			// In the filter, == true drops objects with no Text, since the null-conditional gives
			// null there.
			Console.WriteLine(o.name + ": " + o.GetComponent<Text>().text?.Replace("\n", " / "));
		}
		// The first 25 block(Clone) objects, in creation order, are read row by row as
		// playdata.block is laid out; a shown cell prints color:level padded to four, so color 2
		// level 3 prints " 2:3", and a hidden one prints a dot.
		GameObject[] cells = engine.objects.Where(o => o.name == "block(Clone)").ToArray();
		for(int y = 0; y < 5; y++){
			Console.WriteLine("board: " + string.Join(" ", Enumerable.Range(0, 5).Select(x => (cells[y * 5 + x].activeSelf
				? g.save1.nowplay.block[x + y * 5].color + ":" + g.save1.nowplay.block[x + y * 5].level : ".").PadLeft(4))));
		}
		Console.WriteLine("scenes: " + string.Join(" ", engine.scenes));
		anim_cont ac = script.GetComponent<anim_cont>();
		// none is skipped because it marks the empty slots of anim_cont's pool.
		Console.WriteLine("effects: " + string.Join(", ", Enum.GetValues<efftype>()
			.Where(t => t != efftype.none && ac.count_effect_type(t) > 0).Select(t => t + " " + ac.count_effect_type(t))));
		// last sound is engine.last_sound, which AudioSource.Play sets only for a non-looping
		// source with a clip.
		AudioSource bgm = script.GetComponents<AudioSource>().FirstOrDefault(a => a.loop && a.isPlaying);
		Console.WriteLine("bgm: " + (bgm == null ? "off" : bgm.clip.name + " volume " + bgm.volume) + "  last sound: " + engine.last_sound);
	}

	//=== シーン ===
	static GameObject obj(string name, GameObject parent){
		// Each new object joins engine.objects and takes its scene from engine.building; a null
		// parent leaves it at the root.
		GameObject o = new GameObject(name);
		o.transform.parent = parent?.transform;
		return o;
	}
	static Text text(string name, GameObject parent){
		return obj(name, parent).AddComponent<Text>();
	}
	static GameObject image(string name, GameObject parent){
		GameObject o = obj(name, parent);
		o.AddComponent<Image>();
		return o;
	}
	static GameObject button(string name, GameObject parent, Action handler){
		GameObject o = image(name, parent);
		o.AddComponent<Button>().onClick.AddListener(handler);
		return o;
	}
	// [SerializeField] をシーンのように設定
	static void set(object target, string field, object value){
		// Writes an instance field by name, public or not, on the object's own type. A misspelled
		// name gives no FieldInfo and a NullReferenceException, and a value of the wrong type
		// makes SetValue throw.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
	/// <summary>
	/// Each menu scene gets its own camera and root panel1, so several panel1 objects can be live
	/// at once.
	/// </summary>
	static GameObject menu_panel(string camera){
		obj(camera, null).AddComponent<Camera>();
		return obj("panel1", null);
	}

	/// <summary>
	/// general is added first; AddComponent passes each script to engine.call with "Awake" as it
	/// attaches, and set fills fields only after AddComponent returns, so an Awake of these scripts
	/// sees them empty.
	/// </summary>
	static void build_main(){
		obj("main_camera", null).AddComponent<Camera>();
		GameObject canvus = obj("canvus", null);
		GameObject field = obj("block_field", null);
		field.transform.localPosition = new Vector3(-256, 256, 0);
		// Copies of this template made with Instantiate are named block(Clone), the name show
		// reads the board from, and carry the build child.
		GameObject pf_block = obj("block", null);
		pf_block.AddComponent<SpriteRenderer>();
		obj("build", pf_block).AddComponent<SpriteRenderer>();
		engine.prefab(pf_block);
		GameObject script = obj("script_cont", null);
		script.AddComponent<general>();
		set(script.AddComponent<anim_cont>(), "block_field", field);
		script.AddComponent<sound_cont>();
		play_cont pc = script.AddComponent<play_cont>();
		main_cont mc = script.AddComponent<main_cont>();

		// Made before the set calls because play_cont and main_cont both hold this one object.
		GameObject btn_mayor = button("btn_mayor", canvus, mc.open_iap_menu);
		set(pc, "pf_block", pf_block);
		set(pc, "block_field", field);
		GameObject field_under = obj("field_under", null);
		field_under.AddComponent<SpriteRenderer>();
		set(pc, "field_under", field_under);
		set(pc, "text_score", text("text_score", canvus));
		set(pc, "text_year", text("text_year", canvus));
		set(pc, "text_mayor", text("text_mayor", canvus));
		set(pc, "text_message", text("text_message", canvus));
		set(pc, "btn_small", button("btn_small", canvus, pc.push_btn_small));
		set(pc, "btn_mayor", btn_mayor);
		button("open_main_menu", canvus, mc.open_main_menu);

		set(mc, "op_title", obj("op_title", null));
		set(mc, "op_back", obj("op_back", null));
		set(mc, "canvus", canvus);
		GameObject panel_yn = obj("panel_yn", canvus);
		set(mc, "panel_yn", panel_yn);
		set(mc, "dialog_text", text("dialog_text", panel_yn));
		button("push_dialog_yes", panel_yn, mc.push_dialog_yes);
		button("push_dialog_no", panel_yn, mc.push_dialog_no);
		GameObject panel_gameover = obj("panel_gameover", canvus);
		set(mc, "panel_gameover", panel_gameover);
		button("btn_gameover", panel_gameover, mc.push_dialog_yes);
		GameObject panel_select = obj("panel_select", canvus);
		set(mc, "panel_select", panel_select);
		set(mc, "select_text", text("select_text", panel_select));
		set(mc, "btn_pic1", button("btn_pic1", panel_select, mc.push_dialog_yes));
		set(mc, "btn_pic2", button("btn_pic2", panel_select, mc.push_dialog_no));
		set(mc, "btn_medal", button("btn_medal", canvus, mc.push_btn_medal));
		set(mc, "btn_mayor", btn_mayor);
	}

	static void build_menu_main(){
		GameObject panel = menu_panel("menu_camera1");
		menu_main m = obj("menu_main", null).AddComponent<menu_main>();
		set(m, "panel1", panel);
		set(m, "image", image("image", panel));
		button("close_menu", panel, m.close_menu);
		button("open_howto_menu", panel, m.open_howto_menu);
		button("open_sound_menu", panel, m.open_sound_menu);
		button("open_credit_menu", panel, m.open_credit_menu);
		button("open_iap_menu", panel, m.open_iap_menu);
		button("open_cha_menu", panel, m.open_cha_menu);
		button("open_pedia_menu", panel, m.open_pedia_menu);
		button("open_rank_menu", panel, m.open_rank_menu);
		button("push_review", panel, m.push_review);
		button("push_restart", panel, m.push_restart);
	}

	static void build_menu_howto(){
		GameObject panel = menu_panel("menu_camera_howto");
		menu_howto m = obj("menu_howto", null).AddComponent<menu_howto>();
		GameObject sc = obj("sc_origin", panel);
		set(m, "panel1", panel);
		set(m, "sc_origin", sc);
		set(m, "picture1", image("picture1", sc));
		set(m, "picture2", image("picture2", sc));
		set(m, "picture3", image("picture3", sc));
		set(m, "btn_next", button("btn_next", panel, m.push_next));
		set(m, "btn_prev", button("btn_prev", panel, m.push_prev));
		set(m, "btn_close", button("btn_close", panel, m.close_menu));
		set(m, "page_text", text("page_text", panel));
	}

	static void build_menu_sound(){
		GameObject panel = menu_panel("menu_camera_sound");
		menu_sound m = obj("menu_sound", null).AddComponent<menu_sound>();
		set(m, "panel1", panel);
		set(m, "btn_se", button("btn_se", panel, m.push_volume_se));
		set(m, "btn_bgm", button("btn_bgm", panel, m.push_volume_bgm));
		set(m, "txt_bgm", text("txt_bgm", panel));
		button("push_select", panel, m.push_select);
		button("close_menu", panel, m.close_menu);
	}

	static void build_menu_credit(){
		GameObject panel = menu_panel("menu_camera_credit");
		menu_credit m = obj("menu_credit", null).AddComponent<menu_credit>();
		set(m, "panel1", panel);
		button("OpenMailer", panel, m.OpenMailer);
		button("close_menu", panel, m.close_menu);
	}

	static void build_menu_iap(){
		GameObject panel = menu_panel("menu_camera_iap");
		menu_iap m = obj("menu_iap", null).AddComponent<menu_iap>();
		set(m, "panel1", panel);
		set(m, "text_explain1", text("text_explain1", panel));
		set(m, "text_on_btn", text("text_on_btn", panel));
		// IAPButton looks up the Button in its Start, so the Button that button() adds must exist
		// first.
		GameObject btn_iap = button("btn_iap", panel, m.push_payment);
		IAPButton iap = btn_iap.AddComponent<IAPButton>();	// push_payment の後にストアへ
		iap.onPurchaseComplete.AddListener(m.success_payment);
		iap.onPurchaseFailed.AddListener(m.error_payment);
		set(m, "btn_iap", btn_iap);
		button("close_menu", panel, m.close_menu);
	}

	static void build_menu_character(){
		GameObject panel = menu_panel("menu_camera_cha");
		menu_cha m = obj("menu_cha", null).AddComponent<menu_cha>();
		GameObject sc = obj("sc_origin", panel);
		set(m, "panel1", panel);
		set(m, "text_title", text("text_title", panel));
		set(m, "sc_origin", sc);
		set(m, "btn_next", button("btn_next", panel, m.push_next));
		set(m, "btn_prev", button("btn_prev", panel, m.push_prev));
		set(m, "pf_mask", engine.prefab(image("mask", null)));
		Button[] btn_admovie = new Button[8];
		Text[] text_ad = new Text[8];
		for(int i = 0; i < 8; i++){
			// A for loop shares one i, so the lambdas capture a copy; capturing i would pass 8 to
			// every push_admovie.
			int cha = i;
			btn_admovie[i] = button("btn_admovie", sc, () => m.push_admovie(cha)).GetComponent<Button>();
			text_ad[i] = text("text_ad", sc);
		}
		set(m, "btn_admovie", btn_admovie);
		set(m, "text_ad", text_ad);
		button("close_menu", panel, m.close_menu);
	}

	static void build_menu_pedia(){
		GameObject panel = menu_panel("menu_camera_pedia");
		menu_pedia m = obj("menu_pedia", null).AddComponent<menu_pedia>();
		GameObject sc = obj("sc_origin", panel);
		GameObject pf_panel = image("mask", null);
		pf_panel.AddComponent<RectTransform>();
		set(m, "panel1", panel);
		set(m, "btn_pic", button("btn_pic", panel, m.change_pic));
		set(m, "btn_next", button("btn_next", panel, m.push_next));
		set(m, "btn_prev", button("btn_prev", panel, m.push_prev));
		set(m, "pf_panel", engine.prefab(pf_panel));
		set(m, "page_text", text("page_text", panel));
		set(m, "sc_origin", sc);
		set(m, "picture", Enumerable.Range(1, 6).Select(i => image("picture" + i, sc)).ToArray());
		button("push_close", panel, m.push_close);
		button("close_menu", panel, m.close_menu);
	}

	static void build_menu_rank(){
		GameObject panel = menu_panel("menu_camera_rank");
		menu_rank m = obj("menu_rank", null).AddComponent<menu_rank>();
		GameObject sc = obj("sc_origin", panel);
		// Children are made before engine.prefab takes the template, and GameObject.clone copies
		// children, so each Instantiate copy carries its own txt_num, txt_population, txt_year and
		// medal.
		GameObject pf_rank = image("rank_panel", null);
		pf_rank.AddComponent<Button>();
		text("txt_num", pf_rank);
		text("txt_population", pf_rank);
		text("txt_year", pf_rank);
		image("medal", pf_rank);
		GameObject pf_block = image("city_block", null);
		image("build", pf_block).AddComponent<RectTransform>();
		set(m, "panel1", panel);
		set(m, "sc_origin", sc);
		set(m, "pf_rank", engine.prefab(pf_rank));
		set(m, "city_origin", obj("city_origin", sc));
		set(m, "pf_block", engine.prefab(pf_block));
		set(m, "under_cover", obj("under_cover", sc));
		set(m, "mark_new", image("mark_new", sc));
		set(m, "btn_gc", button("btn_gc", panel, m.push_gamecenter));
		set(m, "btn_small", button("btn_small", panel, m.push_small));
		button("push_share", panel, m.push_share);
		button("close_menu", panel, m.close_menu);
	}
}
