using UnityEngine;

/// <summary>
/// Starts the sand particles and shows the sand image when the player enters the trigger. Nothing
/// here turns them off again.
/// </summary>
public class TurnOnSandEffect : MonoBehaviour
{
    // Ссылка на частицы эффекта
    public ParticleSystem sandEffect;
    // Кадр фонового изображения с частицами дыма
    public GameObject sandEffectImage;

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player")) // Проверка игрока
        {
            sandEffect.Play();
            sandEffectImage.SetActive(true);
        }
    }
}
