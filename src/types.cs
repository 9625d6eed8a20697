/*
 * Plain data types shared across the game: block and effect state, effect kinds, dialog answers,
 * neighbour flags, save and ranking records, screen and play-phase modes, and touch input.
 */
using UnityEngine;

public struct blockdata_ex{
	public bool check1;
	public int fpat;
	public int down_mode;
	public float speedy;
	public float down_y;
}

public struct effect{
	public efftype type;
	public int cnt;
	public float time;
	public Vector3 vec1;
	public float prm1;
	public float prm2;
	public GameObject obj;
}

public enum efftype{
	none,
	block_move,
	block_flash,
	mark_level,
	number,
	star,
	particle1,
	particle2,
	particle3,
	bom1,
	bom2,
	cursor,
	bonus,
	medal1,
	medal2,
	cloud,
	heri,
	jet,
	airship,
	rainbow,
	bird1,
	bird2,
	bird3,
	bird4,
	fubuki,
	new1
}

/// <summary>
/// unknown is -1 so it stays distinct from no (0) and yes (1); a default-initialized value is no.
/// </summary>
public enum flg_dialog{
	unknown = -1,
	no = 0,
	yes = 1
}

/// <summary>
/// Each direction is a separate bit, so several can be combined in one int with bitwise OR, e.g. up
/// and left give 9.
/// </summary>
enum form_flg{
	EXIST_UP = 1,
	EXIST_RIGHT = 2,
	EXIST_DOWN = 4,
	EXIST_LEFT = 8
}

public struct ios_blockdata{
	public int exist;
	public int color;
	public int population;
	public int population_sub;
	public int level;
	public int lv1_pat;
}

/// <summary>
/// Array fields are references, so copying this struct shares the same array instead of duplicating
/// it.
/// </summary>
public struct ios_playdata{
	public int frame;
	public int mayor_pow;
	public int turn;
	public int total_population;
	public int[] block_color_total;
	public int gc_report;
}

public struct ios_rankingdata{
	public int population;
	public int turn;
	public int honor;
	/// <summary>
	/// A default instance holds null here until an array is assigned.
	/// </summary>
	public ios_blockdata[,] block4s;
}

/// <summary>
/// Copying this struct copies the arrays' references only, so the copies share the underlying
/// arrays.
/// </summary>
public struct ios_save_data1{
	public ios_blockdata[,] block4s;
	public ios_playdata pdata4s;
	public int[] level_open;
	public ios_rankingdata[] rank;
	public int[] flg_challenge;
	public int most_lv12;
	public int most_lv13;
	public int most_lv17;
	public int most_lv19;
	public int most_lv22;
	public int most_lv23;
	public int most_dummy1;
	public int most_dummy2;
}

public struct ios_save_data2{
	public float volume_se;
	public float volume_bgm;
	public int flg_remove_ads;
	public int flg_howto_first;
	public int current_graphic;
	public int[] rank_graphic;
	public int[] level_open_pic2;
	public int setting_mistouch;
	public int flg_small;
}

/// <summary>
/// The default value of this enum is init, its first member with value 0.
/// </summary>
public enum main_mode{
	init,
	title,
	play,
	mainmenu,
	howto,
	sound,
	credit,
	iap,
	character,
	pedia,
	rank,
	rank_after_gameover,
	dialog_restart,
	dialog_delete,
	dialog_level10,
	dialog_purchase,
	gameover,
	select
}

public enum pmode{
	PMODE_NONE,
	PMODE_START_FIRST,
	PMODE_START_SAVEDATA,
	PMODE_PLAY,
	PMODE_COLLECT,
	PMODE_LEVELUP,
	PMODE_LEVEL_BONUS,
	PMODE_DOWN,
	PMODE_DELETE,
	PMODE_TURNNEXT,
	PMODE_JUDGE_RESUME,
	/// <summary>
	/// PMODE_MAX has value 11, one past PMODE_JUDGE_RESUME.
	/// </summary>
	PMODE_MAX
}

public struct touch_data{
	public bool trg_on;
	public Vector3 pos_on;
	public int mx;
	public int my;
}
