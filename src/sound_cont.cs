/*
 * Plays sound effects and background music for the game, scaling every volume by the levels stored
 * in the save data of the general component. Start must run before any playback call, since it
 * finds that component, adds the audio sources and loads every effect clip listed in se_table.
 * Effects go to a pool of sources used in turn, or to one dedicated source, while a separate
 * looping source carries the music.
 */
using UnityEngine;

/// <summary>
/// One sound effect entry: a Resources path and a per-clip volume factor applied on top of the
/// player's setting.
/// </summary>
public struct se_data
{
	public string file;
	public float vol;
	
	public se_data(string file, float vol){
		this.file = file;
		this.vol = vol;
	}
}

public class sound_cont : MonoBehaviour {

	public const int SE_BTN1 = 0;
	public const int SE_BTN2 = 1;
	public const int SE_BTN3 = 2;
	public const int SE_BLOCK = 3;
	public const int SE_BONUS = 4;
	public const int SE_CURSOR = 5;
	public const int SE_PAGE = 6;
	public const int SE_DOWN = 7;
	public const int SE_LEVEL1 = 8;
	public const int SE_LEVEL2 = 9;
	public const int SE_LEVEL3 = 10;
	public const int SE_CLAP = 11;
	public const int SE_HYOUKA = 12;
	public const int SE_FAN1 = 13;
	public const int SE_DOT = 14;
	public const int SE_BOMB = 15;
	public const int SE_OPEN = 16;
	public const int SE_FAN2 = 17;
	public const int SE_FAN3 = 18;
	public const int SE_OVER = 19;
	public const int SE_FAN4 = 20;
	public const int SE_PLANE = 21;
	public const int SE_RUSSIA = 22;
	
	/// <summary>
	/// Start loads exactly this many clips, so it must match the length of se_table and cover every
	/// SE_ index from 0 to 22.
	/// </summary>
	private const int SEMAX = 23;
	/// <summary>
	/// Effects rotate over this many sources, so up to four can overlap before the oldest one in
	/// the rotation is cut off and reused.
	/// </summary>
	private const int CHMAX = 4;
	
	/// <summary>
	/// Index of the next source to use, kept within 0 to CHMAX-1 by the wrap after each play.
	/// </summary>
	private int channel_num;
	
	private AudioClip clip_bgm;
	private AudioClip[] clip_se = new AudioClip[SEMAX];
	
	private AudioSource[] audios_se = new AudioSource[CHMAX];
	private AudioSource audios_one;
	private AudioSource audios_bgm;

	public static se_data[] se_table = new se_data[]{
		new se_data("sound/se01btn",1f),
		new se_data("sound/se02btn",1f),
		new se_data("sound/se03btn",1f),
		new se_data("sound/se04btn",1f),
		new se_data("sound/se05alm",1f),
		new se_data("sound/se06cursor",1f),
		new se_data("sound/se07page",0.5f),
		new se_data("sound/se08down",1f),
		new se_data("sound/se09levelup",1f),
		new se_data("sound/se10levelup",1f),
		new se_data("sound/se11levelup",1f),

		new se_data("sound/se12clap",1f),
		new se_data("sound/se13hyouka",1f),
		new se_data("sound/se14fanfale",1f),

		new se_data("sound/se15dot",1f),
		new se_data("sound/se16bomb",1f),
		new se_data("sound/se17open",0.5f),

		new se_data("sound/se18fanfale",1f),
		new se_data("sound/se19fanfale",1f),
		new se_data("sound/se20over",1f),
		new se_data("sound/se21fanfale",1f),
		new se_data("sound/se22plane",1f),
		new se_data("sound/se23russia",1f),
	};

	/// <summary>
	/// Volume per saved level 0 to 4, where level 0 mutes; a saved level outside 0 to 4 would throw
	/// when indexed.
	/// </summary>
	private float[] volume = new float[]{0f,0.1f,0.4f,1.0f,1.0f};
	
	private general general1;

	void Start () {
		// Requires an object named script_cont carrying a general component to exist when Start
		// runs.
		general1 = GameObject.Find ("script_cont").GetComponent<general> ();

		for(int cnt=0;cnt<CHMAX;cnt++){
			audios_se[cnt] = gameObject.AddComponent<AudioSource>();
		}

		audios_one = gameObject.AddComponent<AudioSource>();
		audios_bgm = gameObject.AddComponent<AudioSource>();
		
		for(int cnt=0;cnt<SEMAX;cnt++){
			clip_se[cnt] = Resources.Load(se_table[cnt].file, typeof(AudioClip)) as AudioClip;
		}
	}

	public void PlaySound(int n){
		// Final volume is the level factor times the clip factor, e.g. level 2 (0.4) with SE_PAGE
		// (0.5) plays at 0.2.
		audios_se[channel_num].volume = volume[general1.save1.volume_se] * se_table[n].vol;
		audios_se[channel_num].clip = clip_se[n];
		audios_se[channel_num].loop = false;
		audios_se[channel_num].pitch = 1f;
		audios_se[channel_num].Play();
		
		// Advancing after each play spreads consecutive effects over different sources, e.g. after
		// channel 3 the next effect uses channel 0.
		channel_num++;
		if(channel_num >= CHMAX){
			channel_num = 0;
		}
	}

	/// <summary>
	/// Uses its own single source, so a new call stops whatever that source was playing instead of
	/// overlapping with it.
	/// </summary>
	public void PlaySound_one(int n){
		audios_one.volume = volume[general1.save1.volume_se] * se_table[n].vol;
		audios_one.clip = clip_se[n];
		audios_one.loop = false;
		audios_one.pitch = 1f;
		audios_one.Play();
	}
	
	/// <summary>
	/// Same rotation as PlaySound but with a caller-chosen pitch, which is kept on that source
	/// until it is reused.
	/// </summary>
	public void PlaySound(int n, float pitch){
		audios_se[channel_num].volume = volume[general1.save1.volume_se] * se_table[n].vol;
		audios_se[channel_num].clip = clip_se[n];
		audios_se[channel_num].loop = false;
		audios_se[channel_num].pitch = pitch;
		audios_se[channel_num].Play();

		channel_num++;
		if(channel_num >= CHMAX){
			channel_num = 0;
		}
	}
	
	public void bgm_onoff(bool onoff){
		if(onoff){
			audios_bgm.Play();
		}else{
			audios_bgm.Stop();
		}
	}
	
	public void volume_change(){
		// Reads the saved music level on each call, so calling it again after the setting changes
		// takes effect at once.
		audios_bgm.volume = volume[general1.save1.volume_bgm];
	}
	
	public void bgm_play(){
		audios_bgm.Stop();
		
		// A bgm_number of 0 selects bgm01 and any other value selects bgm02.
		if(general1.save1.bgm_number == 0){
			clip_bgm = Resources.Load("sound/bgm01", typeof(AudioClip)) as AudioClip;
		}else{
			clip_bgm = Resources.Load("sound/bgm02", typeof(AudioClip)) as AudioClip;
		}
	
		audios_bgm.clip = clip_bgm;
		audios_bgm.loop = true;
		audios_bgm.Play();
		
		// Volume is set after Play, so the new track starts at the source's previous volume for
		// that moment.
		volume_change();
		
		// Once the replaced track is no longer referenced, Unity can release it here.
		Resources.UnloadUnusedAssets();
	}
}
