using UnityEngine;

/// <summary>
/// Stands on a prefab for another object, its target. When the prefab is instantiated, the
/// target is shown or hidden as isActiveAtInstantiate says.
/// </summary>
public class UICustomPrefab : MonoBehaviour
{
    public GameObject target;
    public bool isActiveAtInstantiate = true;

    void Awake()
    {
        if (target != null) target.SetActive(isActiveAtInstantiate);
    }
}
