using UnityEngine;
using UnityEngine.UI;

public class AddImageToPlayerCamera : MonoBehaviour
{
    public Camera playerCamera;  // Камера игрока
    public Sprite myPhoto;       // Ваше фото

    /// <summary>
    /// Builds a camera-space canvas at runtime showing the sprite as a 100x100 image at the canvas
    /// centre.
    /// </summary>
    void Start()
    {
        // Создаем Canvas
        GameObject canvasObject = new GameObject("Canvas");
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        // ScreenSpaceCamera needs worldCamera set; without a camera Unity draws the canvas as an
        // overlay.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;  // Устанавливаем режим Canvas
        canvas.worldCamera = playerCamera;  // Назначаем камеру игрока

        // Добавляем CanvasScaler и GraphicRaycaster
        CanvasScaler canvasScaler = canvasObject.AddComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;  // Масштабируем по размеру экрана
        canvasObject.AddComponent<GraphicRaycaster>();

        // Создаем объект UI для изображения
        GameObject imageObject = new GameObject("Image");
        imageObject.transform.SetParent(canvasObject.transform);  // Делаем его дочерним для Canvas

        // Добавляем компонент Image и устанавливаем фото
        Image imageComponent = imageObject.AddComponent<Image>();
        imageComponent.sprite = myPhoto;

        // Настраиваем размер и местоположение изображения
        RectTransform rectTransform = imageComponent.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(100, 100);  // Размер в пикселях
        rectTransform.anchoredPosition = new Vector2(0, 0);  // Центрирование перед камерой
    }
}
