using UnityEngine;
using AMEvents;

public class PauseApp : MonoBehaviour 
{
	public bool PauseGame; // Пауза 
	public RecButton recButton; // Скрипт для управлением кнопки REC
	public AudioSource SourceAudio; // Источник звука
	public PlayerRec player; // Скрипт для управлением плеером
	private bool playPause; // На паузу принудительную

	void Start()
	{
		Ad.Interstitial.Impression += Pause;
		Ad.Interstitial.Finished += UnPause;

		Ad.Interstitial.VideoImpression += Pause;
		Ad.Interstitial.VideoFinished += UnPause;
	}

	void Pause()
	{
		// The guard stops a second impression event from pausing twice, since both the plain and
		// video events are subscribed.
		if (!PauseGame) {
			PauseGame = true;
			if (recButton.recbool) {
				recButton.pressactive ();
			}
			// Если есть audioResourse и играет audioResourse
			if (SourceAudio.clip && SourceAudio.isPlaying) {
				// Records that playback was running, so UnPause resumes only what this method
				// paused.
				playPause = true;
				// Each playrec call moves its four-state cycle one step, so two calls pause a
				// playing source and UnPause's two calls resume it.
				player.playrec ();
				player.playrec ();
			}
		}
	}

	void UnPause()
	{
		if (PauseGame) {
			PauseGame = false;
			// Если ставили на паузу , то включаем проигрывание audio файла в плеере
			if (playPause) {
				player.playrec ();
				player.playrec ();
				playPause = false;
			}
		}
	}

	void OnDestroy()
	{
		Ad.Interstitial.Impression -= Pause;
		Ad.Interstitial.Finished -= UnPause;

		Ad.Interstitial.VideoImpression -= Pause;
		Ad.Interstitial.VideoFinished -= UnPause;
	}
}
