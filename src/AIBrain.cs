/*
 * Drives one crowd agent as a per-frame state machine that picks between dancing, moving toward
 * its zone, fleeing and wandering. It decides by testing CurrentNavigationZone.songType against
 * attractTypes and fleeTypes. Every move goes through the DoAIMove coroutine, which sets the
 * NavMeshAgent parameters and clears the traveling and fleeing flags on arrival. Update reads
 * those flags to pick the next action, so each action starts only once the previous move has
 * finished. Starting and stopping a dance swaps the visuals and moves the LevelManager score by
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AIBrain : MonoBehaviour
{
    //outlets
    public NavMeshAgent agent;
    public NavigationZone startZone;
    public MusicType[] attractTypes;

    public GameObject neutralVisual;
    public Animator neutralAnimator;

    public GameObject dancingVisual;
    public Animator dancingAnimator;

    public MusicType[] fleeTypes;

    public float returnToStartDelay;

    //Movement and attract/flee
    public float wanderMoveSpeed = 3.5f;
    public float wanderAngularSpeed = 120f;
    public float wanderStoppingDistance = 1f;

    public float wanderMinMoveDelay = 1f;
    public float wanderMaxMoveDelay = 4f;

    public float wanderRadiusWithNoZone = 10f;

    public float attractMoveSpeed = 3.5f;
    public float attractAngularSpeed = 120f;

    public float fleeMoveSpeed = 3.5f;
    public float fleeAngularSpeed = 120f;

    /// <summary>
    /// Each attraction or flee move draws its stopping distance from this range, so agents stop at
    /// varied distances from the zone center.
    /// </summary>
    public float migrationMinStoppingDistance = 3f;
    public float migrationMaxStoppingDistance = 6f;

    public bool triesToReturnToStartZone = true;
    public bool triesToRoam;

    public float roamDelay = 10f;

    public bool requiresMatchingNearbyToDance;
    public int minNumberOfNearbyToDance = 3;

    public bool onlyDanceWhenAlone;

    private bool m_currentlyTraveling;
    private bool m_currentlyAttracted;
    private bool m_currentlyFleeing;
    private bool m_currentlyDancing;

    /// <summary>
    /// Set from startZone in Start, by a zone trigger when the agent has no zone yet, and by
    /// StartFleeing when it picks a new zone.
    /// </summary>
    public NavigationZone CurrentNavigationZone { get; set; }

    Coroutine moveCoroutine;

    void Start()
    {
        if (startZone != null)
            CurrentNavigationZone = startZone;
    }

    void Update()
    {

        // Both animators get the speed, so whichever visual is active stays in step with the
        // agent's movement.
        neutralAnimator.SetFloat("Speed", agent.velocity.magnitude);
        dancingAnimator.SetFloat("Speed", agent.velocity.magnitude);

        // The branches are ordered by priority and only one runs per frame, so a zone that stops
        // playing an attracting type ends the dance before any new move is considered.
        if (m_currentlyDancing && !CheckMatchingMusicTypes(attractTypes, CurrentNavigationZone.songType)) //currently dancing but should not be dancing
        {
            Debug.Log("tried to stop dancing");
            StopDancing();
        }
        else if (m_currentlyAttracted && !m_currentlyTraveling && !m_currentlyDancing) //travel complete and currently attracted but not dancing
        {
            //position reached and should start dancing
            if (moveCoroutine != null)
            {
                // Arrival has already been reached, so any remaining move coroutine is stopped
                // before the agent starts dancing.
                StopCoroutine(moveCoroutine);
            }
            Debug.Log("tried to start dancing");
            StartDancing();
            return;
        }
        else if (m_currentlyAttracted && CheckMatchingMusicTypes(fleeTypes, CurrentNavigationZone.songType)) //stop attraction if zone switched to flee
        {
            // Only the attraction flag is cleared here; fleeing itself starts on a later frame
            // through the next branch.
            m_currentlyAttracted = false;
        }
        else if (CurrentNavigationZone != null && CheckMatchingMusicTypes(fleeTypes, CurrentNavigationZone.songType) && !m_currentlyFleeing) //new zone with fear element entered, but not already fleeing, so start fleeing
        {
            StartFleeing(); 
        }
        else if (CurrentNavigationZone != null && CheckMatchingMusicTypes(attractTypes, CurrentNavigationZone.songType) && !m_currentlyTraveling && !m_currentlyDancing) //AI not traveling and current zone plays an attracting type
        {
            StartAttraction();
        }
        else if (!m_currentlyTraveling && !m_currentlyDancing)
        {
            // A wander move only starts once no move is active, so each wander waits for the
            // previous one, including its random pause.
            StartWandering();
        }
    }

    private void StartAttraction()
    {
        Debug.Log("Currently Attracted");
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }

        // DoAIMove sets m_currentlyTraveling before its first yield, so the attraction flag set
        // next is never seen with traveling still false on the same frame.
        moveCoroutine = StartCoroutine(DoAIMove(CurrentNavigationZone.transform.position,
            Random.Range(migrationMinStoppingDistance, migrationMaxStoppingDistance), attractMoveSpeed, attractAngularSpeed, 0f));

        m_currentlyAttracted = true;
        return;
    }

    private void StartDancing()
    {
        Debug.Log("started dancing");
        m_currentlyDancing = true;
        // Every dance start adds one point, and StopDancing takes it back, so the score counts
        // agents currently dancing.
        LevelManager.instance.IncreaseScoreByOne();
        neutralVisual.SetActive(false);
        dancingVisual.SetActive(true);
    }

    private void StopDancing()
    {
        Debug.Log("stopped dancing");
        m_currentlyAttracted = false;
        m_currentlyDancing = false;
        LevelManager.instance.DecreaseScoreByOne();
        neutralVisual.SetActive(true);
        dancingVisual.SetActive(false);
    }

    private void StartFleeing()
    {
        Debug.Log("Started Fleeing");
        m_currentlyFleeing = true;

        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }

        NavigationZone[] navigationZones = LevelManager.instance.navigationZones;
        NavigationZone nextSongZone = null;

        // Picks the nearest zone other than the current one whose song is not a flee type. The
        // first eligible zone seeds the choice, and each later one replaces it only if it is
        // closer to the agent.
        foreach (NavigationZone navigationZone in navigationZones)
        {
            if (navigationZone != CurrentNavigationZone)
            {
                if (nextSongZone == null && !CheckMatchingMusicTypes(fleeTypes, navigationZone.songType))
                {
                    nextSongZone = navigationZone;
                }
                else if (nextSongZone != null && !CheckMatchingMusicTypes(fleeTypes, navigationZone.songType))
                {
                    float distanceToCurrentFleeZone = Vector3.Distance(nextSongZone.transform.position, transform.position);
                    float distanceToNextFleeZone = Vector3.Distance(navigationZone.transform.position, transform.position);

                    if (distanceToNextFleeZone < distanceToCurrentFleeZone)
                    {
                        nextSongZone = navigationZone;
                    }
                }
            }
        }

        if (nextSongZone != null)
        {
            // The destination becomes the current zone right away, so later frames judge the agent
            // by that zone's music.
            CurrentNavigationZone = nextSongZone;

            moveCoroutine = StartCoroutine(DoAIMove(CurrentNavigationZone.transform.position,
            Random.Range(migrationMinStoppingDistance, migrationMaxStoppingDistance), fleeMoveSpeed, fleeAngularSpeed, 0f));
        }
        else //no other song zones to flee to, so just wander away
        {
            // Targets the point mirrored away from the zone center. Example: an agent at (2,0,0)
            // with its zone at (0,0,0) heads for (4,0,0).
            moveCoroutine = StartCoroutine(DoAIMove(transform.position + (transform.position - CurrentNavigationZone.transform.position),
                Random.Range(migrationMinStoppingDistance, migrationMaxStoppingDistance), fleeMoveSpeed, fleeAngularSpeed, 0f));
        }
    }

    private void StartWandering()
    {
        if (CurrentNavigationZone != null)
        {
            // Wandering stays inside the current zone's radius and pauses for a random delay after
            // each arrival before the next point is chosen.
            moveCoroutine = StartCoroutine(DoAIMove(GetWanderPosition(CurrentNavigationZone.transform.position, CurrentNavigationZone.zoneRadius),
            wanderStoppingDistance, wanderMoveSpeed, wanderAngularSpeed,
            Random.Range(wanderMinMoveDelay, wanderMaxMoveDelay)));
        }
        else
        {
            moveCoroutine = StartCoroutine(DoAIMove(GetWanderPosition(transform.position, wanderRadiusWithNoZone), wanderStoppingDistance, wanderMoveSpeed, wanderAngularSpeed,
            Random.Range(wanderMinMoveDelay, wanderMaxMoveDelay)));
        }
    }

    private bool CheckMatchingMusicTypes(MusicType[] musicTypeListToCheck, MusicType musicTypeToCompare)
    {
        // An empty array never matches, so an agent with no attract or flee types never reacts to
        // that kind of music.
        foreach (MusicType musicType in musicTypeListToCheck)
        {
            if (musicType == musicTypeToCompare) //song is one of the matching types
            {
                return true;
            }
        }
        return false;
    }

    private Vector3 GetWanderPosition(Vector3 wanderSearchStartPoint, float wanderRadius)
    {
        bool getPointSuccess = false;
        // The loop only exits through the return, so it keeps drawing random points in the sphere
        // until one lies within 1 unit of the NavMesh.
        while (!getPointSuccess)
        {
            Vector3 randomDirection = wanderSearchStartPoint + Random.insideUnitSphere * wanderRadius;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomDirection, out hit, 1.0f,NavMesh.AllAreas))
            {
                getPointSuccess = true;
                return hit.position;
            }
        }
        return new Vector3(0,0,0);
    }

    IEnumerator DoAIMove(Vector3 pos, float stoppingDistance, float moveSpeed, float angularSpeed, float stopDelay)
    {
        m_currentlyTraveling = true;
        agent.stoppingDistance = stoppingDistance;
        agent.speed = moveSpeed;
        agent.angularSpeed = angularSpeed;
        agent.SetDestination(pos);
        WaitForSeconds waitForSecondsDelay = new WaitForSeconds(stopDelay);

        // remainingDistance reads 0 right after SetDestination while the path is still being
        // computed, so the loop also waits for the path.
        while (agent.pathPending || agent.remainingDistance > agent.stoppingDistance)
        {
            Debug.Log("Currently yielding return");
            yield return null;
        }
        // Attraction and flee moves pass 0 here. Wander moves pass a random pause, which keeps the
        // traveling flag set through the pause.
        yield return waitForSecondsDelay;

        m_currentlyTraveling = false;
        // Any completed move clears fleeing, not only a flee move.
        m_currentlyFleeing = false;
        Debug.Log("reached the code where AI should have stopped and m_currentlyTraveling = " + m_currentlyTraveling);
        yield break;
    }
}
