using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class pauseScript : MonoBehaviour
{
	public List<AudioSource> listOfAudio; // Список файлов для получения трека из файла
	public bool onStart; // Проверка для первого запуска 
	public List<GameObject> Packs; //Список паков для отображения в плеере 

	void Start()
	{ 
		AMEvents.Ad.Interstitial.Impression += OnPause;
		AMEvents.Ad.Interstitial.VideoImpression += OnPause;
		AMEvents.Ad.Interstitial.Finished += OffPause;
		AMEvents.Ad.Interstitial.VideoFinished += OffPause;
	}

	void OnDestroy()
	{ // Отписка от событий рекламы
		AMEvents.Ad.Interstitial.Impression -= OnPause;
		AMEvents.Ad.Interstitial.VideoImpression -= OnPause;
		AMEvents.Ad.Interstitial.Finished -= OffPause;
		AMEvents.Ad.Interstitial.VideoFinished -= OffPause;
	}

	public void OffPause()
	{ // Включение / Выключение аудио файлов
		// Unmutes only the sources found at the last OnPause. Sources created during the ad are
		// left as they are.
		for(int i = 0;i < listOfAudio.Count;i++)
		{
			listOfAudio[i].mute = false;
		}
	}

	public void OnPause()
	{ // Включение / Выключение аудио файлов
	
		// Очищаем список названий аудио и получаем их заново

		listOfAudio.Clear();

		// Sources are searched anew at each ad, so ones created since the last pause are muted
		// too.
		listOfAudio = FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().ToList();

		// Беззвучие аудио файлов

		for(int i = 0;i < listOfAudio.Count;i++)
		{
			listOfAudio[i].mute = true;
		}
	}

	void Update()
	{
		// Тестовый вызов аудиофайлов с клавиатуры 
		// onPause включение
		// offPause выключение

		if(Input.GetKey(KeyCode.LeftAlt))
		{
			// GetKey stays true on every frame the key is held, so the search and muting repeat
			// each frame.
			OnPause();
		}

		if(Input.GetKey(KeyCode.RightAlt))
		{
			OffPause();
		}
	}
}
