/*
 * Dims a set of model materials and the skybox tint at once, then fades them back. Awake stores
 * each material's original colour and a scaled-down copy, and Darken restarts a timer. Update then
 * lerps every material and the skybox from the dark colour back to the original as that timer
 * grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DarkeningEffect : MonoBehaviour
{
    /// <summary>
    /// Starts huge so the lerp factor is far past 1; Color.Lerp clamps it, so colours stay original
    /// until Darken is first called.
    /// </summary>
    private float timeSinceDarken = 999999f;
    [SerializeField] private float darkenDuration = 1.2f;
    /// <summary>
    /// Scales RGB only, not alpha: with 0.2, a colour of (1, 0.5, 0.5, 1) darkens to (0.2, 0.1,
    /// 0.1, 1).
    /// </summary>
    [SerializeField] private float darkenToPercentage = 0.2f;

    [SerializeField] private GameObject[] models;
    /// <summary>
    /// Entry i here, in darkenedColours and in modelMaterials all describe one material, so the
    /// three lists are filled together.
    /// </summary>
    private ArrayList baseColours;
    private ArrayList darkenedColours;
    private List<Material> modelMaterials;

    private Color defaultSkyboxColour = Color.clear;
    private Color darkenedSkyboxColour = Color.clear;

    public static DarkeningEffect instance { get; private set; }
    private void Awake()
    {
        instance = this;
        defaultSkyboxColour = new Color(1f, 1f, 1f, 1f);

        baseColours = new ArrayList();
        darkenedColours = new ArrayList();
        
        modelMaterials = new List<Material>();

        foreach (GameObject model in models)
        {
            foreach (MeshRenderer modelMesh in model.GetComponentsInChildren<MeshRenderer>())
            {
                    foreach (Material modelMaterial in modelMesh.materials)
                    {
                        modelMaterials.Add(modelMaterial);
                        Color currentBaseColour;
                        
                        if (modelMaterial.shader.name == "Standard")
                        {
                            currentBaseColour = modelMaterial.GetColor("_Color");
                        }
                        else
                        {
                            currentBaseColour = modelMaterial.GetColor("_Color");
                        }
                        
                        baseColours.Add(currentBaseColour);
                        darkenedColours.Add(new Color(currentBaseColour.r * darkenToPercentage, 
                                                      currentBaseColour.g * darkenToPercentage, 
                                                      currentBaseColour.b * darkenToPercentage, 
                                                      currentBaseColour.a));
                    }
            }
        }
    }

    public void Darken()
    {
        // Resetting to zero snaps back to fully dark even mid-fade, so repeated calls lengthen the
        // darkness.
        timeSinceDarken = 0f;
    }

    public void Update()
    {
        timeSinceDarken += Time.deltaTime;
        
        
        darkenedSkyboxColour = new Color(defaultSkyboxColour.r * darkenToPercentage, 
                                         defaultSkyboxColour.g * darkenToPercentage, 
                                         defaultSkyboxColour.b * darkenToPercentage, 
                                         defaultSkyboxColour.a);
        
        // With darkenDuration 1.2, at 0.6 s the factor is 0.5, so a 0.2 target gives a grey of
        // 0.6; from 1.2 s the tint stays white.
        RenderSettings.skybox.SetColor("_Tint", Color.Lerp(darkenedSkyboxColour, defaultSkyboxColour, timeSinceDarken / darkenDuration));

        for (int i = 0; i < modelMaterials.Count; i++) 
        {
            modelMaterials[i].SetColor("_Color", Color.Lerp((Color) darkenedColours[i], (Color) baseColours[i], timeSinceDarken/darkenDuration));
        }
    }
}
