/*
 * Crossfades the skybox from one cubemap to another the first time a Player-tagged collider enters
 * this trigger. At the same time it dims the directional light, swaps particle effects and shows a
 * message for a while. Start installs a blend material holding both cubemaps, OnTriggerEnter
 * launches three coroutines that run in parallel, and Update counts down the message timer.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class SkyboxChanger : MonoBehaviour
{
	public Material skyboxMaterial;      // блендовый материал
	public Cubemap defaultSkybox;        // старый скайбокс
	public Cubemap newSkybox;            // новый скайбокс
	public TextMeshProUGUI notificationText;
	public string message = "Skybox changed!";
	public float textDisplayTime = 3f;

	// длительности
	public float transitionDuration = 3f;
	public float lightFadeDuration = 3f;
	public float particleFadeDuration = 1.5f;

	public Light directionalLight;
	public ParticleSystem initialParticleEffect;
	public ParticleSystem newParticleEffect;

	private bool hasTriggered = false;
	private float timer;

	void Start()
	{
		// инициализация блендового скайбокса
		skyboxMaterial.SetTexture("_Tex1", defaultSkybox);
		skyboxMaterial.SetTexture("_Tex2", newSkybox);
		skyboxMaterial.SetFloat("_Blend", 0f);
		RenderSettings.skybox = skyboxMaterial;
		DynamicGI.UpdateEnvironment();

		// UI
		if (notificationText != null) notificationText.gameObject.SetActive(false);
		if (directionalLight != null) directionalLight.enabled = true;

		// стартовые частицы
		if (initialParticleEffect != null) initialParticleEffect.Play();
		if (newParticleEffect != null) newParticleEffect.Stop();
	}

	void OnTriggerEnter(Collider other)
	{
		// hasTriggered is never reset, so the transition runs once per loaded scene.
		if (!hasTriggered && other.CompareTag("Player"))
		{
			hasTriggered = true;
			StartCoroutine(FadeSkybox());
			if (directionalLight != null) StartCoroutine(FadeOutLight());
			StartCoroutine(SwapParticles());

			if (notificationText != null)
			{
				notificationText.text = message;
				notificationText.gameObject.SetActive(true);
				timer = textDisplayTime;
			}
		}
	}

	IEnumerator FadeSkybox()
	{
		float elapsed = 0f;
		while (elapsed < transitionDuration)
		{
			elapsed += Time.deltaTime;
			// Example: with a 3 s duration, 1.5 s in gives blend 0.5; the clamp keeps an
			// overshooting last frame at 1.
			float blend = Mathf.Clamp01(elapsed / transitionDuration);
			skyboxMaterial.SetFloat("_Blend", blend);
			DynamicGI.UpdateEnvironment();
			yield return null;
		}
		// Sets the end value explicitly; with a zero duration the loop is skipped and the blend
		// jumps straight to 1.
		skyboxMaterial.SetFloat("_Blend", 1f);
	}

	IEnumerator FadeOutLight()
	{
		float startIntensity = directionalLight.intensity;
		float elapsed = 0f;
		while (elapsed < lightFadeDuration)
		{
			elapsed += Time.deltaTime;
			directionalLight.intensity = Mathf.Lerp(startIntensity, 0f, elapsed / lightFadeDuration);
			yield return null;
		}
		directionalLight.enabled = false;
	}

	IEnumerator SwapParticles()
	{
		// перед сменой фонов старые частицы быстро гаснут
		if (initialParticleEffect != null)
		{
			var main = initialParticleEffect.main;
			// Only the constant start lifetime is read and shrunk toward zero while the effect
			// keeps running.
			float startLifetime = main.startLifetime.constant;
			float elapsed = 0f;
			while (elapsed < particleFadeDuration)
			{
				elapsed += Time.deltaTime;
				main.startLifetime = Mathf.Lerp(startLifetime, 0f, elapsed / particleFadeDuration);
				yield return null;
			}
			initialParticleEffect.Stop();
		}

		// ждём пол секунды, потом запускаем новые
		yield return new WaitForSeconds(0.5f);
		// The 0.5 s pause above runs even without an initial effect, so the new effect always
		// starts late.
		if (newParticleEffect != null)
		{
			newParticleEffect.Play();
		}
	}

	void Update()
	{
		if (timer > 0f)
		{
			// timer is set only when notificationText exists; otherwise it stays zero and this
			// block idles.
			timer -= Time.deltaTime;
			if (timer <= 0f && notificationText != null)
				notificationText.gameObject.SetActive(false);
		}
	}
}
