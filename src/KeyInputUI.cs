using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forwards typed text to Authorization as-is, without trimming or checking for empty input.
/// </summary>
public class KeyInputUI : MonoBehaviour
{
    public InputField inputField;  // Поле для ввода ключа
    public Authorization authorization;  // Ссылка на компонент Authorization

    public void OnSubmitKey()
    {
        // Получаем введенный ключ
        string key = inputField.text;

        // Вызываем метод для проверки ключа и запуска корутины
        authorization.Authorize(key);
    }
}
