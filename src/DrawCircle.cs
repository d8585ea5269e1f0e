using UnityEngine;

/// <summary>
/// Draws a circle of fixed radius around this object in the XY plane, rebuilt every frame.
/// </summary>
public class DrawCircle : MonoBehaviour {

    private int size;
    private LineRenderer lineRenderer;

    private float theta_scale = 0.01f; //Set lower to add more points
    private float radius = 3.0f;

    void Awake()
    {
        //Set up the varibles
        float sizeValue = (2 * Mathf.PI) / theta_scale;
        // 2π / 0.01 ≈ 628.3, cast down to 628, plus one gives 629 points.
        size = (int)sizeValue;
        size++;
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
        lineRenderer.SetWidth(0.02f,0.02f);
        lineRenderer.SetVertexCount(size);
    }

    void Update()
    {
        Vector3 pos;
        float theta = 0f;

        // Theta is stepped before the first point, so point 0 sits at 0.01 rad rather than 0.
        for(int i = 0; i < size; i++)
        {  
            //Using the unit circle to find each point on the circumference
            theta += theta_scale;
            float x = radius*Mathf.Cos(theta);
            float y = radius*Mathf.Sin(theta);
            x += gameObject.transform.position.x;
            y += gameObject.transform.position.y;

            pos = new Vector3(x, y, 0);
            //Set the position of the points
            lineRenderer.SetPosition(i, pos);
        }
    }
}
