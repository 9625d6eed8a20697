/*
 * Keeps up to 256 sprite effects in a fixed array of slots, where type none marks a free slot.
 * effect_set takes the first free slot, makes a sprite object under block_field at the given local
 * position and sets lifetime, velocity and prm2 by type, returning the slot or -1 when all are
 * taken. free_effect destroys the object and resets the slot, and anim_routine calls it when time
 * runs out. general1, found in Start, supplies sprites and cell positions, so effects can be made
 * only after Start has run.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Effect layer. Each live effect owns one sprite object under block_field, placed in cell space
/// (general.map_vector), and anim_routine advances every effect one game tick. time is the
/// lifetime in ticks; 0 keeps it until it is deleted.
/// </summary>
public class anim_cont : MonoBehaviour {
	[SerializeField] GameObject block_field;
	const int EFFMAX = 256;
	effect[] eff = new effect[EFFMAX];
	general general1;

	void Start(){
		general1 = GameObject.Find("script_cont").GetComponent<general>();
	}

	//=== 1ティック進める ===
	public void anim_routine(){
		for(int i = 0; i < EFFMAX; i++){
			if(eff[i].type == efftype.none){
				continue;
			}
			eff[i].cnt++;
			Transform tr = eff[i].obj.transform;
			float alpha = 1.0f;
			switch(eff[i].type){
				case efftype.cursor:
				case efftype.block_flash:	// 点滅
					// Blinks every 8 ticks: alpha is 1 while cnt / 8 is even (cnt up to 7), 0.3
					// from 8 to 15, and so on.
					alpha = (eff[i].cnt / 8) % 2 == 0 ? 1.0f : 0.3f;
					break;
				case efftype.rainbow:	// フェードイン・アウト
					// Over rainbow's 240 ticks alpha rises to 1 at cnt 120 and falls back to 0 at
					// 240, when the slot is freed.
					alpha = (float)Math.Sin(Math.PI * eff[i].cnt / eff[i].time);
					break;
				case efftype.fubuki:	// 揺れながら落ちる（prm2は元のX）
					// y falls by vec1.y, -4 a tick, so over 280 ticks fubuki drops 1120 units from
					// its start at 300.
					tr.localPosition = new Vector3(eff[i].prm2 + 16 * (float)Math.Sin(eff[i].cnt / 8.0), tr.localPosition.y + eff[i].vec1.y, tr.localPosition.z);
					break;
				default:	// 移動して最後にフェード（prm2は重力）
					// Velocity is applied before gravity: a particle starting at vec1.y 10 loses
					// 0.5 a tick and turns down after 20 ticks. Alpha stays 1 until the last 16
					// ticks, so a 40-tick effect is at 0.5 at cnt 32; block_move, with time 8,
					// never passes 7/16.
					tr.localPosition = tr.localPosition + eff[i].vec1;
					eff[i].vec1.y -= eff[i].prm2;
					alpha = Math.Min(1.0f, (eff[i].time - eff[i].cnt) / 16.0f);
					break;
			}
			if(eff[i].type == efftype.bom1){
				tr.localScale = new Vector3(1 + eff[i].cnt / 8.0f, 1 + eff[i].cnt / 8.0f, 1);
			}
			eff[i].obj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
			// time 0 fails the first test, so cursor and block_flash stay until delete_effect_type
			// or delete_effect_all removes them.
			if(eff[i].time > 0 && eff[i].cnt >= eff[i].time){
				free_effect(i);
			}
		}
	}

	//=== エフェクト発生（種類ごとの場所から） ===
	public int effect_set(efftype type, int prm){
		// Random.Range excludes its maximum, so y is 100 to 279.
		Vector3 pos = new Vector3(-128, Random.Range(100, 280), -30);	// 空を左端から横切る
		if(type == efftype.heri){
			pos.x = 640;	// 右端から
		}
		if(type == efftype.rainbow){
			pos = new Vector3(256, 200, -25);
		}
		if(type == efftype.bonus){
			pos = new Vector3(448, -640, -30);	// 市長マークのそば
		}
		if(type == efftype.fubuki){
			pos = new Vector3(Random.Range(0, 512), 300, -40);
		}
		return effect_set(type, pos, prm);
	}

	//=== エフェクト発生（空きスロットの番号を返す） ===
	public int effect_set(efftype type, Vector3 pos, int prm){
		int i = Array.FindIndex(eff, e => e.type == efftype.none);
		if(i < 0){
			return -1;	// 空きなし
		}
		GameObject obj = new GameObject("eff_" + type);
		SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
		if(type == efftype.block_move || type == efftype.block_flash){
			sr.sprite = general1.sprite_block(prm);
		}else{
			sr.sprite = general1.sprite_from_file("m_eff_" + type, prm);
		}
		obj.transform.parent = block_field.transform;
		obj.transform.localPosition = pos;
		eff[i] = new effect();
		eff[i].type = type;
		eff[i].obj = obj;
		eff[i].prm1 = prm;
		switch(type){
			case efftype.block_flash:
			case efftype.cursor:
				eff[i].time = 0;	// 消すまで
				break;
			case efftype.block_move:
				eff[i].time = 8;
				break;
			case efftype.star:
			case efftype.mark_level:
			case efftype.number:
				eff[i].time = 40;
				eff[i].vec1 = new Vector3(0, 2, 0);
				break;
			case efftype.particle1:
			case efftype.particle2:
			case efftype.particle3:
				eff[i].time = 40;
				eff[i].vec1 = new Vector3(Random.Range(-4, 5), Random.Range(4, 11), 0);
				eff[i].prm2 = 0.5f;
				break;
			case efftype.bom1:
				eff[i].time = 16;
				break;
			case efftype.bom2:
				eff[i].time = 30;
				eff[i].vec1 = new Vector3(0, 1, 0);
				break;
			case efftype.bonus:
			case efftype.new1:
				eff[i].time = 60;
				eff[i].vec1 = new Vector3(0, 1, 0);
				break;
			case efftype.medal1:
			case efftype.medal2:
				eff[i].time = 90;
				break;
			case efftype.cloud:
			case efftype.airship:
				eff[i].time = 900;
				eff[i].vec1 = new Vector3(1, 0, 0);
				break;
			case efftype.jet:
				eff[i].time = 100;
				eff[i].vec1 = new Vector3(8, 0, 0);
				break;
			case efftype.heri:
				eff[i].time = 400;
				eff[i].vec1 = new Vector3(-2, 0, 0);
				break;
			case efftype.rainbow:
				eff[i].time = 240;
				break;
			case efftype.fubuki:
				eff[i].time = 280;
				eff[i].vec1 = new Vector3(0, -4, 0);
				eff[i].prm2 = pos.x;
				break;
			default:	// 鳥
				eff[i].time = 400;
				eff[i].vec1 = new Vector3(2, 0, 0);
				break;
		}
		return i;
	}

	void free_effect(int i){
		// Destroy removes the object at the end of the frame, but the slot is free at once and can
		// be reused in the same tick.
		Destroy(eff[i].obj);
		eff[i] = new effect();
	}
	public void delete_effect_type(efftype type){
		for(int i = 0; i < EFFMAX; i++){
			if(eff[i].type == type){
				free_effect(i);
			}
		}
	}
	public void delete_effect_all(){
		for(int i = 0; i < EFFMAX; i++){
			if(eff[i].type != efftype.none){
				free_effect(i);
			}
		}
	}
	public int count_effect_type(efftype type){
		// Counting efftype.none gives the number of free slots.
		return Array.FindAll(eff, e => e.type == type).Length;
	}

	//=== 各エフェクト ===
	public void cursor_effect(int mx, int my){
		effect_set(efftype.cursor, general1.map_vector(mx, my, -10), 0);
	}
	// 集められるブロックが8ティックで(mx,my)へ
	public void move_block_effect(int x, int y, int mx, int my, int sprite){
		int i = effect_set(efftype.block_move, general1.map_vector(x, y, -5), sprite);
		if(i >= 0){
			// Each tick moves 16 units a cell, and 8 ticks make 128, one cell of map_vector: from
			// (1, 2) to (3, 2) x grows 32 a tick, 256 in all. y is flipped because map_vector
			// negates it.
			eff[i].vec1 = new Vector3((mx - x) * 16, (y - my) * 16, 0);
		}
	}
	public void star_effect(int mx, int my){
		effect_set(efftype.star, general1.map_vector(mx, my, -20), 0);
	}
	public void level_effect(int level, int mx, int my){
		effect_set(efftype.mark_level, general1.map_vector(mx, my, -20), level);
		effect_set(efftype.number, general1.map_vector(mx, my, -20) + new Vector3(32, 0, 0), level);
	}
	public void bom_effect(int mx, int my){
		effect_set(efftype.bom1, general1.map_vector(mx, my, -20), 0);
		effect_set(efftype.bom2, general1.map_vector(mx, my, -21), 0);
	}
	public void particle_effect2(int mx, int my){
		for(int i = 0; i < 8; i++){
			effect_set(efftype.particle2, general1.map_vector(mx, my, -20), 0);
		}
	}
	public void particle_effect3(int mx, int my){
		for(int i = 0; i < 8; i++){
			effect_set(efftype.particle3, general1.map_vector(mx, my, -20), 0);
		}
	}
	public void medal_effect(int level, int mayor){
		effect_set(efftype.medal1, new Vector3(256, -256, -30), level);
		if(mayor > 0){
			effect_set(efftype.medal2, new Vector3(256, -352, -30), mayor);	// +市長
		}
	}
	public void bird_effect(int n){
		// Picks the member n places after bird1 in efftype's value order.
		effect_set(efftype.bird1 + n, 0);
	}
	public void fubuki_effect(){
		effect_set(efftype.fubuki, 0);
	}

	//=== 建物がはずむ ===
	public static void levelup(GameObject build){
		// Jumps to 1.5 times and springs back to normal size over half a second.
		build.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		iTween.ScaleTo(build, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.5f, "easeType", iTween.EaseType.easeOutElastic));
	}
}
