using UnityEngine;

public class WaypointMarker : MonoBehaviour
{
    public GameObject nextWaypoint;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Editor gizmo showing the link to the next waypoint: grey always, with yellow drawn over it
    /// when selected. A waypoint with no next draws nothing.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (nextWaypoint != null)
        {
            Gizmos.color = Color.grey;
            Gizmos.DrawLine(transform.position, nextWaypoint.transform.position);
        }
    }
    private void OnDrawGizmosSelected()
    {
        if (nextWaypoint != null) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, nextWaypoint.transform.position);
        }
    }
}
