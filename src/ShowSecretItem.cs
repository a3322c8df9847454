using UnityEngine;
using TMPro;
using System.Collections;

/// <summary>
/// The bone's active state is the only signal read here; some other script must switch it on, since
/// Start hides it.
/// </summary>
public class ShowSecretItem : MonoBehaviour
{
	// Dog object that will be activated
	public GameObject dog;

	// Bone object that, when picked up, will trigger the dog and text to appear
	public GameObject bone;

	// Text that will show information about secret content
	public TMP_Text text;

	// Put down spot object (optional, but you could use it if needed for other logic)
	public GameObject putDownSpot;

	// To prevent repeated activation, we can set a flag
	private bool hasActivatedDog = false;

	void Start()
	{
		// Initially deactivate the dog and text UI element
		dog.SetActive(false);
		bone.SetActive(false);
		text.gameObject.SetActive(false);
	}

	/// <summary>
	/// The flag is never cleared, so after the first reveal, turning the bone off and on again
	/// brings back the dog but not the text.
	/// </summary>
	void Update()
	{
		// If the bone is picked up and the dog hasn't been activated yet
		if (bone.activeSelf && !hasActivatedDog) 
		{
			// Activate the dog
			dog.SetActive(true);
			text.gameObject.SetActive(true);
			hasActivatedDog = true;

			// Optionally hide the text after a certain delay
			StartCoroutine(HideTextAfterDelay(7f)); // Hides the text after 7 seconds
		}
		else if (!bone.activeSelf)
		{
			// If bone is not pickedup, deactivate the dog and its text
			dog.SetActive(false);
			text.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs once per reveal; if the bone is hidden before the delay ends, the text is already off
	/// and this only repeats that.
	/// </summary>
	private IEnumerator HideTextAfterDelay(float delay)
	{
		// Wait for the specified delay time
		yield return new WaitForSeconds(delay);

		// Hide the text after the delay
		text.gameObject.SetActive(false);
	}
}
