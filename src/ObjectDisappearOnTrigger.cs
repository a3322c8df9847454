/*
 * On the first collider that enters this trigger, hides one object and shows another; the flag is
 * never cleared, so later entries do nothing.
 */
using UnityEngine;

public class ObjectDisappearOnTrigger : MonoBehaviour
{
    public GameObject targetObject;
    public GameObject showObject;
    private bool hasTriggered = false;

    void OnTriggerEnter(Collider other)
    {
        if (!hasTriggered)
        {
            hasTriggered = true;

            if (targetObject != null)
            {
                targetObject.SetActive(false); // Äĺëŕĺě îáúĺęň íĺâčäčěűě
            }

            if (showObject != null)
            {
                showObject.SetActive(true); // Äĺëŕĺě îáúĺęň âčäčěűě
            }
        }
    }
}
