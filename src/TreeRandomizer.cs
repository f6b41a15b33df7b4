/*
 * On Start, gives a tree a random leaf material, a scale within ten percent and a random yaw.
 * Materials are cloned from the first leaf renderer's material, one per color, into a static array
 * shared by every instance.
 */
using UnityEngine;

public class TreeRandomizer : MonoBehaviour
{
    public static Material[] materials;
    public Color[] colors;
    public Renderer[] leafRenderers;
    public GameObject root;

    private void Randomize()
    {
        if (materials == null)
        {
            // Built only while the static array is null, so colors on later instances are ignored.
            materials = new Material[colors.Length];
            Material template = leafRenderers[0].sharedMaterial;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = new Material(template);
                materials[i].hideFlags = HideFlags.HideAndDontSave;
                materials[i].color = colors[i];
            }
        }
        Material mat = materials[Random.Range(0, materials.Length)];
        foreach (Renderer rend in leafRenderers)
        {
            rend.sharedMaterial = mat;
        }
        float widthScale = Random.Range(0.9f, 1.1f);
        float heightScale = Random.Range(0.9f, 1.1f);
        root.transform.localScale = new Vector3(widthScale, heightScale, widthScale);

        // The int overload of Random.Range yields a whole-degree yaw from 0 to 359; x and z
        // rotation are kept.
        root.transform.localEulerAngles = new Vector3(root.transform.localEulerAngles.x, Random.Range(0, 360), root.transform.localEulerAngles.z);
    }

    void Start()
    {
        Randomize();
    }

   
}
