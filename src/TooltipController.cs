/*
 * Shows or hides a tooltip through its canvas group's alpha, hiding the listed texts while it is
 * visible.
 */
using UnityEngine;
using TMPro;

public class TooltipController : MonoBehaviour
{
	public CanvasGroup tooltipCanvas;       // Группа с подсказкой
	public TextMeshProUGUI[] textsToHide;   // Тексты, которые прячутся на время показа подсказки

	public void ShowTooltip()
	{
		tooltipCanvas.alpha = 1f;
		SetTextsActive(false);
	}

	public void HideTooltip()
	{
		tooltipCanvas.alpha = 0f;
		SetTextsActive(true);
	}

	private void SetTextsActive(bool active)
	{
		foreach (TextMeshProUGUI text in textsToHide)
		{
			// Null slots in the array are skipped.
			if (text != null)
			{
				text.gameObject.SetActive(active);
			}
		}
	}
}
