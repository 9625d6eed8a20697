/*
 * Drives the tutorial text shown under the board and counts blocks by level for that text and for
 * challenge flags. disp_message_routine runs at the end of each turn. It moves the saved message
 * index through its stages and schedules disp_message by name half a second later, which passes
 * both language rows of mesdata for that index to general1.string_localize. challenge_open sets
 * saved flags from block counts; appear_new_block reads those flags when choosing level-1
 * patterns.
 */
using UnityEngine;
using UnityEngine.UI;

//=== ブロック ===== 以下はプレイシーンのみで使うので他に保存しない ===== 2016/7/3
public partial class play_cont : MonoBehaviour {

	//=== ガイドメッセージ ===
	public void disp_message_routine()
	{
		switch(general1.save1.nowplay.message)
		{
		// Stage 0 clears the text and shows message 1 after the delay.
		case 0:
			mscnt = 0;
			text_message.text = null;
			general1.save1.nowplay.message++;
			Invoke("disp_message", 0.5f);
			break;
		case 1:
			// Message 1 stays for three more turns before message 2 is shown.
			mscnt++;
			if(mscnt >= 3){
				mscnt = 0;
				general1.save1.nowplay.message++;
				text_message.text = null;
				Invoke("disp_message", 0.5f);
			}
			break;
		case 2:
			mscnt++;
			if(mscnt == 3){
				mscnt = 0;
				general1.save1.nowplay.message++;
				text_message.text = null;
				Invoke("disp_message", 0.5f);
			}
			break;
		case 3:
			// Message 3 waits until some block is exactly level 10.
			if(alot_block(10) > 0){
			// レベル１０以上が出来た
				general1.save1.nowplay.message++;
				text_message.text = null;
				Invoke("disp_message", 0.5f);
			}
			break;
		case 4:
			general1.save1.nowplay.message++;
			text_message.text = null;
				Invoke("disp_message", 0.5f);
			break;
		case 5:
			// Message 5 waits for at least two level-10 blocks at once.
			if(alot_block(10) >= 2){
			// レベル１０が２つ以上出来た
				general1.save1.nowplay.message++;
				text_message.text = null;
				Invoke("disp_message", 0.5f);
			}
			break;
		// Messages 6, 7 and 8 advance one per turn, ending at index 9, which is a blank entry.
		case 6:
		case 7:
		case 8:
			general1.save1.nowplay.message++;
			text_message.text = null;
			Invoke("disp_message", 0.5f);
			break;
		default:
			// ゲームオーバーなら固定メッセージを表示
			if(check_joint_alot() != 0){
				text_message.text = null;
			}
			break;
		}
		// ゲームオーバー
		if(check_joint_alot() == 0){
			general1.save1.nowplay.message = 10;
			Invoke("disp_message", 0.5f);
		}
	}


	void disp_message()
	{
		// The index must stay within mesdata's 11 entries, 0 through 10.
		text_message.text = general1.string_localize(mesdata[0, general1.save1.nowplay.message], mesdata[1, general1.save1.nowplay.message]);
	}
	public void disp_message_off(){
		text_message.text = null;
	}



	//=== 指定レベルのブロックの数を算出 ===
	int alot_block(int lv){
		int cnt = 0;
		for(int ny = 0; ny < 5; ny++){
			for(int mx = 0; mx < 5; mx++){
				if(general1.save1.nowplay.block[mx + (ny * 5)].level == lv){
					cnt++;
				}
			}
		}
		return cnt;
	}

	//=== 無限ビルよりも上のブロックの数を算出 ===
	int alot_golden_block(){
		int cnt = 0;
		for(int ny = 0; ny < 5; ny++){
			for(int mx = 0; mx < 5; mx++){
				if(general1.save1.nowplay.block[mx + (ny * 5)].level >= 11){
					cnt++;
				}
			}
		}
		return cnt;
	}

	//=== レベル25以上のブロックの数を算出（チャレンジ条件用） ===
	int alot_block_level25_more(){
		int cnt = 0;
		for(int ny = 0; ny < 5; ny++){
			for(int mx = 0; mx < 5; mx++){
				if(general1.save1.nowplay.block[mx + (ny * 5)].level >= 25){
					cnt++;
				}
			}
		}
		return cnt;
	}

//---
	//=== チャレンジ判定 ===
	public void challenge_open(){
		// ぴったりの数の場合オープン
		int lv = alot_block(12);	// ハワイの虹
		// Each flag is only set here, never cleared, once its level count is reached. Levels 12
		// and 13 each feed more than one flag at different counts.
		if(lv >= 2){
			general1.save1.flg_challenge[0] = 1;
		}
		lv = alot_block(13);	// フジヤマ
		if(lv >= 2){
			general1.save1.flg_challenge[1] = 1;
		}
		lv = alot_block(15);	// エバレスト
		if(lv >= 2){
			general1.save1.flg_challenge[2] = 1;
		}
		lv = alot_block(11);	// ポートタワー
		if(lv >= 6){
			general1.save1.flg_challenge[3] = 1;
		}
		lv = alot_block(12);	// 虹６つ
		if(lv >= 4){
			general1.save1.flg_challenge[4] = 1;
		}
		lv = alot_block(13);	// 富士山
		if(lv >= 4){
			general1.save1.flg_challenge[5] = 1;
		}
		lv = alot_block(19);	// ドーム
		if(lv >= 2){
			general1.save1.flg_challenge[6] = 1;
		}
		lv = alot_block(17);	// 汽車
		if(lv >= 3){
			general1.save1.flg_challenge[7] = 1;
		}
		lv = alot_block(12);	// ハワイの虹
		if(lv >= 8){
			general1.save1.flg_challenge[8] = 1;
		}
		// 無限ビル以上
		lv = alot_golden_block();
		if(lv >= 15){
			general1.save1.flg_challenge[9] = 1;
		}
		// ターン数
		if(general1.save1.nowplay.turn >= 800){
			general1.save1.flg_challenge[10] = 1;
		}
		// レベル25
		lv = alot_block_level25_more();
		if(lv > 0){
			general1.save1.flg_challenge[11] = 1;
		}
	}
}
