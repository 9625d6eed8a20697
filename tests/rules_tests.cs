// The rules the game rests on, related cases grouped.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static game;

public class rules_tests {
	[Fact]
	public void level_follows_population_and_level10_keeps_the_rest_in_population_sub(){
		// block[20] is cell (0, 4). Its level-8 block, forced to population 255, gathers with
		// level 9 into 511 and stays at level 9, so the level follows the summed population.
		resume(s => s.nowplay.block[20].population = 255, (0, 4, 3, 8), (1, 4, 3, 9));
		run("tap 1 4", "frames 200");
		Assert.Equal(9, cell(1, 4).level);
		Assert.Equal(511, cell(1, 4).population);

		resume(null, (0, 4, 3, 9), (1, 4, 3, 9), (2, 4, 3, 9));
		run("tap 1 4", "frames 200");
		Assert.Equal(10, cell(1, 4).level);
		Assert.Equal(4, cell(1, 4).color);
		// Three level-9 blocks sum to 768, which makes level 10 in colour 4 with 512 in population
		// and 256 in population_sub.
		Assert.Equal(512, cell(1, 4).population);
		Assert.Equal(256, cell(1, 4).population_sub);
		// The total is the 768 plus 1 for each of the 24 other cells.
		Assert.Equal(768 + 24, now.total_population);
	}

	[Fact]
	public void one_joined_pair_is_not_stuck_but_gold_blocks_never_join(){
		resume(s => s.nowplay.mayor_pow = 0, (0, 4, 3, 1), (1, 4, 3, 1));
		Assert.Equal(main_mode.play, main.mode);
		Assert.Equal(pmode.PMODE_PLAY, play.playmode);

		resume(s => s.nowplay.mayor_pow = 0, (0, 4, 5, 11), (1, 4, 5, 11));
		// Level-11 gold blocks (colour 5) do not count as a join, so the purchase offer still
		// appears.
		Assert.Equal(main_mode.dialog_purchase, main.mode);
	}

	[Fact]
	public void total_population_is_capped(){
		resume(null, (0, 0, 5, 33));
		// A level-33 block pushes the total past SCORE_LIMIT, so the total and its text stay at
		// the limit.
		Assert.Equal(g.SCORE_LIMIT, now.total_population);
		Assert.Equal(g.SCORE_LIMIT.ToString("N0"), text("text_score"));
	}

	[Fact]
	public void ranking_keeps_the_highest_thirty_in_order(){
		System.Action<save_data> full = s => {
			s.nowplay.mayor_pow = 0;
			for(int i = 0; i < 30; i++){
				s.rank[i].turn = 1;
				s.rank[i].population = 3000 - i * 100;
			}
		};
		resume(full);
		run("click push_dialog_no", "frames 5");
		// The base board totals 25, below the lowest entry of 100, so nowrank is 30, past the end.
		Assert.Equal(30, g.nowrank);
		Assert.Equal(100, g.save1.rank[29].population);

		resume(full, (0, 0, 4, 10));
		run("click push_dialog_no", "frames 5");
		// Here the total is 512 + 24 = 536, between 600 at index 24 and 500 at index 25. It goes
		// in at 25, 500 moves to 26, and 100 drops off, leaving 200 last.
		Assert.Equal(25, g.nowrank);
		Assert.Equal(512 + 24, g.save1.rank[25].population);
		Assert.Equal(500, g.save1.rank[26].population);
		Assert.Equal(200, g.save1.rank[29].population);
	}

	[Fact]
	public void a_new_level_in_the_picture_book_is_announced_only_the_first_time(){
		resume(null, (0, 4, 4, 10), (1, 4, 4, 10));
		run("tap 1 4", "frames 5", "click push_dialog_yes", "frames 30");
		Assert.Equal(1, find("script_cont").GetComponent<anim_cont>().count_effect_type(efftype.new1));
		Assert.True(g.save1.level_open_pic1[11]);

		resume(s => s.level_open_pic1[11] = true, (0, 4, 4, 10), (1, 4, 4, 10));
		run("tap 1 4", "frames 5", "click push_dialog_yes", "frames 30");
		// Level 11 is already opened here, so no new1 effect plays.
		Assert.Equal(0, find("script_cont").GetComponent<anim_cont>().count_effect_type(efftype.new1));
	}

	[Fact]
	public void a_character_unlocks_at_its_video_count(){
		resume(null);
		run("click open_main_menu", "frames 30", "click open_cha_menu", "frames 20", "click btn_admovie 1", "frames 60");
		Assert.Equal("1/2", find("text_ad", 1).GetComponent<Text>().text);
		run("click btn_admovie 1", "frames 60");
		// After the second video, character 1's counter text is cleared and flying is enabled.
		Assert.Null(find("text_ad", 1).GetComponent<Text>().text);
		Assert.True(g.enable_character_flying(1));
	}

	[Fact]
	public void challenges_open_at_their_thresholds(){
		resume(s => { s.nowplay.mayor_pow = 0; s.nowplay.turn = 800; }, (0, 0, 5, 12), (2, 0, 5, 12));
		run("click push_dialog_no", "frames 5");
		Assert.Equal(1, g.save1.flg_challenge[0]);
		Assert.Equal(0, g.save1.flg_challenge[4]);
		Assert.Equal(1, g.save1.flg_challenge[10]);
		Assert.Equal(0, g.save1.flg_challenge[11]);
	}

	[Fact]
	public void no_interstitial_after_ads_are_removed(){
		resume(s => s.flg_remove_ads = true);
		for(int i = 0; i < 3; i++){
			run("click open_main_menu", "frames 30", "click open_credit_menu", "frames 20", "click close_menu", "frames 30");
		}
		Assert.DoesNotContain("interstitial ad shown", output);
	}

	[Fact]
	public void purchase_button_is_disabled_at_94_marks(){
		resume(s => s.nowplay.mayor_pow = 94);
		run("click btn_mayor", "frames 20", "click btn_iap");
		// Past this mark count the purchase button cannot be clicked, and the marks stay at 94.
		Assert.Contains("no button to click: btn_iap", output);
		Assert.Equal(94, now.mayor_pow);
	}

	[Fact]
	public void deleting_can_be_declined(){
		resume(null, (2, 4, 3, 5));
		run("tap 2 4", "frames 5", "click push_dialog_no", "frames 5");
		Assert.Equal(main_mode.play, main.mode);
		Assert.Equal(5, cell(2, 4).level);
		Assert.Equal(3, now.mayor_pow);
		// Declining also returns every building to full alpha.
		Assert.All(engine.objects.Where(o => o.name == "build"), b => Assert.Equal(1, b.GetComponent<SpriteRenderer>().color.a));
	}

	[Fact]
	public void new_blocks_balance_the_colours(){
		resume(s => s.nowplay.block_color_total = new[] { 5, 0, 5, 0 }, (0, 4, 3, 1), (1, 4, 3, 1));
		run("tap 1 4", "frames 200");
		// With counts 5, 0, 5, 0, the new block at (0, 0) takes colour 1, one of the colours at
		// zero.
		Assert.Equal(1, cell(0, 0).color);

		resume(s => { s.nowplay.turn = 101; s.nowplay.block_color_total = new[] { 5, 5, 5, 0 }; }, (0, 4, 2, 1), (1, 4, 2, 1));
		run("tap 1 4", "frames 200");
		// At turn 101 with counts 5, 5, 5, 0, the new block takes colour 3, the only colour at
		// zero.
		Assert.Equal(3, cell(0, 0).color);
	}
}
