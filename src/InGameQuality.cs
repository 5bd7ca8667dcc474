/*
 * Lowers scene rendering cost once on awake, following the current settings. It can swap listed
 * shaders for a cheaper one, turn off light shadows, and remove planar reflection components. Only
 * objects active in the scene at that moment are affected.
 */
using Photon.Pun;
using UnityEngine;

public class InGameQuality : MonoBehaviour
{
	public static InGameQuality instance;
	
	public SettingsData_SO settingsData;

	private void Awake()
	{
		instance = this;

		// With no current settings, the instance is still set but nothing in the scene changes.
		if (SettingsManager.currentSettings == null)
		{
			return;
		}

		if (!SettingsManager.currentSettings.DynamicLights)
		{
			ReplaceShaders();
		}

		if (!SettingsManager.currentSettings.DynamicShadows)
		{
			RemoveShadows();
		}

		if (!SettingsManager.currentSettings.EnvironmentReflections)
		{
			RemovePlanarReflections();
		}
	}

	void RemovePlanarReflections()
	{
		PlanarRealtimeReflection[] listOfPlanarReflections = FindObjectsOfType<PlanarRealtimeReflection>();

		foreach (PlanarRealtimeReflection planarReflection in listOfPlanarReflections)
		{
			// Destroy takes effect at the end of the frame, so the component can still reach its
			// renderer below.
			Destroy(planarReflection);

			foreach (Material mat in planarReflection.GetComponent<MeshRenderer>().materials)
			{
				// The step jumps i to the length, so the body runs at most once per material, and
				// not at all when shadersToReplace is empty.
				for (int i = 0; i < settingsData.shadersToReplace.Length; i = settingsData.shadersToReplace.Length, i++)
				{
					if (SettingsManager.currentSettings.ObjectsReflections)
					{
						// With object reflections on, the planar variant is used instead of the
						// plain replacement.
						mat.shader = settingsData.planarReplacedShader;
					}
					else
					{
						mat.shader = settingsData.replacedShader;
					}
				}
			}
		}
	}

	void RemoveShadows()
	{
		Light[] listOfLights = FindObjectsOfType<Light>();

		foreach (Light light in listOfLights)
		{
			light.shadows = LightShadows.None;
		}
	}

	void ReplaceShaders()
	{
		MeshRenderer[] listOfRenderers = FindObjectsOfType<MeshRenderer>();

		foreach (MeshRenderer ren in listOfRenderers)
		{
			// Renderer.materials returns per-renderer material instances, so the swaps don't reach
			// the shared material assets.
			foreach (Material mat in ren.materials)
			{
				for (int i = 0; i < settingsData.shadersToReplace.Length; i++)
				{
					if (mat.shader == settingsData.shadersToReplace[i])
					{
						mat.shader = settingsData.replacedShader;
						// Setting i to the length ends the search after the first matching shader.
						i = settingsData.shadersToReplace.Length;
					}
				}
			}
		}
	}
}
