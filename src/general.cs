/*
 * Defines the save data and a component on script_cont that owns it, with the game's tables and
 * helpers. Awake loads save1 from savedata.json under Application.persistentDataPath, or, when the
 * file is missing, builds fresh data with turn and every ranking slot set to NODATA; other scripts
 * change save1 in place, and savedata_save writes the whole object back. sort_ranking_data files
 * the current city into the ranking, and nowrank tells which slot it took.
 */
using System;
using System.IO;
using UnityEngine;

//=== セーブデータ ===
[Serializable]
public struct blockdata{
	public bool exist;
	public int color;
	public int population;
	public int population_sub;
	public int level;
	public int lv1_pat;
}

[Serializable]
public class playdata{
	public blockdata[] block = new blockdata[25];	// x + y * 5
	public int frame;
	public int turn;
	public int mayor_pow;
	public int pic;
	public int current_mx;
	public int current_my;
	public int now_color;
	public int before_level;
	public int after_level;
	public int message;
	public int cnt_new_block;
	public double total_population;
	public int[] block_color_total = new int[4];
}

[Serializable]
public class rankingdata{
	public double population;
	public int turn;
	public int pic;
	public int medal;
	public blockdata[] block = new blockdata[25];
}

[Serializable]
public class save_data{
	public playdata nowplay = new playdata();
	/// <summary>
	/// Null in a new save_data; Awake fills RANKMAX entries when it makes fresh data.
	/// </summary>
	public rankingdata[] rank;
	public bool[] level_open_pic1 = new bool[34];
	public bool[] level_open_pic2 = new bool[34];
	public int[] flg_challenge = new int[12];
	public int[] flg_admovie = new int[8];
	public int flg_howto_first;
	public int volume_se = 3;
	public int volume_bgm = 3;
	public int bgm_number;
	public int flg_small;
	public bool flg_remove_ads;
	public bool flg_payment;
}

/// <summary>
/// Shared state on script_cont: the save data, the game's tables and the helpers every script uses.
/// </summary>
public class general : MonoBehaviour {
	public int FRAMERATE = 60;
	public int CAMERA_HEIGHT = 568;	// 640x1136 の半分
	public int NODATA = -1;
	public int RANKMAX = 30;
	public int MAYER_MAX = 99;
	public double SCORE_LIMIT = 99e21;	// 99sextillion
	public int BLOCK_COLOR_WHITE = 4;
	public int BLOCK_COLOR_GOLD = 5;
	public int YEAR_COLOR4 = 100;	// 4色目が出るターン

	// レベルiの人口は level_limit[i] 以上 level_limit[i+1] 未満
	public int[] level_limit = {
		0, 1, 2, 4, 8, 16, 32, 64, 128, 256,
		512, 1024, 1536, 2048, 2560, 3072, 3584, 4096, 4608, 5120,
		5632, 6144, 6656, 7168, 7680, 8192, 8704, 9216, 9728, 10240,
		10752, 11264, 11776, 12288, 12800, 13312, 13824, 14336, 14848, 15360,
		15872
	};
	// レベルごとの人口の倍率
	public double[] population_mul = {
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1e1, 1e2, 1e3, 1e4, 1e5, 1e6, 1e7, 1e8, 1e9, 1e10, 1e11,
		1e12, 1e13, 1e14, 1e15, 1e16, 1e17, 1e18, 1e19, 1e20, 1e21, 1e22, 1e23
	};
	// 新しいブロックのレベル [ターン/50, cnt_new_block % 16]
	public int[,] new_block_level_table = {
		{1,1,2,1,1,1,2,1,1,3,1,2,1,1,2,1},
		{1,1,2,1,1,1,2,1,1,3,1,2,1,1,2,1},
		{1,1,2,1,1,1,2,1,1,3,1,2,1,1,2,1},
		{2,2,3,2,2,2,3,2,2,4,2,3,2,2,3,2},
		{2,2,3,2,2,2,3,2,2,4,2,3,2,2,3,2},
		{2,2,3,2,2,2,3,2,2,4,2,3,2,2,3,2},
		{3,3,4,3,3,3,4,3,3,5,3,4,3,3,4,3},
		{3,3,4,3,3,3,4,3,3,5,3,4,3,3,4,3},
		{3,3,4,3,3,3,4,3,3,5,3,4,3,3,4,3},
		{4,4,5,4,4,4,5,4,4,6,4,5,4,4,5,4},
		{4,4,5,4,4,4,5,4,4,6,4,5,4,4,5,4},
		{4,4,5,4,4,4,5,4,4,6,4,5,4,4,5,4},
		{5,5,6,5,5,5,6,5,5,7,5,6,5,5,6,5},
		{5,5,6,5,5,5,6,5,5,7,5,6,5,5,6,5},
		{5,5,6,5,5,5,6,5,5,7,5,6,5,5,6,5},
		{6,6,7,6,6,6,7,6,6,8,6,7,6,6,7,6},
	};
	// 建物のY位置 [0:通常 1:小さい, レベル-1]
	public float[,] buid_dy = {
		{16,16,16,16,16,16,16,16,16,32,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64},
		{4,4,4,4,4,4,4,4,4,12,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28,28},
	};
	// 着地したブロックのバウンド（3..16を読む）
	public float[] bound_tbl = { 0, 0, 0, 16, 26, 30, 26, 16, 0, 8, 12, 8, 0, 3, 4, 3, 0 };
	// キャラクターが飛ぶのに必要な動画の回数
	public int[] ADMOVIE_TIME = { 1, 2, 3, 3, 4, 4, 5, 5 };

	/// <summary>
	/// Slot of the entry sort_ranking_data just added, or RANKMAX when there is none.
	/// </summary>
	public int nowrank;
	public int current_admovie;
	public save_data save1;

	// 他のスクリプトのStartより前に読み込む
	void Awake(){
		nowrank = RANKMAX;
		if(File.Exists(save_path())){
			save1 = JsonUtility.FromJson<save_data>(File.ReadAllText(save_path()));
			return;
		}
		save1 = new save_data();
		// sort_ranking_data treats a rank entry whose turn is NODATA as empty.
		save1.nowplay.turn = NODATA;
		save1.rank = new rankingdata[RANKMAX];
		for(int i = 0; i < RANKMAX; i++){
			save1.rank[i] = new rankingdata();
			save1.rank[i].turn = NODATA;
		}
	}

	string save_path(){
		return Path.Combine(Application.persistentDataPath, "savedata.json");
	}

	public void savedata_save(){
		File.WriteAllText(save_path(), JsonUtility.ToJson(save1));
	}

	/// <summary>
	/// Only a Japanese system language gives ja; every other, including Unknown, gives en.
	/// </summary>
	public string string_localize(string ja, string en){
		return Application.systemLanguage == SystemLanguage.Japanese ? ja : en;
	}

	public Sprite sprite_from_file(string file, int n){
		// Loads the whole sheet and returns frame n; an n past the sheet's end throws.
		return Resources.LoadAll<Sprite>("img_menu/" + file)[n];
	}
	public Sprite sprite_block(int n){
		return Resources.LoadAll<Sprite>("img_play_common/m_block")[n];
	}
	// レベル１は表示パターンで選ぶ
	public Sprite sprite_buidings(int level, int lv1_pat, int pic){
		// Level 1 with lv1_pat 2 in pic 0 loads img_pic1/m_build01_2; any other level uses pattern
		// 0, so level 12 in pic 1 loads img_pic2/m_build12_0.
		return Resources.Load<Sprite>(string.Format("img_pic{0}/m_build{1:00}_{2}", pic + 1, level, level == 1 ? lv1_pat : 0));
	}

	// マスの位置（play_cont.touch_read の逆）
	public Vector3 map_vector(int x, int y, float z){
		return new Vector3(x * 128, -y * 128, z);
	}

	// リトライ時はTurnを残す
	public void init_play_data(bool retry){
		// turn is read before the reset; without retry it falls to 0 from the new playdata.
		int turn = save1.nowplay.turn;
		save1.nowplay = new playdata();
		save1.nowplay.mayor_pow = 3;
		if(retry){
			save1.nowplay.turn = turn;
		}
	}

	// 図鑑オープン（初めてならtrue）
	public bool pedia_open_level(int level){
		// pic 0 uses the first table and any other value the second.
		bool[] open = save1.nowplay.pic == 0 ? save1.level_open_pic1 : save1.level_open_pic2;
		if(open[level]){
			return false;
		}
		open[level] = true;
		return true;
	}

	public bool enable_character_flying(int cha){
		// ADMOVIE_TIME needs 1 view for character 0 up to 5 for characters 6 and 7.
		return save1.flg_admovie[cha] >= ADMOVIE_TIME[cha];
	}
	public void add_admovie_count(){
		save1.flg_admovie[current_admovie]++;
	}

	// 盤面の最高レベルから評価（m_hyoukaの番号）
	public int get_medal(){
		int max_level = 0;
		foreach(blockdata b in save1.nowplay.block){
			max_level = Math.Max(max_level, b.level);
		}
		// Below level 10 there is no medal; from there one more every 5 levels, so a top level of
		// 23 gives 1 + 13 / 5 = 3.
		if(max_level < 10){
			return 0;
		}
		return 1 + (max_level - 10) / 5;
	}

	// 今の街をランキングに入れる（人口の多い順）
	public void sort_ranking_data(){
		rankingdata r = new rankingdata();
		r.population = save1.nowplay.total_population;
		r.turn = save1.nowplay.turn;
		r.pic = save1.nowplay.pic;
		r.medal = get_medal();
		// Clone copies the struct array, so later play does not change the stored board.
		r.block = (blockdata[])save1.nowplay.block.Clone();
		nowrank = RANKMAX;
		for(int i = 0; i < RANKMAX; i++){
			// The new entry goes to the first empty slot or the first with fewer people, so a tie
			// ranks below the older city. Array.Copy shifts the rest down one and drops the last:
			// inserting at 2 moves 27 entries from 2..28 to 3..29. If every slot is full with at
			// least as many people, nothing is added and nowrank stays RANKMAX.
			if(save1.rank[i].turn == NODATA || r.population > save1.rank[i].population){
				Array.Copy(save1.rank, i, save1.rank, i + 1, RANKMAX - 1 - i);
				save1.rank[i] = r;
				nowrank = i;
				return;
			}
		}
	}
	public void reset_rank_new(){
		nowrank = RANKMAX;
	}

	public void sns_share(){
		// N0 formats with the current culture's group separators, and the text is escaped before
		// it goes into the URL.
		string text = string.Format("My city has {0:N0} people!", save1.rank[0].population);
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(text));
	}

	public void ShowLeaderboardUI(){
		Social.ShowLeaderboardUI();
	}
}
