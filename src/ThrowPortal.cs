/*
 * Left and right mouse clicks cast a ray from the centre of the screen through playerCamera and
 * move the left or right portal object to the point the ray hits; if the ray hits nothing, the
 * portal stays where it was.
 */
using UnityEngine;

public class ThrowPortal : MonoBehaviour
{
    public GameObject leftPortal;
    public GameObject rightPortal;
    public Camera playerCamera;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            throwPortal(leftPortal);
        }

        if (Input.GetMouseButtonDown(1))
        {
            throwPortal(rightPortal);
        }
    }

    private void throwPortal(GameObject portal)
    {
        int x = Screen.width / 2;
        int y = Screen.height / 2;
    
        var ray = playerCamera.ScreenPointToRay(new Vector3(x, y));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            // Turns the portal so its forward axis points out along the surface normal.
            var hitRotation = Quaternion.LookRotation(hit.normal);
    
            portal.transform.position = hit.point;
            portal.transform.rotation = hitRotation;
        }
    }
}
