/*
 * Ends a level run when a Player-tagged collider enters this trigger. It halts the StartTimer,
 * reads time, kills and restarts, turns time and kills into a letter rank through per-level
 * threshold tables, and saves that rank with the LevelManager. It then shows a result panel whose
 * counters roll up from zero before the rank appears. The public button handlers leave the panel
 * for the main menu or the next build scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class StopTimerWithUI : MonoBehaviour
{
	public TMP_Text timerText;
	public TMP_Text killsText;
	public TMP_Text restartsText;
	public TMP_Text rankText;
	public GameObject resultPanel;
	public Button mainMenuButton;
	public Button nextLevelButton;

	public StartTimer startTimer;
	public KillCounter killCounter;
	public RestartCounter restartCounter;
	public PlayerMovement playerMovement;
	public LevelManager levelManager;

	private bool isTimerStopped = false;
	private float targetTimeValue;
	private int targetKills;
	private int targetRestarts;
	private float currentDisplayedTime;
	private int currentDisplayedKills;
	private int currentDisplayedRestarts;
	private Coroutine timeAnimationCoroutine;

	// Пороги времени (секунды) по уровням: индекс первого непройденного порога — ранг по времени
	private static readonly float[][] timeThresholds =
	{
		new float[] { 120f, 150f, 180f, 240f, 360f, 480f },
		new float[] { 200f, 260f, 300f, 330f, 400f, 470f },
		new float[] { 180f, 270f, 300f, 340f, 400f, 500f },
		new float[] { 200f, 220f, 290f, 340f, 380f, 400f },
		new float[] { 300f, 340f, 410f, 500f, 520f, 550f },
	};

	// Пороги убийств по уровням: индекс первого достигнутого порога — ранг по убийствам
	private static readonly int[][] killThresholds =
	{
		new int[] { 40, 35, 30, 20, 14, 9, 2 },
		new int[] { 59, 56, 47, 36, 20, 12, 5 },
		new int[] { 50, 44, 37, 28, 20, 13, 4 },
		new int[] { 63, 60, 55, 40, 27, 15, 6 },
		new int[] { 1 },
	};

	// Итоговый ранг: строка — ранг по времени, столбец — ранг по убийствам
	private static readonly int[,] finalRanks =
	{
		{ 0, 1, 2, 3, 3, 4, 4 },
		{ 1, 1, 2, 3, 3, 4, 4 },
		{ 2, 2, 2, 3, 4, 5, 5 },
		{ 3, 3, 3, 4, 4, 5, 5 },
		{ 3, 3, 4, 4, 5, 6, 6 },
		{ 4, 4, 5, 5, 6, 6, 6 },
		{ 5, 5, 5, 6, 6, 6, 6 },
	};

	/// <summary>
	/// Index 7, NoRank, shows as E.
	/// </summary>
	private static readonly string[] rankNames = { "SSS", "SS", "S", "A", "B", "C", "D", "E" };

	/// <summary>
	/// Time rank used when no threshold is beaten or the level has no row.
	/// </summary>
	private const int WorstTimeRank = 6;
	private const int NoRank = 7;

	void Start()
	{
		resultPanel.SetActive(false);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !isTimerStopped)
		{
			Debug.Log("Player entered the trigger");
			StopAndDisplayResults();
		}
	}

	private void StopAndDisplayResults()
	{
		// Returning here leaves isTimerStopped false, so a later entry tries again.
		if (startTimer == null)
			return;

		isTimerStopped = true;
		startTimer.enabled = false;

		// Values are read after the timer is disabled, so the shown time matches the saved rank.
		targetTimeValue = startTimer.GetTimer();
		targetKills = killCounter.GetKillCount();
		targetRestarts = restartCounter.GetRestartCount();

		int sceneIndex = SceneManager.GetActiveScene().buildIndex;
		// Build index 2 reads row 0 of both tables; indices outside rows 0 to 4 give the worst
		// time rank and no kill rank.
		int levelIndex = sceneIndex - 2;
		int rank = CalculateRank(levelIndex, targetTimeValue, targetKills);
		levelManager.SaveLevelResult(sceneIndex, rank);

		resultPanel.SetActive(true);

		// Keeps a single result animation running.
		if (timeAnimationCoroutine != null)
		{
			StopCoroutine(timeAnimationCoroutine);
		}
		timeAnimationCoroutine = StartCoroutine(AnimateResults(rank));

		if (playerMovement != null)
		{
			playerMovement.enabled = false;
		}

		// Frees the cursor so the panel buttons can be clicked.
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
	}

	private IEnumerator AnimateResults(int rank)
	{
		float elapsedTime = 0f;
		float animationDuration = 3f;

		// Плавно «накручиваем» значения от нуля до итоговых
		while (elapsedTime < animationDuration)
		{
			elapsedTime += Time.deltaTime;
			float progress = elapsedTime / animationDuration;

			currentDisplayedTime = Mathf.Lerp(0f, targetTimeValue, progress);
			// Lerp clamps progress, so an overshooting last frame cannot count past the targets.
			currentDisplayedKills = Mathf.RoundToInt(Mathf.Lerp(0f, targetKills, progress));
			currentDisplayedRestarts = Mathf.RoundToInt(Mathf.Lerp(0f, targetRestarts, progress));

			if (timerText != null) timerText.text = FormatTime(currentDisplayedTime);
			if (killsText != null) killsText.text = currentDisplayedKills.ToString();
			if (restartsText != null) restartsText.text = currentDisplayedRestarts.ToString();

			yield return null;
		}

		if (timerText != null) timerText.text = FormatTime(targetTimeValue);
		if (killsText != null) killsText.text = targetKills.ToString();
		if (restartsText != null) restartsText.text = targetRestarts.ToString();

		// The rank stays hidden until one second after the counters settle.
		yield return new WaitForSeconds(1f);

		if (rankText != null)
		{
			rankText.text = "RANK: " + GetRankName(rank);
		}
	}

	/// <summary>
	/// Same format as StopTimer.
	/// </summary>
	private string FormatTime(float time)
	{
		int minutes = Mathf.FloorToInt(time / 60f);
		int seconds = Mathf.FloorToInt(time % 60f);
		// Example: 65.5 s gives 1:05:500.
		int milliseconds = Mathf.FloorToInt((time - Mathf.Floor(time)) * 1000f);
		return $"{minutes}:{seconds:00}:{milliseconds:000}";
	}

	private string GetRankName(int rank)
	{
		if (rank < 0 || rank >= rankNames.Length)
			return "Unknown";
		return rankNames[rank];
	}

	private int CalculateRank(int levelIndex, float time, int kills)
	{
		Debug.Log($"LevelIndex: {levelIndex}, Time: {time}, Kills: {kills}");

		// Example: row 0, 130 s and 36 kills give time rank 1 (130 < 150) and kill rank 1 (36 ≥
		// 35), so finalRanks[1,1] = 1, shown as SS.
		int timeRank = GetTimeRank(levelIndex, time);
		int killsRank = GetKillsRank(levelIndex, kills);

		Debug.Log($"Time Rank: {timeRank}, Kills Rank: {killsRank}");

		return GetFinalRank(timeRank, killsRank);
	}

	private static int GetTimeRank(int levelIndex, float time)
	{
		if (levelIndex < 0 || levelIndex >= timeThresholds.Length)
			return WorstTimeRank;

		float[] limits = timeThresholds[levelIndex];
		// Limits rise, so the first one the time stays under gives the rank; a lower index is
		// better.
		for (int i = 0; i < limits.Length; i++)
		{
			if (time < limits[i])
				return i;
		}
		return WorstTimeRank;
	}

	private static int GetKillsRank(int levelIndex, int kills)
	{
		if (levelIndex < 0 || levelIndex >= killThresholds.Length)
			return NoRank;

		int[] limits = killThresholds[levelIndex];
		// Limits fall, so the first one reached gives the rank; row 4 has a single entry, giving 0
		// or NoRank.
		for (int i = 0; i < limits.Length; i++)
		{
			if (kills >= limits[i])
				return i;
		}
		return NoRank;
	}

	private static int GetFinalRank(int timeRank, int killsRank)
	{
		// Too few kills yields E whatever the time.
		if (killsRank == NoRank)
			return NoRank;

		// Keeps both indices inside the 7 by 7 table.
		if (timeRank < 0 || timeRank > 6 || killsRank < 0 || killsRank > 6)
			return NoRank;

		return finalRanks[timeRank, killsRank];
	}

	public void ReturnToMainMenu()
	{
		resultPanel.SetActive(false);
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		// Build index 1 is loaded as the main menu.
		SceneManager.LoadScene(1);
	}

	public void GoToNextLevel()
	{
		resultPanel.SetActive(false);

		int nextSceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
		if (nextSceneIndex < SceneManager.sceneCountInBuildSettings)
		{
			SceneManager.LoadScene(nextSceneIndex);
		}
		else
		{
			Debug.LogError("Нет следующего уровня.");
		}
	}

	public void ResumeGame()
	{
		// Only movement comes back; the panel and cursor stay as they are.
		if (playerMovement != null)
		{
			playerMovement.enabled = true;
		}
	}
}
