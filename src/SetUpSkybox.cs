/*
 * At Start, applies the assigned skybox material to the scene and reassigns its shader, found
 * again by name.
 */
using UnityEngine;

public class SetUpSkybox : MonoBehaviour {

    public Material skybox;

    // Use this for initialization
    void Start () {
        RenderSettings.skybox = skybox;
        RenderSettings.skybox.shader = Shader.Find(RenderSettings.skybox.shader.name);
    }
}
