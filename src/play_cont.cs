/*
 * Runs the play scene of a 5×5 block-merging game as a frame-stepped state machine. Update only
 * latches a mouse press. Each external call to play_update turns that press into a grid cell,
 * advances the current pmode by one frame and then clears the press. Each mode counts its own
 * frames in play_cnt and requests a successor through nextmode, which game_frame applies after its
 * switch. Lasting board data lives in general1.save1.nowplay.block, while the parallel block array
 * holds scene-only animation and connection state; both are indexed x + y * 5.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class play_cont : MonoBehaviour {
	/// <summary>
	/// Prefab instantiated 25 times by block_obj_generate, once per grid cell.
	/// </summary>
	[SerializeField] GameObject  pf_block;
	/// <summary>
	/// Parent of every block object; touch_read subtracts its local position to map a touch onto a
	/// cell.
	/// </summary>
	[SerializeField] GameObject  block_field;
	/// <summary>
	/// Its sprite is swapped by disp_back_under according to the save's pic value.
	/// </summary>
	[SerializeField] GameObject  field_under;
	[SerializeField] Text        text_score;
	[SerializeField] Text        text_year;
	[SerializeField] Text        text_mayor;
	[SerializeField] Text        text_message;
	/// <summary>
	/// Animated and toggled in push_btn_small.
	/// </summary>
	[SerializeField] GameObject  btn_small;
	/// <summary>
	/// Hidden by game_initialize and shown again when a game starts or resumes; disp_ui resets its
	/// sprite.
	/// </summary>
	[SerializeField] GameObject  btn_mayor;
	//---
	int cnt1;
	/// <summary>
	/// Frames spent in the current playmode. It is incremented before the switch, so the first
	/// frame of a mode sees 1. It returns to 0 whenever a mode change is applied, and PMODE_LEVELUP
	/// resets it itself to repeat its steps.
	/// </summary>
	int play_cnt;
	/// <summary>
	/// A nextmode of PMODE_NONE means stay in the current mode; any other value replaces playmode
	/// at the end of game_frame.
	/// </summary>
	public pmode playmode;
	public pmode nextmode;
	/// <summary>
	/// Set to 1.2 when a collect starts and raised by 0.2 for each extra level step, so chained
	/// level-up sounds climb in pitch.
	/// </summary>
	float se_pitch;
	/// <summary>
	/// trg_on is set by Update and cleared by play_update; mx and my hold the grid cell computed by
	/// touch_read.
	/// </summary>
	touch_data touch1;
	/// <summary>
	/// Turn counter used by stages 1 and 2 of disp_message_routine.
	/// </summary>
	int mscnt;
	//---
	general general1;
	main_cont main_cont1;
	anim_cont anim_cont1;
	sound_cont sound_cont1;
	//===
	GameObject[,]  block_obj = new GameObject[5, 5];
	/// <summary>
	/// Scene-only state per cell (fall offset, fall mode, connection pattern, flood-fill flag),
	/// kept parallel to the saved block array at the same index.
	/// </summary>
	blockdata_ex[] block = new blockdata_ex[25];
	//===
	string[,] mesdata = new string[,] {
		{ // 日本語
			" ",
			"つながっているブロックを\nタッチすると１箇所に集まります。",
			"その調子！\nブロックをレベルアップさせよう。",
			"レベル10のブロックを作ってみよう。",
			"Level10になると\nブロックが白色になります。",
			"もう１つ白ブロックを\n作ってみよう。",
			"白ブロック同士を集めると\nさらに高いレベルになります。",
			"高いレベルのブロックを作って\nスバラシティを完成させよう。",
			"では頑張って！",
			" ",
			"消したいブロックをタッチしてください。",
		},
		{ // 英語
			" ",
			"When you touch connected block,\nthe block will combine in one place.",
			"That's the way!\nLet's blocks level up more.",
			"Please make level 10.",
			"Level 10 changes white color block.",
			"Let's make another white block.",
			"When you combine white blocks,\nyou will make high-level more.",
			"Let's make Subaracity!",
			"Good Luck!",
			" ",
			"Please touch a block you want delete.",
		},
	};
	//===
	// 開始時に１度だけ実行 ---
	void Start () {
		// All four controllers are components of one object named "script_cont", which must exist
		// when Start runs.
		general1 = GameObject.Find("script_cont").GetComponent<general>();
		main_cont1 = GameObject.Find("script_cont").GetComponent<main_cont>();
		anim_cont1 = GameObject.Find("script_cont").GetComponent<anim_cont>();
		sound_cont1 = GameObject.Find("script_cont").GetComponent<sound_cont>();
		// The 25 block objects are created once here and reused for every game; block_disp_all
		// only shows, hides and repositions them.
		block_obj_generate();
		playmode = pmode.PMODE_NONE;
		nextmode = pmode.PMODE_NONE;
		cnt1 = 0;
		play_cnt = 0;
		mscnt = 0;
	}

	// 毎フレーム実行 ---
	void Update () {
		// The press stays latched until the next play_update clears it, so a click between two
		// updates is handled exactly once.
		if( Input.GetMouseButtonDown(0) == true ){
			touch1.trg_on = true;
		}
	}

	//=== ゲームアップデート（タイトル中は動作しない） ===
	public void play_update(){
		cnt1++;
		// The touch must be converted to a cell before game_frame reads it. Clearing it afterwards
		// stops the same press from acting again on the next frame.
		touch_read();
		game_frame();
		touch1.trg_on = false;
	}

	//=== タッチ座標初期化 ===
	public void touch_init(){
		touch1.trg_on = false;
		touch1.pos_on = new Vector3(0, 0, 0);
		touch1.mx = 0;
		touch1.my = 0;
	}

	//=== タッチ座標チェック ===
	void touch_read(){
		// Without a new press, mx and my keep their previous values.
		if( touch1.trg_on == false ){
			return;
		}
		Vector3 map_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		touch1.pos_on = map_pos;	// タッチしたワールド座標取得
		// Adding 64, half of a 128-unit cell, moves the origin from cell (0,0)'s centre to its
		// corner. Y is negated because rows grow downward. Example: a touch 300 units right of the
		// field gives local_x 364 and column 364 / 128 = 2.
		float local_x = map_pos.x - block_field.transform.localPosition.x + 64;
		float local_y = -map_pos.y + block_field.transform.localPosition.y + 64;
		// Negatives are rejected before dividing because the int cast truncates toward zero; -50 /
		// 128 would otherwise become column 0.
		if( local_x < 0 || local_y < 0 ){
			touch1.trg_on = false;
			return;
		}
		touch1.mx = (int)(local_x / 128);
		touch1.my = (int)(local_y / 128);
		// Touches past the fifth cell are dropped by clearing trg_on, so later steps ignore them.
		if( touch1.mx < 0 || touch1.mx > 4 || touch1.my < 0 || touch1.my > 4 ){
			touch1.trg_on = false;
			return;
		}
	}
//== アプリのポーズ条件判定 ==
	void OnApplicationPause( bool pauseStatus ) {
		// Going to the background first completes any pending level-up and then writes the save.
		if( pauseStatus ){
			Debug.Log("バックグランドに移行したよ");
			prepare_for_save();
			// セーブ
			general1.savedata_save();
		}else{
			Debug.Log("バックグランドから復帰したよ");
		}
	}

	//===
	public void prepare_for_save(){
		// Runs up to 300 extra game frames while a collect or level-up is in progress, so the
		// touched block's level reaches after_level before saving. The loop stops as soon as the
		// mode is anything else, such as LEVEL_BONUS or DOWN.
		for( int i = 0; i < 300; i+=1 )
		{
			if(playmode == pmode.PMODE_COLLECT || playmode == pmode.PMODE_LEVELUP){
				game_frame();
			}else{
				break;
			}
		}
	}

	//=== ゲーム進行 ===
	void game_frame(){
		// Runs on every call, including the extra frames run by prepare_for_save.
		general1.save1.nowplay.frame++;	// 念のためタイムスタンプを更新

		play_cnt++;
		switch(playmode){
			case pmode.PMODE_NONE:
				break;

			// Resuming from a save recomputes connections, redraws, recalculates totals and UI,
			// then enters DOWN so any empty cells refill.
			case pmode.PMODE_START_SAVEDATA:
				block_form_check_all();	// ブロックの繋がり判定をして表示
				block_disp_all();
				calc_total_population();
				btn_mayor.SetActive(true);
				disp_back_under();
				disp_ui();
				touch_init();
				sound_cont1.bgm_play();	// BGM再生
				nextmode = pmode.PMODE_DOWN;	// ブロックが落ちる
				break;

			case pmode.PMODE_START_FIRST:
				// A fresh game waits 20 frames before its first drop.
				if(play_cnt == 20){
					sound_cont1.bgm_play();	// BGM再生
					nextmode = pmode.PMODE_DOWN;	// ブロックが落ちる
					btn_mayor.SetActive(true);
					disp_back_under();
				}
				break;

			case pmode.PMODE_PLAY:
				// On the first PLAY frame, groups that would reach level 10 are highlighted.
				if(play_cnt == 1){
					block_flash_effect(true);
				}
				if(touch1.trg_on){
					// This records the touched cell as current and its colour as now_color, which
					// the flood fill matches against.
					touch_data_to_current();
					// 今回の条件判定
					int hit_block_level = judge_collect_ok();
					// judge_collect_ok returns the touched block's level when it has a same-colour
					// neighbour, and 0 otherwise. Level 10 or more opens a dialog instead of
					// collecting; lower levels start COLLECT.
					if(hit_block_level != 0){
						if(hit_block_level >= 10){
							main_cont1.mode_change(main_mode.dialog_level10);
						}else{
							nextmode = pmode.PMODE_COLLECT;	// ブロックが集められる
						}
					}else if(judge_touch_is_in_field() && general1.save1.nowplay.mayor_pow > 0){
						main_cont1.mode_change(main_mode.dialog_delete);
					}
				}
				break;

			case pmode.PMODE_COLLECT:	// ブロックが集められる
				// Frame 1 merges the group into the current cell, clears the highlights,
				// recomputes connections and counts a turn.
				if(play_cnt == 1){
					collect_joint_same_color();	// つながっているブロックを１ヶ所に集める
					block_flash_effect(false);
					sound_cont1.PlaySound(sound_cont.SE_BLOCK);	// プリンのため息
					block_form_check_all();	// ブロックの繋がり判定
					block_disp_all();
					add_turn();
					se_pitch = 1.2f;
				}
				int current_mx = general1.save1.nowplay.current_mx;
				int current_my = general1.save1.nowplay.current_my;
				// Frame 10 sets the touched block to before_level, the highest level in the group.
				// If the merged population reaches a higher after_level, LEVELUP steps the level
				// up; otherwise it only plays the level sound and drops blocks.
				if(play_cnt == 10){
				general1.save1.nowplay.block[current_mx + current_my * 5].level
					 = general1.save1.nowplay.before_level;
				block_disp_all();
					if(general1.save1.nowplay.after_level > general1.save1.nowplay.before_level){
						nextmode = pmode.PMODE_LEVELUP;	// レベルが上がる
					}else{
						nextmode = pmode.PMODE_DOWN;	// ブロックが落ちる
						sound_cont1.PlaySound(sound_cont.SE_LEVEL1);	// レベルアップ効果音
						anim_cont.levelup(block_obj[current_my, current_mx].transform.Find("build").gameObject);
					}
				}
				break;

			case pmode.PMODE_LEVELUP:
				int level_mx = general1.save1.nowplay.current_mx;
				int level_my = general1.save1.nowplay.current_my;
				// Each pass raises the level by exactly one on frame 1. Frame 9 then finishes or
				// resets play_cnt to repeat. Example with before 3 and after 5: level becomes 4,
				// frame 9 repeats at pitch 1.4; level becomes 5, frame 9 moves to LEVEL_BONUS.
				if(play_cnt == 1){
					anim_cont1.star_effect(level_mx, level_my);
					general1.save1.nowplay.block[level_mx + level_my * 5].level++;
					// レベル10の場合は白色に変化する
					if(general1.save1.nowplay.block[level_mx + level_my * 5].level == 10){
						 general1.save1.nowplay.block[level_mx + level_my * 5].color = general1.BLOCK_COLOR_WHITE;
						sound_cont1.PlaySound(sound_cont.SE_LEVEL3);
					}else if(general1.save1.nowplay.block[level_mx + level_my * 5].level >= 11){
						 general1.save1.nowplay.block[level_mx + level_my * 5].color = general1.BLOCK_COLOR_GOLD;
					}
					sound_cont1.PlaySound(sound_cont.SE_LEVEL1, se_pitch);	// レベルアップ効果音
					anim_cont1.level_effect( general1.save1.nowplay.block[level_mx + level_my * 5].level, level_mx, level_my );
block_disp_all();
// The full-size offset (buid_dy row 0) and scale 1 are applied before the level-up animation
// starts on the building.
Transform build1 = block_obj[level_my, level_mx].transform.Find("build");
build1.localPosition = new Vector3(
	0,
	general1.buid_dy[0, general1.save1.nowplay.block[level_mx + level_my * 5].level - 1],
	build1.localPosition.z
);
build1.localScale = new Vector3(1, 1, 1);
// レベルアップアニメーション
anim_cont.levelup(block_obj[level_my, level_mx].transform.Find("build").gameObject);
				}
				if(play_cnt == 9 && general1.save1.nowplay.block[level_mx + level_my * 5].level == general1.save1.nowplay.after_level){
					nextmode = pmode.PMODE_LEVEL_BONUS;
				}else if(play_cnt == 9){	// まだレベルが上がる
					play_cnt = 0;			// レベルアップ再度判断
					se_pitch += 0.2f;
				}
				break;

			case pmode.PMODE_LEVEL_BONUS:
				if(play_cnt == 1){
					// 建物が変化する
					levelup_building();
				}
				// ここから木が変化する / レベルを超えないと変化しない
				if(play_cnt == 2  && general1.save1.nowplay.after_level < 10){
					nextmode = pmode.PMODE_DOWN;	// ブロックが落ちる
				}
				if(play_cnt == 15 && general1.save1.nowplay.after_level == 10){
					nextmode = pmode.PMODE_DOWN;	// ブロックが落ちる
				}
				// ここまで木が変化する
				if(play_cnt == 75){
					nextmode = pmode.PMODE_DOWN;	// ブロックが落ちる
				}
				break;

			case pmode.PMODE_DOWN:	// ブロックが落ちる
				// Frame 1 shifts blocks down one row where the cell below is empty, spawns blocks
				// in the top row, then recomputes connections.
				if(play_cnt == 1){
					// 消えたブロックの上のブロックを落とす
					check_down_block_all();
					// ブロックの繋がり判定
					block_form_check_all();
				}
				// Rows run bottom-up, so a block that check_down_block moves into row y + 1 during
				// this pass is not advanced again in the same frame.
				for( int y = 4; y >= 0; y-- ){
					for( int x = 0; x < 5; x++ ){
						if(block[x + (y * 5)].down_mode == 1){
							// A drop of 128 / 3 per frame means a block starting at offset 128
							// lands in three frames.
							block[x + (y * 5)].down_y -= 128 / 3.0f;	// 落下
							if(block[x + (y * 5)].down_y <= 0){	// 床に着いたらバウンドしだす
								block[x + (y * 5)].down_y = 0;
								// If the cell below is empty, check_down_block has already moved
								// the block one row down with offset 128 and mode 1, so it keeps
								// falling. Otherwise the block starts bouncing.
								if(check_down_block(x, y) == false){
									block[x + (y * 5)].down_mode = 2;	// 2 to 15 mode change
									sound_cont1.PlaySound_one(sound_cont.SE_DOWN);	// ブロックが落ちた音
								}else{
									// 下ブロックがあった場合は条件ロジックだけ
								}
							}
						}
						// Mode 2 becomes 3 in the same frame it is set, so bound_tbl entries 3
						// through 16 are read. After 16 the mode returns to 0 and the offset stays
						// at bound_tbl[16].
						if(block[x + (y * 5)].down_mode >= 2){
							block[x + (y * 5)].down_mode += 1;
							block[x + (y * 5)].down_y = general1.bound_tbl[block[x + (y * 5)].down_mode];
							if(block[x + (y * 5)].down_mode == 16){
								block[x + (y * 5)].down_mode = 0;
							}
						}
					}
				}
				// Side links are trimmed after movement because fall modes changed during this
				// frame.
				block_form_check_side_all();	// ブロックの繋がり側面判定
				block_disp_all();	// 全ブロック表示
				// DOWN ends only when no cell has a nonzero down_mode.
				if(exist_down_block() == false){
					// ブロックの繋がり判定（ブロックが消えた後の繋がりを処理）
					block_form_check_all();
					block_disp_all();
					nextmode = pmode.PMODE_TURNNEXT;	// 次のターンへ
				}
				break;

			case pmode.PMODE_DELETE:
				// Frame 1 removes the current block, spends one mayor power and counts a turn; the
				// drop starts at frame 30.
				if(play_cnt == 1){
					// ここでdeleteモードにします
					int current_mx1 = general1.save1.nowplay.current_mx;
					int current_my1 = general1.save1.nowplay.current_my;
					sound_cont1.PlaySound_one(sound_cont.SE_BOMB);	// ブロックが消える音
					anim_cont1.bom_effect(current_mx1, current_my1);	// 爆発する
					reset_block(current_mx1, current_my1, false);	// 指定したブロックを消す
					calc_total_population();
					general1.save1.nowplay.mayor_pow--;	// 市長の指をすり減らす
					add_turn();
					disp_ui();
					block_disp_all();
					disp_message_off();
				}
				if(play_cnt == 30){
					nextmode = pmode.PMODE_DOWN;	// ブロックが落ちる
				}
				break;

			case pmode.PMODE_TURNNEXT:	// 次のターンへ
				// ここで年数判定
				effect_years_bonus();
				calc_total_population();
				disp_ui();
				// With no adjacent same-colour pair and no mayor power left, play stops and the
				// purchase dialog opens.
				if(check_joint_alot() == 0 && general1.save1.nowplay.mayor_pow == 0){
					nextmode = pmode.PMODE_NONE;
					main_cont1.mode_change(main_mode.dialog_purchase);	// 市長購入
				}else{
					// ここのガイドメッセージ表示
					disp_message_routine();
					// 50ターン節目でセーブ
					if(general1.save1.nowplay.turn % 50 == 0){
						general1.savedata_save();
					}
					// ここから雲処理を変更
					if(general1.save1.nowplay.turn % 4 == 1
					 && anim_cont1.count_effect_type(efftype.cloud) < 3){
						anim_cont1.effect_set(efftype.cloud, 0);	// 雲発生
					}
					// ここで飛行生物判定
					set_flying_effect();
					nextmode = pmode.PMODE_PLAY;	// プレイに戻る
				}
				break;

			case pmode.PMODE_JUDGE_RESUME:	// ゲームオーバーから復帰判定
				// Resuming needs mayor power; with none left the game ends.
				if(general1.save1.nowplay.mayor_pow == 0){
					main_cont1.mode_change(main_mode.gameover);	// game over
				}else{
					nextmode = pmode.PMODE_PLAY;
					disp_ui();
				}
				break;
		}
		// Applying the change here, after the switch, lets a mode request its successor at any
		// point during its own frame.
		if(nextmode != pmode.PMODE_NONE){
			playmode = nextmode;
			nextmode = pmode.PMODE_NONE;
			play_cnt = 0;
		}
	}

	//=== プレイ開始初期化 ===
// リトライ時はTurn=0にしない
	public void game_initialize(){
		play_cnt = 0;
		// Per the comment above, init_play_data is passed false; the board is then cleared and
		// hidden before any block is spawned.
		general1.init_play_data(false);
		anim_cont1.delete_effect_all();	// エフェクト消去
		reset_block_all();	// ブロック消去
		block_disp_all();	// ブロック表示（非表示にするだけ）
		touch_init();	// タッチした座標
		calc_total_population();
		disp_ui();
		disp_message_off();
		btn_mayor.SetActive(false);
	}

	//=== トータル人口を計算 ===
	public void calc_total_population(){
		// ブロックの人口を足し合わせる
		general1.save1.nowplay.total_population = 0;
		// Each cell adds population times the multiplier for its level, plus population_sub times
		// the level-10 multiplier. population_mul must therefore cover every level a block can
		// hold.
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				int level = general1.save1.nowplay.block[x + (y * 5)].level;	// レベルに応じて倍率変更
				general1.save1.nowplay.total_population
					 += (general1.save1.nowplay.block[x + (y * 5)].population * general1.population_mul[level]) +
					 	(general1.save1.nowplay.block[x + (y * 5)].population_sub * general1.population_mul[10]);
			}
		}
		// 99sextillonまでのカンスト
		if(general1.save1.nowplay.total_population > general1.SCORE_LIMIT){
			general1.save1.nowplay.total_population = general1.SCORE_LIMIT;
		}
	}
	
	//=== 小さいボタンをクリック ===
	public void push_btn_small(){
		// The button shrinks to 75% and springs back with an elastic ease over one second.
		btn_small.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		iTween.ScaleTo(btn_small, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 1.0f, "easeType", iTween.EaseType.easeOutElastic));
		// flg_small flips between 0 and 1; block_disp_all reads it to choose building size and
		// offset.
		if(general1.save1.flg_small == 0){
			general1.save1.flg_small = 1;
		}else{
			general1.save1.flg_small = 0;
		}
		block_disp_all();	// ブロック表示
		sound_cont1.PlaySound(sound_cont.SE_DOT);	// すごい可愛いサウンド
	}
}
