/*
 * Drives a group of lights as one lamp that flickers at random and sometimes goes dark for longer.
 * One endless coroutine, started in Start, waits a random interval and then either burns the lamp
 * out or may toggle it. After a burnout it waits burnoutDuration before relighting. Every on or
 * off change goes through SetLightState, which also switches the lamp material's emission between
 * its original colour and black; relighting plays the burnout clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickeringLight : MonoBehaviour
{
    [Header("Настройки мерцания")]
    public Light[] lights;
    public float minFlickerTime = 0.05f;
    public float maxFlickerTime = 0.5f;
    public float flickerChance = 0.3f;

    [Header("Эффект 'перегорания'")]
    public float burnoutDuration = 2f;
    public float burnoutChance = 0.1f;

    [Header("Звуковой эффект")]
    public AudioSource audioSource;
    public AudioClip burnoutSound;

    [Header("Настройки Emission")]
    public GameObject lampObject;
    public bool controlEmission = true;

    private bool isBurnedOut = false;
    private Material lampMaterial;
    private Color emissionColor;

    void Start()
    {
        // With no lights the coroutine never starts, since ToggleLight reads the first light.
        if (lights.Length == 0)
        {
            Debug.LogError("Нет источников света в массиве!");
            return;
        }

        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if (lampObject != null && controlEmission)
        {
            Renderer lampRenderer = lampObject.GetComponent<Renderer>();
            if (lampRenderer != null)
            {
                // Renderer.material returns an instance for this renderer, so emission changes
                // affect only this lamp.
                lampMaterial = lampRenderer.material;
                if (lampMaterial.HasProperty("_EmissionColor"))
                {
                    // The original emission colour is kept so it can be restored when the light
                    // comes back on.
                    emissionColor = lampMaterial.GetColor("_EmissionColor");
                }
                else
                {
                    Debug.LogError("Материал объекта Lamp не поддерживает Emission!");
                    controlEmission = false;
                }
            }
        }

        StartCoroutine(FlickerLight());
    }

    IEnumerator FlickerLight()
    {
        while (true)
        {
            if (isBurnedOut)
            {
                yield return new WaitForSeconds(burnoutDuration);
                isBurnedOut = false;
                SetLightState(true);
                PlayBurnoutSound();
            }

            float waitTime = Random.Range(minFlickerTime, maxFlickerTime);
            yield return new WaitForSeconds(waitTime);

            // These are two separate random draws, so with the defaults the chance of a toggle per
            // interval is 0.9 × 0.3 = 0.27.
            if (Random.value < burnoutChance)
            {
                isBurnedOut = true;
                SetLightState(false);
            }
            else if (Random.value < flickerChance)
            {
                ToggleLight();
            }
        }
    }

    void ToggleLight()
    {
        // The first light stands for the whole group, since SetLightState keeps all of them in the
        // same state.
        bool newState = !lights[0].enabled;
        SetLightState(newState);
        if (newState)
        {
            PlayBurnoutSound();
        }
    }

    void SetLightState(bool state)
    {
        foreach (var light in lights)
        {
            light.enabled = state;
        }

        if (controlEmission && lampMaterial != null)
        {
            if (state)
            {
                lampMaterial.SetColor("_EmissionColor", emissionColor);
            }
            else
            {
                lampMaterial.SetColor("_EmissionColor", Color.black);
            }
        }
    }

    void PlayBurnoutSound()
    {
        if (burnoutSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(burnoutSound);
        }
    }
}
