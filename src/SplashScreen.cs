using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using TMPro;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
	private VideoPlayer videoPlayer;    // Видеоплеер для воспроизведения видео
	public string nextScene = "MainMenu";  // Сцена, на которую будет переход
	public CanvasGroup warningCanvas;   // Ссылка на CanvasGroup с предупреждением
	public TMP_Text warningText;        // Ссылка на текстовый элемент внутри Canvas

	private bool videoSkipped = false;  // Флаг, который указывает, был ли пропущен видеоролик
	private bool warningShown = false;  // Флаг, показывающий, было ли предупреждение уже показано
	private bool skipInProgress = false; // Флаг, чтобы избежать одновременного пропуска

	/// <summary>
	/// FPS is restored from PlayerPrefs, defaulting to 144; vSync is turned off so that limit takes
	/// effect.
	/// </summary>
	void Start()
	{
		// Скрыть курсор
		Cursor.visible = false;

		// Получаем компонент видеоплеера
		videoPlayer = GetComponent<VideoPlayer>();
		videoPlayer.loopPointReached += OnVideoEnd; // Подписываемся на событие окончания видео

		// Восстановление ограничения FPS и VSync
		int savedFPS = PlayerPrefs.GetInt("TargetFPS", 144);
		SetTargetFPS(savedFPS);
		QualitySettings.vSyncCount = 0;

		// Изначально скрываем предупреждение
		warningCanvas.alpha = 0f;
		warningCanvas.gameObject.SetActive(false); // Отключаем экран предупреждения до его показа

		// Запускаем корутину для ожидания нажати
		StartCoroutine(WaitForInput());
	}

	// Метод, который вызывается, когда видео заканчивается
	void OnVideoEnd(VideoPlayer vp)
	{
		// Если видео не было пропущено, показываем предупреждение
		if (!videoSkipped)
		{
			StartCoroutine(ShowWarning());
		}
	}

	// Корутин для отображения предупреждения
	IEnumerator ShowWarning()
	{
		// Проверяем, был ли экран предупреждения уже показан, и если был — выходим из метода
		if (skipInProgress) yield break;

		warningShown = true; // Отметка, что предупреждение уже было показано
		skipInProgress = true; // Устанавливаем флаг, чтобы предупреждать повторное срабатывание

		warningCanvas.gameObject.SetActive(true); // Включаем экран
		// Rich-text tags colour the middle section red in TextMeshPro.
		warningText.text = "WARNING: THIS GAME CONTAINS <color=red>VIOLENCE, BLOOD, DISTURBING IMAGERY</color>, AND OTHER CONTENT THAT MAY NOT BE SUITABLE FOR ALL AUDIENCES. PLAYER DISCRETION IS ADVISED.";

		// Плавное появление
		float appearDuration = 1f; // Длительность плавного появления
		float elapsedAppear = 0f;

		// Alpha is set before the time is added, so the first frame shows 0; after the loop it is
		// forced to 1.
		while (elapsedAppear < appearDuration)
		{
			warningCanvas.alpha = elapsedAppear / appearDuration; // Плавное появление
			yield return null;
			elapsedAppear += Time.deltaTime;
		}
		warningCanvas.alpha = 1f; // Полностью видим

		// После появления ждем нажатия клавиши или 4 секунды
		float timer = 0f;
		while (timer < 4f)
		{
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
			{
				LoadNextScene();
				yield break;
			}
			timer += Time.deltaTime;
			yield return null;
		}

		// Плавное исчезновение
		float fadeDuration = 1f; // Длительность плавного исчезновения
		float elapsedFade = 0f;

		while (elapsedFade < fadeDuration)
		{
			warningCanvas.alpha = 1f - (elapsedFade / fadeDuration); // Плавное исчезновение
			yield return null;
			elapsedFade += Time.deltaTime;
		}
		warningCanvas.alpha = 0f;

		// Отключаем экран после исчезновения
		warningCanvas.gameObject.SetActive(false);

		// После 4-5 секунд переходим на следующую сцену
		LoadNextScene();
	}

	// Корутин для ожидания нажатия клавиши (например, пробела)
	IEnumerator WaitForInput()
	{
		while (true)
		{
			// Проверяем, была ли нажата клавиша пробела или мышь
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))  // Левый клик мыши
			{
				// Если видео еще не пропущено и предупреждение не показано
				if (!videoSkipped && videoPlayer.isPlaying) // Проверяем, что видео все еще проигрывается
				{
					videoSkipped = true;  // Устанавливаем флаг, что видео было пропущено
					videoPlayer.Stop();   // Останавливаем видеоролик
					StartCoroutine(ShowWarning());  // Показываем предупреждение

					yield break;  // Прерываем дальнейшее выполнение корутин
				}

				// Если предупреждение уже показано, то при следующем нажатии переходим на следующую сцену
				if (warningShown)
				{
					LoadNextScene();
					yield break;  // Прерываем корутин
				}
			}

			// Если нажатия еще не было, продолжаем ждать
			yield return null;
		}
	}

	// Метод для загрузки следующей сцены
	void LoadNextScene()
	{
		SceneManager.LoadScene(nextScene);  // Загружаем следующую сцену
	}

	// Метод для установки FPS
	void SetTargetFPS(int fps)
	{
		Application.targetFrameRate = fps;
		Debug.Log($"Target FPS set to: {fps}");
	}
}
