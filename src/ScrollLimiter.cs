/*
 * Each frame clamps a ScrollRect's vertical normalized position to the range 0 to 1, so the
 * content cannot stay past the top (1) or the bottom (0).
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollLimiter : MonoBehaviour
{
    public ScrollRect scrollRect;

    void Update()
    {
        // Ďđîâĺđęŕ âĺđőíĺé ăđŕíčöű
        if (scrollRect.verticalNormalizedPosition > 1f)
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }

        // Ďđîâĺđęŕ íčćíĺé ăđŕíčöű
        if (scrollRect.verticalNormalizedPosition < 0f)
        {
            scrollRect.verticalNormalizedPosition = 0f;
        }
    }
}
