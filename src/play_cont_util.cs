/*
 * Holds the board rules behind a touch: converting the touched cell into the current position,
 * flood-filling same-colour neighbours, merging a group into one block with a new population and
 * target level, and counting remaining same-colour pairs. It also handles turn counting with its
 * 100-turn mayor bonus, per-turn flying effects chosen from a 100-entry table, and the rewards for
 * reaching a new level. The scratch flag block[].check1 is shared by every flood fill, so each
 * shown caller clears it before calling check_joint_one.
 */
using UnityEngine;
using UnityEngine.UI;

//=== ブロック ===== 以下はプレイシーンのみで使うので他に保存しない ===== 2016/7/3
public partial class play_cont : MonoBehaviour {
	//=== 画面内のどこかを押したか判定 ===
	bool judge_touch_is_in_field(){
		if( touch1.mx >= 0 && touch1.mx < 5 && touch1.my >= 0 && touch1.my < 5 ){
			return true;
		}
		return false;
	}

	//=== touch_data（スクリーン値）をcurrent（ブロック値に変換）へ代入 ===
	void touch_data_to_current(){
		// now_color must be set first, because check_joint_one compares against it rather than
		// against the start cell.
		general1.save1.nowplay.now_color = general1.save1.nowplay.block[touch1.mx + (touch1.my * 5)].color;
		general1.save1.nowplay.current_mx = touch1.mx;
		general1.save1.nowplay.current_my = touch1.my;
	}
	
	//=== ブロック集め＆消去できるかを判定 ===
	int judge_collect_ok(){
		// チェック済みを排除
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				block[x + (y * 5)].check1 = false;
			}
		}
		// 一時変数を初期化
		int mx = general1.save1.nowplay.current_mx;
		int my = general1.save1.nowplay.current_my;

		// ブロックの繋がりをチェックする
		check_joint_one(mx, my);
		// 選択したブロックを外す
		block[mx + (my * 5)].check1 = false;

		bool check_flg = false;
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				if( block[x + (y * 5)].check1 == true ){
					check_flg = true;
				}
			}
		}
		// 有効なブロックがなかった
		if(check_flg == false){
			return 0;
		}
		// レベルの値を戻す
		return general1.save1.nowplay.block[mx + (my * 5)].level;
	}
	
	//=== ブロック集め ===
	bool collect_joint_same_color(){
		int mx = general1.save1.nowplay.current_mx;
		int my = general1.save1.nowplay.current_my;
		// チェック済みを初期化
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				block[x + (y * 5)].check1 = false;
			}
		}
		// 合計人口の一時算出用
		int total_population = general1.save1.nowplay.block[mx + (my * 5)].population;
		int total_population_sub = general1.save1.nowplay.block[mx + (my * 5)].population_sub;
		// ブロックの繋がりをチェックする
		check_joint_one(mx, my);
		// 選択したブロックを外す
		block[mx + (my * 5)].check1 = false;
		// 現在のレベルを算出する
		general1.save1.nowplay.before_level = general1.save1.nowplay.block[mx + (my * 5)].level;

		bool ok_flg = false;
		for( int y = 0; y < 5; y++ ){
			for( int x = 0; x < 5; x++ ){
				if( block[x + (y * 5)].check1 == true ){
					// before_level becomes the highest level in the whole group, including the
					// touched block.
					if(general1.save1.nowplay.before_level < general1.save1.nowplay.block[x + (y * 5)].level){
						general1.save1.nowplay.before_level = general1.save1.nowplay.block[x + (y * 5)].level;
					}
					total_population 		+= general1.save1.nowplay.block[x + (y * 5)].population;	// 人口を足していく
					total_population_sub 	+= general1.save1.nowplay.block[x + (y * 5)].population_sub;	// 人口を足していく
					// 繋がりを検知 effはフレームごとに表示で対応でなくアニメーションでストックしてバーストさせる方向に
					anim_cont1.move_block_effect(x, y, mx, my, general1.save1.nowplay.now_color * 16 + block[x + (y * 5)].fpat);
					// ブロックを要素ごと取り除く
					reset_block(x, y, false);
					ok_flg = true;
				}
			}
		}
		// 該当がなかった場合は戻る
		if(ok_flg == false){
			return false;
		}
		// レベルを決定する
		if(general1.save1.nowplay.before_level < 10 && level_population(total_population) >= 10){
			general1.save1.nowplay.block[mx + (my * 5)].population_sub = total_population - general1.level_limit[10];
			general1.save1.nowplay.block[mx + (my * 5)].population     = general1.level_limit[10];
			general1.save1.nowplay.after_level = 10;
		}else{
			general1.save1.nowplay.block[mx + (my * 5)].population = total_population;
			general1.save1.nowplay.block[mx + (my * 5)].population_sub = total_population_sub;
			general1.save1.nowplay.after_level = level_population(total_population);
			// Higher merges keep the full total, and their target level is capped at 33.
			if(general1.save1.nowplay.after_level > 33){
				general1.save1.nowplay.after_level = 33;
			}
		}
		return true;
	}

	//=== ブロックの繋がりをチェック ===
	void check_joint_one(int mx, int my){
		int color = general1.save1.nowplay.now_color;
		// Gold colour stops the fill immediately, so gold blocks never form groups.
		if(color == general1.BLOCK_COLOR_GOLD){
			return;
		}

		int pos_p = mx + (my * 5);
		// Each cell is marked before recursing, so no cell is visited twice and recursion depth
		// stays within 25.
		block[pos_p].check1 = true;	// チェック済みにする
		if( mx > 0 && block[pos_p - 1].check1 == false && general1.save1.nowplay.block[pos_p - 1].color == color ){
			block[pos_p - 1].check1 = true;	// チェック済みにする
			check_joint_one(mx - 1, my);
		}
		if( mx < 4 && block[pos_p + 1].check1 == false && general1.save1.nowplay.block[pos_p + 1].color == color ){
			block[pos_p + 1].check1 = true;	// チェック済みにする
			check_joint_one(mx + 1, my);
		}
		if( my > 0 && block[pos_p - 5].check1 == false && general1.save1.nowplay.block[pos_p - 5].color == color ){
			block[pos_p - 5].check1 = true;	// チェック済みにする
			check_joint_one(mx, my - 1);
		}
		if( my < 4 && block[pos_p + 5].check1 == false && general1.save1.nowplay.block[pos_p + 5].color == color ){
			block[pos_p + 5].check1 = true;	// チェック済みにする
			check_joint_one(mx, my + 1);
		}
	}

	//=== いっぱいつながっているかチェック ===
	int check_joint_alot(){
		int joint_alot = 0;
		for( int j = 0; j < 5; j++ ){
			for( int i = 0; i < 5; i++ ){
				int pos_p = i + (j * 5);
				// Gold blocks are skipped as starting cells, and a gold cell never matches a
				// differently coloured one.
				if(general1.save1.nowplay.block[pos_p].color == general1.BLOCK_COLOR_GOLD){
					continue;
				}
				if( i > 0 && general1.save1.nowplay.block[pos_p].color == general1.save1.nowplay.block[pos_p - 1].color ){
					joint_alot++;
				}
				if( i < 4 && general1.save1.nowplay.block[pos_p].color == general1.save1.nowplay.block[pos_p + 1].color ){
					joint_alot++;
				}
				if( j > 0 && general1.save1.nowplay.block[pos_p].color == general1.save1.nowplay.block[pos_p - 5].color ){
					joint_alot++;
				}
				if( j < 4 && general1.save1.nowplay.block[pos_p].color == general1.save1.nowplay.block[pos_p + 5].color ){
					joint_alot++;
				}
			}
		}
		// Each matching neighbour pair is counted from both sides, so halving gives the pair
		// count. Example: one adjacent pair only gives 2 / 2 = 1.
		return joint_alot / 2;
	}

	//=== フライングエフェクト発射 ===
	void set_flying_effect(){
		int[] chk_effect = {
			1, 0, 0, 0, 0, 2, 6, 3, 5, 0, 1, 0, 4, 0, 0, 2, 0, 3, 0, 0, 1, 0, 0, 5, 7, 2, 8, 0, 0, 0, 1, 0, 3, 0, 0, 2, 0, 4, 5, 0, 1, 0, 3, 0, 6, 2, 5, 0, 0, 0,
			1, 0, 0, 0, 0, 2, 6, 3, 5, 0, 1, 0, 4, 0, 8, 2, 0, 3, 0, 0, 1, 0, 0, 5, 0, 2, 1, 2, 3, 4, 0, 7, 0, 8, 0, 2, 0, 2, 5, 0, 1, 0, 3, 0, 6, 2, 5, 0, 0, 0
		};
		// The entry for the current turn modulo 100 selects one effect: 1–4 a bird type, 5–8
		// another flying effect, and 0 nothing. Each is shown only if enable_character_flying
		// allows the matching index, value minus 1.
		if(chk_effect[general1.save1.nowplay.turn % 100] == 1){
			if(general1.enable_character_flying(0)){
				anim_cont1.bird_effect(0);	// 鳥発生
			}
		}
		if(chk_effect[general1.save1.nowplay.turn % 100] == 2){
			if(general1.enable_character_flying(1)){
				anim_cont1.bird_effect(1);	// 鳥発生
			}
		}
		if(chk_effect[general1.save1.nowplay.turn % 100] == 3){
			if(general1.enable_character_flying(2)){
				anim_cont1.bird_effect(2);	// 鳥発生
			}
		}
		if(chk_effect[general1.save1.nowplay.turn % 100] == 4){
			if(general1.enable_character_flying(3)){
				anim_cont1.bird_effect(3);	// 鳥発生
			}
		}
		if(chk_effect[general1.save1.nowplay.turn % 100] == 5){
			if(general1.enable_character_flying(4)){
				anim_cont1.effect_set(efftype.heri, 0);	// たつ発生
			}
		}
		if(chk_effect[general1.save1.nowplay.turn % 100] == 6){
			if(general1.enable_character_flying(5)){
				anim_cont1.effect_set(efftype.jet, 0);	// ジェット発生
			}
		}
		if(chk_effect[general1.save1.nowplay.turn % 100] == 7){
			if(general1.enable_character_flying(6)){
				anim_cont1.effect_set(efftype.rainbow, 0);	// 虹発生
			}
		}
		if(chk_effect[general1.save1.nowplay.turn % 100] == 8){
			if(general1.enable_character_flying(7)){
				anim_cont1.effect_set(efftype.airship, 0);	// 小飛行船発生
			}
		}
	}
	
	//=== 市長購入ボーナスを確認 ===
	void check_years_bonus(){
		// Called from add_turn after the increment, so reaching turn 100, 200 and so on grants one
		// mayor power unless already at MAYER_MAX.
		if(general1.save1.nowplay.turn < 100){
			return;
		}
		// 100ターン毎にボーナス
		if(general1.save1.nowplay.turn % 100 == 0){
			if(general1.save1.nowplay.mayor_pow >= general1.MAYER_MAX){
				return;	// 市長最大時は表示しない
			}
			general1.save1.nowplay.mayor_pow++;	// 市長の指を進呈
			disp_ui();
		}
	}

	//=== 年数エフェクト ===
	void effect_years_bonus(){
		if(general1.save1.nowplay.turn < 100){
			return;
		}
		// Shows the bonus effect at the same turn values where check_years_bonus granted power.
		if(general1.save1.nowplay.turn % 100 == 0){	// 次のターンにすでに反映されている
			// 今ターンが100の倍数の場合
			anim_cont1.effect_set(efftype.bonus, 0);	// +Bonus発生
		}
	}
	
	//=== ターンを加算 ===
	public void add_turn(){	// プレイ寄り
		general1.save1.nowplay.turn++;
		disp_ui();
		// ここで年数ボーナス
		check_years_bonus();
	}
	
	//=== 建物のレベルアップ ===
	void levelup_building(){
		int mx = general1.save1.nowplay.current_mx;
		int my = general1.save1.nowplay.current_my;
		int after_level = general1.save1.nowplay.after_level;
		// 図鑑オープン
		bool new1 = general1.pedia_open_level(general1.save1.nowplay.after_level);
		if(new1){
			// new発生
			anim_cont1.effect_set(efftype.new1, new Vector3(mx * 128 + 28, -my * 128 - 20, -21 - my), 0);
		}
		// パーティクル
		if(after_level == 10){
			anim_cont1.particle_effect3(mx, my);
		}
		if(after_level >= 11){
			anim_cont1.particle_effect2(mx, my);
		}
		// メダル処理
		switch(after_level){
			case 11:case 13:case 14:case 15:case 16:
				anim_cont1.medal_effect(after_level, 0);
				sound_cont1.PlaySound(sound_cont.SE_FAN1);	// トライ成功
				break;
			case 12:
				anim_cont1.medal_effect(after_level, 0);
				sound_cont1.PlaySound(sound_cont.SE_FAN4);	// オラル富士
				break;
			case 17:case 18:		//--- 市長進呈系レベルアップ ---無限ポートタワー
				anim_cont1.medal_effect(after_level, 1);
				general1.save1.nowplay.mayor_pow += 1;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 19:			//--- 無限ブリッジ
				anim_cont1.medal_effect(after_level, 1);
				general1.save1.nowplay.mayor_pow += 1;
				if(general1.save1.nowplay.pic == 0){
					sound_cont1.PlaySound(sound_cont.SE_RUSSIA);	// 花火
				}else{
					sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				}
				break;
			case 20:			//--- 無限シップ
				anim_cont1.medal_effect(after_level, 2);
				general1.save1.nowplay.mayor_pow += 2;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 21:			//--- 無限ワークビル
				anim_cont1.medal_effect(after_level, 3);
				general1.save1.nowplay.mayor_pow += 3;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 22:			//--- 無限ピラ
				anim_cont1.medal_effect(after_level, 4);
				general1.save1.nowplay.mayor_pow += 4;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 23:			//--- 無限スタム
				anim_cont1.medal_effect(after_level, 5);
				general1.save1.nowplay.mayor_pow += 5;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 24:			//--- 無限ロード
				anim_cont1.medal_effect(after_level, 6);
				general1.save1.nowplay.mayor_pow += 6;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 25:			//--- 無限ドーム
				anim_cont1.medal_effect(after_level, 7);
				general1.save1.nowplay.mayor_pow += 7;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 26:			//--- 無限スクエア
				anim_cont1.medal_effect(after_level, 8);
				general1.save1.nowplay.mayor_pow += 8;
				sound_cont1.PlaySound(sound_cont.SE_FAN2);	// チャリィーン心固の音
				break;
			case 27:case 28:case 29:case 30:case 31:case 32:case 33:case 34:case 35:case 36:
				//--- 市長進呈系レベルアップ ---無限ビル
				anim_cont1.medal_effect(after_level, 9);
				general1.save1.nowplay.mayor_pow += 9;
				sound_cont1.PlaySound(sound_cont.SE_FAN3);	// キークリック音
				break;
		}
		// Mayor power is capped at MAYER_MAX after the reward.
		if(general1.save1.nowplay.mayor_pow >= general1.MAYER_MAX){
			general1.save1.nowplay.mayor_pow = general1.MAYER_MAX;
		}
		disp_ui();
	}
}
