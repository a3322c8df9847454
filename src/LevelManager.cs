using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Ranks are ints where lower is better: 0 is best and 7 is E. Levels are keyed "Level{n}Rank" and
/// "Level{n}Completed" in PlayerPrefs.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public Button[] levelButtons;  // Массив кнопок
    public Image[] rankSprites;    // Массив изображений рангов
    public Transform[] spawnPoints;  // Массив точек спавна для рангов
    private Sprite[] rankTable;      // Rank sprites as set in the Inspector, read before the badges are changed

    void Start()
    {
        // Инициализируем первый уровень с рангом E по умолчанию
        if (!PlayerPrefs.HasKey("Level1Rank"))
        {
            // Runs only on first launch; HasKey keeps the saved rank from being reset.
            PlayerPrefs.SetInt("Level1Rank", 7); // E
            PlayerPrefs.SetInt("Level1Completed", 1);
            PlayerPrefs.Save();
            Debug.Log("First level initialized.");
        }

        UpdateLevelProgress();
    }

    public void SaveLevelResult(int levelIndex, int rank)
    {
        // Корректируем индекс уровня для сохранения ранга
        int adjustedLevelIndex = levelIndex - 1;

        // Убедимся, что adjustedLevelIndex больше 0
        if (adjustedLevelIndex <= 0)
        {
            Debug.LogError("Некорректный индекс уровня: " + levelIndex);
            return;
        }

        // Получаем текущий ранг уровня
        int currentRank = PlayerPrefs.GetInt("Level" + adjustedLevelIndex + "Rank", 7);

        // Сравниваем, чтобы сохранить лучший результат
        if (rank < currentRank)
        {
            PlayerPrefs.SetInt("Level" + adjustedLevelIndex + "Rank", rank);
        }

        // Помечаем уровень как пройденный
        PlayerPrefs.SetInt("Level" + adjustedLevelIndex + "Completed", 1);
        PlayerPrefs.Save();

        Debug.Log("Level " + adjustedLevelIndex + " saved with rank " + rank + ".");

        // Разблокируем следующий уровень
        int nextLevelIndex = adjustedLevelIndex + 1;

        // Проверяем, существует ли следующий уровень
        if (nextLevelIndex < SceneManager.sceneCountInBuildSettings)
        {
            // Устанавливаем ранг E по умолчанию, если ранг уровня еще не установлен
            if (!PlayerPrefs.HasKey("Level" + nextLevelIndex + "Rank"))
            {
                PlayerPrefs.SetInt("Level" + nextLevelIndex + "Rank", 7); // E
            }

            // Разблокируем следующий уровень
            PlayerPrefs.SetInt("Level" + nextLevelIndex + "Completed", 1);
            PlayerPrefs.Save();
            Debug.Log("Level " + nextLevelIndex + " unlocked with default rank E.");
        }
        else
        {
            Debug.Log("No more levels to unlock.");
        }
    }

    void UpdateLevelProgress()
    {
        rankTable = System.Array.ConvertAll(rankSprites, r => r.sprite);
        for (int i = 0; i < levelButtons.Length; i++)
        {
            int isCompleted = PlayerPrefs.GetInt("Level" + (i + 1) + "Completed", 0);
            // The first button is always enabled; button i reads the key for Level i+1.
            if (i == 0 || isCompleted == 1)  // Первый уровень или уровень завершён
            {
                levelButtons[i].interactable = true;
                rankSprites[i].gameObject.SetActive(true);
                int rank = PlayerPrefs.GetInt("Level" + (i + 1) + "Rank", 7);
                Sprite rankSprite = GetRankSprite(rank);
                if (rankSprite == null)
                {
                    // An out-of-range rank falls back to the last sprite, which should be E.
                    rankSprite = rankTable[rankTable.Length - 1]; // Ранг E по умолчанию
                }
                rankSprites[i].sprite = rankSprite;

                // Установка позиции и размера рангового спрайта с учетом точки спавна
                if (i < spawnPoints.Length && spawnPoints[i] != null)
                {
                    RectTransform spriteRect = rankSprites[i].GetComponent<RectTransform>();
                    RectTransform spawnPointRect = spawnPoints[i].GetComponent<RectTransform>();
                    spriteRect.position = spawnPointRect.position;
                    spriteRect.localScale = spawnPointRect.localScale;
                }

                // Сохраняем пропорции рангового спрайта
                rankSprites[i].preserveAspect = true;  // Или false, если нужно искажение изображения
            }
            else
            {
                levelButtons[i].interactable = false;
                rankSprites[i].gameObject.SetActive(false);
            }
        }
    }

    Sprite GetRankSprite(int rank)
    {
        // The rank is used as the index, so rankSprites needs at least 8 entries.
        switch (rank)
        {
            case 0: return rankTable[0];
            case 1: return rankTable[1];
            case 2: return rankTable[2];
            case 3: return rankTable[3];
            case 4: return rankTable[4];
            case 5: return rankTable[5];
            case 6: return rankTable[6];
            case 7: return rankTable[7];  // Rank E

            default: return null;
        }
    }
}
