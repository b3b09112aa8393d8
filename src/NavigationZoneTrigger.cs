/*
 * Copies its parent zone's song type each frame and assigns that zone to any agent that enters the
 * trigger without a zone.
 */
using UnityEngine;

public class NavigationZoneTrigger : MonoBehaviour
{
    public MusicType CurrentMusicType { get; set; }
    public NavigationZone parentNavZone;
    
    // Update is called once per frame
    void Update()
    {
        CurrentMusicType = parentNavZone.songType;
    }

    private void OnTriggerEnter(Collider other)
    {
        AIBrain AIagent = other.GetComponent<AIBrain>();
        if (AIagent != null)
        {
            // An agent that already has a zone keeps it, so overlapping triggers do not take
            // agents from each other.
            if (AIagent.CurrentNavigationZone == null)
            {
                AIagent.CurrentNavigationZone = parentNavZone;
            }
        }
    }
}
