/*
 * Generate destroys children from the last one down to index 1, keeping the first child, then
 * parents quantityOfEach copies of every prefab under this transform. Destroy takes effect at the
 * end of the frame.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    public GameObject[] prefabs;
    public int quantityOfEach = 20;

    public void Generate()
    {
        for (int i = transform.childCount - 1; i > 0; i--)
            Destroy(transform.GetChild(i).gameObject);
        foreach (GameObject p in prefabs)
        {
            for (int i = 0; i < quantityOfEach; i++)
            {
                Instantiate(p, transform, true);
            }

        }
    }
}
