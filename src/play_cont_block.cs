/*
 * Manages the 25 on-screen block objects and the per-cell animation state behind them. It creates
 * and draws them, clears cells, computes each block's four-bit connection pattern, highlights
 * groups that would reach level 10, and moves blocks down while new ones appear in the top row.
 * Drawing reads colour, level and picture from the save data, and fall offset and pattern from the
 * scene-only block array, so both must be current before block_disp_all runs. New blocks get their
 * colour from turn-based rules that balance running colour totals, and their level from a table
 * indexed by turn and a spawn counter.
 */
using UnityEngine;
using UnityEngine.UI;

//=== ブロック ===== 以下はプレイシーンのみで使うので他に保存しない ===== 2016/7/3
public partial class play_cont : MonoBehaviour {

	//=== ブロックの生成 ===
	void block_obj_generate(){
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				// block_obj is indexed [row, column], unlike the flat x + y * 5 index used for the
				// data arrays.
				block_obj[y, x] = Instantiate(pf_block);
				block_obj[y, x].transform.parent = block_field.transform;
				block_obj[y, x].SetActive(false);
			}
		}
	}

	//=== ブロックの表示 ===
	void block_disp_all(){
		// ブロックを表示する
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				// Empty cells are hidden and skipped, so nothing below runs for them.
				if(general1.save1.nowplay.block[x + (y * 5)].exist){
					block_obj[y, x].SetActive(true);	// 表示
				}else{
					block_obj[y, x].SetActive(false);	// 消去
					continue;
				}
				block_obj[y, x].transform.localPosition = general1.map_vector(x, y, 0);
				// The grid position is offset upward by the cell's current fall or bounce height.
				block_obj[y, x].transform.localPosition = block_obj[y, x].transform.localPosition
					 + new Vector3(0, block[x + (y * 5)].down_y, 0);	// 落下処理
				// Each colour owns 16 consecutive sprites selected by the 4-bit connection
				// pattern. Example: colour 2 with pattern 5 uses sprite 37.
				block_obj[y, x].GetComponent<SpriteRenderer>().sprite = general1.sprite_block(
					general1.save1.nowplay.block[x + (y * 5)].color * 16 + block[x + (y * 5)].fpat
				);
				// The slight over-scale closes the small gaps that otherwise show between blocks.
				block_obj[y, x].transform.localScale = new Vector3(1.01f, 1.01f, 1); // 微妙にブロック間にスキマができるため
				int level = general1.save1.nowplay.block[x + (y * 5)].level;
				Transform build1 = block_obj[y, x].transform.Find("build");	// 建物
				build1.GetComponent<SpriteRenderer>().sprite = general1.sprite_buidings(
					general1.save1.nowplay.block[x + (y * 5)].level,
					general1.save1.nowplay.block[x + (y * 5)].lv1_pat,
					general1.save1.nowplay.pic
				);
				if(general1.save1.flg_small == 1){
					// buid_dy is read at level - 1, so every visible block needs a level of at
					// least 1. Row 1 holds the small-mode offsets and row 0 the full-size ones.
					build1.transform.localPosition = new Vector3( 0, general1.buid_dy[1, level - 1], build1.transform.localPosition.z );
					build1.transform.localScale = new Vector3( 0.5f, 0.5f, 1 );
				}else{
					build1.transform.localPosition = new Vector3( 0, general1.buid_dy[0, level - 1], build1.transform.localPosition.z );
					build1.transform.localScale = new Vector3( 1, 1, 1 );
				}
			}
		}
	}
	/// <summary>
	/// Dims every building except the one at the current cell, which stays fully opaque.
	/// </summary>
	public void block_disp_select_alpha(float alpha){
		// ブロックを表示する
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				Transform build1 = block_obj[y, x].transform.Find("build");	// 建物
				if( x != general1.save1.nowplay.current_mx || y != general1.save1.nowplay.current_my ){
					build1.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
				}else{
					build1.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
				}
			}
		}
	}
	
	//=== 指定したブロック or blockデータを初期化（消去） ===
	void reset_block_all(){
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				reset_block(x, y, false);
			}
		}
	}
	/// <summary>
	/// Clears both the saved cell and its scene state; the exist argument sets the cell's presence,
	/// and every shown caller passes false.
	/// </summary>
	void reset_block(int mx, int my, bool exist){
		int rn = mx + (my * 5);
		general1.save1.nowplay.block[rn].exist = exist;	// exist;
		general1.save1.nowplay.block[rn].color = 0;
		general1.save1.nowplay.block[rn].population = 0;
		general1.save1.nowplay.block[rn].population_sub = 0;
		general1.save1.nowplay.block[rn].level = 0;
		general1.save1.nowplay.block[rn].lv1_pat = 0;
		block[rn].fpat = 0;
		block[rn].speedy = 0;
		block[rn].down_y = 0;
		block[rn].down_mode = 0;
		block[rn].check1 = false;
	}
	
	//=== ブロックの繋がり判定 ===
	void block_form_check_all(){
		// ブロックの繋がり判定
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				block_form_check(x, y);
			}
		}
	}
	/// <summary>
	/// Builds the connection bits: 1 up, 2 right, 4 down, 8 left. Example: settled same-colour
	/// neighbours above and to the right give 3. Gold blocks get 0.
	/// </summary>
	void block_form_check(int mx, int my){
		int index = mx + (my * 5);
		if(general1.save1.nowplay.block[index].color == general1.BLOCK_COLOR_GOLD){
			block[index].fpat = 0;
			return;
		}
		int new_pat = 0;
		int color = general1.save1.nowplay.block[index].color;
		if( my >= 1
		 && general1.save1.nowplay.block[mx + ((my - 1) * 5)].exist == true ){
			// 落下モード以外を優先
			if(block[mx + (my * 5)].down_mode != 0){
				if( my != 1 && general1.save1.nowplay.block[index - 5].color == color && block[index - 5].down_mode != 0 ){
					new_pat |= 1;
				}
			}else{
				if( general1.save1.nowplay.block[index - 5].color == color && block[index - 5].down_y == 0 ){
					new_pat |= 1;
				}
			}
		}
		if( my <= 3
		 && general1.save1.nowplay.block[mx + ((my + 1) * 5)].exist == true ){
			if(block[index].down_mode != 0){	// 落下中の場合はしたのブロックが落下中の場合は繋がるが、位置だと繋がらない判定に切り替え
				if( my != 0 && general1.save1.nowplay.block[index + 5].color == color && block[index + 5].down_mode != 0){
					new_pat |= 4;
				}
			}else{
				if( general1.save1.nowplay.block[index + 5].color == color && block[index + 5].down_y == 0 ){
					new_pat |= 4;
				}
			}
		}
		if( mx >= 1 && general1.save1.nowplay.block[index - 1].exist == true ) {
			// Horizontal links need both blocks settled (mode 0) or both in free fall (mode 1), so
			// bouncing blocks, with mode 2 or more, do not link sideways.
			if( general1.save1.nowplay.block[index - 1].color == color && block[index - 1].down_mode == 0 && block[index].down_mode == 0 ){
				new_pat |= 8;	// 左向き
			}
			if( general1.save1.nowplay.block[index - 1].color == color && block[index - 1].down_mode == 1 && block[index].down_mode == 1 ){
				new_pat |= 8;	// 左向き
			}
		}
		if( mx <= 3 && general1.save1.nowplay.block[index + 1].exist == true ){
			if( general1.save1.nowplay.block[index + 1].color == color && block[index + 1].down_mode == 0 && block[index].down_mode == 0 ){
				new_pat |= 2;	// 右向き
			}
			if( general1.save1.nowplay.block[index + 1].color == color && block[index + 1].down_mode == 1 && block[index].down_mode == 1 ){
				new_pat |= 2;	// 右向き
			}
		}
		block[index].fpat = new_pat;
	}
	// 左右も軽く落下中か見る --- SEが二重になるため落下チェック → 繋がりの後にチェック
	void block_form_check_side_all(){
		for( int my = 0; my < 5; my++ ){
			for( int mx = 0; mx < 5; mx++ ){
				// Clears the right and left bits wherever the neighbour's fall mode differs, so a
				// moving block shows no side link to a still one.
				if(mx < 4 && block[mx + (my * 5)].down_mode != block[mx+1 + (my * 5)].down_mode){
					block[mx + (my * 5)].fpat &= ~2;
				}
				if(mx > 0 && block[mx + (my * 5)].down_mode != block[mx-1 + (my * 5)].down_mode){
					block[mx + (my * 5)].fpat &= ~8;
				}
			}
		}
	}
	
	//=== 画面表示（スコアなど） ===
	public void disp_ui(){
		text_score.text = string.Format("{0:N0}", general1.save1.nowplay.total_population);
		// The year label is the turn plus 2000; turn 15 shows 2015.
		text_year.text = string.Format("{0}", general1.save1.nowplay.turn + 2000);
		text_mayor.text = string.Format("{0}", general1.save1.nowplay.mayor_pow);
		btn_mayor.GetComponent<Image>().sprite = Resources.Load<Sprite>("img_play_common/m_ui_mayor_on");
	}

	//=== 背景なべて下書き ===
	void disp_back_under(){
		if(general1.save1.nowplay.pic == 0){	// とうきょうタワー
			field_under.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("img_pic1/pic_under_cover");	// 地面消す分
		}else{	// かみなりおじさん
			field_under.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("img_pic2/pic_under_cover");	// 地面消す分
		}
	}

	//=== 集められるブロックをハイライトする ===
	public void block_flash_effect(bool onoff){
		// 一度バーストさせる
		anim_cont1.delete_effect_type(efftype.block_flash);
		// Existing highlights are always removed first, so passing false only clears them.
		if(onoff == false){
			return;
		}

		// check1 marks cells already highlighted, while block[].check1 is the flood-fill scratch
		// flag for each group.
		bool[] check1 = new bool[25];
		// チェック済みを排除
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				check1[x + (y * 5)] = false;
			}
		}
		//===
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				// Only blocks below level 10 that already have a link are tested as group starts.
				if(general1.save1.nowplay.block[x + (y * 5)].level >= 10){
					continue;
				}
				if(block[x + (y * 5)].fpat == 0){
					continue;
				}
				if(check1[x + (y * 5)] == true){
					continue;
				}
				// 一時変数を初期化
				for( int yy = 0; yy < 5; yy++ ){
					for( int xx = 0; xx < 5; xx++ ){
						block[xx + (yy * 5)].check1 = false;
					}
				}
				general1.save1.nowplay.now_color = general1.save1.nowplay.block[x + (y * 5)].color;
				check_joint_one(x, y);
				// 近くの人口を足し合わせる
				int population1 = 0;
				for( int yy = 0; yy < 5; yy++ ){
					for( int xx = 0; xx < 5; xx++ ){
						if( block[xx + (yy * 5)].check1 == true ){
							population1 += general1.save1.nowplay.block[xx + (yy * 5)].population;
						}
					}
				}
				// ブロックレベルを仮決定
				int level = level_population(population1);
				// A group is highlighted only when its summed population converts to level 10 or
				// more. The pattern plus 80 is passed as the effect's variant.
				if(level >= 10){
					for( int yy = 0; yy < 5; yy++ ){
						for( int xx = 0; xx < 5; xx++ ){
							if( block[xx + (yy * 5)].check1 == true ){
								anim_cont1.effect_set(efftype.block_flash, general1.map_vector(xx, yy, -1), block[xx + (yy * 5)].fpat + 80);
								check1[xx + (yy * 5)] = true;
							}
						}
					}
				}
			}
		}
	}

	//=== 人口をレベルに変換 === ※全チェックするのでこのままで問題ない
	int level_population(int population1){
		// Returns the first i where level_limit[i] <= population < level_limit[i + 1], for example
		// 3 when the value lies between entries 3 and 4. Anything outside entries 0 through 40
		// returns 0, so level_limit needs at least 41 entries.
		for( int i = 0; i < 40; i++ ){
			if(population1 >= general1.level_limit[i] && population1 < general1.level_limit[i + 1]){
				return i;
			}
		}
		return 0;
	}

	//=== 下に空のブロックがあったら繋がる＆１つ落とす ===
	bool check_down_block_all(){
		bool ok_flg = false;
		// Scanning rows 3 to 0 bottom-up shifts a whole column down one row in a single call.
		// Example: with rows 0–2 filled and row 3 empty, rows 2, 1 and 0 each move down once and
		// row 0 gets a new block.
		for( int y = 3; y >= 0; y-- ){
			for( int x = 0; x < 5; x++ ){
				if(check_down_block(x, y)){
					ok_flg = true;
				}
			}
		}
		return ok_flg;
	}
	bool check_down_block(int mx, int my){
		// 4段目のブロック
		if(my == 4){
			return false;
		}
		// 自分自身に空きがある場合
		if(general1.save1.nowplay.block[mx + (my * 5)].exist == false){
			// 自分が一番上に居た場合はブロック適性
			if(my == 0){
				appear_new_block(mx, my);	// ブロック発生
			}
			return false;
		}
		//=== 以下、自分自身にブロックがある場合 ===
		int index1 = mx + (my * 5);
		int index2 = mx + ((my + 1) * 5);
		if(general1.save1.nowplay.block[index2].exist == false){
			// 下のブロックに移動
			general1.save1.nowplay.block[index2] = general1.save1.nowplay.block[index1];
			block[index2] = block[index1];
			block[index2].down_y = 128f;	// 適度に上に配置
			block[index2].down_mode = 1;
			// 自分自身の上書き
			reset_block(mx, my, false);	// reset block datas
			// 自分が一番上に居た場合はブロック適性
			if(my == 0){
				appear_new_block(mx, my);	// ブロック発生
			}
			return true;
		}
		return false;
	}
	//=== 落下つづけているブロックがあるか判定 ===
	bool exist_down_block(){
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				if(block[x + (y * 5)].down_mode != 0){
					return true;
				}
			}
		}
		return false;
	}
	
	//=== 上部にブロックを発生させる ===
	void appear_new_block(int mx, int my){
		// An occupied cell is left alone, so repeated calls never overwrite a block.
		if(general1.save1.nowplay.block[mx + (my * 5)].exist == true){
			return;
		}
		general1.save1.nowplay.block[mx + (my * 5)].exist = true;
		general1.save1.nowplay.block[mx + (my * 5)].lv1_pat = 0;
		block[mx + (my * 5)].fpat = 0;
		block[mx + (my * 5)].speedy = 0;
		block[mx + (my * 5)].down_y = 128f;	// 発生時は適度に上空遠くにする
		block[mx + (my * 5)].down_mode = 1;
		int color = 0;
		// Reaching YEAR_COLOR4 restarts the running colour totals as the fourth colour comes into
		// play.
		if(general1.save1.nowplay.turn == general1.YEAR_COLOR4){
			for( int i = 0; i < 4; i++ ){
				general1.save1.nowplay.block_color_total[i] = 0;
			}
		}
		if(general1.save1.nowplay.turn < general1.YEAR_COLOR4){
			// 奇数ターンはランダムを配置しない（合計最も少ない色のみ）
			if(general1.save1.nowplay.turn % 2 == 0){
				color = Random.Range(0, 3);	// 0 1 2
			}else{
				int min_color_total = general1.save1.nowplay.block_color_total[0];
				if(general1.save1.nowplay.block_color_total[1] < min_color_total){
					min_color_total = general1.save1.nowplay.block_color_total[1];
					color = 1;
				}
				if(general1.save1.nowplay.block_color_total[2] < min_color_total){
					min_color_total = general1.save1.nowplay.block_color_total[2];
					color = 2;
				}
			}
		}else if(general1.save1.nowplay.turn % 3 != 0){
			color = Random.Range(0, 4);	// 0 1 2 3
		}else{
			// 3で割り切れた場合はランダムを配置しない（合計最も少ない色のみ）
			int min_color_total = general1.save1.nowplay.block_color_total[0];
			if(general1.save1.nowplay.block_color_total[1] < min_color_total){
				min_color_total = general1.save1.nowplay.block_color_total[1];
				color = 1;
			}
			if(general1.save1.nowplay.block_color_total[2] < min_color_total){
				min_color_total = general1.save1.nowplay.block_color_total[2];
				color = 2;
			}
			if(general1.save1.nowplay.block_color_total[3] < min_color_total){
				min_color_total = general1.save1.nowplay.block_color_total[3];
				color = 3;
			}
		}
		general1.save1.nowplay.block[mx + (my * 5)].color = color;
		general1.save1.nowplay.block_color_total[color]++;
		// レベルを決定する
		int new_level_id = general1.save1.nowplay.turn / 50;	// ５０ターンごとに変化
		if(new_level_id > 15){
			new_level_id = 15;
		}
		int rnd1;
		if(general1.save1.nowplay.after_level < 11){
			rnd1 = general1.new_block_level_table[new_level_id, (general1.save1.nowplay.cnt_new_block % 16)];
			general1.save1.nowplay.block[mx + (my * 5)].level = rnd1;
			// A new block starts with exactly the minimum population of its level.
			general1.save1.nowplay.block[mx + (my * 5)].population = general1.level_limit[rnd1];
			general1.save1.nowplay.cnt_new_block += 1;
		}else{
			rnd1 = general1.new_block_level_table[15, (general1.save1.nowplay.cnt_new_block % 16)];
			general1.save1.nowplay.block[mx + (my * 5)].level = rnd1;
			general1.save1.nowplay.block[mx + (my * 5)].population = general1.level_limit[rnd1];
			general1.save1.nowplay.cnt_new_block += 1;
		}
		general1.pedia_open_level(rnd1);
		// レベル１のブロックの場合は表示パターンを決定する（同じにならないようにします）
		if(general1.save1.nowplay.block[mx + (my * 5)].level == 1){
			general1.save1.nowplay.block[mx + (my * 5)].lv1_pat = 0;
			// Up to 50 draws of 0–14. Values 0–2 are always accepted; 3–14 are accepted only if
			// challenge flag value − 3 is set. If no draw is accepted, the pattern stays 0.
			for( int i = 0; i < 50; i++ ){
				int rnd2 = Random.Range(0, 15);
				if(rnd2 <= 2){
					general1.save1.nowplay.block[mx + (my * 5)].lv1_pat = rnd2;
					break;
				}else if(general1.save1.flg_challenge[rnd2 - 3] > 0){
					general1.save1.nowplay.block[mx + (my * 5)].lv1_pat = rnd2;
					break;
				}
			}
		}
	}
}
