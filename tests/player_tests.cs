// One short test for each thing the player does, played through the start program's commands.
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static game;

/// <summary>
/// Each test starts from a fresh engine and data folder, then checks the live objects, the saved
/// file or the captured console output.
/// </summary>
public class player_tests {
	[Fact]
	public void start_shows_howto_first_then_picture_select(){
		fresh();
		// After 100 frames the title is still up. Forty more bring up the how-to with its close
		// button hidden, so the test pages forward twice before closing.
		run("frames 100");
		Assert.Equal(main_mode.title, main.mode);
		run("frames 40");
		Assert.False(find("btn_close").activeSelf);
		run("click btn_next", "frames 5", "click btn_next", "frames 5", "click btn_close", "frames 30");
		Assert.Equal(main_mode.select, main.mode);
		Assert.Equal(1, g.save1.flg_howto_first);
	}

	[Fact]
	public void picking_a_picture_fills_the_board_and_starts_bgm(){
		fresh();
		g.save1.flg_howto_first = 1;
		// The second picture button gives pic 1, since pictures count from zero.
		run("frames 150", "click btn_pic2", "frames 150");
		Assert.Equal(pmode.PMODE_PLAY, play.playmode);
		Assert.Equal(1, now.pic);
		Assert.Equal("3", text("text_mayor"));
		Assert.All(now.block, b => Assert.True(b.exist && b.level >= 1));
		Assert.Contains(find("script_cont").GetComponents<AudioSource>(), a => a.loop && a.isPlaying && a.clip.name == "sound/bgm01");
	}

	[Fact]
	public void tapping_a_group_gathers_it_into_the_tapped_cell(){
		// Colour 3 never occurs on resume's base board, whose colours (x + 2y) % 3 run only from 0
		// to 2, so these two level-2 cells form the only group.
		resume(null, (0, 4, 3, 2), (1, 4, 3, 2));
		run("tap 1 4", "frames 200");
		// The gathered block is level 3 with population 4. The turn goes from 10 to 11, shown as
		// year 2011, and the emptied cell is refilled.
		Assert.Equal(3, cell(1, 4).level);
		Assert.Equal(4, cell(1, 4).population);
		Assert.Equal(11, now.turn);
		Assert.Equal("2011", text("text_year"));
		Assert.Equal(1, now.message);
		Assert.StartsWith("When you touch", text("text_message"));
		Assert.All(now.block, b => Assert.True(b.exist));
		Assert.Equal(pmode.PMODE_PLAY, play.playmode);
	}

	[Fact]
	public void level10_blocks_ask_then_gather_into_gold(){
		resume(null, (0, 4, 4, 10), (1, 4, 4, 10));
		// Colour 4 is absent from the base board too. Gathering level-10 blocks asks first: no
		// leaves both at level 10, and yes makes one level-11 block in colour 5.
		run("tap 1 4", "frames 5");
		Assert.Equal(main_mode.dialog_level10, main.mode);
		run("click push_dialog_no", "frames 5");
		Assert.Equal(main_mode.play, main.mode);
		Assert.Equal(10, cell(0, 4).level);
		run("tap 1 4", "frames 5", "click push_dialog_yes", "frames 200");
		Assert.Equal(11, cell(1, 4).level);
		Assert.Equal(5, cell(1, 4).color);
	}

	[Fact]
	public void a_lone_block_is_deleted_with_a_mayor_mark(){
		// This colour-3 cell has no same-coloured neighbour, so tapping it offers deletion; yes
		// spends one mark (3 to 2) and one turn.
		resume(null, (2, 4, 3, 5));
		run("tap 2 4", "frames 5");
		Assert.Equal(main_mode.dialog_delete, main.mode);
		run("click push_dialog_yes", "frames 200");
		Assert.Equal(2, now.mayor_pow);
		Assert.Equal(11, now.turn);
		Assert.NotEqual(5, cell(2, 4).level);
		Assert.True(cell(2, 4).exist);
	}

	[Fact]
	public void stuck_without_marks_offers_purchase_then_game_over(){
		// With no marks and no joinable neighbours, the purchase offer appears as soon as the game
		// resumes. Leaving the shop without buying ends the game.
		resume(s => s.nowplay.mayor_pow = 0);
		Assert.Equal(main_mode.dialog_purchase, main.mode);
		run("click push_dialog_yes", "frames 30");
		Assert.Equal(main_mode.iap, main.mode);
		run("click close_menu", "frames 30");
		Assert.Equal(main_mode.gameover, main.mode);
	}

	[Fact]
	public void game_over_ranks_the_city_and_returns_to_select(){
		resume(s => s.nowplay.mayor_pow = 0, (0, 0, 4, 10));
		run("click push_dialog_no", "frames 130");
		// The level-10 block earns a medal, at full alpha after 130 frames of game over; clicking
		// the medal hides it.
		Assert.Equal(1, find("btn_medal").GetComponent<Image>().color.a);
		run("click btn_medal");
		Assert.Equal(0, find("btn_medal").GetComponent<Image>().color.a);
		run("click btn_gameover", "frames 30");
		Assert.Equal(main_mode.rank_after_gameover, main.mode);
		// Rank 0 is first place. The saved file already holds the entry's medal and turn, and the
		// saved game's turn is -1.
		Assert.Equal(0, g.nowrank);
		Assert.True(find("mark_new").activeSelf);
		Assert.Equal(1, saved().rank[0].medal);
		Assert.Equal(10, saved().rank[0].turn);
		Assert.Equal(-1, saved().nowplay.turn);
		run("click close_menu", "frames 30");
		Assert.Equal(main_mode.select, main.mode);
	}

	[Fact]
	public void a_saved_game_resumes_its_board(){
		new_game();
		// The pause command sends OnApplicationPause, which writes the save. Restart keeps the
		// same data folder, so the new engine resumes this board and turn.
		run("tap 0 0", "frames 200", "pause");
		int[] levels = now.block.Select(b => b.level).ToArray();
		int turn = now.turn;
		restart();
		run("frames 140");
		Assert.Equal(pmode.PMODE_PLAY, play.playmode);
		Assert.Equal(turn, now.turn);
		Assert.Equal(levels, now.block.Select(b => b.level).ToArray());
	}

	[Fact]
	public void main_menu_restart_asks_and_starts_over(){
		resume(null);
		run("click open_main_menu", "frames 30", "click push_review");
		Assert.Equal(main_mode.mainmenu, main.mode);
		Assert.Contains("OpenURL: https://", output);
		// The review button writes an https OpenURL line and leaves the menu open. A confirmed
		// restart returns to picture select at turn 0.
		run("click push_restart", "frames 30", "click push_dialog_yes", "frames 5");
		Assert.Equal(main_mode.select, main.mode);
		Assert.Equal(0, now.turn);
	}

	[Fact]
	public void howto_pages_through_three_pages(){
		resume(null);
		run("click open_main_menu", "frames 30", "click open_howto_menu", "frames 20", "click btn_next", "frames 5");
		Assert.Equal("2/3", text("page_text"));
		run("click btn_prev", "frames 5");
		Assert.Equal("1/3", text("page_text"));
		run("click btn_close", "frames 30");
		Assert.Equal(main_mode.play, main.mode);
	}

	[Fact]
	public void sound_settings_cycle_and_are_saved(){
		resume(null);
		run("click open_main_menu", "frames 30", "click open_sound_menu", "frames 20");
		// From its starting level, four presses of the SE button leave volume_se at 3. One BGM
		// press plays bgm02, which is bgm_number 1, at volume 0.4.
		for(int i = 0; i < 4; i++){
			run("click btn_se");
		}
		run("click btn_bgm", "click push_select");
		Assert.Equal(3, g.save1.volume_se);
		Assert.Equal("♫ BGM 2 / By Nash Music Library", text("txt_bgm").Replace("\n", " / "));
		Assert.Contains(find("script_cont").GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "sound/bgm02" && a.volume == 0.4f);
		run("key escape");
		Assert.Equal(2, saved().volume_bgm);
		Assert.Equal(1, saved().bgm_number);
	}

	[Fact]
	public void credits_mail_link_carries_device_details(){
		resume(null);
		run("click open_main_menu", "frames 30", "click open_credit_menu", "frames 20", "click OpenMailer");
		// The mail link is percent-encoded, so the body's "Language : " label appears as
		// Language%20%3A%20.
		Assert.Contains("mailto:support@mailer.example?subject=", output);
		Assert.Contains("Language%20%3A%20", output);
		run("click close_menu", "frames 30");
		Assert.Equal(main_mode.play, main.mode);
	}

	[Fact]
	public void purchase_unpaid_then_paid(){
		resume(null);
		// Clicking the purchase button alone leaves the marks at 3; only the purchase-complete
		// event grants them.
		run("click btn_mayor", "frames 20", "click btn_iap");
		Assert.Equal(3, now.mayor_pow);
		Assert.True(find("btn_iap").GetComponent<Button>().enabled);
		find("btn_iap").GetComponent<IAPButton>().onPurchaseComplete.Invoke();
		// Completion adds five marks (3 to 8) and turns on ad removal. Both are written to the
		// save file before another frame runs.
		Assert.Equal(8, saved().nowplay.mayor_pow);
		Assert.True(saved().flg_remove_ads);
		run("frames 30");
		Assert.Equal(main_mode.play, main.mode);
	}

	[Fact]
	public void a_watched_video_lets_its_character_fly(){
		resume(s => s.nowplay.turn = 9, (0, 4, 3, 2), (1, 4, 3, 2));
		run("click open_main_menu", "frames 30", "click open_cha_menu", "frames 70");
		// Character 0 needs one watched video. Once that is saved, gathering the colour-3 pair
		// plays one bird1 effect.
		Assert.Equal("0/1", text("text_ad"));
		run("click btn_admovie 0");
		Assert.Equal(1, saved().flg_admovie[0]);
		run("click close_menu", "frames 30", "tap 1 4", "frames 200");
		Assert.Equal(1, find("script_cont").GetComponent<anim_cont>().count_effect_type(efftype.bird1));
	}

	[Fact]
	public void picture_book_masks_hide_unreached_levels(){
		resume(s => { s.level_open_pic1[1] = true; s.level_open_pic2[5] = true; });
		run("click open_main_menu", "frames 30", "click open_pedia_menu", "frames 20", "click btn_next", "frames 5");
		Assert.Equal("2/6", text("page_text"));
		GameObject[] masks = engine.objects.Where(o => o.name == "mask(Clone)").ToArray();
		Assert.False(masks[0].activeSelf);
		Assert.True(masks[4].activeSelf);
		// The two pictures have different levels opened. Switching pictures with btn_pic swaps
		// which of masks 0 and 4 is hidden.
		run("click btn_pic");
		Assert.True(masks[0].activeSelf);
		Assert.False(masks[4].activeSelf);
		Assert.Equal("img_menu/m_pedia_pic2_6", find("picture6").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void ranking_lists_entries_opens_a_city_and_scrolls(){
		resume(s => { s.rank[0].turn = 50; s.rank[0].population = 1234; s.rank[0].block = s.nowplay.block; });
		run("click open_main_menu", "frames 30", "click open_rank_menu", "frames 20");
		// Every one of the 30 rank slots gets a panel. The first entry shows its population with a
		// thousands separator; the empty second entry's text is disabled.
		Assert.Equal(30, engine.objects.Count(o => o.name == "rank_panel(Clone)"));
		Assert.Equal("1,234", text("txt_population"));
		Assert.False(find("txt_population", 1).GetComponent<Text>().enabled);
		Assert.Null(GameObject.Find("btn_gc"));
		// The Game Center button is absent, but push_gamecenter can still be called directly.
		find("menu_rank").GetComponent<menu_rank>().push_gamecenter();
		Assert.Contains("leaderboard opened", output);
		// 惰性で流れている間のタップは何もせず、次のタップを閉ざさない
		run("click btn_small", "down 0 100", "frames 1", "down 0 101", "up", "frames 1", "click rank_panel(Clone) 0", "frames 60");
		Assert.Equal(-112, find("rank_panel(Clone)", 1).transform.localPosition.y);
		run("click btn_small", "click rank_panel(Clone) 0", "frames 30");
		Assert.DoesNotContain("error:", output);
		// The first tap, made during the coast, did nothing. The second opens the first city and
		// pushes the panel below it down by 608, from -112 to -720.
		Assert.Equal(-112 - 608, find("rank_panel(Clone)", 1).transform.localPosition.y);
		run("click btn_small");
		// btn_small has now been clicked three times, so small mode is on and the open city's
		// buildings are at half scale.
		Assert.Equal(0.5f, find("city_block(Clone)").transform.Find("build").localScale.x);
		run("frames 30", "click rank_panel(Clone) 0", "frames 30");
		Assert.Equal(-112, find("rank_panel(Clone)", 1).transform.localPosition.y);
		run("click push_share", "down 0 0", "frames 1");
		// The tweet text carries the percent-encoded population, with 1,234 written as 1%2C234.
		Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=My%20city%20has%201%2C234%20people", output);
		float y0 = find("sc_origin").transform.localPosition.y;
		run("down 0 300", "frames 1");
		Assert.Equal(y0 + 300, find("sc_origin").transform.localPosition.y);
	}

	[Fact]
	public void every_third_menu_close_shows_an_interstitial(){
		resume(null);
		for(int i = 0; i < 3; i++){
			run("click open_main_menu", "frames 30", "click open_credit_menu", "frames 20", "click close_menu", "frames 30");
		}
		// Three menu closes give exactly one interstitial.
		Assert.Single(output.Split('\n'), l => l.Contains("interstitial ad shown"));
	}

	[Fact]
	public void small_button_halves_the_buildings(){
		resume(null);
		run("click btn_small");
		Assert.Equal(1, g.save1.flg_small);
		Assert.Equal(0.5f, find("block(Clone)").transform.Find("build").localScale.x);
	}
}
