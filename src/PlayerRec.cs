using UnityEngine;

/// <summary>
/// Player panel controller. Most buttons are toggles: the same method runs on press and on release
/// and flips a flag.
/// </summary>
public class PlayerRec : MonoBehaviour {
	// Bool для перемотки вперед
	bool rewindingUp;

	// Bool для перемотки назад
	bool rewindingDown;

	bool ipress;

	// Bool для кнопки Play для двух состоянии нажата и отпущена
	bool playbool;

	// Bool для кнопки REC для двух состоянии нажата и отпущена
	bool recbool;

	// Bool для кнопки Rewind Up для двух состоянии нажата и отпущена
	bool rewupbool;

	// Bool для кнопки Rewind Down для двух состоянии нажата и отпущена
	bool rewdownbool;

	// Bool для кнопки Pause для двух состоянии нажата и отпущена
	bool pausebool;

	// Bool для кнопки Clear для двух состоянии нажата и отпущена
	bool clearbool;

	// Bool для кнопки OctaveUp для двух состоянии нажата и отпущена
	bool octupbool;

	// Bool для кнопки OctaveDown для двух состоянии нажата и отпущена
	bool octdownbool;

	// Bool для кнопки Save для двух состоянии нажата и отпущена
	bool savebool;

	// Bool для обновления состояний
	bool updatebool;

	// Bool для кнопки Stop для двух состоянии нажата и отпущена
	bool stopbool;

	/// <summary>
	/// Shared by forward rewind, back rewind and slider seeking. Each sets it when it pauses
	/// playback and clears it when it resumes.
	/// </summary>
	bool wasPlaying;

	// Bool для ключа S для двух состоянии нажата и отпущена
	bool KeyS;
	
	bool sbool;
	bool lsbool;
	bool seeking;
	//Переменные минуты и секунды
	string min;
	string sec;
	//Переменные минуты и секунды длины трека
	string minl;
	string secl;
	// Шкала состояния трека mp3
	public GameObject status;
	// Переменная текущего времени воспроизведения
	public GameObject timenow;
	// Переменная длины трека mp3
	public GameObject timelength;
	// Шкала громкости
	public GameObject vols;

	// Объект плеера ( ребенок [0] - кнопка перемотки назад,
	// ребенок [1] - кнопка play, ребенок [2] - кнопка перемотки вперед,
	// ребенок [3] - кнопка полной остановки воспроизведения,
	// ребенок [4] - кнопка сохранения, ребенок [7] - экран времени трека).
	public GameObject PlayRecord;
	public bool visible;
	// Фиксированный шаг для перемотки вперед или назад
	private float rewindStep = 0.1f;

	// Use this for initialization
	void Start () {
		recbool = false;
		playbool = false;
		rewupbool = false;
		rewdownbool = false;
		pausebool = false;
		clearbool = false;
		octupbool = false;
		octdownbool = false;
		updatebool = false;
		stopbool = false;
		sbool = false;
		ChangeActiveOFF ();

	}

	/// <summary>
	/// Rewind moves rewindStep per frame, so its speed follows the frame rate: 0.1 s at 60 fps is 6
	/// s of track per second. Forward rewind stops once another step would pass the clip end. Back
	/// rewind stops once a step would reach 0, so it never lands exactly on 0.
	/// </summary>
	void Update () {
		//Перемотка вперед
		if (rewindingUp == true&&PlayRecord.GetComponent<AudioSource> ().time + rewindStep <= PlayRecord.GetComponent<AudioSource> ().clip.length) {
			PlayRecord.GetComponent<AudioSource> ().time += rewindStep;
			// 100 / length * time / 100 equals time / length; a 200 s clip at 50 s gives the
			// slider 0.25.
			status.GetComponent<UISlider> ().value = Mathf.Clamp(100 / PlayRecord.GetComponent<AudioSource> ().clip.length
				* PlayRecord.GetComponent<AudioSource>().time / 100,0.0f,1.0f);
		}
		//Перемотка назад
		if (rewindingDown == true&&PlayRecord.GetComponent<AudioSource>().time - rewindStep > 0.0f) {
			PlayRecord.GetComponent<AudioSource>().time -= rewindStep;
			status.GetComponent<UISlider> ().value = Mathf.Clamp(100 / PlayRecord.GetComponent<AudioSource>().clip.length
				* PlayRecord.GetComponent<AudioSource>().time / 100,0.0f,1.0f);
		}
		// Within 0.09 s of the end the track counts as finished: it is stopped and rewound to 0,
		// and the play button and flags are reset. This runs before the display block, so the
		// labels show 00:00 in the same frame.
		if(PlayRecord.GetComponent<AudioSource>().clip!=null&&PlayRecord.GetComponent<AudioSource>().isPlaying == true&&PlayRecord.GetComponent
			<AudioSource>().time >=  PlayRecord.GetComponent<AudioSource>().clip.length - 0.09)
		{
			Camera.main.GetComponent<Main> ().Zero ();
			PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_play@3x";
			PlayRecord.GetComponent<AudioSource> ().Stop ();
			PlayRecord.GetComponent<AudioSource> ().time = 0;
			status.GetComponent<UISlider> ().value = 0;
			playbool = false;
			pausebool = false;
			sbool = true;
		}
		//Воспроизведение трека , значоение шкалы, громкости, времени и длины трека
		if(PlayRecord.GetComponent<AudioSource>().clip != null&&updatebool == true)
		{
			//Обновление времени и котрол трека
			if(seeking == false&&PlayRecord.GetComponent<AudioSource>().isPlaying == true)
			{
				status.GetComponent<UISlider> ().value =  Mathf.Clamp(100 / PlayRecord.GetComponent<AudioSource>().clip.length
					* PlayRecord.GetComponent<AudioSource>().time / 100,0.0f,1.0f);
			}
			// Dragging the slider moves the playhead only while the source is paused; LineTime
			// pauses it on press. The upper clamp keeps time 0.01 s short of the clip length.
			if(seeking == true&&PlayRecord.GetComponent<AudioSource>().isPlaying == false)
			{
				PlayRecord.GetComponent<AudioSource> ().time = Mathf.Clamp (status.GetComponent<UISlider> ().value *
					PlayRecord.GetComponent<AudioSource> ().clip.length, 0.0f, PlayRecord.GetComponent<AudioSource> ().clip.length - 0.01f);
			}
			//Сама громкость
			PlayRecord.GetComponent<AudioSource> ().volume = vols.GetComponent<UISlider> ().value;
			//Минуты трека
			if (Mathf.Floor (PlayRecord.GetComponent<AudioSource> ().time / 60) < 10) {
				// Values under 10 get a leading zero, so 125 s shows as 02:05. Past 99 minutes the
				// minutes field grows to three digits.
				min = "0" + Mathf.Floor (PlayRecord.GetComponent<AudioSource> ().time / 60).ToString();
			} else {
				min = Mathf.Floor (PlayRecord.GetComponent<AudioSource>().time / 60).ToString();
			}
			//Секунды трека
			if (Mathf.Floor (PlayRecord.GetComponent<AudioSource>().time%60.0f ) < 10) {
				sec = "0" + Mathf.Floor (PlayRecord.GetComponent<AudioSource>().time%60.0f).ToString();
			} else {
				sec = Mathf.Floor (PlayRecord.GetComponent<AudioSource>().time%60.0f).ToString();
			}
			//Минуты длины трека
			if (Mathf.Floor (PlayRecord.GetComponent<AudioSource>().clip.length/60 ) < 10) {
				minl = "0" + Mathf.Floor (PlayRecord.GetComponent<AudioSource>().clip.length/60).ToString();
			} else {
				minl = Mathf.Floor (PlayRecord.GetComponent<AudioSource>().clip.length/60).ToString();		
			}
			//Секунды длины трека
			if (Mathf.Floor (PlayRecord.GetComponent<AudioSource>().clip.length%60.0f) < 10) {
				secl = "0" + Mathf.Floor (PlayRecord.GetComponent<AudioSource>().clip.length % 60.0f).ToString ();
			} else {
				secl = Mathf.Floor (PlayRecord.GetComponent<AudioSource>().clip.length % 60.0f).ToString ();
			}
			//Вывод времени трека и длины трека
			timenow.GetComponent<UILabel> ().text = min + ":" + sec;
			timelength.GetComponent<UILabel> ().text  = minl + ":" + secl;
		}
	}

	// Вызывается для воспроизведения трека ( нажимается плей)
	public void playrec()
	{
		//Не знаю чего оно делает
		if (lsbool == true) {
			// Set when playback starts within 0.09 s of the end. Update then stops the track at
			// once, and the next call does nothing but clear this flag.
			lsbool = false;
		}else{
			// Если не запущен и не пауза 
			if (playbool == false && pausebool == false) {
				// Проигрывается
				playbool = true;
				// И если время проигрывания трека равно или больше чем длительность трека
				if (PlayRecord.GetComponent<AudioSource> ().time >= PlayRecord.GetComponent<AudioSource> ().clip.length - 0.09) {
					Debug.Log ("player");
					lsbool = true;
				}
				// Воспроизводим трек
				PlayRecord.GetComponent<AudioSource> ().Play ();
				// Меняем кнопку на кнопка нажата в момент воспроизведения
				PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_play_pressed@3x";
				// Если воспроизводим и не на паузе
			} else if (playbool == true && pausebool == false) {
				// То ставим на паузу
				// И меняем спавйт кнопки 
				PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_pause@3x";
				// This step only swaps the sprite and flags; the source is paused on the next
				// call. The cycle of (playbool, pausebool) runs (false,false) play, (true,false)
				// flag only, (false,true) pause, (true,true) pause, then back to (false,false).
				playbool = false;
				pausebool = true;
			} else if (playbool == false && pausebool == true) {
				PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_pause_pressed@3x";
				PlayRecord.GetComponent<AudioSource> ().Pause ();
				playbool = true;
				pausebool = true;
			} else if (playbool == true && pausebool == true) {
				// Returns to (false,false), so playback restarts only on the call after this one.
				PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_play@3x";
				PlayRecord.GetComponent<AudioSource> ().Pause ();
				playbool = false;
				pausebool = false;
			}
			// Any handled call clears sbool, which Update sets when the track runs out.
			sbool = false;
		}

	}
	// Вызывается для полной остановки воспроизведения ( кнопка стоп)
	public void stoprec()
	{
		// Если нажата кнопка стоп ( splash)
		if (stopbool == false) {
			// Отключение проигрывание в режиме рекреации
			PlayerPrefs.SetInt ("reccc", 0);
			// Вкл плей
			playbool = false;
			PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_play@3x";
			// Нажата кнопка стоп
			PlayRecord.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "player_stop_pressed@3x";
			// Остановка трека
			PlayRecord.GetComponent<AudioSource> ().Stop ();
			//Сброс времени
			PlayRecord.GetComponent<AudioSource> ().time = 0;
			// Сброс значения шкалы статуса
			status.GetComponent<UISlider> ().value = 0;
			// уже излоцзено
			stopbool = true;
			playbool = false;
			pausebool = false;
			// Меняем стоп
		} else if (stopbool == true) {
			// The second call of the toggle restores the stop sprite and writes "reccc" 1. While
			// it is 1, Shop shows no interstitial on a failed purchase or when the no-connection
			// panel closes.
			stopbool = false;
			PlayRecord.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "player_stop@3x";
			// Включение проигрывание в режиме рекреации
			PlayerPrefs.SetInt ("reccc", 1);
		}

	}
	// Вызывается если нажата кнопка пауза
	public void pauserec()
	{
		PlayRecord.GetComponent<AudioSource> ().Pause ();
	}
	// Вызывается если начали перемотку вперед
	public void RewindUpWorke()
	{
		Debug.Log(PlayRecord.GetComponent<AudioSource>().clip.length+"+" + PlayRecord.GetComponent<AudioSource>().time);
		// Если не перематываем
		if (rewindingUp == false) {
			//Перематывается вперед	
		rewindingUp = true;
			// Меняем спрайт на кнопку pressed
			PlayRecord.transform.GetChild(2).GetComponent<UISprite> ().spriteName = "player_fwd_pressed@3x";
		// Playback is paused for as long as the button is held. wasPlaying lets the release call
		// resume it only if it was playing before.
		if (PlayRecord.GetComponent<AudioSource> ().isPlaying == true) {
				PlayRecord.GetComponent<AudioSource> ().Pause ();
			wasPlaying = true;
			}
			// Если нажатия прекратилось
		}else if(rewindingUp == true) {
			rewindingUp = false;
			PlayRecord.transform.GetChild(2).GetComponent<UISprite> ().spriteName = "player_fwd@3x";
				if (wasPlaying == true) {
					PlayRecord.GetComponent<AudioSource> ().Play ();
				wasPlaying = false;
				}
		}
	}
	// Вызывается если начали перемотку назад
	public void RewindDownWorke()
	{
		// Если не перематываем
		if (rewindingDown == false) {
			//Перематываем назад
			rewindingDown = true;
			if (PlayRecord.GetComponent<AudioSource> ().isPlaying == true) {
				PlayRecord.GetComponent<AudioSource> ().Pause ();
				wasPlaying = true;
			}
			PlayRecord.transform.GetChild(0).GetComponent<UISprite> ().spriteName = "player_bck_pressed@3x";
		}else if(rewindingDown == true) {	
			// Вернулось на прежнее место - нажатия прекратилось
			PlayRecord.transform.GetChild(0).GetComponent<UISprite> ().spriteName = "player_bck@3x";
			rewindingDown = false;
			if (wasPlaying == true) {
				PlayRecord.GetComponent<AudioSource> ().Play ();
				wasPlaying = false;
			}
		}
	}

	/// <summary>
	/// Called on slider press and on release. Pausing here is required, because Update copies the
	/// slider into the track time only while the source is not playing.
	/// </summary>
	public void LineTime()
	{
		if (seeking == false) {
			if (PlayRecord.GetComponent<AudioSource> ().isPlaying == true) {
				PlayRecord.GetComponent<AudioSource> ().Pause ();
				wasPlaying = true;
			}
			seeking = true;
		}else if(seeking == true) {
			seeking = false;
				if (wasPlaying == true) {
					PlayRecord.GetComponent<AudioSource> ().Play ();
				wasPlaying = false;
				}
		}	
	}

	// Вызов плеера при загрузке трека 
	public void ChangeActiveON()
	{
		visible = true;
		PlayRecord.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "player_bck@3x";
		PlayRecord.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_fwd@3x";
		PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_play@3x";
		PlayRecord.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "player_stop@3x";
		PlayRecord.transform.GetChild (4).GetComponent<UISprite> ().spriteName = "player_save@3x";
		PlayRecord.transform.GetChild (7).GetComponent<UISprite> ().spriteName = "player_timer_screen@3x";
		status.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_tracker_scrubber@3x";
		vols.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_tracker_scrubber@3x";
		// The volume slider restarts at full on every show, and Update copies it into the source
		// volume each frame.
		vols.GetComponent<UISlider> ().value = 1;
		// Gates the whole time and volume block in Update.
		updatebool = true;
		// Children 0 to 6 must each carry a BoxCollider, or GetComponent returns null and this
		// throws. Child 7, the timer screen, is outside the loop.
		for (int i = 0; i < 7; i++) {
			PlayRecord.transform.GetChild (i).GetComponent<BoxCollider> ().enabled = true;
		}
	}

	// Отключение плеера при отсутствии трека
	// и полная остановка воспроизведения , так же сброс знчений 
	// полной остановки кнопки play и павзы
	public void ChangeActiveOFF()
	{
		// Start calls this, so the player begins inactive until a track is loaded. Pause, unlike
		// Stop, keeps the current time.
		visible = false;
		if (PlayRecord.GetComponent<AudioSource> ().isPlaying == true) {
			PlayRecord.GetComponent<AudioSource> ().Pause ();
		}

		PlayRecord.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "player_bck_notactive";
		PlayRecord.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_fwd_notactive";
		PlayRecord.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "player_play_notactive";
		PlayRecord.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "player_stop_notactive";
		PlayRecord.transform.GetChild (4).GetComponent<UISprite> ().spriteName = "player_save_notactive";
		PlayRecord.transform.GetChild (7).GetComponent<UISprite> ().spriteName = "player_timer_screen_notactive@3x";
		status.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_tracker_scrubber_notactive@3x";
		vols.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_tracker_scrubber_notactive@3x";
		vols.GetComponent<UISlider> ().value = 0;
		updatebool = false;
		timenow.GetComponent<UILabel> ().text = "--:--";
		timelength.GetComponent<UILabel> ().text  = "--:--";
		status.GetComponent<UISlider> ().value = 0;
		for (int i = 0; i < 7; i++) {
			PlayRecord.transform.GetChild (i).GetComponent<BoxCollider> ().enabled = false;
		}
		playbool = false;
		pausebool = false;
	}
}
