using UnityEngine;

/// <summary>
/// Base for tower zones; the trigger collider is sized from zoneRadius every frame.
/// </summary>
public class NavigationZone : MonoBehaviour
{
    public float zoneRadius = 10f;
    public Collider interactionTrigger;
    public MusicType songType;

    public bool showDebug;

    // Start is called before the first frame update
    protected virtual void Start()
    {

    }

    // Update is called once per frame
    [ExecuteInEditMode]
    protected virtual void Update()
    {
        interactionTrigger.transform.localScale = new Vector3(zoneRadius, zoneRadius, zoneRadius);

        if (showDebug)
        {
        }
    }
}
