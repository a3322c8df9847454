using UnityEngine;
using System.IO;

/// <summary>
/// Shows the main menu only after a key in validKeys is entered or found saved in a file.
/// </summary>
public class Authorization : MonoBehaviour
{
    // Доступные ключи

    private string[] validKeys = { "<ACCESS_KEY_1>", "<ACCESS_KEY_2>", "<ACCESS_KEY_3>", "<ACCESS_KEY_4>", "<ACCESS_KEY_5>", "<ACCESS_KEY_6>", "<ACCESS_KEY_7>", "<ACCESS_KEY_8>", "<ACCESS_KEY_9>", "<ACCESS_KEY_10>" };

    // Путь к файлу для сохранения состояния авторизации
    private string filePath;

    // Ссылки на UI-панели
    public GameObject keyInputPanel;
    public GameObject mainMenuPanel;

    void Start()
    {
        // Указываем путь к файлу
        filePath = Application.persistentDataPath + "/auth.txt";

        // Проверяем, авторизован ли пользователь
        if (File.Exists(filePath))
        {
            string savedKey = File.ReadAllText(filePath);
            // Exact, case-sensitive match; trailing whitespace or a newline in the file makes it
            // fail.
            if (System.Array.Exists(validKeys, key => key == savedKey))
            {
                Debug.Log("Доступ разрешен!");
                ShowMainMenu();
                return;
            }
        }

        // Показываем панель ввода ключа
        keyInputPanel.SetActive(true);
        mainMenuPanel.SetActive(false);
    }

    // Метод авторизации
    public void Authorize(string inputKey)
    {
        if (System.Array.Exists(validKeys, key => key == inputKey))
        {
            Debug.Log("Ключ принят. Доступ разрешен!");

            // Сохраняем авторизацию
            File.WriteAllText(filePath, inputKey);

            // Показываем главное меню
            ShowMainMenu();
        }
        else
        {
            Debug.Log("Неверный ключ!");
        }
    }

    // Показать главное меню
    private void ShowMainMenu()
    {
        keyInputPanel.SetActive(false);
        mainMenuPanel.SetActive(true);
    }
}
