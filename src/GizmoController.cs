using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Moves a platform along an ellipse, can draw its path, and parents whatever enters its trigger so
/// riders move with it.
/// </summary>
public class GizmoController : MonoBehaviour {

    private Vector3 startPos;

    private int size;
    private LineRenderer lineRenderer;

    [Header("Platform Movement")]
    public bool moveGameObject = false;
    public float durationHorizontal = 1;
    public float durationVertical = 1;

    private float timeCounterHorizontal = 0;
    private float timeCounterVertical = 0;

    [Header("Gizmos")]
    public bool drawGizmosInPlayMode = false;

    private bool hasSetEditorStartPos = false;

    // The parent each rider had before it entered, given back when it leaves.
    private Dictionary<Transform, Transform> riderParents = new Dictionary<Transform, Transform>();



    [Header("Ellipse")]
    public bool drawEllipseInEditorXY = false;

    public bool drawEllipseInEditorXZ = false;

    public bool drawEllipseHighlightInGame = false;
    public Collider myCollider;

    [Header("Cross")]
    public bool drawCrossInEditor = true;



    [Header("Size")]
    public float lengthX = 1;
    public float lengthY = 1;
    public float lengthZ = 1f;


    private float theta_scale = 0.01f; //Set lower to add more points
    private float radius = 3.0f;

    void Awake()
    {
        //Set up the varibles
        float sizeValue = (2 * Mathf.PI) / theta_scale;
        // Same count as DrawCircle: 2π / 0.01 gives 628, plus one is 629 points.
        size = (int)sizeValue;
        size++;
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
        lineRenderer.SetWidth(0.02f, 0.02f);
        lineRenderer.SetVertexCount(size);
    }

    // Use this for initialization
    void Start()
    {

        // Taken in Start, so motion and drawings centre on the spawn position even after the
        // object moves.
        startPos = transform.position;

        //Grab collider
        myCollider = GetComponentInChildren<Collider>();


    }

    // Update is called once per frame
    void Update()
    {
        //Move the object over time
        if(moveGameObject == true)
        {
         // Scaling by 6 makes one pass of 2π take about 1.05 s for a duration of 1, not 1 s.
         timeCounterHorizontal += (Time.deltaTime * 6) / durationHorizontal;  
         // Separate counters let the X and Y periods differ, tracing Lissajous-like paths when
         // durations are unequal.
         timeCounterVertical += (Time.deltaTime * 6) / durationVertical;     
         
         float x = Mathf.Cos (timeCounterHorizontal) * lengthX;
         float y = Mathf.Sin (timeCounterVertical) * lengthY;
         float z = 0f;

        // Writes absolute position every frame, overwriting any other movement of this object.
        transform.position = new Vector3(x, y, z) + startPos;
        
        }


        //Draw it at runtime
        if(drawEllipseHighlightInGame)
        {
         lineRenderer.enabled = true;   
         DrawExtents();
        }
        else { lineRenderer.enabled = false; }
    
    }




    void DrawExtents()
    {
//Use for extents probably

        Vector3 pos;

        float theta = 0f;
        for (int i = 0; i < size; i++)
        {
            //Using the unit circle to find each point on the circumference
            theta += theta_scale;
            // Uses lengthX and lengthY as semi-axes, matching the range of motion in Update.
            float x = lengthX * Mathf.Cos(theta);
            float y = lengthY * Mathf.Sin(theta);
            x += startPos.x;
            y += startPos.y;

            pos = new Vector3(x, y, startPos.z);
            //Set the position of the points
            lineRenderer.SetPosition(i, pos);
        }


    }














    void OnDrawGizmos()
    {
        // Out of play mode Start has not run, so the gizmos centre on where the object stands.
        if (!Application.isPlaying) startPos = transform.position;

        //Ellipse XY
        if (drawEllipseInEditorXY == true)
        {
            Gizmos.color = Color.blue;

            Vector3 pos;
            // oldPos starts at the transform but i > 0 skips the first segment, so the first point
            // joins only the next.
            Vector3 oldPos = transform.position;

            float theta = 0;
            // 40 steps of 0.05 turn cover 2 turns, so the ellipse is traced twice.
            int size = 40;
            float theta_scale = 0.05f;

            for (int i = 0; i < size; i++)
            {
                //Using the unit circle to find each point on the circumference
                theta += (2.0f * Mathf.PI * theta_scale);
                float x = lengthX * Mathf.Cos(theta);
                float y = lengthY * Mathf.Sin(theta);
                x += startPos.x;
                y += startPos.y;
                pos = new Vector3(x, y, startPos.z);
                //Set the position of the points

                if (i > 0)
                {
                    Gizmos.DrawLine(oldPos, pos);
                }

                oldPos = pos;
            }
        }

        //Ellipse XZ
        if (drawEllipseInEditorXZ == true)
        {
            Gizmos.color = Color.blue;

            Vector3 pos;
            Vector3 oldPos = transform.position;

            float theta = 0;
            int size = 40;
            float theta_scale = 0.05f;

            for (int i = 0; i < size; i++)
            {
                //Using the unit circle to find each point on the circumference
                theta += (2.0f * Mathf.PI * theta_scale);
                
                
                // Sin and Cos are swapped from the XY case, starting the XZ ellipse on the Z axis;
                // the shape is the same.
                float x = lengthX * Mathf.Sin(theta);
                float z = lengthZ * Mathf.Cos(theta);

                x += (startPos.x );
                z += (startPos.z );
                

                pos = new Vector3(x, startPos.y, z);
                //Set the position of the points

                if (i > 0)
                {
                    Gizmos.DrawLine(oldPos, pos);
                }

                oldPos = pos;
            }
        }










        //Cross
        if (drawCrossInEditor == true)
        {
            Gizmos.color = Color.yellow;
            // Each line spans the full length, twice the semi-axis used for the ellipses.
            Gizmos.DrawLine((startPos - Vector3.up * lengthY), startPos + Vector3.up * lengthY);
            Gizmos.DrawLine((startPos - Vector3.right * lengthX), startPos + Vector3.right * lengthX);
            Gizmos.DrawLine((startPos - Vector3.forward * lengthZ), startPos + Vector3.forward * lengthZ);
        }



    }



    void OnTriggerEnter(Collider other)
    {
            // Parenting carries riders with the platform; any collider entering is re-parented,
            // not just the player.
            if (other.transform.parent != transform) riderParents[other.transform] = other.transform.parent;
            other.transform.parent = transform;
    }

    void OnTriggerExit(Collider other)
    {
            // Gives back the parent the rider had before entering.
            Transform parent;
            riderParents.TryGetValue(other.transform, out parent);
            riderParents.Remove(other.transform);
            other.gameObject.transform.parent = parent;
    }

}
