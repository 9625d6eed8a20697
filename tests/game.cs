// Drives the game as the start program joins it: a fresh engine and data folder per test, typed commands,
// and a known board set the way the game sets one (a save written to the data folder, resumed at start).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class game {
	static StringWriter output_writer;
	public static string dir;

	public static general g => GameObject.Find("script_cont").GetComponent<general>();
	public static main_cont main => GameObject.Find("script_cont").GetComponent<main_cont>();
	public static play_cont play => GameObject.Find("script_cont").GetComponent<play_cont>();
	public static playdata now => g.save1.nowplay;

	// 新しいエンジン、新しいデータフォルダ
	public static void fresh(){
		dir = Path.Combine(Path.GetTempPath(), "game_test_" + Guid.NewGuid().ToString("N"));
		restart();
	}
	public static void restart(){
		output_writer = new StringWriter();
		Console.SetOut(output_writer);
		Program.start(dir, 1);
	}

	public static void run(params string[] commands){
		foreach(string c in commands){
			Program.command(c);
		}
	}
	public static string output => output_writer.ToString();

	// 各マスの色 (x + 2y) % 3・レベル1の盤面はどこもつながらない。(x, y, color, level) で上書き
	public static void resume(Action<save_data> setup, params (int x, int y, int color, int level)[] cells){
		fresh();
		g.save1.flg_howto_first = 1;
		now.turn = 10;
		now.mayor_pow = 3;
		for(int i = 0; i < 25; i++){
			set_cell(i % 5, i / 5, (i % 5 + 2 * (i / 5)) % 3, 1);
		}
		foreach(var c in cells){
			set_cell(c.x, c.y, c.color, c.level);
		}
		setup?.Invoke(g.save1);
		g.savedata_save();
		restart();
		run("frames 140");
	}
	public static void set_cell(int x, int y, int color, int level){
		now.block[x + y * 5] = new blockdata { exist = true, color = color, level = level, population = g.level_limit[level] };
	}
	public static blockdata cell(int x, int y) => now.block[x + y * 5];

	public static GameObject find(string name, int n = 0) => engine.objects.Where(o => o.name == name).ElementAt(n);
	public static string text(string name) => find(name).GetComponent<Text>().text;
	public static save_data saved() => JsonUtility.FromJson<save_data>(File.ReadAllText(Path.Combine(dir, "savedata.json")));

	// 新しいゲーム: 初回のあと絵柄を選んでブロックが落ちきるまで
	public static void new_game(){
		fresh();
		g.save1.flg_howto_first = 1;
		run("frames 150", "click btn_pic1", "frames 150");
	}
}
